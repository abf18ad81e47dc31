/*
 * Holds the party leader's equipment skill and turns it into battle bonuses. The constructor picks
 * the first equip whose skill group and level resolve to skill data. init clears all bonuses and
 * the usable flag. Once the trigger condition holds, SetParameter copies the skill's parameter
 * into the one bonus its type selects and marks the skill usable. getId and isHealCategory read
 * that usable flag, so they stay 0 or false until SetParameter has run since the last init.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderSkill	// パーティの隊長
{
	private m_equip_skills				equip_skills;
	public int							equipId;	// 装備ID
	public int							triggerCount;
	public bool							skillCanUsed;	// スキルが使用可能かどうか

	private enum CATEGORY
	{
		NONE = 0,
		ATTACK = 1,
		DEFENSE = 2,
		HEAL = 3,
		CARD = 4,
		TIMER = 5
	}

	private enum TRIGGER
	{
		NONE = 0,
		ALL = 1,			// 全部
		COMBO = 2,
		OVERKILL = 3,
		JOKER = 4,
		HPO = 5
	}

	private enum TYPE
	{
		NONE = 0,
		ATTACK_ALL = 1,		// 全部
		ATTACK_FIRE = 2,
		ATTACK_WATER = 3,
		ATTACK_EARTH = 4,
		ATTACK_WIND = 5,	// 風
		TIMER = 6,			// Ultamateの制限時間
		DAMAGE_CUT = 7,		// ダメージカット
		CARD_ATTRIB = 8,	// カード属性変更
		CARD_SET = 9,		// カードセット
		HEAL = 10			// 回復効果
	}
	


	/// <summary>
	/// Scans tmEquip.Values in the dictionary's enumeration order and stops at the first equip with
	/// skill data. With a null or empty dictionary, or no match, equip_skills stays null and
	/// equipId stays 0.
	/// </summary>
	public LeaderSkill(Dictionary<int, t_member_equips_with_master> tmEquip)
	{
		equip_skills = null;
		equipId = 0;
		if (tmEquip != null) {
			foreach (t_member_equips_with_master equip in tmEquip.Values) {
				equip_skills = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(equip.skill_group, equip.lv);
				if (equip_skills != null) {
					equipId = equip.m_equip_id;
					Debug.Log(string.Format("LeaderSkill:{0}", equip_skills.name));
					break;
				}
			}
		}
		triggerCount = 0;
	}


	private float	AllAttackParameter { get; set; }
	private float	FireAttackParameter { get; set; }
	private float	WaterAttackParameter { get; set; }
	private float	EarthAttackParameter { get; set; }
	private float	WindAttackParameter { get; set; }
	public float	MaxTimeParameter { get; set; }
	public float	DamageCutParameter { get; set; }
	public float	HPRecoveryParameter { get; set; }

	public string	name {
		get { return equip_skills == null ? string.Empty : equip_skills.name; }
	}
	public string description
	{
		get { return equip_skills == null ? string.Empty : equip_skills.description; }
	}



	public void init()
	{
		skillCanUsed = false;

		AllAttackParameter = 0;
		FireAttackParameter = 0;
		WaterAttackParameter = 0;
		EarthAttackParameter = 0;
		WindAttackParameter = 0;
		DamageCutParameter = 0;
		HPRecoveryParameter = 0;
		MaxTimeParameter = 0;
	}

	public int getId
	{
		get { return equip_skills == null || ! skillCanUsed ? 0 : equip_skills.id; }
	}

	public bool isHealCategory
	{
		get { return equip_skills != null && skillCanUsed && equip_skills.category == (int)CATEGORY.HEAL; }
	}
	
	/// <summary>
	/// Only ALL triggers, and COMBO triggers whose combo reaches require, report true; with require
	/// 5, combo 4 gives false and 5 gives true. Other triggers and a null skill give false.
	/// </summary>
	public bool isLeaderSkillUsed (int combo)
	{
		if (equip_skills != null) {
			if (equip_skills.trigger == (int)TRIGGER.ALL) {
				return true;
			}
			if (equip_skills.trigger == (int)TRIGGER.COMBO && combo >= equip_skills.require) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The all-element bonus is always included and each element adds its own; with all 0.1 and
	/// fire 0.2, FIRE gives 0.3. ATTRIBUTE.ICE reads the water value.
	/// </summary>
	public float	getAttackParameter(ATTRIBUTE attrib)
    {
        float temp = this.AllAttackParameter;
        // Attributes with no case here, such as HEAL, get only the all-element bonus.
        switch (attrib)
        {
        case ATTRIBUTE.FIRE:
            temp += this.FireAttackParameter;
            break;
        case ATTRIBUTE.ICE:
            temp += this.WaterAttackParameter;
            break;
        case ATTRIBUTE.EARTH:
            temp += this.EarthAttackParameter;
            break;
        case ATTRIBUTE.WIND:
            temp += this.WindAttackParameter;
            break;
        }
        return temp;
    }



    // Battleバー発動時
    public void	SetParameter(int combo)
    {
		if( equip_skills == null )
			return;

		// Only COMBO is checked here; any other trigger value goes on to apply the skill.
		if (equip_skills.trigger == (int)TRIGGER.COMBO && combo < equip_skills.require) {
			return;
		}

        // Each call overwrites rather than adds, and types with no case here still mark the skill
        // usable below.
        switch (equip_skills.type)
        {
		case (int)TYPE.ATTACK_ALL:			// 全部
            this.AllAttackParameter = equip_skills.parameter;
            break;
		case (int)TYPE.ATTACK_FIRE:
            this.FireAttackParameter = equip_skills.parameter;
            break;
		case (int)TYPE.ATTACK_WATER:
            this.WaterAttackParameter = equip_skills.parameter;
            break;
		case (int)TYPE.ATTACK_EARTH:
            this.EarthAttackParameter = equip_skills.parameter;
            break;
		case (int)TYPE.ATTACK_WIND:			// 風
            this.WindAttackParameter = equip_skills.parameter;
            break;
		case (int)TYPE.TIMER:			// Ultimateの制限時間
            this.MaxTimeParameter = equip_skills.parameter;
            break;
		case (int)TYPE.DAMAGE_CUT:		// ダメージカット
            this.DamageCutParameter = equip_skills.parameter;
            break;
		case (int)TYPE.HEAL:			// HP回復効果
			this.HPRecoveryParameter = equip_skills.parameter;
			break;
        }
        this.skillCanUsed = true;
		// ALL triggers count up on every call, while any other trigger resets the count to 1.
		if (equip_skills.trigger == (int)TRIGGER.ALL) {
			triggerCount ++;
		} else {
			triggerCount = 1;
		}
    }
}
