/*
 * Plays skill and damage-cut effects by spawning prefabs as children of this object. A skill
 * becomes an eSKILL value that indexes tblSkillEffect to give up to two prefab indexes into
 * skillList; the first is spawned at once and the second is held in nextSkillId. Update polls each
 * frame for the child named Skill and, once it is gone, spawns the held second effect at the
 * stored position or clears actionSkill, which isSkillFinished reports. The damage-cut methods
 * spawn a shield prefab and set its particle colour and percentage label from the given rates and
 * attributes.
 */
using UnityEngine;

public class BattleEffect : MonoBehaviour
{
	[SerializeField]
	GameObject[] skillList;
	[SerializeField]
	GameObject[] damageCut;
		
	eSKILL actionSkill;
	int nextSkillId;
	Vector3 dispPos;

    const int NO = -1;  // スキルがない場合
	/// <summary>
	/// Each row, indexed by the integer value of eSKILL, holds the skillList indexes of the first
	/// and second effect, and NO marks a missing effect; row order must follow the eSKILL
	/// declaration.
	/// </summary>
	int[,] tblSkillEffect = new int[,] {
		{NO,NO},			// NONE
		{0,1},
		{2,3},
		{4,5},
		{6,7},
		{8,9},
		{10,11},
		{12,13},
		{14,15},
		{16,NO},

		{17,18},
		{19,20},
		{21,22},
		{23,24},
		{25,NO},
		{26,27},
		{28,29},

		{30,31},
		{32,33},
		{34,35},
		{36,NO},

		{37,NO},
		{38,NO},
		{39,NO},
		{40,NO},
		{41,NO},

		{42,NO},
		{43,NO},
		{44,NO},
		{45,NO},
		{46,NO},

		{47,NO},

		{48,NO},
		{49,NO},
		{50,NO},
		{51,NO},
		{52,NO},
		{53,NO},

		{54,NO},
		{55,NO},

	};

    /// <summary>
    /// スキル効果Indexを返す(1/2ターン目)
    /// </summary>
    public int[] getSkillEffectIndex(eSKILL skill)
    {
        // Builds a new two-element array from the row, so callers may change it without touching
        // the table.
        int[] effectIndex = new int[2];
        effectIndex[0] = tblSkillEffect[(int)skill, 0];
        effectIndex[1] = tblSkillEffect[(int)skill, 1];

        return effectIndex;
    }

    /// <summary>
    /// スキル演出が終わったか
    /// </summary>
    /// <value>
    /// <c>true</c> if is skill finished; otherwise, <c>false</c>.
    /// </value>
    public bool isSkillFinished
    {
        get { return actionSkill == eSKILL.NONE; }
    }

	/// <summary>
	/// アニメーションが終了したか
	/// </summary>
	/// <value>
	/// <c>true</c> if anim finished; otherwise, <c>false</c>.
	/// </value>
	bool animFinished
	{
		// setSkillEffect spawns its prefab under the name Skill, so the effect counts as finished
		// once no child with that name is found.
		get { return transform.Find("Skill") == null; }
	}

	// Use this for initialization
	void Start ()
	{
		// prefabのキャッシュ
		Utility.CachePrefab(skillList);

		// アクションスキルなし
		actionSkill = eSKILL.NONE;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The second effect starts only after the first child is gone, and actionSkill clears on
		// the poll after the last one ends; row {0,1} spawns prefab 0, then prefab 1, then
		// finishes, while {16,NO} finishes right after prefab 16.
		if (actionSkill != eSKILL.NONE) {
			// エフェクト持続時間中?
			if (animFinished) {
				// ２回目のエフェクトはこちらでプレハブ作成
				if (nextSkillId >= 0) {
					// ２回目の演出を作成
					setSkillEffect(nextSkillId, dispPos);
					// Reset to -1 so the next poll that finds no child ends the sequence instead
					// of spawning again.
					nextSkillId = -1;
				} else {
					// すべて終了
					actionSkill = eSKILL.NONE;
				}
			}
		}
	}
#region public メソッド
	/// <summary>
	/// スキル効果の再生（Enum版）
	/// </summary>
	/// <param name='skill'>
	/// 再生するスキルのEnum
	/// </param>
	/// <param name='pos'>
	/// 表示位置
	/// </param>
	public void skillEffect(eSKILL skill, Vector3 pos) {
		int[] index = getSkillEffectIndex(skill);
		// Starting a skill while another runs overwrites actionSkill and the pending second
		// effect.
		actionSkill = skill;
		nextSkillId = index[1];		// 2
		setSkillEffect(index[0], pos);		// 1
	}
	
