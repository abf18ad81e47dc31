/*
 * Drives one battle unit's on-screen actions. Public calls such as attack, damage and intro reset
 * a small step machine that Update advances each frame, waiting on timers, on isAnimFinished and
 * on the disappearance of Effect or Skill child objects. Start reads the unit's index from its
 * GameObject name, places it from a formation table by party size, and spawns a shadow that
 * LateUpdate keeps under the sprite. Skill charge lives in status, maxStatus and a three-slot
 * turnAtValues queue, and some updates also write it into battle.tmResume, which initSkillTurn
 * reads back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unit : MonoBehaviour
{

	[SerializeField] private GameObject[] animList;
	[SerializeField] private GameObject[] effectList;
	[SerializeField] private GameObject prefabShadow;
	private GameObject shadowObject;
	
	private Battle battle;
	private BattleEffect batefct;
	
	public int id;

	private t_member_units_with_master tmUnit;
	public Dictionary<int, t_member_equips_with_master> tmEquip;
	public float equipHp = 0f;
	public float equipAtk = 0f;

	public bool scrollFlag;

	/// <summary>
	/// actionStep value meaning all steps are done; Update then only waits for the last animation
	/// before switching to idle.
	/// </summary>
	private const int ACTION_END = 99;
	private bool actionFlag;
	private int actionStep;
	private float actionWait;
	private eANIM actionAnim;
	private eSKILL actionSkill;
	private int nextSkillId;
	public bool isAnimFinished;
	/// <summary>
	/// Values index animList, so the inspector array must follow this order; WAIT1 plus
	/// tmUnit.anim_type selects the idle clip.
	/// </summary>
	private enum eANIM
	{
		ATTACK = 0,
		ATTACK_END,
		DAMAGE,
		SKILL_START,
		SKILL_ATTACK,
		SKILL_END,
		INTRO,
		WAIT1,
		WAIT2
	};
	/// <summary>
	/// Values index effectList, so that array must follow this order.
	/// </summary>
	private enum eEFCT
	{
		ATTACK = 0,
		DAMAGE,
		SKILL_START
	};
	/// <summary>
	/// The values are also turnAtValues indexes, so addSkillTurn(ADD_TURN, int) can write slot 1 or
	/// 2 but never slot 0.
	/// </summary>
	public enum ADD_TURN
	{
		OVER_KILL = 1,
		NEXT_TURN = 2
	}

	private CharStatus status, maxStatus;
	public Enemy attackTarget;
	public float attackDamage = 0;
	public float skillDamageUp = 1f;
	public bool attackKillerFlg = false;
	public m_skills mSkill;
	public m_request_skills mRequestSkill;
	/// <summary>
	/// Slot 0 is the charge isSkillCanUse checks; slots 1 and 2 hold charges for later turns and
	/// shift down one place on nextSkillTurn.
	/// </summary>
	private int[] turnAtValues = { 0, 0, 0 };
	public float[] popupValue = { 0, 0, 0 };

	/// <summary>
	/// Indexed as [party size minus one, unit id, x or y]; setPosition doubles both values, so with
	/// three units, unit 1 reads {40, 40} and stands at (80, 80).
	/// </summary>
	private int[,,] tblFormation =
		{
			{
				{ 40, 40 }, // 00:1人,
				{ 73, 10 }, // 01
				{ 91, 20 }, // 02
				{ 109, 30 }, // 03
				{ 0, 0 }, // 04
				{ 18, 10 }, // 05
				{ 36, 20 }, // 06
				{ 54, 30 }, // 07
			},
			{
				{ 21, 25 }, // 00:2人,
				{ 49, 55 }, // 01
				{ 91, 20 }, // 02
				{ 109, 30 }, // 03
				{ 0, 0 }, // 04
				{ 18, 10 }, // 05
				{ 36, 20 }, // 06
				{ 54, 30 }, // 07
			},
			{
				{ 10, 20 }, // 00:3人,
				{ 40, 40 }, // 01
				{ 60, 60 }, // 02
				{ 109, 30 }, // 03
				{ 0, 0 }, // 04
				{ 18, 10 }, // 05
				{ 36, 20 }, // 06
				{ 54, 30 }, // 07
			},
			{
				{ 0, 10 }, // 00:4人,
				{ 20, 27 }, // 01
				{ 40, 44 }, // 02
				{ 60, 61 }, // 03
				{ 0, 0 }, // 04
				{ 18, 10 }, // 05
				{ 36, 20 }, // 06
				{ 54, 30 }, // 07
			},
			{
				{ 50, 20 }, // 00:5人,
				{ 75, 40 }, // 01
				{ 100, 60 }, // 02
				{ 5, 30 }, // 03
				{ 30, 50 }, // 04
				{ 36, 15 }, // 05
				{ 45, 25 }, // 06
				{ 63, 35 }, // 07
			},
			{
				{ 65, 20 }, // 00:6人,
				{ 85, 40 }, // 01
				{ 105, 60 }, // 02
				{ 5, 20 }, // 03
				{ 25, 40 }, // 04
				{ 45, 60 }, // 05
				{ 45, 25 }, // 06
				{ 63, 35 }, // 07
			},
			{
				{ 50, 10 }, // 00:7人,
				{ 68, 27 }, // 01
				{ 86, 44 }, // 02
				{ 104, 61 }, // 03
				{ 0, 19 }, // 04
				{ 18, 36 }, // 05
				{ 34, 53 }, // 06
				{ 67, 35 }, // 07
			},
			{
				{ 60, 10 }, // 00:8人,
				{ 78, 27 }, // 01
				{ 96, 44 }, // 02
				{ 114, 61 }, // 03
				{ 0, 10 }, // 04
				{ 18, 27 }, // 05
				{ 36, 44 }, // 06
				{ 54, 61 }, // 07
			},
		};

	protected void Awake()
	{
		// Lookups are by exact object name and happen in Awake so that Start, initSkillTurn and
		// setPosition can already use battle.
		battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
		batefct = GameObject.Find("BattleEffect").GetComponent<BattleEffect>();
		status = new CharStatus();
		maxStatus = status.Clone();
		skillDamageUp = 1.0f;
		actionSkill = eSKILL.NONE;
	}

	protected void Start()
	{
	    // Convert.ToInt32 throws FormatException unless the object name is an integer; the id then
	    // selects formation slot, draw depth, resume slot and skill icon.
	    id = System.Convert.ToInt32(name);
		// Only the unit named 0 caches the animation and effect prefabs.
		if (id == 0) {
			prefabCache();
		}
		initSkillTurn();
		setPosition();
	}

	private void prefabCache()
	{
		Utility.CachePrefab(animList);
		Utility.CachePrefab(effectList);
	}

    protected void Update()
	{
		// Skill effects chain at most twice. When the Skill child disappears, the queued id plays
		// and is cleared to -1; on the next disappearance actionSkill returns to NONE, which is
		// what isSkillFinished reports.
		if (actionSkill != eSKILL.NONE && endSkillEffect)
		{
			if (nextSkillId < 0)
				actionSkill = eSKILL.NONE;
			else
			{
				setSkillEffect(nextSkillId);
				nextSkillId = -1;
			}
		}
		if (actionFlag)
		{
			// Subtracting deltaTime may overshoot below zero; that is clamped and the step runs in
			// the same frame the wait ends.
			if (actionWait > 0)
			{
				if ((actionWait -= Time.deltaTime) > 0)
					return;
				actionWait = 0;
			}
			if (actionStep == ACTION_END)
			{
				// isActionFinished stays false until the final animation reports finished and the
				// idle clip starts.
				if (isAnimFinished)
				{
					actionFlag = false;
					setAnimation(eANIM.WAIT1 + tmUnit.anim_type);
				}
			}
			else
			{
				switch (actionAnim)
				{
					case eANIM.ATTACK:
						// Attack steps: 0 plays the clip; 1 waits for it and spawns the hit
						// effect; 2 deals damage; 3 waits for the effect, then ends.
						if (actionStep == 0)
						{
							setAnimation(eANIM.ATTACK);
							nextAction();
						}
						else if (actionStep == 1 && isAnimFinished)
						{
							setEffect(eEFCT.ATTACK);
							actionWait = 0.05f; // wait
							nextAction();
						}
						else if (actionStep == 2)
						{
							// The target and damage are cleared so the hit lands once even if the
							// step repeats.
							if (attackTarget != null)
							{
								battle.setMaxDamage(attackDamage);
								attackTarget.damage(attackDamage, attrib, attackKillerFlg);
								attackTarget = null;
								attackDamage = 0;
							}
							actionWait = 0.05f; // wait
							nextAction();
						}
						else if (actionStep == 3 && endUsualEffect)
						{
							// The next unit's attack starts before this unit's end animation
							// plays.
							battle.nextUnitAttack(id);
							setAnimation(eANIM.ATTACK_END);
							endAction();
						}
						break;
					// action set isAnimFinished, so step 0 plays SKILL_START at once; step 1 waits
					// for it, then plays SKILL_START + 1, which is SKILL_ATTACK.
					case eANIM.SKILL_START:
						if (isAnimFinished)
						{
							setAnimation(eANIM.SKILL_START + actionStep);
							if (actionStep == 0)
								nextAction();
							else
								endAction();
						}
						break;
					// INTRO, DAMAGE and SKILL_END play one clip and end.
					default:
						setAnimation(actionAnim);
						endAction();
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs after Update so the scroll follow and shadow use this frame's final child position.
	/// </summary>
	protected void LateUpdate()
	{
		Transform child = transform.Find("Unit");
		if (child != null)
		{
			if (scrollFlag)
				child.localPosition = battle.panelBg[0].localPosition;
			// 影位置の調整
			if (shadowObject != null)
			{
				Vector3 pos = child.localPosition;
				pos.y = 8f;
				// The shadow takes the child's x and z offset but a fixed y of 8 above the unit's
				// own position.
				shadowObject.transform.localPosition = transform.localPosition + pos;
			}
		}
	}

	/// <summary>
	/// The shadow is parented under ../Shadow, not under this unit, so it would outlive the unit
	/// without this call.
	/// </summary>
	protected void OnDestroy()
	{
		// 影の削除
		if (shadowObject != null)
		{
			Destroy(shadowObject);
		}
	}

	/// <summary>
	/// Disables the Animator so it stops driving the child's transform; initPos then restores the
	/// identity pose.
	/// </summary>
	public void animationFinished(bool initPos = true)
	{
		isAnimFinished = true;
		Transform child = transform.Find("Unit");
		if (child != null)
		{
			Animator animator = child.GetComponent<Animator>();
			if (animator != null)
				animator.enabled = false;
			if (initPos)
			{
				child.localPosition = Vector3.zero;
				child.localEulerAngles = Vector3.zero;
				child.localScale = Vector3.one;
			}
		}
	}

	public void intro()
	{
		animationFinished(false);
		action(eANIM.INTRO);
		// Staggers entrances by unit: id 2 waits 2 × 3 / 30 = 0.2 s.
		actionWait = id * 3 * (1f / 30f); // ウェイト挿入
		scrollFlag = false;
	}
	public void attack()
	{
		action(eANIM.ATTACK);
	}
	public void skillStart()
	{
		action(eANIM.SKILL_START);
		setEffect(eEFCT.SKILL_START);
	}
	public void skillEnd()
	{
		action(eANIM.SKILL_END);
	}
	public void damage()
	{
		action(eANIM.DAMAGE);
		// Random.Range(0, 4) with ints yields 0 to 3, so waits are 0, 0.05, 0.1 or 0.15 s.
		if (id == 0)
			setEffect(eEFCT.DAMAGE);
		else
		{
			// ダメージ時はランダムで0～3フレームウェイト
			actionWait = UnityEngine.Random.Range(0, 4) * 0.05f;
		}
	}
	/// <summary>
	/// Any running action restarts from step 0 with no wait.
	/// </summary>
	private void action(eANIM anim)
	{
		actionFlag = true;
		actionAnim = anim;
		actionStep = 0;
		actionWait = 0;
		// Set true so the first step is not held by an earlier animation still flagged as playing.
		isAnimFinished = true;
	}
	private void nextAction()
	{
		actionStep++;
	}
	private void endAction()
	{
		actionStep = ACTION_END;
	}
	public bool isActionFinished
	{
		get { return !actionFlag; }
	}
	public bool isSkillFinished
	{
		get { return actionSkill == eSKILL.NONE; }
	}
	// 通常攻撃エフェクト終了チェック
	private bool endUsualEffect
	{
		// Transform.Find with a plain name checks direct children only.
		get { return transform.Find("Effect") == null; }
	}
	// 特技エフェクト終了チェック
	private bool endSkillEffect
	{
		get { return transform.Find("Skill") == null; }
	}
	public void skillEffect(eSKILL skill)
	{
		// Index 0 plays now; index 1 is queued for Update, and a negative value means no
		// follow-up.
		int[] index = batefct.getSkillEffectIndex(skill);
		actionSkill = skill;
		nextSkillId = index[1];
		setSkillEffect(index[0]);
	}

	// ユニットの位置
	private void setPosition()
	{
		// Both indexes must fit the table: party size 1 to 8 and id 0 to 7, or the lookup throws
		// IndexOutOfRangeException.
		int unitCount = battle.unitCount - 1;
		int pos_x = tblFormation[unitCount, id, 0];
		int pos_y = tblFormation[unitCount, id, 1];
		transform.localPosition = new Vector3(pos_x * 2, pos_y * 2);
		transform.localScale = Vector3.one;
		Transform child = transform.Find("Unit");
		if (child != null)
			child.localPosition = new Vector3(-380f, 0f);
		// Depth runs 58 for unit 0 down to 44 for unit 7.
		gameObject.GetComponent<UIPanel>().depth = 58 - id * 2; // 小さい方が手前に
		// The shadow is created under the sibling Shadow object, which OnDestroy relies on.
		shadowObject = Utility.CreatePrefab(id, prefabShadow, transform.Find("../Shadow").gameObject, -1);
	}

	// アニメーションの設定
	private void setAnimation(eANIM anim)
	{
		isAnimFinished = false;
		// Clearing isAnimFinished makes waiting steps hold until animationFinished is called
		// again.
		Utility.SetAnimation("Unit", gameObject, animList[(int)anim], battle.unitAtlas[unitId], SUJAtlasCacheManager.GetUnitSpriteNameB(unitId), 0);
	}

	// エフェクトの設定
	private void setEffect(eEFCT effect)
	{
		// The effect is lifted by half the Unit sprite's height so it centres on the body.
		GameObject instance = Utility.CreatePrefab("Effect", effectList[(int)effect], gameObject, 9);
		Vector2 size = Utility.GetSpriteSize(gameObject, "Unit");
		instance.transform.localPosition += new Vector3(0, size.y / 2);
	}
	private void setSkillEffect(int skill)
	{
		GameObject effect = batefct.getSkillEffect(skill);
		// With no effect prefab nothing is spawned, so endSkillEffect is true on the next Update
		// and the chain moves on.
		if (effect != null)
		{
			GameObject instance = Utility.CreatePrefab("Skill", effect, gameObject, 9);
			Vector2 size = Utility.GetSpriteSize(gameObject, "Unit");
			instance.transform.localPosition += new Vector3(0, size.y / 2);
			// Skills 46 to 50 are shrunk to 0.6 and moved down by a quarter of the sprite height,
			// leaving them centred a quarter above the base.
			if (46 <= skill && skill <= 50)
			{
				instance.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				instance.transform.localPosition -= new Vector3(0, size.y / 4);
			}
		}
	}

	// ステータスの設定
	public void setStatus(float hp, float atk, float def = 0)
	{
		float value;
		// Current and maximum hp and atk start equal.
		value = hp; hpAtMaxStatus = value; hpAtStatus = value;
		value = atk; atkAtMaxStatus = value; atkAtStatus = value;
	}
	public float hpAtStatus
	{
		get { return status.hp; }
		set { status.hp = value; }
	}
	public float atkAtStatus
	{
		get { return status.atk; }
		set { status.atk = value; }
	}
	public float hpAtMaxStatus
	{
		get { return maxStatus.hp; }
		set { maxStatus.hp = value; }
	}
	public float atkAtMaxStatus
	{
		get { return maxStatus.atk; }
		set { maxStatus.atk = value; }
	}
	public int turnAtStatus
	{
		get { return status.skillTurn; }
	}
	public int turnAtMaxStatus
	{
		get { return maxStatus.skillTurn; }
	}
	public int turnAtValue
	{
		get { return turnAtValues[0]; }
	}

	// ステータスの設定
	public void setMemberUnit(t_member_units_with_master tmunit)
	{
		tmUnit = tmunit;
	}

	// パーティ装備設定
	public void setLeaderEquip(int equipId, Dictionary<int, t_member_equips_with_master> equip)
	{
		tmEquip = null;
		equipHp = 0;
		equipAtk = 0;
		// A nonpositive id or null dictionary leaves no equipment and zero bonuses; an id absent
		// from the dictionary makes the indexer throw KeyNotFoundException.
		if (equip != null && equipId > 0) {
			t_member_equips_with_master tmEquip_tmp = equip[equipId];
			if (tmEquip_tmp != null) {
				tmEquip = new Dictionary<int, t_member_equips_with_master>();
				tmEquip.Add(equipId, tmEquip_tmp);
	            equipHp += tmEquip_tmp.hp;
	            equipAtk += tmEquip_tmp.atk;
			}
		}
	}
	public void setPartnerEquip(Dictionary<int, t_member_equips_with_master> equip, int equip_hp, int equip_atk)
	{
		// Replaces the whole equipment map and bonuses with the caller's values.
		tmEquip = equip;
		equipHp = equip_hp;
		equipAtk = equip_atk;
	}
	public int unitId
	{
		get { return tmUnit.m_unit_id;  }
	}
	public ATTRIBUTE attrib
	{
		get { return (ATTRIBUTE)tmUnit.nature_type;  }
	}
	public string unitName
	{
		get { return tmUnit.name;  }
	}
	public float hpWithKiller
	{
		get { return tmUnit.hp; }
	}
	public float attackWithKiller
	{
		get { return tmUnit.atk; }
	}

	public int rare
	{
		get { return tmUnit.rare; }
	}
	
	public int skillLevel
	{
		get { return status.skillLv; } // レベル設定前に呼んだ時は参照できない
	}

	// スキルレベル設定(スキルレベル設定前にリソース取得、スキル取得、カード設定しないこと)
	public void setSkillLevel(int skillLv)
	{
		// スキルレベル設定
		status.skillLv = skillLv;
		maxStatus.skillLv = skillLv;
		// 最大チャージ数算出
		maxStatus.skillTurn -= (skillLv - 1);
		// Call after setSkillById, which resets the max charge to need_turn; need_turn 5 at level
		// 3 gives 3, and at level 7 gives -1, raised to 1.
		if (maxStatus.skillTurn <= 0)
			maxStatus.skillTurn = 1;
		// 現在チャージ数が最大チャージ数より大きかったら最大にしておく
		if (status.skillTurn > maxStatus.skillTurn)
		{
			status.skillTurn = maxStatus.skillTurn;
		}
	}

	// アビリティの設定
	private bool isSkillHave { get { return mSkill != null; } }
	/// <summary>
	/// Compares slot 0 of turnAtValues, not status.skillTurn, with the maximum.
	/// </summary>
	public bool isSkillCanUse { get { return isSkillHave && (turnAtValue >= turnAtMaxStatus); } }
	public int skillId { get { return isSkillHave ? mSkill.id : 0; } }
	public string skillName { get { return isSkillHave ? mSkill.name : string.Empty; } }
	public int skillEffTurn { get { return isSkillHave ? mSkill.getSkillTurn(skillLevel) : 0; } }
	public int skillNeedTurn { get { return isSkillHave ? mSkill.need_turn : 0; } }
	/// <summary>
	/// Without a skill, the attribute falls back to value 1.
	/// </summary>
	public ATTRIBUTE skillAttrib { get { return (ATTRIBUTE)(isSkillHave ? mSkill.eff_nature_type : 1); } }
	public int skillParam { get { return isSkillHave ? mSkill.eff_param : 0; } }
	public float skillParamEx { get { return isSkillHave ? mSkill.getSkillParam(skillLevel, tmUnit.rare) : 0f; } }
	public SKILL.TYPE skillType { get { return (SKILL.TYPE)(isSkillHave ? mSkill.type : 0); } }
	public SKILL.TARGET skillEffTarget { get { return (SKILL.TARGET)(isSkillHave ? mSkill.eff_target : 0); } }
	public SKILL.RANGE skillEffRange { get { return (SKILL.RANGE)(isSkillHave ? mSkill.eff_range : 0); } }
	public string skillDescription { get { return isSkillHave ? mSkill.getDescription(skillLevel, tmUnit.rare) : string.Empty; } }
	public int skillRequestSkillsId { get { return isSkillHave ? mSkill.m_request_skills_id : 0; } }

	public void setSkillById()
	{
		// ステータスにスキル情報を設定しておく
		status.skillId = tmUnit.m_skill_id;
		maxStatus.skillId = tmUnit.m_skill_id;
		// スキル情報の参照
		Dictionary<int, m_skills> skillList = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList();
		// With an unknown or null skill, mSkill and the charge values keep what they had.
		if (skillList.ContainsKey(status.skillId))
		{
			mSkill = skillList[status.skillId];
			if (mSkill != null)
			{
				status.skillTurn = 0;
				maxStatus.skillTurn = mSkill.need_turn;
			}
		}
	}

	private void initSkillTurn()
	{
		// A resumed battle restores this unit's saved charge; all three slots then start equal to
		// it.
		if (battle.tmResume.isResumeUnit)
		{
			status.skillTurn = battle.tmResume.skillTurn[id];
		}
		turnAtValues[0] = turnAtValues[1] = turnAtValues[2] = turnAtStatus;
	}
	// スキルサイクルリセット
	public void resetSkillTurn()
	{
		// Zeroes the saved resume value as well as every local charge.
		battle.tmResume.skillTurn[id] = status.skillTurn = turnAtValues[0] = turnAtValues[1] = turnAtValues[2] = 0;
	}
	// 次回スキルサイクル設定
	public void nextSkillTurn()
	{
		// Slots shift down and slot 2 keeps its value: {2, 3, 4} becomes {3, 4, 4}.
		turnAtValues[0] = turnAtValues[1];
		turnAtValues[1] = turnAtValues[2];
		battle.skillIcons[id].skillCanUse(isSkillCanUse, true);
	}
	// スキルサイクル最大
	public void maxSkillTurn()
	{
		status.skillTurn = turnAtValues[0] = turnAtValues[1] = turnAtValues[2] = maxStatus.skillTurn;
	}
	// index別スキルサイクル追加
	public void addSkillTurn(ADD_TURN index, int value)
	{
		// With max 5 and charge 4, adding 2 at NEXT_TURN clamps to 5, saves it to tmResume and
		// sets slot 2 to 5.
		status.skillTurn += value;
		if (status.skillTurn > maxStatus.skillTurn)
		{
			status.skillTurn = maxStatus.skillTurn;
		}
		battle.tmResume.skillTurn[id] = status.skillTurn;
		turnAtValues[(int)index] = status.skillTurn;
	}
	// スキルサイクル追加
	public void addSkillTurn(int value)
	{
		// Each slot and the current charge grow by value and are clamped to the maximum
		// separately.
		for (int index = 0; index < turnAtValues.Length; index++)
		{
			turnAtValues[index] += value;
			if (turnAtValues[index] > maxStatus.skillTurn)
			{
				turnAtValues[index] = maxStatus.skillTurn;
			}
		}
		status.skillTurn += value;
		if (status.skillTurn > maxStatus.skillTurn)
		{
			status.skillTurn = maxStatus.skillTurn;
		}
		battle.skillIcons[id].skillCanUse(isSkillCanUse, false);
	}

}
