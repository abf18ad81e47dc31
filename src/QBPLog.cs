/*
 * Fills one battle-log row from the BattleLog assigned to QBLog before Start runs. Start sets the
 * name and time, then picks the title and message. Type 0 rows report an equipment skill, a
 * defeat, a revival or the damage exchanged with a monster. Other types report a unit skill from
 * the skill master list. The leader face then loads by coroutine, and pressing the icon opens that
 * member's unit detail.
 */
using System.Collections.Generic;
using UnityEngine;

public class QBPLog : MonoBehaviour
{
	public BattleLog QBLog;

	protected void Start()
	{
		Utility.SetLabelText(gameObject, "TextName", QBLog.member_name);
		Utility.SetLabelText(gameObject, "TextTime", QBLog.elapsed_time.ToString("HH:mm:ss"));

		if (QBLog.type == 0)
		{
			// The checks run in this order, so a row with a skill id never shows defeat, revival
			// or damage text.
			if (QBLog.skill_id != 0)
			{
				m_equip_skills skillInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipSkillsList()[QBLog.skill_id];
				Utility.SetLabelText(gameObject, "TextTitle", string.Format("[F9FF00]{0} 発動！", skillInfo.name));
				Utility.SetLabelText(gameObject, "TextMessage", string.Format("[241200]{0}", skillInfo.description));
			}
			else if (QBLog.die_flg)
			{
				Utility.SetLabelText(gameObject, "TextTitle", string.Format("[241200]{0}に倒された…", QBLog.monster_name));
				Utility.SetLabelText(gameObject, "TextMessage", string.Empty);
			}
			else if (QBLog.reborn_flg)
			{
				Utility.SetLabelText(gameObject, "TextTitle", "[241200]HPが全回復した！");
				Utility.SetLabelText(gameObject, "TextMessage", string.Empty);
			}
			else
			{
				Utility.SetLabelText(gameObject, "TextTitle", string.Format("[241200]{0}に", QBLog.monster_name));

				string text = string.Empty;
				// Each damage line is added only when it is above zero, so a row with neither
				// value leaves the message empty. A combo count above zero prefixes the dealt
				// damage.
				if (QBLog.damage > 0)
				{
					if (QBLog.combo > 0)
					{
						text += string.Format("[00FF00]{0}[241200]コンボ  ", QBLog.combo);
					}
					text += string.Format("[00FF00]{0}[241200]のダメージを与えた\n", QBLog.damage);
				}

				if (QBLog.damage_oneself > 0)
				{
					text += string.Format("[FF0000]{0}[241200]のダメージを受けた", QBLog.damage_oneself);
				}
				Utility.SetLabelText(gameObject, "TextMessage", text);
			}
		}
		else
		{
			Dictionary<int, m_skills> skillInfos = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList();

			// An unknown skill id leaves the title and message unchanged.
			if (skillInfos.ContainsKey(QBLog.skill_id))
			{
				m_skills skillInfo = skillInfos[QBLog.skill_id];

				Utility.SetLabelText(gameObject, "TextTitle", string.Format("[F9FF00]{0} 発動！", skillInfo.name));

				// A negative damage_oneself means healing and is shown negated, so -250 reads as
				// 250 recovered. This case wins over dealt damage.
				if (QBLog.damage_oneself < 0)
				{
					Utility.SetLabelText(gameObject, "TextMessage", string.Format("HPが[FF00FF]{0}[241200]回復", -QBLog.damage_oneself));
				}
				else if (QBLog.damage > 0)
				{
					Utility.SetLabelText(gameObject, "TextMessage", string.Format("[00FF00]{0}[241200]のダメージを与えた", QBLog.damage));
				}
				else
				{
					// With no heal and no damage, the description depends on the skill level and
					// the rarity of the unit in skill_unit.
					m_units unit = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[QBLog.skill_unit];

					Utility.SetLabelText(gameObject, "TextMessage", string.Format("[241200]{0}", skillInfo.getDescription(QBLog.skill_lv, unit.rare)));
				}
			}
		}

		Battle battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
		StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(gameObject, "SpriteFace"), QBLog.leader_m_unit_id));
	}

	public void onPressUnitIcon()
	{
		Detail detail = GameObject.Find("PanelPopup/PanelDetail").GetComponent<Detail>();
		detail.UnitServerDetail(QBLog.member_id);
	}
}