	/// <summary>
	/// スキル効果の再生（MasterData.SKILL.DATA版）
	/// </summary>
	/// <param name='skill'>
	/// 再生するスキルのMasterData.SKILL.DATA
	/// </param>
	/// <param name='pos'>
	/// 表示位置
	/// </param>
	public void skillEffect(SKILL.DATA skillData, Vector3 pos) {
		skillEffect(skillFileNameByType(skillData), pos);
	}
	
	/// <summary>
	/// スキルエフェクトプレハブの作成
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='pos'>
	/// エフェクトの表示位置.
	/// </param>
	private void setSkillEffect(int index, Vector3 pos) {
		// A negative or out-of-range index, such as NO, gives null from getSkillEffect, so nothing
		// spawns and dispPos keeps its old value.
		GameObject root = getSkillEffect(index);
		if (root != null) {
			GameObject obj = Utility.CreatePrefab("Skill", root, gameObject, -1);
			obj.transform.localPosition = pos;
			// Stored so Update can place the second effect at the same position as the first.
			this.dispPos = pos;
			// デバッグログ(スキルエフェクト名を表示)
			Debug.Log(skillList[index].name);
		}
	}
	
	/// <summary>
	/// スキルエフェクトプレハブの取得
	/// </summary>
	/// <returns>
	/// The skill effect.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public GameObject getSkillEffect(int index) {
		return (index < 0 || index >= skillList.Length) ? null : skillList[index];
	}
	
	/// <summary>
	/// スキルIDをeSKILLパラメータに変換する
	/// </summary>
	/// <returns>
	/// The skill file name by type.
	/// </returns>
	/// <param name='skillData'>
	/// Skill data.
	/// </param>
	public eSKILL skillFileNameByType(SKILL.DATA skillData) {
		switch (skillData.type) {
		// Per-range skills are found by offset from the first member: effRange - 1 is added, so
		// effRange 3 gives ATK_UP_FIRE + 2, and RANGE.ALL picks the all-range member instead; the
		// members must be declared consecutively in that order.
		case SKILL.TYPE.DAMAGE_UP:		return skillData.effRange == SKILL.RANGE.ALL ? eSKILL.ALL_ATK : eSKILL.ATK_UP_FIRE + ((int)skillData.effRange - 1);
		case SKILL.TYPE.SEALED:			return skillData.effRange == SKILL.RANGE.ALL ? eSKILL.SEAL_ALL : eSKILL.SEAL_FIRE + ((int)skillData.effRange - 1);
		case SKILL.TYPE.DAMAGE_REPEL:	return skillData.effRange == SKILL.RANGE.ALL ? eSKILL.DAMAGE_REVEAL_HP_ALL : eSKILL.DAMAGE_REVEAL_HP_FIRE + ((int)skillData.effRange - 1);
		// maxTurn 1 selects the one-turn member; any other value selects the other one.
		case SKILL.TYPE.DAMAGE_CUT:		return skillData.maxTurn == 1 ? eSKILL.DAMAGE_CUT_TURN1 : eSKILL.DAMAGE_CUT_TURN3;
		case SKILL.TYPE.EXTEND_TIME:	return skillData.maxTurn == 1 ? eSKILL.EXTEND_TIME : eSKILL.WISH_POWER;
			
		case SKILL.TYPE.ALL_INTO_CARD:	return eSKILL.SPECIAL;
		case SKILL.TYPE.REVERSE_JOKER:	return eSKILL.SPECIAL;
		case SKILL.TYPE.CARD_ATTRIB:	return eSKILL.SPECIAL;
		case SKILL.TYPE.CARD_PLUS:		return eSKILL.SPECIAL;
		case SKILL.TYPE.FORCE_COMBO:	return eSKILL.SPECIAL;
		
		case SKILL.TYPE.DRAIN:			return eSKILL.STOP_ALL;
		// Attack effects sit four members apart per attribute, so effAttrib 2 gives ATTACK_FIRE +
		// 4.
		case SKILL.TYPE.ATTACK_DAMAGE:	return eSKILL.ATTACK_FIRE + ((int)skillData.effAttrib - 1) * 4;

        case SKILL.TYPE.FIXID_DAMAGE:
			// Fixed-damage skills choose by skill id: ids 5, 10 and 24 give NOTYPE2, ids 15 and 29
			// give NOTYPE3, and any other id gives NOTYPE1.
			switch (skillData.skillId) {
			case 5:
			case 10:
			case 24:
				return eSKILL.NOTYPE2;		// 「空」属性扱い

			case 15:
			case 29:
				return eSKILL.NOTYPE3;		// 「空」属性扱い

			default:
				return eSKILL.NOTYPE1;		// ノンタイプ
			}
				
		// Unlisted types map to NONE, whose table row holds no effect, so skillEffect then spawns
		// nothing.
		default:						return eSKILL.NONE;
		}
	}
	
	/// <summary>
	/// 防御演出の作成
	/// </summary>
	/// <returns>
	/// 作成した防御演出
	/// </returns>
	public GameObject setDamageCutEffect(int type, float[] rate, ATTRIBUTE[] attrib) {
		
		SoundManager.Instance.PlaySE (SE_NUM.SE_DUNGEON_SKILL_DAMAGE_CUT, 0, false);
		
		// type 3 uses the second shield prefab and fills two labels; every other value uses the
		// first prefab with one label.
		Transform shield = Utility.CreatePrefab("DmgCut", damageCut[ type != 3 ? 0 : 1 ], gameObject, -1).transform;
		if (type != 3) {
			// HP defence
			shield.localPosition = new Vector3(-60,170);
			// Bit 1 of type selects which rate and attribute to show: 0 or 1 gives index 0, 2
			// gives index 1.
			type = (type >> 1) & 1;
			setEffectData(shield, "Effect_Cutskill_01_sheld01", rate[type], attrib[type]);
		} else {
			// HP and attack
			shield.localPosition = new Vector3(-80,130);
			setEffectData(shield, "Effect_Cutskill_02_sheld01", rate[0], attrib[0]);
			setEffectData(shield, "Effect_Cutskill_02_sheld02", rate[1], attrib[1]);
		}
		
		return shield.gameObject;
	}
    /// <summary>
    /// Variant with one shield, white particles and a blank label, since a rate of 0 clears the
    /// text.
    /// </summary>
    public GameObject setDamageCutEffect()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_CUT, 0, false);

        Transform shield = Utility.CreatePrefab("DmgCut", damageCut[0], gameObject, -1).transform;

        shield.localPosition = new Vector3(0, 170);
        shield.localRotation= new Quaternion(0, 180, 0,0);
        setEffectData(shield, "Effect_Cutskill_01_sheld01", 0, ATTRIBUTE.HEAL);
        return shield.gameObject;
    }
	/// <summary>
	/// 防御力アップエフェクトの値をセット
	/// </summary>
	private void setEffectData(Transform trns, string name, float rate, ATTRIBUTE attrib) {
		ParticleSystem ps = trns.Find(name + "_pt01").GetComponent<ParticleSystem>();
		// Attributes not listed leave the particle start colour as the prefab set it.
		switch (attrib) {
		case ATTRIBUTE.FIRE:	ps.startColor = new Color32( 255,   0,   0, 255);	break;
		case ATTRIBUTE.ICE:	ps.startColor = new Color32(   0, 154, 214, 255);	break;
		case ATTRIBUTE.WIND:	ps.startColor = new Color32(   0, 255, 128, 255);	break;
		case ATTRIBUTE.EARTH:	ps.startColor = new Color32( 188, 118,  69, 255);	break;
		case ATTRIBUTE.HEAL:	ps.startColor = new Color32( 255, 255, 255, 255);	break;
		}
		
		UILabel lbl = trns.Find(name + "_n").GetComponent<UILabel>();
		// The rate is truncated to an int and prefixed with an NGUI colour tag, so 37.9 shows as
		// 37%; a rate of exactly 0 shows nothing.
		lbl.text = rate == 0 ? string.Empty : "[FFFFFF]" + (int)rate + "%";
	}
#endregion	// public メソッド
}
