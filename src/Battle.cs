/*
 * Runs one battle round of a card-combo dungeon as a Unity MonoBehaviour. The played cards are
 * turned into per-attribute counts, and beforeBattleCB then computes every unit attack, heal,
 * enemy attack and drain before any animation starts. Update replays those results frame by frame
 * through the BATTLE_STEP machine, and the same state (team HP, enemy HP, the active unit skills
 * in aliveSkillList and the resume data in tmResume) is shared by both phases, so the calculation
 * must finish before the step machine reads it. Unit skills use a second machine: skillAttack
 * applies the effect, then repeated execSkillAttack calls play it out. In raid dungeons the flow
 * is wrapped by QB_* server requests, which report damage, refresh the boss HP and timer, and
 * return other members' attacks to show as cut-ins.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class Battle : MonoBehaviour {
	[SerializeField]
	GameObject animBossAlert;
	[SerializeField]
	GameObject prefabSkillIcon;
	[SerializeField]
	GameObject prefabUnit;
	[SerializeField]
	GameObject prefabHeal;
	[SerializeField]
	GameObject[] effectHeal;
	[SerializeField]
	GameObject prefabDrain;
	[SerializeField]
	GameObject prefabEnemy;
	[SerializeField]
	GameObject[] prefabCutinEffect;
	[SerializeField]
	GameObject prefabOverKill;
	[SerializeField]
	GameObject[] prefabLeaderSkill;
	[SerializeField]
	public Transform[] panelBg;
	[SerializeField]
	GameObject panMaxDamage;
	public SUJAtlasCacheManager atlasManager;

	/// <summary>
	/// Scene references resolved once in Awake; the rest of the class assumes they are set.
	/// </summary>
	Dungeon			dungeon;
	PanelMain		panMain;
	public PanelCard	panCard;
	PanelGage		panGage;

	BattleEffect	batefct;
	BattleNumber	batnums;

	/// <summary>
	/// Member, partner, drop and quest-boss data for this battle, created in initDungeonData;
	/// initUnits, initEnemies and the raid participant lookups read it, so that call must come
	/// first.
	/// </summary>
	public BattleMember	tmBattle;
	/// <summary>
	/// Round state kept across actions: turn counters, team HP, over-kill counts and saved unit and
	/// monster skills. It is recreated in initDungeonData and read back by initTeamStatus and
	/// setEnemies.
	/// </summary>
	public BattleResume	tmResume;

	public Dungeon.MAP_TYPE		dungeonType;
	public Dungeon.EVENT		eventId;
	public int					dungeonId;
	public int					stageId;
	int							partyId;
	int							questId;
	public bool					missionTalk;

	m_stages mstage;

	bool actionStartFlg;
	bool skillUseFlg;
	bool questStartFlg;

	/// <summary>
	/// Per-action totals sent by QB_Attack. Damage and heal record only HP actually lost or gained
	/// after clamping, and all three are zeroed at the start of each normal action and each skill.
	/// </summary>
	public float		damageToSelf;
	public float		healToSelf;
	public float		damageToEnemy;

	/// <summary>
	/// Rotation position for the two skill-icon rows (0 upper unit skills, 1 lower card skills),
	/// and the countdown in seconds to the next icon change.
	/// </summary>
	int[]	nowViewSkillIconIndex;
	float	nowViewSkillIconInterval;
	/// <summary>
	/// Counter animation for the max-damage panel: nowDamage climbs toward maxDamage by dltDamage
	/// per frame.
	/// </summary>
	float	nowDamage;
	float	maxDamage;
	float	dltDamage;

	public enum BATTLE_STEP {
		WAIT,
		PARTY_ATTACK,
		LEADER_SKILL,
		SKILL_HEAL,
		ATTACK_START,
		UNIT_ATTACK,
		UNIT_HEAL,
		ENEMY_ATTACK,
		SKILL_DRAIN,
		END_EFFECT,
		BATTLE_END,
	}

	private enum ATTACK_TYPE {
		NORMAL = 0,
		SKILL = 1,
	}

	public struct intoCard {
		public ATTRIBUTE attrib;
		public int number;

		public intoCard(ATTRIBUTE a, int n) {
			attrib = a;
			number = n;
		}
	}
	/// <summary>
	/// Cards counted per attribute, indexed by the integer value of ATTRIBUTE and rebuilt each
	/// action by makeIntoCardList; intoCardCount holds the counts after the combo bonus and drives
	/// attackBefore and healBefore.
	/// </summary>
	public List<intoCard>[] intoCardList;
	public int[]	intoCardCount;
	public BATTLE_STEP	battleStep;
	/// <summary>
	/// Seconds Update waits before running the current step; it does not count down while the
	/// dungeon is paused.
	/// </summary>
	float		battleWait;
	/// <summary>
	/// Time accumulated while isFinishedAction sees unfinished actors; past 300 seconds the check
	/// reports finished anyway.
	/// </summary>
	public float finishTimer;

	public int monsterCount;
	public int monsterLayout;
	m_monster[]	mmonsters;
	/// <summary>
	/// One-based slot of the rare monster in the current wave, 0 for none; setEnemies puts
	/// rareMonster at slot rareIndex - 1.
	/// </summary>
	int rareIndex;
	m_monster rareMonster;
	public Dictionary<int, UIAtlas> enemyAtlas;
	Enemy[] enemies;
	/// <summary>
	/// Alive enemies in attack order, filled by attackEnemyBefore and consumed one per
	/// nextEnemyAttack call.
	/// </summary>
	List<Enemy> attackEnemyList;

	/// <summary>
	/// Raid boss deadline and a leave time five minutes after QB_Leave; DateTime(0) means the
	/// deadline is not yet known, which isRemainBossTime treats as time left.
	/// </summary>
	public DateTime qbBossTime = new DateTime(0);
	public DateTime qbLeaveTime = new DateTime(0);
	[SerializeField]
	GameObject fadeCard;
	[SerializeField]
	GameObject	prefabQBWMember;
	[SerializeField]
	GameObject	prefabQBWLog;
	[SerializeField]
	GameObject	prefabQBPMenber;
	[SerializeField]
	GameObject	prefabQBPLog;
	[SerializeField]
	GameObject	prefabQBPUser;
	[SerializeField]
	GameObject	popupQBMember;
	[SerializeField]
	GameObject	popupQBLog;
	[SerializeField]
	GameObject	popupDetail;
	[SerializeField]
	GameObject	popupMission;
	/// <summary>
	/// Code from the last raid request, kept so connectionMessageAction and errorBattlePopup can
	/// route on it after the callback returns.
	/// </summary>
	public string resultCode;
	m_requests mRequests;
	t_member_requests tmRequest;
	/// <summary>
	/// Other members' attacks from the last QB_Attack, replaced on every QB_Attack and walked by
	/// cutinPartyAttack through partyIndex.
	/// </summary>
	System.Collections.Generic.List<PartyAttack>	party_attacks;
	System.Collections.Generic.List<BattleLog>		QBLog;
	/// <summary>
	/// Raid participants plus the request owner, stored under key -1 by setQuestBattle; the list
	/// views show the -1 entry first and skip it in their loop.
	/// </summary>
	Dictionary<int, t_member_request_coops>	tmCoops;
	Dictionary<int, t_member_friends>		tmFriends;
	public int qbBossHp;
	public string last_member_name;
	public int last_member_unitId;
	public int last_member_damage;
	/// <summary>
	/// Raid attack multiplier: 1 plus 0.1 for each participant who is also a friend, so three such
	/// members give 1.3.
	/// </summary>
	public float friendBonus;

	/// <summary>
	/// Names of the three leader-skill animation objects, indexed by effect type (0 leader, 1
	/// friend, 2 raid friend bonus). The same index selects prefabLeaderSkill at 2*type for the
	/// opening and 2*type+1 for the closing animation, and the position in leaderSkillPos.
	/// </summary>
	string[] leaderSkillName = new string[] { "LeaderSkill", "FriendSkill", "FriendBonus" };
	[SerializeField]
	GameObject panelLeaderSkill;
	/// <summary>
	/// Number of units, up to eight: the deck slots with a nonzero id, followed by the partner when
	/// there is one, so the partner is always the last unit.
	/// </summary>
	public int unitCount;
	int[] unitIds;
	public Unit[] units;
	Heal healObject;
	public Dictionary<int, UIAtlas> unitAtlas;
	public SkillIcon[] skillIcons;
 	int leaderEquipId;
	public LeaderSkill leaderSkill;
	public LeaderSkill friendSkill;
	int partyType;
	int partyIndex;
	UIAtlas partyUnitAtlas;

	/// <summary>
	/// Team HP is the sum of unit HP and changes at once in the calculation phase. hpEffect[0] and
	/// hpEffect[1] are the displayed damage and heal bars, which lag behind and are moved by
	/// setHpEffect.
	/// </summary>
	public CharStatus	teamStatus;
	float hpTeamMaxStatus;
	float[]	hpEffect = new float[2];

	/// <summary>
	/// Sequence index passed to batnums for each damage figure; reset in attackBefore.
	/// </summary>
	int damageCount;
	/// <summary>
	/// Heal from heal cards and from leader skills, computed before the animations and shown later
	/// by setHeal in the UNIT_ATTACK and LEADER_SKILL steps.
	/// </summary>
	float healValue;
	float skillHealValue;
	/// <summary>
	/// Active drain skill: drainUnitId indexes units for the cut-in sprite, and drainValue is the
	/// fraction of sumUnitDamage returned as HP.
	/// </summary>
	bool isSkillDrain;
	int drainUnitId;
	float drainValue;
	/// <summary>
	/// Damage dealt to the team this action before clamping; reset in beforeBattleCB and used by
	/// the drain.
	/// </summary>
	float sumUnitDamage;
	GameObject drainObject;
	Vector3[] leaderSkillPos = new Vector3[] { new Vector3(-254,  -80), new Vector3(-254, -140), Vector3.zero };
	/// <summary>
	/// Units that found a target this action, in attribute order; nextUnitAttack starts the first
	/// one and removes it.
	/// </summary>
	List<Unit> attackUnitList;
	/// <summary>
	/// Unit skills still in effect. Each entry's atTurn is decremented in initGameForActionEnd, and
	/// the list is saved to tmResume after every change.
	/// </summary>
	List<SKILL.DATA> aliveSkillList;
	public int attackTargetId;

	private enum SKILL_STEP {
		NONE,
		INIT,
		ATTACK,
		ATTACK_EFFECT,
		HEAL,
		EFFECT,
		REVERSE_JOKER,
		FORCE_COMBO,
		END_WAIT,
		PARTY_ATTACK,
		PARTY_WAIT,
		SKILL_FINISH,
	}
	/// <summary>
	/// Index into units of the unit whose skill is running, and the current step of
	/// execSkillAttack.
	/// </summary>
	int skillUnitIndex;
	SKILL_STEP	skillStep;

	static System.Collections.Generic.Dictionary<string, int> gk;
	static System.Collections.Generic.Dictionary<string, int> gl;

	public int memberId { get { return tmBattle.memberId; } }
	public bool isRaidDungeon { get { return dungeonType == Dungeon.MAP_TYPE.RAID; } }
	public bool isDekirumonDn { get { return dungeonType == Dungeon.MAP_TYPE.DEKIRUMON; } }
	public bool isUnitAttack { get { return battleStep == BATTLE_STEP.UNIT_ATTACK; } }

	/// <summary>
	/// Sets the next step and an optional delay; waitBattle parks the machine in WAIT, which Update
	/// ignores until a callback or another caller moves it on.
	/// </summary>
	void nextBattle(BATTLE_STEP step, float wait = 0) {
		battleStep = step;
		battleWait = wait;
	}

	void waitBattle() {
		battleStep = BATTLE_STEP.WAIT;
	}

	/// <summary>
	/// Scene objects are looked up by name, so the scene must contain SUJAtlasCacheManager,
	/// PanelMain, PanelCard, PanelGage, BattleEffect and BattleNumber. aliveSkillList exists from
	/// here so expiry and timer code work before setUnits replaces it with the saved skills.
	/// </summary>
	void Awake() {
		atlasManager = GameObject.Find ("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

		dungeon  = transform.root.GetComponent<Dungeon>();
		panMain  = GameObject.Find("PanelMain").GetComponent<PanelMain>();
		panCard  = GameObject.Find("PanelCard").GetComponent<PanelCard>();
		panGage  = GameObject.Find("PanelGage").GetComponent<PanelGage>();
		batefct  = GameObject.Find("BattleEffect").GetComponent<BattleEffect>();
		batnums  = GameObject.Find("BattleNumber").GetComponent<BattleNumber>();
		panMaxDamage.SetActive(false);

		teamStatus = new CharStatus();

		aliveSkillList = new List<SKILL.DATA>();
	}

	void Start() {
		// Shifts the raid popups by half the UI height beyond 960, preloads the prefabs, then
		// parks the step machine.
		initBattlePopup((transform.root.GetComponent<UIRoot>().manualHeight - 960));
		missionTalk = false;
		actionStartFlg = false;
		skillUseFlg = false;
		nowViewSkillIconIndex = new int[2];
		nowViewSkillIconInterval = 0;
		prefabCache();
		waitBattle();
	}

	void prefabCache() {
		Utility.CachePrefab(animBossAlert);
		Utility.CachePrefab(prefabSkillIcon);
		Utility.CachePrefab(prefabUnit);
		Utility.CachePrefab(prefabHeal);
		Utility.CachePrefab(effectHeal);
		Utility.CachePrefab(prefabDrain);
		Utility.CachePrefab(prefabEnemy);
		Utility.CachePrefab(prefabOverKill);
		Utility.CachePrefab(prefabCutinEffect);
		Utility.CachePrefab(prefabCutinEffect);
		Utility.CachePrefab(prefabLeaderSkill);
		Utility.CachePrefab(prefabQBWMember);
		Utility.CachePrefab(prefabQBWLog);
		Utility.CachePrefab(prefabQBPMenber);
		Utility.CachePrefab(prefabQBPLog);
		Utility.CachePrefab(prefabQBPUser);
	}

	/// <summary>
	/// Step machine that replays an action already computed in beforeBattleCB. The order is party
	/// attacks (raids), leader-skill heal, wait for that heal, unit attacks, card heal, enemy
	/// attacks, an optional drain, box drops, and then the hand-back to the dungeon once the
	/// over-kill animation is gone. Steps that wait on animations stay in place and recheck every
	/// frame.
	/// </summary>
	void Update() {
		if(dungeon.pause) {
			return;
		}
		// A delay set by nextBattle is used up before the step runs; a step queued with wait 1
		// runs after one second of unpaused frames.
		if(battleWait > 0) {
			if((battleWait -= Time.deltaTime) > 0) {
				return;
			}
			battleWait = 0;
		}
		switch(battleStep) {
		case BATTLE_STEP.PARTY_ATTACK:
			cutinPartyAttack();
			break;
		case BATTLE_STEP.LEADER_SKILL:
			// This heal was already added to team HP in skillHealBefore; only its animation starts
			// here, and the stored value is cleared so it cannot play again.
			if(leaderSkill.isHealCategory || friendSkill.isHealCategory) {
				setHeal(skillHealValue);
				skillHealValue = 0;
			}
			nextBattle(BATTLE_STEP.SKILL_HEAL);
			break;
		case BATTLE_STEP.SKILL_HEAL:
			if(isFinishedHeal) {
				startLeaderSkillUsed();
				startLeaderSkillPopup();
				nextBattle(BATTLE_STEP.ATTACK_START, 1);
			}
			break;
		case BATTLE_STEP.ATTACK_START:
			panMaxDamage.SetActive(true);
			// Passing -1 starts the first queued unit without lowering any skill icon.
			nextUnitAttack(-1);
			nextBattle(BATTLE_STEP.UNIT_ATTACK);
			break;
		case BATTLE_STEP.UNIT_ATTACK:
			// Once all units and enemies are done, enemy HP bars catch up, leader effects close
			// and the card heal from healBefore is shown.
			if(isFinishedAction) {
				startEnemyHpEffects();
				deleteLeaderSkillEffect();
				overKillEffect();
				moveSkillWindow();
				setHeal(healValue);
				healValue = 0;
				nextBattle(BATTLE_STEP.UNIT_HEAL);
			}
			break;
		case BATTLE_STEP.UNIT_HEAL:
			if(isFinishedHeal) {
				// Damage-cut values from enemy skills affect only this action's unit attacks, so
				// they are cleared before the enemies strike.
				resetDamageCut();
				nextSkillTurn();
				nextEnemyAttack();
				nextBattle(BATTLE_STEP.ENEMY_ATTACK);
			}
			break;
		case BATTLE_STEP.ENEMY_ATTACK:
			if(isFinishedAction) {
				panGage.startHpEffect(0);
				// Waits until every unit and enemy reports finished, then drops the damage bar to
				// the new team HP.
				nextBattle((isSkillDrain ? BATTLE_STEP.SKILL_DRAIN : BATTLE_STEP.END_EFFECT));
			}
			break;
		case BATTLE_STEP.SKILL_DRAIN:
			waitBattle();
			// WAIT keeps Update from entering this case again while the coroutine runs; its
			// callback moves on to END_EFFECT.
			StartCoroutine(execSkillDrain(()=> {
				nextBattle(BATTLE_STEP.END_EFFECT);
			}));
			break;
		case BATTLE_STEP.END_EFFECT:
			// Box drops are shown only outside raids, and only when the whole wave is dead.
			if(!isRaidDungeon && isAllEnemyKill) {
				getBoxEffects();
			}
			nextBattle(BATTLE_STEP.BATTLE_END);
			break;
		case BATTLE_STEP.BATTLE_END:
			// The round ends only after the OverKill animation object has been destroyed.
			if(isOverKillFinished) {
				waitBattle();
				skillUseFlg = false;
				panMaxDamage.SetActive(false);
				dungeon.nextStep(Dungeon.MAIN_STATUS.BATTLE_END, 0.5f);
			}
			break;
		}
		// Runs on every frame that reaches the switch, so not while paused or while a delay is
		// counting down.
		dispMaxDamage();
	}

	void LateUpdate() {
		// Keeps the second background panel 640 units to the right of the first so they move as
		// one; while the first is off zero it moves one unit right each frame.
		panelBg[1].localPosition = panelBg[0].localPosition + new Vector3(640,  0);
		if(panelBg[0].localPosition.x != 0) {
			panelBg[0].localPosition = panelBg[0].localPosition + new Vector3(  1,  0);
		}
	}


	//	--------
	//	共通設定
	public void beforeBattle() {
		// Raids check the server first: beforeBattleCB runs only when QB_Before reports "0200",
		// "1602" or "1607", and any other code is routed by connectionMessageAction.
		dungeon.waitStep();
		if(!isRaidDungeon) {
			beforeBattleCB();
		} else {
			QB_Before(false, (bool result) => {
				if(result) {
					beforeBattleCB();
				} else {
					connectionMessageAction();
				}
			});
		}
	}

	/// <summary>
	/// Resolves the whole action before any animation: leader-skill heal, unit attacks, card heal,
	/// enemy attacks and drain, in that order. The order matters: the tutorial cap on enemy damage
	/// reads team HP after the heals, and the drain reads the sumUnitDamage that attackEnemyBefore
	/// builds up.
	/// </summary>
	void beforeBattleCB() {
		damageToSelf  = 0;
		healToSelf    = 0;
		damageToEnemy = 0;
		sumUnitDamage = 0;
		maxDamage     = 0;
		nowDamage     = 0;
		dltDamage     = 0;
		leaderSkill.SetParameter(panCard.comboMaxNum);
		friendSkill.SetParameter(panCard.comboMaxNum);
		skillHealBefore();
		attackBefore();
		healBefore();
		attackEnemyBefore();
		skillDrainBefore();
		if(!isRaidDungeon) {
			dungeon.nextStep(Dungeon.MAIN_STATUS.COMBO_VIEW_START, 0f);
		} else {
			// The leader skill id is reported only when its triggerCount is exactly 1; otherwise 0
			// is sent.
			int skillId = (leaderSkill.triggerCount == 1) ? leaderSkill.getId : 0;
			QB_Attack(ATTACK_TYPE.NORMAL, skillId, 0, 0, panCard.comboMaxNum, tmResume.jokerOverlap, (result) => {
				if(!result) {
					connectionMessageAction();
				} else {
					dungeon.nextStep(Dungeon.MAIN_STATUS.COMBO_VIEW_START, 0f);
				}
			});
		}
	}

	/// <summary>
	/// Called after the combo view. Raids first replay other members' attacks with partyType 0 and
	/// then join the LEADER_SKILL path used by normal dungeons; sealed card effects from monster
	/// skills are cleared for the new action.
	/// </summary>
	public void startBattle() {
		dungeon.waitStep();
		actionStartFlg = true;
		if(!isRaidDungeon) {
			nextBattle(BATTLE_STEP.LEADER_SKILL);
		} else {
			partyIndex = 0;
			partyType = 0;
			nextBattle(BATTLE_STEP.PARTY_ATTACK);
		}
		resetMonsterSkill();
	}

	public void connectionMessageAction() {
		connectionMessageAction(resultCode);
	}

	public void connectionMessageAction(string result) {
		// Three result codes open their own panels; any other code, including an empty one,
		// returns to the main menu.
		switch(result) {
		case "1602":
			panMain.openQBComplete();
			break;
		case "1607":
			panMain.openTimeOver();
			break;
		case "1811":
			panMain.openPanelCrystal();
			break;
		default:
			dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
			break;
		}
	}

	//	共通設定
	//	--------

	//	QB:クエストバトル
	//	--------------------

	public void initQuestBattle() {
		// Moves on to the member list only when the last request returned "0200".
		if(resultCode == "0200") {
			viewQBMember();
		} else {
			connectionMessageAction();
		}
	}

	public void setMaxDamage(float damage) {
		// Sets a new target above the value now displayed and splits the gap into 17 frame steps:
		// from a display of 1000 with damage 1700, the target is 2700 and each frame adds 100.
		maxDamage = nowDamage + damage;
		dltDamage = (maxDamage - nowDamage) / 17;
	}

	/// <summary>
	/// Draws the integer part digit by digit into nine sprite slots named 0 to 8, using the
	/// character as part of the sprite name; unused slots are hidden, so 2700 fills slots 0 to 3
	/// and hides 4 to 8.
	/// </summary>
	void dispMaxDamage() {
		if(panMaxDamage.activeSelf) {
			if(dltDamage > 0) {
				nowDamage += dltDamage;
				if(nowDamage >= maxDamage) {
					nowDamage = maxDamage;
					dltDamage = 0;
				}
			}
			GameObject obj = Utility.Find(panMaxDamage, "number");
			string str = ((int)nowDamage).ToString();
			for(int i = 0; i <= 8; i++) {
				if(str.Length >= i+1) {
					Utility.SetSprite(obj, i.ToString(), string.Format("combo_num_{0}-hd", str[i]), true);
				} else {
					Utility.SpriteEnable(obj, i.ToString(), false);
				}
			}
		}
	}

	//	--------------------
	//	:QB

	//	Battle: バトル
	//	--------------------

	public bool isFinishedAction {
		// True when no non-null unit and no enemy reports an unfinished action. Time spent
		// unfinished adds up in finishTimer, and after 300 seconds the check reports finished
		// anyway; any finished result resets the timer. Reading the property has this side effect,
		// so every per-frame read counts toward the limit.
		get {
			bool isFinished = true;
			foreach(Unit unit in units) {
				if(unit != null && !unit.isActionFinished) {
					isFinished = false;
					break;
				}
			}
			if(isFinished && enemies != null) {
				foreach(Enemy enemy in allEnemies) {
					if(!enemy.isActionFinished) {
						isFinished = false;
						break;
					}
				}
			}
			if(!isFinished) {
				if((finishTimer += Time.deltaTime) >= 300) {
					isFinished = true;
				}
			}
			if(isFinished) {
				finishTimer = 0;
			}
			return isFinished;
		}
	}

	/// <summary>
	/// Reads the selected dungeon from PlayerPrefs, defaulting any missing id to 1. Raids fetch the
	/// quest from the server and take dungeonId from the boss's background field; other types load
	/// stage data locally. On failure a message box is opened with callback, instead of callback
	/// being called here.
	/// </summary>
	public void initDungeonData(System.Action<bool> callback) {
		dungeon.waitStep();
		tmResume = new BattleResume ();
		dungeonType = (Dungeon.MAP_TYPE)PlayerPrefs.GetInt("Dungeon.Type");
		if(isRaidDungeon) {
			eventId = (Dungeon.EVENT)PlayerPrefs.GetInt("Dungeon.EventId");
			partyId = PlayerPrefs.GetInt("Dungeon.RaidPartyId");
			if(partyId == 0) {
				partyId = 1;
			}
			questId = PlayerPrefs.GetInt("Dungeon.QuestId");
			if(questId == 0) {
				questId = 1;
			}
			Debug.Log(string.Format("PartyId:{0}, QuestId:{1}, EventId:{2}", partyId, questId, eventId));
			// questStartFlg is true only the first time: the pref is then set to 1 and saved, so
			// later loads skip the member popup in viewQBMember.
			questStartFlg = (PlayerPrefs.GetInt("Dungeon.QuestStart") == 0) ? true : false;
			PlayerPrefs.SetInt("Dungeon.QuestStart", 1);
			PlayerPrefs.Save();
			tmBattle = new BattleMember(eventId);
			QB_Update((bool result) => {
				if(!result) {
					// An empty result code is replaced with S800 so the error box always shows a
					// code.
					if(resultCode == string.Empty) {
						resultCode = "S800";
					}
					panMain.openMessage(MESSAGE_WINDOW.TYPE_OK, "通信エラー", string.Format("CODE:{0}", resultCode), callback, Dungeon.Layers.LOADING);
				} else {
					tmBattle.setQuestBoss(eventId, QBossId);
					dungeonId = tmBattle.questBoss.back;
					callback(result);
				}
			});
		} else {
			partyId = PlayerPrefs.GetInt("Dungeon.PartyId");
			if(partyId == 0) {
				partyId = 1;
			}
			dungeonId = PlayerPrefs.GetInt("Dungeon.DungeonId");
			if(dungeonId == 0) {
				dungeonId = 1;
			}
			stageId = PlayerPrefs.GetInt("Dungeon.StageId");
			if(stageId == 0) {
				stageId= 1;
			}
			Debug.Log(string.Format("PartyId:{0}, DungeonId:{1}, StageId:{2}", partyId, dungeonId, stageId));

			bool isSuccess = false;
			mstage = DataManager.Instance.GetMStageList(dungeonType, stageId);
			if(mstage != null) {
				tmBattle = new BattleMember(dungeonType, dungeon.tutorialFlg);
				if(tmBattle.partner != null) {
					Debug.Log(tmBattle.partner.id);
				}
				isSuccess = tmBattle.isSuccess;
				if(isSuccess) {
					if(!dungeon.tutorialFlg) {
						tmResume.setResume(dungeonType, stageId, partyId);
					}
					// On a stage divisible by 5, the mission talk is flagged when the member has
					// no record yet for the dungeon's mission.
					if(isLastStage) {
						int m_mission_id  = DataManager.Instance.getData(dungeonId).m_mission_id;
						TMemberMissions td = new TMemberMissions();
						t_member_missions data = td.getDataByMissionId(m_mission_id);
						if(data == null) {
							missionTalk = true;
						}
					}
				}
			}
			if(isSuccess) {
				callback(isSuccess);
			} else {
				panMain.openMessage(MESSAGE_WINDOW.TYPE_OK, "初期化エラー", "CODE:S801", callback, Dungeon.Layers.LOADING);
			}
		}
	}

	/// <summary>
	/// Prepares the next action. Skill durations tick only when an action was played and no unit
	/// skill was used during it. Each expiring skill undoes its effect: damage-up goes back to 1,
	/// sealed enemies get unitSkillSealed(2), drain stops, and card modifiers are cleared. Leader
	/// skills and the timer are then set up again.
	/// </summary>
	public void initGameForActionEnd () {
		nextSkillTurn();
		if(!skillUseFlg && actionStartFlg) {
			for(int i = 0; i < aliveSkillList.Count; i++) {
				SKILL.DATA data = aliveSkillList[i];
				data.atTurn--;
				if(data.atTurn <= 0) {
					// RemoveAt(i--) keeps the loop on the element that slides into slot i.
					aliveSkillList.RemoveAt(i--);
					switch(data.type) {
					case SKILL.TYPE.DAMAGE_UP:
						List<Unit> aliveUnits = getUnitListOfAttribute(data.effRange);
						foreach(Unit unit in aliveUnits) {
							unit.skillDamageUp = 1;
						}
						break;
					case SKILL.TYPE.SEALED:
						List<Enemy> aliveEnemies = getEnemyListOfAttribute(data.effRange);
						if(aliveEnemies.Count > 0) {
							foreach(Enemy enemy in aliveEnemies) {
								enemy.unitSkillSealed(2);
							}
						}
						break;
					case SKILL.TYPE.DRAIN:
						isSkillDrain = false;
						break;
					case SKILL.TYPE.ALL_INTO_CARD:
						panCard.usCardAllIntoFlg = false;
						break;
					case SKILL.TYPE.CARD_ATTRIB:
						panCard.usCardAttrib = ATTRIBUTE.NONE;
						panCard.usCardRate = 0;
						break;
					case SKILL.TYPE.CARD_PLUS:
						panCard.usCardPlus = 0;
						break;
					}
				}
			}
			tmResume.saveUnitSkill(aliveSkillList);
		}
		initLeaderSkill();
		initGameTimer();
		actionStartFlg = false;
	}
	/// <summary>
	/// Starts from 10.3 seconds and adds each active EXTEND_TIME bonus, while ALL_INTO_CARD
	/// replaces the running total with its own value, so list order matters: 10.3 plus a 5-second
	/// extend and then an all-into of 20 gives 20, and the reverse order gives 25. Each enemy whose
	/// monster skill id is 4 subtracts its minusTimer.
	/// </summary>
	void initGameTimer() {
		float timer = 10.3f;
		foreach(SKILL.DATA data in aliveSkillList) {
			switch(data.type) {
			case SKILL.TYPE.EXTEND_TIME:
				timer += data.effParamEx;
				break;
			case SKILL.TYPE.ALL_INTO_CARD:
				timer += data.effParamEx - timer;
				break;
			}
		}
		foreach(Enemy enemy in allEnemies) {
			MSKILL.DATA skillData = enemy.mSkillData;
			if(skillData != null && skillData.skillId == 4) {
				timer -= skillData.minusTimer;
			}
		}
		panGage.initTimer(timer);
	}

	/// <summary>
	/// Restarts after a continue: flags reset, cards are dealt again, saved skills are reapplied,
	/// team HP is filled to max with its heal animation, and the dungeon moves to CONTINUE.
	/// </summary>
	public void Continue() {
		actionStartFlg = false;
		dungeon.timeupFlg = false;
		dungeon.timeOverFlg = false;
		panCard.initGameForActionEnd();
		resumeUnitSkill();
		initLeaderSkill();
		initGameTimer();
		recoveryHeal();
		tmResume.jokerCombos = 0;
		tmResume.updateResume();
		dungeon.nextStep(Dungeon.MAIN_STATUS.CONTINUE, 0.2f);
	}

	/// <summary>
	/// Every fifth stage (5, 10, ...) is the boss stage.
	/// </summary>
	bool isLastStage {
		get {
			return (stageId % 5) == 0;
		}
	}
	/// <summary>
	/// isLastTurn holds during the final wave, while isStageClear holds only after turnNow has
	/// passed turnMax, which setOverKill causes by advancing turnNow when a wave dies.
	/// </summary>
	bool isLastTurn {
		get {
			return tmResume.turnNow >= tmResume.turnMax;
		}
	}
	public bool isStageClear {
		get {
			return (tmResume.turnNow > tmResume.turnMax);
		}
	}
	public bool isViewMissionTalk {
		get {
			return (isLastStage && isLastTurn && dungeonType == Dungeon.MAP_TYPE.NORMAL);
		}
	}
	public bool isViewEventMissionTalk {
		get {
			return (isLastTurn && dungeonType == Dungeon.MAP_TYPE.DEKIRUMON);
		}
	}
	/// <summary>
	/// Shows the banner before a wave: nothing for raids or after the final wave, a three-second
	/// boss alert before the final wave, and otherwise the BATTLE n/m label, whose position tween
	/// calls callback.
	/// </summary>
	public void turnView(EventDelegate.Callback callback) {
		dungeon.waitStep();
		if(isRaidDungeon || isStageClear) {
			callback();
		} else if(isLastTurn) {
			StartCoroutine(bossAlert(()=> {
				callback();
			}));
		} else {
			Utility.SetLabelText(gameObject, "LabelBattle/Text", string.Format("BATTLE {0}/{1}", tmResume.turnNow, tmResume.turnMax));
			Utility.StartTween<TweenAlpha>(gameObject, "LabelBattle", null);
			Utility.StartTween<TweenPosition>(gameObject, "LabelBattle", callback);
		}
	}

	/// <summary>
	/// Sealed skills end with the wave. Units are marked as scrolling and the background tween
	/// runs; when it completes the background is reset to zero and the units play their intro
	/// before callback.
	/// </summary>
	public void turnChange(System.Action callback) {
		dungeon.waitStep();
		stopSealedSkill();
		foreach(Unit unit in units) {
			unit.scrollFlag = true;
		}
		Utility.StartTween<TweenPosition>(panelBg[0].gameObject, 0, () => {
			panelBg[0].localPosition = Vector3.zero;
			introUnits();
			callback();
		});
	}

	/// <summary>
	/// The BGM stops for the alert, and the boss BGM starts afterwards only when no mission talk
	/// will be shown.
	/// </summary>
	IEnumerator bossAlert(System.Action callback) {
		SoundManager.Instance.StopBGM();
		SoundManager.Instance.PlaySE(SE_NUM.SE_BOSS_ALERT);
		GameObject gobj = Utility.SetAnimation("BossAlert", Utility.Find(transform, "BossAlert"), animBossAlert);
		yield return new WaitForSeconds(3);
		Destroy(gobj);
		if(!isViewMissionTalk) {
			SoundManager.Instance.PlayBGM(BGM_NUM.BGM_QUEST_BOSS);
		}
		callback();
	}

	/// <summary>
	/// Cycles the active-skill display once per second. Each row (0 unit skills, 1 card skills)
	/// shows the entry at its rotation index among that row's skills and then advances the index,
	/// wrapping at the row's count. upicon collects one bit per row that got an icon (1 upper, 2
	/// lower) and is passed to ccSkillIconVisible, so a row with no skills is hidden. With three
	/// unit skills the upper row shows them in the order 0, 1, 2, 0.
	/// </summary>
	public void loopActionAliveSkills() {
		if((nowViewSkillIconInterval -= Time.deltaTime) > 0) {
			return;
		}
		nowViewSkillIconInterval = 1;

		int upicon = 0;
		if(aliveSkillList.Count <= 0) {
			nowViewSkillIconIndex[0] = 0;
			nowViewSkillIconIndex[1] = 0;
		} else {
			for(int type = 0; type < 2; type++) {
				int aliveCount = aliveSkillCount(type);
				if(aliveCount == 0) {
					nowViewSkillIconIndex[type] = 0;
				} else {
					int flag = (1 << type);
					int index = 0;
					foreach(SKILL.DATA data in aliveSkillList) {
						switch(data.type) {
						case SKILL.TYPE.CARD_ATTRIB:
						case SKILL.TYPE.CARD_PLUS:
							//	カードは下段表示
							if(type == 1) {
								if(nowViewSkillIconIndex[type] == index) {
									if((upicon & flag) == 0) {
										upicon |= flag;
										panMain.ccSkillIconSet(data);
									}
									//	次フレームはインデックスを一つすすめる。
									if((nowViewSkillIconIndex[type] += 1) >= aliveCount) {
										//	インデックスが最大に達したら最初に戻す。
										nowViewSkillIconIndex[type] = 0;
									}
								}
								index++;
							}
							break;
						case SKILL.TYPE.DAMAGE_UP:
						case SKILL.TYPE.DAMAGE_CUT:
						case SKILL.TYPE.DAMAGE_REPEL:
						case SKILL.TYPE.EXTEND_TIME:
						case SKILL.TYPE.ALL_INTO_CARD:
						case SKILL.TYPE.DRAIN:
							//	ユニットは上段表示
							if(type == 0) {
								if(nowViewSkillIconIndex[type] == index) {
									if((upicon & flag) == 0) {
										upicon |= flag;
										panMain.ccSkillIconSet(data);
									}
									//	次フレームはインデックスを一つすすめる。
									if((nowViewSkillIconIndex[type] += 1) >= aliveCount) {
										//	インデックスが最大に達したら最初に戻す。
										nowViewSkillIconIndex[type] = 0;
									}
								}
								index++;
							}
							break;
						}
						//	アイコンをセットしたら、抜ける
						if((upicon & flag) != 0) {
							break;
						}
					}
				}
			}
		}
		panMain.ccSkillIconVisible(upicon);
	}
	/// <summary>
	/// Counts the active skills in one display row, using the same type split as
	/// loopActionAliveSkills; types in neither list count for neither row.
	/// </summary>
	int aliveSkillCount(int type) {
		int count = 0;
		foreach(SKILL.DATA data in aliveSkillList) {
			switch(data.type) {
			case SKILL.TYPE.CARD_ATTRIB:
			case SKILL.TYPE.CARD_PLUS:
				if(type == 1) count++;
				break;
			case SKILL.TYPE.DAMAGE_UP:
			case SKILL.TYPE.DAMAGE_CUT:
			case SKILL.TYPE.DAMAGE_REPEL:
			case SKILL.TYPE.EXTEND_TIME:
			case SKILL.TYPE.ALL_INTO_CARD:
			case SKILL.TYPE.DRAIN:
				if(type == 0) count++;
				break;
			}
		}
		return count;
	}

	/// <summary>
	/// Turns the played cards into attack counts. Each card adds one entry per combo to its
	/// attribute's list, and an ALL card adds to FIRE, ICE, EARTH and WIND except the attribute
	/// sealed by a monster. Each non-empty attribute other than HEAL and the sealed one then gets a
	/// bonus of comboMaxNum/3: with a max combo of 10 the bonus is 3, so 4 fire entries become 7.
	/// </summary>
	public void makeIntoCardList() {
		ATTRIBUTE sealedAttrib = panCard.msSealedAttrib;
		intoCardCount = new int[7];
		intoCardList = new List<intoCard>[7];
		for(ATTRIBUTE i = ATTRIBUTE.FIRE; i <= ATTRIBUTE.HEAL; i++) {
			intoCardList[(int)i] = new List<intoCard>();
		}
		foreach(CardInfo info in panCard.playCardList) {
			for(int j = 0; j < info.combo; j++) {
				if(info.attrib != ATTRIBUTE.ALL) {
					intoCardList[(int)info.attrib].Add(new intoCard(info.attrib, info.number));
				}
				else {
					if(sealedAttrib != ATTRIBUTE.FIRE) {
						intoCardList[(int)ATTRIBUTE.FIRE].Add(new intoCard(info.attrib, info.number));
					}
					if(sealedAttrib != ATTRIBUTE.ICE) {
						intoCardList[(int)ATTRIBUTE.ICE].Add(new intoCard(info.attrib, info.number));
					}
					if(sealedAttrib != ATTRIBUTE.EARTH) {
						intoCardList[(int)ATTRIBUTE.EARTH].Add(new intoCard(info.attrib, info.number));
					}
					if(sealedAttrib != ATTRIBUTE.WIND) {
						intoCardList[(int)ATTRIBUTE.WIND].Add(new intoCard(info.attrib, info.number));
					}
				}
			}
		}
		Debug.Log(string.Format("[BATTLE] FIRE:{0}, WATER:{1}, EARTH:{2}, WIND:{3}, HEAL:{4}", intoCardList[(int)ATTRIBUTE.FIRE].Count, intoCardList[(int)ATTRIBUTE.ICE].Count, intoCardList[(int)ATTRIBUTE.EARTH].Count, intoCardList[(int)ATTRIBUTE.WIND].Count, intoCardList[(int)ATTRIBUTE.HEAL].Count));
		int bonus = Mathf.FloorToInt(panCard.comboMaxNum / 3);
		for(ATTRIBUTE i = ATTRIBUTE.FIRE; i <= ATTRIBUTE.HEAL; i++) {
			int num = intoCardList[(int)i].Count;
			if(num != 0 && i != ATTRIBUTE.HEAL && i != sealedAttrib) {
				num += bonus;
			}
			intoCardCount[(int)i] = num;
		}
		Debug.Log(string.Format("[BATTLE] FIRE:{0}, WATER:{1}, EARTH:{2}, WIND:{3}, HEAL:{4}, MAXCOMBO:{5}=>{6}", intoCardCount[(int)ATTRIBUTE.FIRE], intoCardCount[(int)ATTRIBUTE.ICE], intoCardCount[(int)ATTRIBUTE.EARTH], intoCardCount[(int)ATTRIBUTE.WIND], intoCardCount[(int)ATTRIBUTE.HEAL], panCard.comboMaxNum, bonus));
		// On the boss wave the highest combos reached are kept in tmResume.bossCombo.
		if(isLastStage && isLastTurn) {
			for(ATTRIBUTE i = ATTRIBUTE.NONE; i <= ATTRIBUTE.WIND; i++) {
				// The attribute whose value is 0 records the overall max combo; the others record
				// their own counts.
				int combo = (i == 0) ? panCard.comboMaxNum : intoCardCount[(int)i];
				if(tmResume.bossCombo[(int)i] < combo) {
					tmResume.bossCombo[(int)i] = combo;
				}
			}
		}
	}
	/// <summary>
	/// Plays the over-kill animation once per new over-kill by comparing the count with the value
	/// last shown.
	/// </summary>
	void overKillEffect() {
		if(tmResume.overKillCount != tmResume.tmpOverKillCount) {
			tmResume.tmpOverKillCount = tmResume.overKillCount;
			Utility.SetAnimation("OverKill", panelLeaderSkill, prefabOverKill);
			SoundManager.Instance.PlaySE(SE_NUM.SE_OVERKILL);
		}
	}
	/// <summary>
	/// The animation counts as finished once the object named OverKill no longer exists under
	/// panelLeaderSkill.
	/// </summary>
	bool isOverKillFinished {
		get {
			return (Utility.Find(panelLeaderSkill, "OverKill") == null);
		}
	}
	/// <summary>
	/// When every enemy is dead the wave closes: turnNow advances and the enemy and monster-skill
	/// resume data reset. Outside raids, an over-kill is counted only while tmResume.overKillTurn
	/// is still 0; it sets the boss flag on the boss wave and gives two skill turns outside the
	/// tutorial. A true chkeNext (passed by attackBefore) then raises overKillTurn, so a kill after
	/// that attack no longer counts.
	/// </summary>
	void setOverKill(bool chkeNext) {
		if(isAllEnemyKill) {
			if(!isRaidDungeon && tmResume.overKillTurn == 0) {
				tmResume.overKillCount++;
				if(isLastStage && isLastTurn) {
					tmResume.overKillBoss = 1;
				}
				if(!dungeon.tutorialFlg) {
					addSkillTurn(Unit.ADD_TURN.OVER_KILL);
				}
			}
			tmResume.turnNow++;
			tmResume.resetEnemy();
			tmResume.clearMonsterSkill(false);
		}
		if(chkeNext) {
			tmResume.overKillTurn++;
		}
	}

	public void initStage() {
		// Raids have one wave, and other dungeons take the wave count from stage data. Dungeon BGM
		// plays except before the final wave, whose music starts after the boss alert.
		tmResume.turnMax = (isRaidDungeon) ? 1 : mstage.battle_count;
		if(isRaidDungeon) {
			SoundManager.Instance.PlayBGM(BGM_NUM.BGM_QUEST_BOSS);
		} else if(!isLastTurn) {
			m_dungeons mdnData = DataManager.Instance.GetMDungeonList(dungeonType)[dungeonId];
			SoundManager.Instance.PlayBGM((BGM_NUM)mdnData.bgm_num);
		}
	}
	/// <summary>
	/// Picks the background id: dungeonId for normal maps, dungeonId plus 1000 for DAY maps, and
	/// the dungeon's back field for DEKIRUMON. After loading the atlas it yields one frame, then
	/// sets the sprite on all three background layers before callback(true).
	/// </summary>
	public IEnumerator setDungeonBg(System.Action<bool> callback) {
		int id = dungeonId;
		switch(dungeonType) {
		case Dungeon.MAP_TYPE.DAY:
			id += 1000;
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			m_dungeons data = DataManager.Instance.GetMDungeonList(Dungeon.MAP_TYPE.DEKIRUMON)[dungeonId];
			id = data.back;
			break;
		}
		string sname = SUJAtlasCacheManager.GetDungeonBgSpriteName(id);
		UIAtlas atlas = atlasManager.GetDungeonBgAtlas(id);
		yield return null;
		for(int i = 0; i < 3; i++) {
			Utility.SetSprite(panMain.gameObject, "PanelBg/ccBg" + i, sname, 0, true).atlas = atlas;
		}
		callback(true);
	}

	Enemy questEnemy {
		get {
			// A raid has a single enemy, so slot 0 is the boss.
			return (enemies == null) ? null : enemies[0];
		}
	}
	/// <summary>
	/// Skips empty slots in enemies; the array itself must already exist.
	/// </summary>
	IEnumerable<Enemy> allEnemies {
		get {
			foreach(Enemy enemy in enemies) {
				if(enemy != null) {
					yield return enemy;
				}
			}
		}
	}
	IEnumerable<Enemy> aliveEnemies {
		get {
			foreach(Enemy enemy in allEnemies) {
				if(enemy.isAlive) {
					yield return enemy;
				}
			}
		}
	}
	int aliveEnemyCount {
		get {
			int result = 0;
			foreach(Enemy enemy in allEnemies) {
				if(enemy.isAlive) {
					result++;
				}
			}
			return result;
		}
	}
	bool matchRange(SKILL.DATA skillData, Enemy enemy) {
		// ALL range matches every enemy; otherwise SKILL.RANGE and ATTRIBUTE are compared by
		// integer value, so the values of the two enums must line up.
		return (skillData.effRange == SKILL.RANGE.ALL || (int)skillData.effRange == (int)enemy.attrib);
	}

	/// <summary>
	/// Kills every alive enemy with damage equal to its HP, collects drops, closes the wave with
	/// chkeNext false, saves the cards and jumps the step machine straight to UNIT_ATTACK.
	/// </summary>
	public void debugEnemyAllKill() {
		foreach(Enemy enemy in aliveEnemies) {
			int damage = (int)enemy.hpAtStatus;
			enemy.setDamage(damage);
			enemy.damage(damage, units[0].attrib, false);
			tmResume.getItem(enemy);
		}
		setOverKill(false);
		addSkillTurn(Unit.ADD_TURN.NEXT_TURN);
		panCard.saveCard(true);
		actionStartFlg = true;
		dungeon.waitStep();
		nextBattle(BATTLE_STEP.UNIT_ATTACK);
	}

	public bool isAllEnemyKill {
		get {
			return (aliveEnemyCount == 0);
		}
	}

	/// <summary>
	/// In card battle, tapping an enemy toggles its lock and clears the lock on all others; the
	/// skill icons then show attribute-advantage arrows against the locked enemy, and
	/// getEnemyByUnitAttribute sends every unit to it.
	/// </summary>
	public void enemyLocked(int id) {
		if(dungeon.isCardBattle) {
			foreach(Enemy enemy in aliveEnemies) {
				if(enemy.id != id) {
					enemy.lockFlg = false;
				} else {
					enemy.lockFlg = !enemy.lockFlg;
					setArrowSkillWindow(enemy.lockFlg, enemy.attrib);
				}
			}
		}
	}

	/// <summary>
	/// Starts the next queued enemy. A dead enemy still attacks when damage repel hit it, so the
	/// repel can be shown; the flag is cleared here so this happens once.
	/// </summary>
	public void nextEnemyAttack() {
		if(attackEnemyList != null && attackEnemyList.Count > 0) {
			Enemy enemy = attackEnemyList[0];
			if(enemy != null) {
				if(enemy.isAlive || enemy.damageRepelFlg) {
					enemy.damageRepelFlg = false;
					enemy.attack();
				}
			}
			attackEnemyList.RemoveAt(0);
		}
	}

	public bool isIntroFinished {
		get {
			// True when every alive enemy has finished its animation; with no alive enemies it is
			// true at once.
			if(aliveEnemyCount != 0) {
				foreach(Enemy enemy in aliveEnemies) {
					if(!enemy.isAnimFinished) {
						return false;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Computes each alive enemy's attack before the animations and applies it to team HP. Sealed
	/// enemies lose their skill, and repelled enemies take getDamageRepel to their own HP instead
	/// of attacking. Otherwise the attack is enemy ATK divided by any matching damage cut, times 1
	/// minus both leader cut rates, split over the skill's hits: ATK 300, cut 2 and leader cuts
	/// 0.1+0.1 give 120, and with rate 1.5 over 3 hits each hit is 60, so the team loses 180.
	/// </summary>
	void attackEnemyBefore() {
		List<MSKILL.DATA>	skillDataList = new List<MSKILL.DATA>();
		attackEnemyList = getEnemyAliveList();
		foreach(Enemy enemy in attackEnemyList) {
			float cutPower = 1;
			bool isSealed = false;
			bool isRepel = false;
			MSKILL.DATA skillData = new MSKILL.DATA(enemy);
			foreach(SKILL.DATA data in aliveSkillList) {
				if(data.type == SKILL.TYPE.DAMAGE_CUT && matchRange(data, enemy)) {
					// If several damage-cut skills match, the last one in the list sets cutPower.
					cutPower = data.effParamEx;
				}
				if(data.type == SKILL.TYPE.SEALED && matchRange(data, enemy)) {
					isSealed = true;
				}
				if(data.type == SKILL.TYPE.DAMAGE_REPEL && matchRange(data, enemy)) {
					isRepel = true;
				}
			}
			if(isSealed) {
				skillData.skillId = 0;
			} else if(isRepel) {
				float damageRepel = getDamageRepel(enemy);
				enemy.setHpByDamage(damageRepel);
				enemy.damageRepelFlg = true;
				Debug.Log(string.Format("[BATTLE] DamageRepel:{0} => {1}", enemy.id, damageRepel));
				skillData.skillId = 0;
			} else {
				float attackPoint = (enemy.atkAtStatus / cutPower);
				float cutParam = (1 - (leaderSkill.DamageCutParameter + friendSkill.DamageCutParameter));
				Debug.Log(string.Format("[BATTLE] EnemyAttack : E={0} => {1}*{2}={3}", enemy.id, attackPoint, cutParam, Mathf.Floor(attackPoint * cutParam)));
				attackPoint = Mathf.Floor(attackPoint * cutParam);
				// In the tutorial a hit never takes team HP to 0, at most to HP - 1.
				if(dungeon.tutorialFlg) {
					if(attackPoint >= hpAtTeamStatus) {
						attackPoint = hpAtTeamStatus - 1;
					}
					enemy.attackCount = 1;
				} else {
					enemy.attackCount = skillData.attackCount;
					attackPoint = Mathf.Floor(attackPoint * skillData.attackRate / enemy.attackCount);
					// Each hit does at least 1 damage.
					if(attackPoint < 1) attackPoint = 1;
				}
				enemy.attackDamage = attackPoint;
				setHpByDamage(attackPoint * enemy.attackCount);
			}
			skillDataList.Add(skillData);
			enemy.mSkillData = (skillData.skillId == 0) ? null : skillData;
			// mSkillTurn cycles through 0, 1 and 2, one step per action.
			if(++enemy.mSkillTurn > 2) {
				enemy.mSkillTurn = 0;
			}
		}
		tmResume.saveMonsterSkill(skillDataList);
	}

	/// <summary>
	/// Plays the visible side of an enemy attack using the same checks as attackEnemyBefore. Sealed
	/// shows the seal and returns, repel shows the repel and returns, damage cut shows its effect,
	/// and anything else plays the plain hit sound; sealed takes priority over repel, as it does in
	/// the calculation.
	/// </summary>
	public void attackEnemy(Enemy enemy) {
		bool isCut = false;
		bool isSealed = false;
		bool isRepel = false;
		SKILL.DATA cutSkill = new SKILL.DATA();
		SKILL.DATA repelSkill = new SKILL.DATA();
		foreach(SKILL.DATA data in aliveSkillList) {
			if(data.type == SKILL.TYPE.DAMAGE_CUT && matchRange(data, enemy)) {
				isCut = true;
				cutSkill = data;
			}
			if(data.type == SKILL.TYPE.SEALED && matchRange(data, enemy)) {
				isSealed = true;
			}
			if(data.type == SKILL.TYPE.DAMAGE_REPEL && matchRange(data, enemy)) {
				isRepel = true;
				repelSkill = data;
			}
		}
		if(isSealed) {
			enemy.sealedEffect();
			if(UnityEngine.Random.Range(0, 2) == 0) {
				SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_SEALED);
			} else {
				SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_SEALED, 1);
			}
			return;
		} else if(isRepel) {
			batefct.skillEffect(repelSkill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_REPEL, 0.25f);
			enemy.damageRepel(getDamageRepel(enemy));
			return;
		} else if(!isCut) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_11);
		} else {
			batefct.skillEffect(cutSkill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_CUT);
		}
	}

	float getDamageRepel(Enemy enemy) {
		// Enemy ATK minus half its DEF, at least 1, floored: ATK 300 and DEF 100 give 250.
		float damageRepel = enemy.atkAtStatus - enemy.defAtStatus / 2;
		if(damageRepel < 1) {
			damageRepel = 1;
		}
		return Mathf.Floor(damageRepel);
	}

	void resetMonsterSkill() {
		panCard.stopSealedCardId();
		panCard.stopSealedCardAttrib();
	}

	void resetDamageCut() {
		foreach(Enemy enemy in allEnemies) {
			enemy.mSkillDmgCut = 0;
		}
	}

	public void resumeMonsterSkill() {
		// Replays saved monster skills after a resume, except skill id 3 and non-positive ids; the
		// turn cycle advances as in attackEnemyBefore.
		foreach(var enemy in allEnemies) {
			MSKILL.DATA mskill = enemy.mSkillData;
			if(mskill != null && mskill.skillId > 0 && mskill.skillId != 3) {
				StartCoroutine(enemy.monsterSkill(true));
			}
			if(++enemy.mSkillTurn > 2) {
				enemy.mSkillTurn = 0;
			}
		}
	}

	List<Enemy> getEnemyAliveList() {
		List<Enemy> result = new List<Enemy>();
		foreach(Enemy enemy in aliveEnemies) {
			result.Add(enemy);
		}
		return result;
	}

	int getAttributeCount(SKILL.RANGE attrib) {
		// Counts alive enemies of one attribute whose displayed HP is still above 0; isUseSkill
		// uses it to refuse a sealed skill that has no target.
		int count = 0;
		foreach(Enemy enemy in aliveEnemies) {
			if((int)enemy.attrib == (int)attrib && enemy.hpAtEffect > 0) {
				count++;
			}
		}
		return count;
	}

	List<Enemy> getEnemyListOfAttribute(SKILL.RANGE attrib) {
		List<Enemy> result = new List<Enemy> ();
		foreach(Enemy enemy in aliveEnemies) {
			if(attrib == SKILL.RANGE.ALL || (int)enemy.attrib == (int)attrib) {
				result.Add(enemy);
			}
		}
		return result;
	}

	/// <summary>
	/// Target choice for a unit: a locked enemy first, then one the unit is strong against, then
	/// one it is not weak against, then one it is weak against, and otherwise the last alive enemy.
	/// Each loop keeps its last match, so among equal choices the later enemy in the array wins.
	/// Returns null when no enemy is alive.
	/// </summary>
	Enemy getEnemyByUnitAttribute(ATTRIBUTE attrib) {
		List<Enemy> aliveEnemyList = getEnemyAliveList();
		if(aliveEnemyList.Count == 0) {
			return null;
		}
		//	挑発
		foreach(Enemy enemy in aliveEnemyList) {
			if(enemy.lockFlg) {
				return enemy;
			}
		}
		Enemy target = null;
		//	有利属性へ攻撃
		foreach(Enemy enemy in aliveEnemyList) {
			if(CardInfo.isAttributeStrongThanWithAttribute(attrib, enemy.attrib)) {
				target = enemy;
			}
		}
		if(target != null) {
			return target;
		}
		//	不利属性以外へ攻撃
		foreach(Enemy enemy in aliveEnemyList) {
			if(!CardInfo.isAttributeWeakThanWithAttribute(attrib, enemy.attrib)) {
				target = enemy;
			}
		}
		if(target != null) {
			return target;
		}
		//	不利属性へ攻撃
		foreach(Enemy enemy in aliveEnemyList) {
			if(CardInfo.isAttributeWeakThanWithAttribute(attrib, enemy.attrib)) {
				target = enemy;
			}
		}
		if(target != null) {
			return target;
		}
		//	属性一致(一番後ろに配置されているはず)
		return aliveEnemyList[aliveEnemyList.Count -1];
	}
	void startEnemyHpEffects() {
		foreach(Enemy enemy in aliveEnemies) {
			enemy.startHpEffect();
		}
	}

	bool getBoxEffects() {
		bool fire = false;
		foreach(Enemy enemy in allEnemies) {
			if(enemy.boxDropFlg) {
				enemy.getBoxEffect();
				fire = true;
			}
		}
		return fire;
	}

	/// <summary>
	/// Loads the wave's monster list. A raid has the quest boss alone. NORMAL and DEKIRUMON use
	/// group monster_group_id + turnNow - 1, so wave 1 uses the stage's own group id, and outside
	/// the tutorial a rare monster takes a slot on tmBattle.rareBattleRound. DAY uses the group
	/// listed for turnNow in tmBattle.group_ids.
	/// </summary>
	public void initEnemies() {
		deleteEnemies();
		rareIndex = 0;
		rareMonster = null;
		switch(dungeonType) {
		case Dungeon.MAP_TYPE.RAID:
			mmonsters = new m_monster[1];
			mmonsters[0] = tmBattle.questBoss.monster;
			monsterCount = 1;
			monsterLayout = 1;
			break;
		case Dungeon.MAP_TYPE.NORMAL:
		case Dungeon.MAP_TYPE.DEKIRUMON:
			m_monster_group group = DataManager.Instance.GetMMonsterGroup(dungeonType)[mstage.monster_group_id + tmResume.turnNow - 1];
			mmonsters = group.monsters;
			monsterCount = group.count;
			monsterLayout = group.layout;
			if(!dungeon.tutorialFlg && tmResume.turnNow == tmBattle.rareBattleRound && tmBattle.rareMonsterIndex > 0) {
				rareIndex = tmBattle.rareMonsterIndex;
				rareMonster = DataManager.Instance.GetMMonsterList()[mstage.rare_monster_id];
			}
			break;
		case Dungeon.MAP_TYPE.DAY:
			m_monster_group group1 = DataManager.Instance.GetMMonsterGroup(dungeonType)[tmBattle.group_ids[tmResume.turnNow]];
			mmonsters = group1.monsters;
			monsterCount = group1.count;
			monsterLayout = group1.layout;
			break;
		}
	}

	/// <summary>
	/// Creates one enemy per slot, putting the rare monster in slot rareIndex - 1 and giving each
	/// its drop, then restores saved enemy HP and monster skills from tmResume.
	/// </summary>
	public void setEnemies() {
		enemies = new Enemy[monsterCount];
		for(var i = 0; i < monsterCount; i++) {
			GameObject gobj = Utility.CreatePrefab(i, prefabEnemy, gameObject, "Enemies");
			if(gobj != null) {
				enemies[i] = gobj.GetComponent<Enemy>();
				enemies[i].setStatus(i, (rareIndex > 0 && i == rareIndex - 1) ? rareMonster : mmonsters[i], getDropItem(i + 1));
			}
		}
		tmResume.resumeEnemy();
		tmResume.loadMonsterSkill(enemies);
	}
	public void deleteEnemies() {
		if(enemies != null) {
			for(int i = 0; i < enemies.Length; i++) {
				Enemy enemy = enemies[i];
				if(enemy != null) {
					Destroy(enemy.gameObject);
					enemies[i] = null;
				}
			}
		}
		if(enemyAtlas != null) {
			enemyAtlas.Clear();
		}
		if(attackEnemyList != null) {
			attackEnemyList.Clear();
		}
	}

	BattleMember.DropItem getDropItem(int index) {
		// Outside the tutorial, drops come from tmBattle for the wave and one-based slot. In the
		// tutorial a fixed drop goes to slot 1 on wave 1, slot 2 on wave 2 and slot 4 on wave 3.
		BattleMember.DropItem drop = null;
		if(!dungeon.tutorialFlg) {
			drop = tmBattle.getDropItem(tmResume.turnNow, index);
		} else {
			if((tmResume.turnNow == 1 && index == 1) ||
			   (tmResume.turnNow == 2 && index == 2) ||
			   (tmResume.turnNow == 3 && index == 4)) {
				drop = new BattleMember.DropItem(index);
			}
		}
		return drop;
	}

	/// <summary>
	/// Loads one atlas per distinct monster id (boss atlases in raids) and waits about one frame
	/// per monster. It then adds the rare monster's atlas if one is set, before callback(true).
	/// </summary>
	public IEnumerator loadEnemies(System.Action<bool> callback) {
		enemyAtlas = new Dictionary<int, UIAtlas>();
		foreach(m_monster monster in mmonsters) {
			if(!enemyAtlas.ContainsKey(monster.id)) {
				var atlas = (isRaidDungeon) ?
					atlasManager.GetGuildBossAtlas(monster.id) :
					atlasManager.GetMonsterAtlas(monster.id);
				enemyAtlas.Add(monster.id, atlas);
			}
			yield return new WaitForSeconds(0.016f);
		}
		if(rareIndex > 0 && !enemyAtlas.ContainsKey(rareMonster.id)) {
			enemyAtlas.Add(rareMonster.id, atlasManager.GetMonsterAtlas(rareMonster.id));
			yield return new WaitForSeconds(0.016f);
		}
		callback(true);
	}

	void initBattlePopup(int height) {
		// Moves both raid popups by half the UI height beyond 960: with manualHeight 1136 they
		// shift by 88 on y.
		Vector3 vec = new Vector3(0.0f, height / 2);
		popupQBLog.transform.Find("PanelBase").transform.localPosition += vec;
		popupQBMember.transform.Find("PanelBase").transform.localPosition += vec;
		popupDetail.SetActive(true);
	}

	public void OnPressToBattleLog() {
		// Pauses the dungeon, disables buttons and dims the cards before loading the log;
		// closeBattlePopup undoes all three.
		dungeon.pause = true;
		panMain.buttonAllEnabled(false);
		Utility.SetTweenAlpha(fadeCard, 0.1f, 0.5f);
		viewButtleLog();
	}

	/// <summary>
	/// Fetches the raid log and rebuilds the popup. A type-0 entry is split into separate rows for
	/// its skill, its damage, a death and a revival, in that order, and the flags are cleared on
	/// the source entry after each row, so later clones carry only their own part. Other log types
	/// show as a single row. Rows are named 1, 2, 3 and so on in display order.
	/// </summary>
	public void viewButtleLog() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		QB_BattleLog((result) => {
			popupQBLog.SetActive(true);
			Utility.SetLabelText(popupQBLog, "PanelBase/LabelTitle", "戦況確認");
			if(!result) {
				errorBattlePopup();
			} else {
				deleteQBWindow(popupQBLog);
				GameObject qbWindow = createQBWindow(2, prefabQBWLog, popupQBLog);
				if(QBLog != null) {
					GameObject popup;
					int i = 1;
					foreach(BattleLog battleLog in QBLog) {
						if(battleLog.type == 0) {
							if(battleLog.skill_id != 0) {
								popup = Utility.CreatePrefab(i++, prefabQBPLog, qbWindow);
								Utility.GetObject<QBPLog>(popup, null).QBLog = battleLog.Clone();
								battleLog.skill_id = 0;
							}
							if(battleLog.damage_oneself > 0 || battleLog.damage > 0) {
								popup = Utility.CreatePrefab(i++, prefabQBPLog, qbWindow);
								BattleLog log = battleLog.Clone();
								log.die_flg    = false;
								log.reborn_flg = false;
								Utility.GetObject<QBPLog>(popup, null).QBLog = log;
							}
							if(battleLog.die_flg) {
								popup = Utility.CreatePrefab(i++, prefabQBPLog, qbWindow);
								Utility.GetObject<QBPLog>(popup, null).QBLog = battleLog.Clone();
								battleLog.die_flg = false;
							}
							if(battleLog.reborn_flg) {
								popup = Utility.CreatePrefab(i++, prefabQBPLog, qbWindow);
								Utility.GetObject<QBPLog>(popup, null).QBLog = battleLog.Clone();
							}
						} else {
							popup = Utility.CreatePrefab(i++, prefabQBPLog, qbWindow);
							Utility.GetObject<QBPLog>(popup, null).QBLog = battleLog;
						}
					}
				}
			}
		});
	}

	public void OnPressToBattleUser() {
		dungeon.pause = true;
		panMain.buttonAllEnabled(false);
		Utility.SetTweenAlpha(fadeCard, 0.1f, 0.5f);
		viewBattleUser();
	}

	/// <summary>
	/// Lists the participants: the request owner under key -1 first, then every other entry.
	/// </summary>
	public void viewBattleUser() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		QB_Situation((result) => {
			popupQBLog.SetActive(true);
			Utility.SetLabelText(popupQBLog, "PanelBase/LabelTitle", "戦況確認");
			if(!result) {
				errorBattlePopup();
			} else {
				deleteQBWindow(popupQBLog);
				GameObject qbWindow = createQBWindow(1, prefabQBWLog, popupQBLog);
				t_member_request_coops coop;
				coop = getCoopsByRequest;
				GameObject popup = Utility.CreatePrefab(coop.t_member_id, prefabQBPUser, qbWindow);
				Utility.GetObject<QBPUser>(popup, null).coop = coop;
				foreach(KeyValuePair<int, t_member_request_coops> coops in tmCoops) {
					if(coops.Key == -1) continue;
					coop = coops.Value;
					popup = Utility.CreatePrefab(coop.t_member_id, prefabQBPUser, qbWindow);
					Utility.GetObject<QBPUser>(popup, null).coop = coop;
				}
			}
		});
	}

	public void closeBattlePopup() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		deleteQBWindow(popupQBLog);
		popupQBLog.SetActive(false);
		Utility.SetTweenAlpha(fadeCard, 0.1f, 0f);
		panMain.buttonAllEnabled(true);
		dungeon.pause = false;
	}

	void errorBattlePopup() {
		// Two result codes open their own panels and close the log popup; any other code just
		// closes it and restores input.
		switch(resultCode) {
		case "1602":
			panMain.openQBComplete();
			break;
		case "1607":
			panMain.openTimeOver();
			break;
		default:
			closeBattlePopup();
			return;
		}
		deleteQBWindow(popupQBLog);
		popupQBLog.SetActive(false);
	}

	/// <summary>
	/// After the first entry the quest goes straight to INIT_GAME. On the first entry the game
	/// waits in INTO_WAIT behind the member list, which shows boss HP, the summed MONEY and
	/// FAIR_NAME rewards and the boss icon; closeQBMember continues from there.
	/// </summary>
	public void viewQBMember() {
		if(!questStartFlg) {
			dungeon.nextStep(Dungeon.MAIN_STATUS.INIT_GAME, 0);
		} else {
			dungeon.nextStep(Dungeon.MAIN_STATUS.INTO_WAIT, 0);
			panMain.buttonAllEnabled(false);
			Utility.SetTweenAlpha(fadeCard, 0.1f, 0.5f);
			popupQBMember.SetActive(true);
			GameObject qbWindow = createQBWindow(0, prefabQBWMember, popupQBMember);
			t_member_request_coops coop;
			coop = getCoopsByRequest;
			GameObject popup = Utility.CreatePrefab(coop.t_member_id, prefabQBPMenber, qbWindow);
			Utility.GetObject<QBPMember>(popup, null).coop = coop;
			foreach(KeyValuePair<int, t_member_request_coops> coops in tmCoops) {
				if(coops.Key == -1) continue;
				coop = coops.Value;
				popup = Utility.CreatePrefab(coop.t_member_id, prefabQBPMenber, qbWindow);
				Utility.GetObject<QBPMember>(popup, null).coop = coop;
			}
			GameObject popupBase = Utility.Find(popupQBMember, "PanelBase");
			Utility.SetLabelText(popupBase, "TitleHP", "HP:");
			Utility.SetLabelText(popupBase, "TitleGold", "報奨金:");
			Utility.SetLabelText(popupBase, "TitleFame", "報酬名声:");
			Utility.SetLabelText(popupBase, "TextTitle", QuestName);
			Utility.SetLabelText(popupBase, "TextHP", tmBattle.questBoss.monster.hp);
			Utility.SetLabelText(popupBase, "TextGold", QB_totalItemCountByType(ITEM.TYPE.MONEY));
			Utility.SetLabelText(popupBase, "TextFame", QB_totalItemCountByType(ITEM.TYPE.FAIR_NAME));
			UISprite sprite = Utility.SetSprite(popupBase, "SpriteBoss", SUJAtlasCacheManager.GetQuestIconSpriteName(QBossId), -1, true);
			sprite.atlas = atlasManager.GetQuestIconAtlas(QBossId);
		}
	}

	/// <summary>
	/// One event quest (GORGEOUS, quest 7) shows a mission popup that scales in from 0.01, and
	/// closeGorgeousMission then returns to battle; every other quest returns at once.
	/// </summary>
	public void closeQBMember() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		deleteQBWindow(popupQBMember);
		popupQBMember.SetActive(false);
		if(eventId == Dungeon.EVENT.GORGEOUS && questId == 7) {
			popupMission.SetActive(true);
			Utility.SetLabelText(popupMission, "LabelTitle", "「ゴー☆ジャス」イベント発生！ ");
			Utility.SetLabelText(popupMission, "LabelMsg1", "【条件】");
			Utility.SetLabelText(popupMission, "LabelMsg2", "「拒絶の魔道士」で出現するユニット6体を編成し\n宇宙海賊 ゴー☆ジャスに77コンボを発生させ討伐");
			Utility.SetLabelText(popupMission, "LabelMsg3", "条件達成で「ゴー☆ジャス」イベントクリア！\n条件を達成すると……！？");
			popupMission.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			Utility.StartTween<TweenScale>(popupMission, 0, null);
		} else {
			returnBattle();
		}
	}
	public void closeGorgeousMission() {
		Utility.StartTween<TweenScale>(popupMission, 1, () => {
			popupMission.SetActive(false);
			returnBattle();
		});
	}

	void returnBattle() {
		Utility.SetTweenAlpha(fadeCard, 0.1f, 0f);
		panMain.buttonAllEnabled(true);
		dungeon.pause = false;
		dungeon.nextStep(Dungeon.MAIN_STATUS.INIT_GAME, 0);
	}

	/// <summary>
	/// Type 0 is the member list with a single close button; other types wire the close, user-list
	/// and log buttons. Returns the scroll view that rows are added to.
	/// </summary>
	GameObject createQBWindow(int type, GameObject prefab, GameObject popup) {
		GameObject qbWindow = Utility.CreatePrefab("QBWindow", prefab, popup);
		QBWindow qbwin = Utility.GetObject<QBWindow>(qbWindow, null);
		qbwin.setWinType(type);
		if(type == 0) {
			qbwin.setButtonClick(closeQBMember);
		} else {
			qbwin.setButtonClick(closeBattlePopup, viewBattleUser, viewButtleLog);
		}
		return Utility.Find(qbWindow, "Mid/ScrollView");
	}

	void deleteQBWindow(GameObject popup) {
		Destroy(Utility.Find(popup, "QBWindow"));
	}

	public void closeQBAllWindow() {
		deleteQBWindow(popupQBMember);
		popupQBMember.SetActive(false);
		deleteQBWindow(popupQBLog);
		popupQBLog.SetActive(false);
		popupMission.SetActive(false);
	}

	public int requestId {
		get {
			return (tmRequest == null) ? 0 : tmRequest.id;
		}
	}
	int QBossId {
		get {
			return mRequests.m_request_boss_id;
		}
	}
	public string QuestName {
		get {
			return mRequests.name;
		}
	}
	int setBossHp {
		// Write-only: stores the boss HP and sets both the displayed and the actual HP of the boss
		// when it exists.
		set {
			qbBossHp = value;
			if(questEnemy != null) {
				questEnemy.hpAtEffect = (float)value;
				questEnemy.hpAtStatus = (float)value;
			}
		}
	}
	public bool isRemainBossTime {
		get {
			// DateTime(0) means no deadline has been received yet, which counts as time left.
			if(qbBossTime == new DateTime(0)) {
				return true;
			}
			return ((qbBossTime - DateTime.Now).TotalSeconds > 0);
		}
	}
	public string getRemainBossTime {
		get {
			// A deadline already past shows 00:00; only the minutes and seconds parts are
			// formatted.
			TimeSpan timeRemain = qbBossTime - DateTime.Now;
			if(timeRemain.TotalSeconds < 0) {
				timeRemain = new TimeSpan(0);
			}
			return string.Format("{0:D2}:{1:D2}", timeRemain.Minutes, timeRemain.Seconds);
		}
	}
	/// <summary>
	/// Reloads the stored request, participants and friends after each raid request. Returns false
	/// when there is no request, or when mreq is set and the request master is not found.
	/// friendBonus counts every friend matching a participant other than the player, so three
	/// matches give 1.3.
	/// </summary>
	public bool setQuestBattle(bool mreq = false) {
		tmRequest = new TMemberRequest(eventId).getData();
		if(tmRequest == null) {
			return false;
		}
		tmCoops = new TMemberRequestCoop(eventId).getAllData();
		tmCoops.Add(-1, tmRequestToCoops());
		if(mreq) {
			mRequests = new MRequest(eventId).getForId(tmRequest.m_request_id);
			if(mRequests == null) {
				return false;
			}
		}
		int	fbon = 0;
		tmFriends = new TMemberFriends().getAllData();
		if(tmFriends.Count > 0 && tmCoops.Count > 0) {
			foreach(t_member_friends tfr in tmFriends.Values) {
				foreach(t_member_request_coops tcp in getQB_Coops) {
					if(tfr.t_member_id == tcp.t_member_id) {
						fbon++;
					}
				}
			}
		}
		friendBonus = 1 + 0.1f * fbon;
		return true;
	}
	public t_member_request_coops getCoopsByRequest {
		get {
			// The dictionary indexer throws until setQuestBattle has added key -1.
			return tmCoops[-1];
		}
	}
	/// <summary>
	/// Finds the player among the participants by member id; initTeamStatus uses its HP as the raid
	/// starting HP.
	/// </summary>
	t_member_request_coops getQB_Self {
		get {
			foreach(t_member_request_coops coop in tmCoops.Values) {
				if(coop.t_member_id == tmBattle.memberId) {
					return coop;
				}
			}
			return null;
		}
	}
	IEnumerable<t_member_request_coops> getQB_Coops {
		get {
			foreach(t_member_request_coops coop in tmCoops.Values) {
				if(coop.t_member_id != tmBattle.memberId) {
					yield return coop;
				}
			}
		}
	}
	t_member_request_coops tmRequestToCoops() {
		// Copies the request owner's fields into a participant record so it can be listed with the
		// others; t_member_request_id receives the master request id.
		t_member_request_coops tc = new t_member_request_coops();
		tc.t_member_request_id = tmRequest.m_request_id;
		tc.t_member_id = tmRequest.t_member_id;
		tc.comment = tmRequest.comment;
		tc.damage = tmRequest.damage;
		tc.hp = tmRequest.hp;
		tc.max_hp = tmRequest.max_hp;
		tc.die_date = tmRequest.die_date;
		tc.name = tmRequest.name;
		tc.lv = tmRequest.lv;
		tc.rank = tmRequest.rank;
		tc.total_power = tmRequest.total_power;
		tc.unread_bbs = tmRequest.unread_bbs;
		tc.leader_m_unit_id = tmRequest.leader_m_unit_id;
		tc.leader_killer_flg = tmRequest.leader_killer_flg;
		tc.leader_m_equip_id = tmRequest.leader_m_equip_id;
		return tc;
	}

	//	プレイ開始前にサーバから取得したモンスター報酬をチェック
	public int QB_totalItemCountByType(ITEM.TYPE type) {
		// Sums item_num over the request's reward items of the given type.
		int	result = 0;
		for(int i = 0; i < mRequests.item.Length; i++) {
			if(mRequests.item[i].item_type == (int)type) {
				result += mRequests.item[i].item_num;
			}
		}
		return result;
	}
	//	バトル結果送信～戦況結果受信
	void QB_Attack(ATTACK_TYPE type, int skillId, int skillLv, int skillUnit, int combo, int jokerOverlap, System.Action<bool> callback = null) {
		// Posts one action's result: net self damage (damage minus heal), damage to the enemy,
		// action type, combo, joker overlap and skill fields. post_code is the SHA-1 of fixed text
		// followed by the same integers in this order, so the posted values and this order must
		// stay in step. On "0200" the other members' attacks are read into party_attacks, and boss
		// HP is stored without changing the enemy, because hpflg is false.
		party_attacks = new System.Collections.Generic.List<PartyAttack>();
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), requestId);
		parameters.Add("damage_oneself", (int)(damageToSelf - healToSelf));
		parameters.Add("damage_enemy", (int)damageToEnemy);
		parameters.Add("type", (int)type);
		parameters.Add("combo", combo);
		parameters.Add("joker_overlap", jokerOverlap);
		parameters.Add("skill_id", skillId);
		parameters.Add("skill_lv", skillLv);
		parameters.Add("skill_unit", skillUnit);
		Debug.Log(string.Format("QB_Attack:type={0}, self={1}, heal={2}, enemy={3}, combo={4}, joker={5}, skillId={6}, skillLv={7}, skillUnit={8}", type, damageToSelf, healToSelf, damageToEnemy, combo, jokerOverlap, skillId, skillLv, skillUnit));
		string key = "POST_CODE_SECRET_KEY" + ((int)(damageToSelf - healToSelf)).ToString() + ((int)damageToEnemy).ToString() +
					 ((int)type).ToString() + combo.ToString() + jokerOverlap.ToString() + 
					 skillId.ToString() + skillLv.ToString() + skillUnit.ToString();
		parameters.Add("post_code", Utility.sha1(key));
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.BATTLE_ATTACK), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			// Request data is reloaded before the reply is parsed, since QB_Result looks up names
			// in tmCoops.
			setQuestBattle();
			IDictionary res = QB_Result(json, result, false);
			if(result == "0200") {
				IList list = (res["party_attacks"] as IList);
				if(list != null) {
					foreach(IDictionary dic in list) {
						party_attacks.Add(new PartyAttack(dic));
					}
				}
			}
			if(callback != null) {
				callback(result == "0200");
			}
		}, false, false));
	}
	public void QB_Before(bool check, System.Action<bool> callback = null) {
		// "0200", "1602" and "1607" count as usable; the string overload only passes the code on
		// and parses the reply when check is set.
		QB_Before(check, (string result) => {
			if(callback != null) {
				callback(result == "0200" || result == "1602" || result == "1607");
			}
		});
	}
	public void QB_Before(bool check, System.Action<string> callback = null) {
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), requestId);
		Debug.Log("QB_Before");
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.BATTLE_BEFORE), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			setQuestBattle();
			if(check) {
				QB_Result(json, result);
			}
			if(callback != null) {
				callback(result);
			}
		}, false, false));
	}
	int getRequestId() {
		// QB_Update calls this because it runs before setQuestBattle has filled tmRequest.
		tmRequest = new TMemberRequest(eventId).getData();
		return (tmRequest == null) ? 0 : tmRequest.id;
	}
	/// <summary>
	/// First raid request of a battle: it passes mreq so the request master loads and QBossId and
	/// QuestName work afterwards.
	/// </summary>
	public void QB_Update(System.Action<bool> callback = null) {
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), getRequestId());
		Debug.Log("QB_Update");
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.BATTLE_UPDATE), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			setQuestBattle(true);
			QB_Result(json, result);
			if(callback != null) {
				callback(result == "0200" || result == "1602" || result == "1607");
			}
		}, false, false));
	}
	void QB_Situation(System.Action<bool> callback = null) {
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), requestId);
		Debug.Log("QB_Situation");
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.BATTLE_SITUATION), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			setQuestBattle();
			QB_Result(json, result);
			if(callback != null) {
				callback(result == "0200");
			}
		}, false, false));
	}
	void QB_BattleLog(System.Action<bool> callback = null) {
		QBLog = null;
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), requestId);
		Debug.Log("QB_BattleLog");
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.BATTLE_LOG), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			setQuestBattle();
			IDictionary res = QB_Result(json, result);
			if(result == "0200") {
				IList list = (res["logs"] as IList);
				if(list != null && list.Count > 0) {
					QBLog = new List<BattleLog>();
					foreach(IDictionary dic in list) {
						QBLog.Add(new BattleLog(dic));
					}
				}
			}
			if(callback != null) {
				callback(result == "0200");
			}
		}, false, false));
	}
	public void QB_Leave(bool setTime, System.Action<bool> callback = null) {
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), requestId);
		Debug.Log("QB_Leave");
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.BATTLE_DIE_UPDATE), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			setQuestBattle();
			QB_Result(json, result);
			// With setTime, qbLeaveTime becomes five minutes after the reply; "0200" and "1524"
			// count as success.
			if(setTime) {
				qbLeaveTime = DateTime.Now.AddMinutes(5);
			}
			if(callback != null) {
				callback(result == "0200" || result == "1524");
			}
		}, false, false));
	}
	public void QB_Recovery(System.Action<bool> callback = null) {
		Hashtable parameters = new Hashtable();
		parameters.Add(BattleUtility.GetRequestIdName(eventId, "t"), requestId);
		Debug.Log("QB_Recovery");
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(eventId, BattleUtility.REQ_TYPE.HP_RECOVERY), parameters, (string json, string result) => {
			resultCode = result = BattleUtility.GetResultCode(result);
			setQuestBattle();
			QB_Result(json, result);
			if(callback != null) {
				// Success here covers "0200", "1524" and "1521".
				callback(result == "0200" || result == "1524" || result == "1521");
			}
		}, false, false));
	}

	//	--------------------

	IDictionary QB_Result(string json, string result, bool hpflg = true) {
		// Parses the reply as JSON. On "0200" it sets the boss deadline to remnant_time seconds
		// from now and updates boss HP, either fully (hpflg) or only in qbBossHp. On "1602" boss
		// HP becomes 0 and the last member's name and damage are kept; that member's leader unit
		// id is looked up by name among the participants and stays 0 if no name matches.
		IDictionary res = Json.Deserialize(json) as IDictionary;
		if(result == "0200") {
			if(res.Contains("remnant_time")) {
				qbBossTime = DateTime.Now.AddSeconds(Convert.ToInt32(res["remnant_time"]));
				Debug.Log(string.Format("Timer:{0:HH:mm:ss}", qbBossTime));
			}
			if(res.Contains("boss_hp")) {
				if(hpflg) {
					setBossHp = Convert.ToInt32(res["boss_hp"]);
				} else {
					qbBossHp = Convert.ToInt32(res["boss_hp"]);
				}
				Debug.Log(string.Format("BossHP:{0}", qbBossHp));
			}
		} else if(result == "1602") {
			setBossHp = 0;
			last_member_name = (res["last_member_name"] as string);
			last_member_damage = Convert.ToInt32(res["last_member_damage"]);
			last_member_unitId = 0;
			foreach(t_member_request_coops coop in tmCoops.Values) {
				if(coop.name == last_member_name) {
					last_member_unitId = coop.leader_m_unit_id;
					break;
				}
			}
		}
		return res;
	}

	public float hpAtEffect1 {
		get {
			return hpEffect[0];
		}
		set {
			hpEffect[0] = value;
		}
	}
	public float hpAtEffect2 {
		get {
			return hpEffect[1];
		}
		set {
			hpEffect[1] = value;
		}
	}
	public float hpAtTeamStatus {
		get {
			return teamStatus.hp;
		}
		set {
			teamStatus.hp = value;
		}
	}
	public float atkAtTeamStatus {
		get {
			return teamStatus.atk;
		}
		set {
			teamStatus.atk = value;
		}
	}
	public float hpAtTeamMaxStatus {
		get {
			return hpTeamMaxStatus;
		}
		set {
			hpTeamMaxStatus = value;
		}
	}

	/// <summary>
	/// Moves the displayed bars. A positive value raises the heal bar (hpEffect[1]) up to max HP
	/// and starts its animation; a negative value lowers the damage bar (hpEffect[0]) down to 0,
	/// and the ENEMY_ATTACK step starts that animation. Zero does nothing.
	/// </summary>
	public void setHpEffect(float value) {
		if(value != 0) {
			if(value > 0) {
				hpAtEffect2 = hpAtEffect2 + value;
				if(hpAtEffect2 > hpAtTeamMaxStatus) {
					hpAtEffect2 = hpAtTeamMaxStatus;
				}
				panGage.startHpEffect(1);
			} else {
				hpAtEffect1 = hpAtEffect1 + value;
				if(hpAtEffect1 < 0) {
					hpAtEffect1 = 0;
				}
			}
		}
	}

	/// <summary>
	/// sumUnitDamage gets the full damage but damageToSelf only the HP actually lost: at 50 HP a
	/// hit of 80 leaves 0, adds 80 to sumUnitDamage and 50 to damageToSelf. Team HP is copied to
	/// tmResume each time.
	/// </summary>
	void setHpByDamage(float damage) {
		float prehp = hpAtTeamStatus;
		sumUnitDamage += damage;
		hpAtTeamStatus -= damage;
		if(hpAtTeamStatus < 0) {
			hpAtTeamStatus = 0;
		}
		damageToSelf += (prehp - hpAtTeamStatus);
		tmResume.teamHp = hpAtTeamStatus;
	}

	/// <summary>
	/// Clamped at max HP, and healToSelf counts only the HP gained, so a heal at full HP adds
	/// nothing.
	/// </summary>
	void setHpByHeal(float heal) {
		float prehp = hpAtTeamStatus;
		hpAtTeamStatus += heal;
		if(hpAtTeamStatus > hpAtTeamMaxStatus) {
			hpAtTeamStatus = hpAtTeamMaxStatus;
		}
		healToSelf += (hpAtTeamStatus - prehp);
		tmResume.teamHp = hpAtTeamStatus;
	}

	public void	onClickDebugHpR() {
		// Debug builds only: fills HP to max and animates the difference.
		if(Debug.isDebugBuild) {
			float value = hpAtTeamMaxStatus - hpAtTeamStatus;
			tmResume.teamHp = hpAtTeamStatus = hpAtTeamMaxStatus;
			if(value != 0) {
				setHpEffect(value);
			}
		}
	}

	public void	onClickDebugHpL() {
		// Debug builds only: sets HP to 1 and animates the drop.
		if(Debug.isDebugBuild) {
			float value = 1 - hpAtTeamStatus;
			tmResume.teamHp = hpAtTeamStatus = 1;
			if(value != 0) {
				setHpEffect(value);
				panGage.startHpEffect(0);
			}
		}
	}

	public bool isTeamKill {
		get {
			return (hpAtTeamStatus <= 0);
		}
	}

	/// <summary>
	/// Shows one enemy hit: every unit plays its damage reaction, the damage bar drops, a numbered
	/// figure appears and the leader damage-cut effects flash. Team HP was already reduced in
	/// attackEnemyBefore.
	/// </summary>
	public void unitDamage(float damage) {
		if(damage > 0) {
			foreach(Unit unit in units) {
				unit.damage();
			}
			setHpEffect(-damage);
			batnums.setUnitNumber(Mathf.FloorToInt(damage), damageCount++);
			startLeaderSkillDamageCut();
		}
	}
	void addSkillTurn(Unit.ADD_TURN index) {
		// An over-kill advances unit skill turns by two, anything else by one.
		int add_value = (index == Unit.ADD_TURN.OVER_KILL) ? 2 : 1;
		foreach(Unit unit in units) {
			unit.addSkillTurn(index, add_value);
		}
	}
	public void nextSkillTurn() {
		foreach(Unit unit in units) {
			unit.nextSkillTurn();
		}
	}

	public void nextUnitAttack(int id) {
		// A non-negative id first lowers that unit's skill icon; the first queued unit then
		// attacks and its target id is published in attackTargetId, or -1 without one.
		if(id >= 0) {
			moveSkillWindow(id, SKILL.ICON.DOWN);
		}
		attackTargetId = -1;
		if(attackUnitList != null && attackUnitList.Count > 0) {
			Enemy enemy = attackUnitList[0].attackTarget;
			if(enemy != null) {
				attackTargetId = enemy.id;
			}
			attackUnitList[0].attack();
			attackUnitList.RemoveAt(0);
			SoundManager.Instance.PlaySE(SE_NUM.SE_11);
		}
	}
	/// <summary>
	/// Computes all unit attacks before the animations. Units are taken in attribute order from
	/// FIRE to WIND and skipped when their attribute played no cards; each one gets a target, its
	/// damage is applied to that enemy at once and drops are collected. When no alive enemy is
	/// left, damage is still computed against the last target so the popup values are set, but it
	/// is not applied and the unit does not attack. The highest per-action total is kept in
	/// tmResume.battleAttack.
	/// </summary>
	public void attackBefore() {
		float damageSum = 0;
		damageCount = 0;
		Enemy enemyToLockOn = null;
		attackUnitList = new List<Unit>();
		List<Unit> sortedUnits = getUnitListWithSortAttribute();
		foreach(Unit unit in sortedUnits) {
			int intoPlayCount = intoCardCount[(int)unit.attrib];
			if(intoPlayCount == 0) continue;
			var target = getEnemyByUnitAttribute(unit.attrib);
			if(target == null) {
				if(enemyToLockOn != null) {
					calcUnitAttackDamage(unit, enemyToLockOn, intoPlayCount);
				}
			} else {
				enemyToLockOn = target;
				attackUnitList.Add(unit);
				float damage = calcUnitAttackDamage(unit, enemyToLockOn, intoPlayCount);
				if(isRaidDungeon) {
					unit.attackKillerFlg = false;
					// In raids, a unit whose skillRequestSkillsId is not 999 multiplies its damage
					// by eff_param against the bosses in its boss range, and is flagged so the
					// killer sound plays.
					if(unit.skillRequestSkillsId != 999) {
						int[] boss_range = unit.mRequestSkill.getBossRange().ToArray();
						for(int k = 0; k < boss_range.Length; k++) {
							if(enemyToLockOn.enemyId == boss_range[k]) {
								Debug.Log(string.Format("[damage before]  : {0}",damage));
								damage *= unit.mRequestSkill.eff_param;
								unit.attackKillerFlg = true;
								Debug.Log(string.Format("[damage after]  : {0}",damage));
								break;
							}
						}
					}
				}
				unit.attackTarget = enemyToLockOn;
				unit.attackDamage = damage;
				enemyToLockOn.setHpByDamage(damage);
				damageSum += damage;
				tmResume.getItem(enemyToLockOn);
			}
		}
		if(damageSum > tmResume.battleAttack) {
			tmResume.battleAttack = damageSum;
		}
		setOverKill(true);
		addSkillTurn(Unit.ADD_TURN.NEXT_TURN);
	}

	/// <summary>
	/// Computes ((ATK/2.5) × (cards/2) × attribute × damage-up − DEF/2), at least 1, then × (1 +
	/// leader and friend attack rates) × the raid friend bonus, minus damage cut, at least 1,
	/// floored. ATK 500, 4 cards, strong (2), damage-up 1.5, DEF 200 and rates totalling 0.2 give
	/// 200×2×2 = 800, ×1.5 = 1200, −100 = 1100, ×1.2 = 1320.
	/// </summary>
	float calcUnitAttackDamage(Unit unit, Enemy enemy, int intoPlayCount) {
		float unitAttribute = 1;
		if(CardInfo.isAttributeWeakThanWithAttribute(unit.attrib, enemy.attrib)) {
			unitAttribute = 0.5f;
		} else if(CardInfo.isAttributeStrongThanWithAttribute(unit.attrib, enemy.attrib)) {
			unitAttribute = 2;
		}
		float attackPoint = (unit.atkAtStatus / 2.5f) * (intoPlayCount / 2f) * unitAttribute;
		// The skill icon popup shows the figure before damage-up and the damage-up itself.
		unit.popupValue[0] = attackPoint;
		unit.popupValue[1] = unit.skillDamageUp;
		attackPoint *= unit.skillDamageUp;
		attackPoint -= enemy.defAtStatus / 2;
		if(attackPoint < 1) {
			attackPoint = 1;
		}
		float extraPower = 1 + (leaderSkill.getAttackParameter(unit.attrib) + friendSkill.getAttackParameter(unit.attrib));
		attackPoint *= extraPower;
		if(isRaidDungeon) {
			Debug.Log(string.Format("[BATTLE] FriendBonus : {0}", friendBonus));
			attackPoint *= friendBonus;
		}
		attackPoint -= enemy.mSkillDmgCut;
		if(attackPoint < 1) {
			attackPoint = 1;
		}
		attackPoint = Mathf.Floor(attackPoint);
		Debug.Log(string.Format("[BATTLE] UnitAttack : U={0} => E={1} => (({2}/2.5)*({3}/2)*{4}*{5}-({6}/2))*{7}-{8}={9}", unit.id, enemy.id, unit.atkAtStatus, intoPlayCount, unitAttribute, unit.skillDamageUp, enemy.defAtStatus, extraPower, enemy.mSkillDmgCut, attackPoint));
		return attackPoint;
	}
	/// <summary>
	/// Half of max HP × heal cards/10 × 0.6, floored: max HP 10000 with 5 heal cards gives 1500. It
	/// is applied to team HP now, and the animation follows in UNIT_ATTACK.
	/// </summary>
	void healBefore() {
		healValue = 0;
		int intoPlayCount = intoCardCount[(int)ATTRIBUTE.HEAL];
		if(intoPlayCount != 0) {
			healValue = Mathf.Floor((hpAtTeamMaxStatus / 2) * (intoPlayCount / 10f) * 0.6f);
			setHpByHeal(healValue);
			Debug.Log(string.Format("[BATTLE] Heal : ({0}/2)*({1}/10)*0.6={2}", hpAtTeamMaxStatus, intoPlayCount, healValue));
		}
	}
	void skillHealBefore() {
		// Max HP times the summed leader recovery rates, floored, applied at once and shown in
		// LEADER_SKILL; with no rate the value is 0 and setHeal skips it.
		float rate = (leaderSkill.HPRecoveryParameter + friendSkill.HPRecoveryParameter);
		skillHealValue = Mathf.Floor(hpAtTeamMaxStatus * rate);
		setHpByHeal(skillHealValue);
		Debug.Log(string.Format("[BATTLE] SkillHeal : {0}*{1}={2}", hpAtTeamMaxStatus, rate, skillHealValue));
	}
	void setHeal(float value) {
		// Only one heal object is tracked: a new heal replaces the reference, and isFinishedHeal
		// watches only the latest one.
		if(value > 0) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_HEAL);
			GameObject gobj = Utility.CreatePrefab("Heal", prefabHeal, gameObject, "BattleEffect");
			healObject = gobj.GetComponent<Heal>();
			healObject.healValue = value;
		}
	}

	public bool isFinishedHeal {
		get {
			// Destroys the heal object once it reports finished, so the first read after that
			// returns true and clears the reference.
			if(healObject != null) {
				if(!healObject.isActionFinished) {
					return false;
				}
				Destroy(healObject.gameObject);
				healObject = null;
			}
			return true;
		}
	}

	void recoveryHeal() {
		tmResume.teamHp = hpAtTeamStatus = hpAtTeamMaxStatus;
		setHeal(hpAtTeamMaxStatus);
	}

	/// <summary>
	/// Killer hits play a fixed pair of sounds. Otherwise an attribute from FIRE to WIND upgrades
	/// to its strong sound when it beats the enemy, and each of those four has a normal and a
	/// strong sound; any other attribute plays the heal sound.
	/// </summary>
	public void playAttackSE(ATTRIBUTE unitAttrib, ATTRIBUTE enemyAttrib, bool strong, bool killerFlg = false) {
		if(killerFlg) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_COMBO_VIEW);
			SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_FIRE_2);
		} else {
			if(!strong && (int)unitAttrib <= (int)ATTRIBUTE.WIND) {
				if(CardInfo.isAttributeStrongThanWithAttribute(unitAttrib, enemyAttrib)) {
					strong = true;
				}
			}
			SE_NUM se;
			switch(unitAttrib) {
			case ATTRIBUTE.FIRE:
				se = strong ? SE_NUM.SE_COMBO_SSE07 : SE_NUM.SE_COMBO_SSE02;
				break;
			case ATTRIBUTE.ICE:
				se = strong ? SE_NUM.SE_COMBO_SSE08 : SE_NUM.SE_COMBO_SSE03;
				break;
			case ATTRIBUTE.EARTH:
				se = strong ? SE_NUM.SE_COMBO_SSE09 : SE_NUM.SE_COMBO_SSE04;
				break;
			case ATTRIBUTE.WIND:
				se = strong ? SE_NUM.SE_COMBO_SSE10 : SE_NUM.SE_COMBO_SSE05;
				break;
			default:
				se = SE_NUM.SE_SKILL_HEAL;
				break;
			}
			SoundManager.Instance.PlaySE(se);
		}
	}

	//	ドレインスキル共通設定
	void skillDrainBefore() {
		// Drain returns drainValue of the damage the team took this action: 20% of 500 gives 100
		// HP. It runs after attackEnemyBefore so that sumUnitDamage is complete.
		if(isSkillDrain) {
			setHpByHeal(Mathf.Floor(drainValue * sumUnitDamage));
			Debug.Log("Drain:" + Mathf.Floor(drainValue * sumUnitDamage));
		}
	}
	/// <summary>
	/// Shows the drain cut-in with the drain unit's sprite, raises the heal bar by the drained
	/// amount after 1.5 seconds, and calls back once the Drain object has been destroyed.
	/// </summary>
	IEnumerator execSkillDrain(System.Action callback) {
		GameObject gobj = Utility.CreatePrefab("Drain", prefabDrain, gameObject, "BattleEffect");
		gobj.transform.localPosition = new Vector3(0, 140);
		Utility.SetParticleLayer(gobj, 12);
		Unit unit = units[drainUnitId];
		var sprite = Utility.SetSprite(gobj, "Cutin_Cutin_Skill_Drain/Cutin_Cutin_Skill_Drain_01",
			SUJAtlasCacheManager.GetUnitSpriteNameM(unit.unitId), 1, true);
		sprite.atlas = unitAtlas[unit.unitId];
		SoundManager.Instance.PlaySE(SE_NUM.SE_GACHA_WHITE);
		yield return new WaitForSeconds(0.3f);
		SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_2);
		yield return new WaitForSeconds(1.2f);
		setHpEffect(Mathf.Floor(drainValue * sumUnitDamage));
		SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_ICE);
		while(Utility.Find(gameObject, "BattleEffect/Drain") != null) {
			yield return null;
		}
		callback();
	}

	//	リーダースキル共通設定
	void initLeaderSkill() {
		leaderSkill.init();
		friendSkill.init();
		deleteLeaderSkillEffect();
	}
	public bool startLeaderSkillUsed(int combo) {
		bool fire = false;
		if(leaderSkill.isLeaderSkillUsed(combo))
		{
			fire |= setLeaderSkillEffect(0);
		}
		if(friendSkill.isLeaderSkillUsed(combo))
		{
			fire |= setLeaderSkillEffect(1);
		}
		if(fire)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_11);
		}
		return fire;
	}
	public bool startLeaderSkillUsed() {
		bool fire = false;
		// Shows the leader effect when the leader skill can be used, and the friend effect when
		// the friend skill can or a raid friend bonus applies; one sound plays if either appears.
		if(leaderSkill.skillCanUsed) {
			fire |= setLeaderSkillEffect(0);
		}
		if(friendSkill.skillCanUsed || (isRaidDungeon && friendBonus > 1)) {
			fire |= setLeaderSkillEffect(1);
		}
		if(fire) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_11);
		}
		return fire;
	}

	bool isExistsLeaderSkill(int type) {
		return (Utility.Find(panelLeaderSkill, leaderSkillName[type]) != null);
	}

	/// <summary>
	/// In raids, type 1 becomes the friend-bonus effect (type 2) and needs a bonus above 1;
	/// elsewhere type 1 needs a partner. No effect is created twice. The icon lit is index 0 for
	/// the leader, the last unit for the friend and 7 for the bonus.
	/// </summary>
	bool setLeaderSkillEffect(int type) {
		if(isRaidDungeon && type == 1) {
			if(friendBonus <= 1) {
				return false;
			} else {
				type = 2;
			}
		} else {
			if(type == 1 && tmBattle.partner == null) {
				return false;
			}
		}
		if(isExistsLeaderSkill(type)) {
			return false;
		}
		GameObject leaderSkill = Utility.SetAnimation(leaderSkillName[type], panelLeaderSkill, prefabLeaderSkill[type * 2]);
		if(leaderSkill != null) {
			leaderSkill.transform.localPosition = leaderSkillPos[type];
			Utility.SetParticleLayer(leaderSkill, 12);
		}
		int[] targetId = new int[] { 0, unitCount - 1, 7 };
		skillIcons[targetId[type]].leaderSkillCanUse(type);
		return true;
	}

	/// <summary>
	/// For each effect still on screen, stops its icon and plays the closing animation under the
	/// same name; the icon popups are stopped in every case.
	/// </summary>
	void deleteLeaderSkillEffect() {
		bool fire = false;
		int[] targetId = new int[] { 0, unitCount - 1, 7 };
		for(int i = 0; i < leaderSkillName.Length; i++) {
			string name = leaderSkillName[i];
			if(isExistsLeaderSkill(i)) {
				skillIcons[targetId[i]].stopLeaderSkill();
				GameObject pop = Utility.SetAnimation(name, panelLeaderSkill, prefabLeaderSkill[i * 2 + 1]);
				if(pop != null) {
					pop.transform.localPosition = leaderSkillPos[i];
				}
				fire = true;
			}
		}
		if(fire) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_11);
		}
		stopLeaderSkillPopup();
	}

	void startLeaderSkillPopup() {
		// Gives each unit's icon its ATK, its damage before damage-up, the damage-up and the
		// combined leader multiplier.
		for(int i = 0; i < unitCount; i++) {
			float[] values = new float[4];
			values[0] = units[i].atkAtStatus;
			values[1] = units[i].popupValue[0];
			values[2] = units[i].popupValue[1];
			values[3] = 1 + friendSkill.getAttackParameter(units[i].attrib) + leaderSkill.getAttackParameter(units[i].attrib);
			skillIcons[i].startPopup(values);
		}
	}

	void stopLeaderSkillPopup() {
		for(int i = 0; i < unitCount; i++) {
			skillIcons[i].stopPopup();
		}
	}

	/// <summary>
	/// Bit 1 marks the leader's damage cut and bit 2 the friend's, each with its rate as a
	/// percentage (0.1 shows as 10) and the attribute of the first or last unit.
	/// </summary>
	void startLeaderSkillDamageCut() {
		int flags = 0;
		float[] values = new float[2];
		ATTRIBUTE[] attribs = new ATTRIBUTE[2];
		if(leaderSkill.DamageCutParameter > 0) {
			flags |= 0x01;
			values[0] = leaderSkill.DamageCutParameter * 100;
			attribs[0] = units[0].attrib;
		}
		if(friendSkill.DamageCutParameter > 0) {
			flags |= 0x02;
			values[1] = friendSkill.DamageCutParameter * 100;
			attribs[1] = units[unitCount - 1].attrib;
		}
		if(flags != 0) {
			batefct.setDamageCutEffect(flags, values, attribs);
		}
	}

	//	攻撃スキル発動
	void nextSkill(SKILL_STEP step) {
		skillStep = step;
	}
	void endSkill() {
		skillStep = SKILL_STEP.END_WAIT;
	}
	/// <summary>
	/// Per-frame driver for a unit skill started by skillAttack. INIT branches on skill type:
	/// damage skills wait for the unit and then for the effect and every enemy, heals wait for the
	/// heal, other effects wait for all effects, and card skills wait for the card panel. Every
	/// path ends at SKILL_FINISH, through PARTY_ATTACK in raids, which ends the wave if everything
	/// is dead and otherwise returns to the next turn.
	/// </summary>
	public void execSkillAttack() {
		Unit unit = units[skillUnitIndex];
		switch(skillStep) {
		case SKILL_STEP.INIT:
			switch(unit.skillType) {
			case SKILL.TYPE.FIXID_DAMAGE:
			case SKILL.TYPE.ATTACK_DAMAGE:
				unit.skillStart();
				SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_UP);
				nextSkill(SKILL_STEP.ATTACK);
				break;
			case SKILL.TYPE.HEAL:
				nextSkill(SKILL_STEP.HEAL);
				break;
			case SKILL.TYPE.REVERSE_JOKER:
				// Unit 181 passes mode 1 to reverseJoker and all others pass 0; the count is the
				// floored skill parameter.
				panCard.reverseJoker((unit.unitId == 181) ? 1 : 0, Mathf.FloorToInt(unit.skillParamEx));
				nextSkill(SKILL_STEP.REVERSE_JOKER);
				break;
			case SKILL.TYPE.FORCE_COMBO:
				panCard.startForceCombo(Mathf.FloorToInt(unit.skillParamEx));
				nextSkill(SKILL_STEP.FORCE_COMBO);
				break;
			default:
				nextSkill(SKILL_STEP.EFFECT);
				break;
			}
			break;
		case SKILL_STEP.ATTACK:
			if(unit.isActionFinished) {
				foreach(Enemy enemy in allEnemies) {
					enemy.unitSkillEffect(unit.attackKillerFlg);
				}
				playAttackSE(unit.skillAttrib, unit.skillAttrib, true, unit.attackKillerFlg);
				nextSkill(SKILL_STEP.ATTACK_EFFECT);
			}
			break;
		case SKILL_STEP.ATTACK_EFFECT:
			if(batefct.isSkillFinished) {
				foreach(Enemy enemy in allEnemies) {
					if(!enemy.isSkillFinished) {
						return;
					}
				}
				unit.skillEnd();
				endSkill();
				overKillEffect();
			}
			break;
		case SKILL_STEP.HEAL:
			if(isFinishedHeal) {
				endSkill();
			}
			break;
		case SKILL_STEP.EFFECT:
			if(batefct.isSkillFinished && unit.isSkillFinished) {
				bool effFinish = true;
				foreach(Enemy enemy in allEnemies) {
					effFinish &= enemy.isSkillFinished;
				}
				if(effFinish) {
					endSkill();
				}
			}
			break;
		case SKILL_STEP.REVERSE_JOKER:
			if(panCard.isFinishedReverseJoker) {
				panCard.saveCard(true);
				nextSkill(isRaidDungeon ? SKILL_STEP.PARTY_ATTACK : SKILL_STEP.SKILL_FINISH);
			}
			break;
		case SKILL_STEP.FORCE_COMBO:
			if(!panCard.isUltimateView) {
				nextSkill(isRaidDungeon ? SKILL_STEP.PARTY_ATTACK : SKILL_STEP.SKILL_FINISH);
			}
			break;
		case SKILL_STEP.END_WAIT:
			if(isFinishedAction) {
				nextSkill(isRaidDungeon ? SKILL_STEP.PARTY_ATTACK : SKILL_STEP.SKILL_FINISH);
			}
			break;
		case SKILL_STEP.PARTY_ATTACK:
			// partyType 1 makes cutinPartyAttack finish at SKILL_FINISH instead of going back to
			// the battle steps.
			partyType = 1;
			partyIndex = 0;
			cutinPartyAttack();
			break;
		case SKILL_STEP.SKILL_FINISH:
			startEnemyHpEffects();
			if(isAllEnemyKill) {
				getBoxEffects();
				dungeon.nextStep(Dungeon.MAIN_STATUS.BATTLE_END, 0.5f);
			} else {
				dungeon.nextStep(Dungeon.MAIN_STATUS.INTO_TURN, 0);
				if(!dungeon.tutorialFlg) {
					panMain.buttonAllEnabled(true);
				}
			}
			dungeon.pause = false;
			dungeon.nextTutorial(0);
			break;
		}
	}

	/// <summary>
	/// Applies a unit skill's effect at once and queues its animation. Damage skills hit all alive
	/// enemies or the unit's chosen target: ATTACK_DAMAGE uses ATK × parameter × attribute ×
	/// damage-up − DEF/2 and FIXID_DAMAGE uses ATK × parameter alone, both at least 1 and floored.
	/// Lasting skills go into aliveSkillList, and raids report the skill to the server. The dungeon
	/// then moves to SKILL_EFFECT_VIEW and the skill step to INIT.
	/// </summary>
	public void skillAttack() {
		damageToSelf  = 0;
		healToSelf    = 0;
		damageToEnemy = 0;
		Unit unit = units[skillUnitIndex];
		SKILL.DATA skillData = new SKILL.DATA(unit);
		eSKILL skill = batefct.skillFileNameByType(skillData);
		switch(unit.skillType) {
		case SKILL.TYPE.ATTACK_DAMAGE:
		case SKILL.TYPE.FIXID_DAMAGE:
			List<Enemy> enemies = new List<Enemy>();
			if(unit.skillEffRange == SKILL.RANGE.ALL) {
				enemies = getEnemyAliveList();
			} else {
				enemies.Add(getEnemyByUnitAttribute(unit.attrib));
			}
			foreach(Enemy enemy in enemies) {
				float damage = unit.atkAtStatus * unit.skillParamEx;
				if(unit.skillType == SKILL.TYPE.ATTACK_DAMAGE) {
					float attribute = 1;
					if(CardInfo.isAttributeWeakThanWithAttribute(unit.attrib, enemy.attrib)) {
						attribute = 0.5f;
					} else if(CardInfo.isAttributeStrongThanWithAttribute(unit.attrib, enemy.attrib)) {
						attribute = 2;
					}
					damage *= attribute;
					damage *= unit.skillDamageUp;
					damage -= enemy.defAtStatus / 2;
					if(damage < 1) {
						damage = 1;
					}
					Debug.Log(string.Format("[BATTLE] SkillAttack : U={0} => E={1} => {2}*{3}*{4}*{5}-({6}/2)={7}", unit.id, enemy.id, unit.atkAtStatus, unit.skillParamEx, attribute, unit.skillDamageUp, enemy.defAtStatus, Mathf.Floor(damage)));
				} else {
					if(damage < 1) {
						damage = 1;
					}
					Debug.Log(string.Format("[BATTLE] SkillAttack : U={0} => E={1} => {2}*{3}={4}", unit.id, enemy.id, unit.atkAtStatus, unit.skillParamEx, Mathf.Floor(damage)));
				}
				damage = Mathf.Floor(damage);
				if(isRaidDungeon) {
					unit.attackKillerFlg = false;
					if(unit.skillRequestSkillsId != 999) {
						int[] boss_range = unit.mRequestSkill.getBossRange().ToArray();
						for(int k = 0; k < boss_range.Length; k++) {
							if(enemy.enemyId == boss_range[k]) {
								Debug.Log(string.Format("[damage skill before]  : {0}",damage));
								damage *= unit.mRequestSkill.eff_param;
								unit.attackKillerFlg = true;
								Debug.Log(string.Format("[damage skill after]  : {0}",damage));
								break;
							}
						}
					}
				}
				enemy.unitSkillAttrib = skillData.effAttrib;
				enemy.unitSkillType = skill;
				enemy.unitSkillDamage = damage;
				enemy.setHpByDamage(damage);
				tmResume.getItem(enemy);
			}
			setOverKill(false);
			break;
		case SKILL.TYPE.HEAL:
			// A skillParam of 999 heals to full; otherwise the heal is the unit's HP times the
			// parameter.
			float power = (unit.skillParam == 999) ? hpAtTeamMaxStatus : unit.hpAtStatus * unit.skillParamEx;
			float heal = Mathf.Floor(power);
			setHpByHeal(heal);
			setHeal(heal);
			break;
		case SKILL.TYPE.DRAIN:
			isSkillDrain = true;
			drainUnitId = unit.id;
			// effParamEx is a percentage: 20 gives 0.2.
			drainValue = skillData.effParamEx / 100;
			aliveSkillList.Add(skillData);
			unit.skillEffect(skill);
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_REPEL, 0.25f);
			break;
		case SKILL.TYPE.DAMAGE_UP:
			aliveSkillList.Add(skillData);
			List<Unit> aliveUnits = getUnitListOfAttribute(unit.skillEffRange);
			if(aliveUnits.Count == 0) {
				endSkill();
			} else {
				foreach(Unit aliveUnit in aliveUnits) {
					aliveUnit.skillDamageUp = unit.skillParamEx;
					aliveUnit.skillEffect(skill);
				}
				SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_UP);
			}
			break;
		case SKILL.TYPE.DAMAGE_CUT:
			aliveSkillList.Add(skillData);
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_CUT);
			break;
		case SKILL.TYPE.SEALED:
			aliveSkillList.Add(skillData);
			List<Enemy> aliveEnemies = getEnemyListOfAttribute(unit.skillEffRange);
			if(aliveEnemies.Count == 0) {
				endSkill();
			} else {
				foreach(Enemy aliveEnemy in aliveEnemies) {
					aliveEnemy.startSealed();
				}
				if(UnityEngine.Random.Range(0, 2) == 0) {
					SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_SEALED);
				} else {
					SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_SEALED, 1);
				}
			}
			break;
		case SKILL.TYPE.DAMAGE_REPEL:
			aliveSkillList.Add(skillData);
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_REPEL, 0.25f);
			break;
		case SKILL.TYPE.EXTEND_TIME:
			panGage.addSkillTimer(skillData.effParamEx);
			aliveSkillList.Add(skillData);
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_EXTEND_TIME);
			break;
		case SKILL.TYPE.ALL_INTO_CARD:
			panCard.usCardAllIntoFlg = true;
			panGage.addSkillTimer(skillData.effParamEx - panGage.maxTimer);
			aliveSkillList.Add(skillData);
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_PERFECTTIME);
			break;
		case SKILL.TYPE.REVERSE_JOKER:
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_PERFECTTIME);
			break;
		case SKILL.TYPE.FORCE_COMBO:
			updateAliveSkillList(skillData);
			break;
		case SKILL.TYPE.CARD_ATTRIB:
			panCard.usCardAttrib = skillData.effAttrib;
			panCard.usCardRate = (int)skillData.effParamEx;
			if(panCard.msSealedAttrib == panCard.usCardAttrib) {
				panCard.stopSealedCardAttrib();
			}
			aliveSkillList.Add(skillData);
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_PERFECTTIME);
			break;
		case SKILL.TYPE.CARD_PLUS:
			panCard.usCardPlus = (int)skillData.effParamEx;
			aliveSkillList.Add(skillData);
			batefct.skillEffect(skill, new Vector3(-158, 158));
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_PERFECTTIME);
			break;
		}

		if(isRaidDungeon) {
			QB_Attack(ATTACK_TYPE.SKILL, skillData.skillId, unit.skillLevel, unit.unitId, 0, 0);
		}
		//	後勝ち仕様対応  能力が重複したら、最後に割り付けたもの以外は削除・無効にする
		if(unit.skillEffRange == SKILL.RANGE.ALL) {
			for(int i = 0; i < aliveSkillList.Count; i++) {
				SKILL.DATA data = aliveSkillList[i];
				if(data.type == unit.skillType && data.effRange != SKILL.RANGE.ALL) {
					aliveSkillList.RemoveAt(i--);
				}
			}
		}
		tmResume.updateResume();
		tmResume.saveUnitSkill(aliveSkillList);
		dungeon.nextStep(Dungeon.MAIN_STATUS.SKILL_EFFECT_VIEW, 0);
		nextSkill(SKILL_STEP.INIT);
	}
	/// <summary>
	/// Merges entries by unit index: a second use adds its effParam to the existing entry instead
	/// of adding another.
	/// </summary>
	void updateAliveSkillList(SKILL.DATA skillData) {
		for(int i = 0; i < aliveSkillList.Count; i++) {
			if(aliveSkillList[i].index == skillData.index) {
				aliveSkillList[i].effParam += skillData.effParam;
				return;
			}
		}
		aliveSkillList.Add(skillData);
	}
	/// <summary>
	/// Decides whether a skill may be used now. Heal needs HP below max, reverse joker asks the
	/// card panel, damage-up and sealed need a target of their attribute, and lasting skills must
	/// not clash with an active one; other types are always allowed.
	/// </summary>
	bool isUseSkill(int id) {
		Unit unit = units[id];
		switch(unit.skillType) {
		case SKILL.TYPE.HEAL:
			return (hpAtTeamStatus != hpAtTeamMaxStatus);
		case SKILL.TYPE.DRAIN:
			return checkAlreadyUsed(unit);
		case SKILL.TYPE.DAMAGE_UP:
			if (unit.skillEffRange != SKILL.RANGE.ALL && getUnitCountWithAttribute(unit.skillEffRange) == 0) {
				return false;
			}
			return checkAlreadyUsed(unit);
		case SKILL.TYPE.DAMAGE_CUT:
			return checkAlreadyUsed(unit);
		case SKILL.TYPE.SEALED:
			if(unit.skillEffRange != SKILL.RANGE.ALL && getAttributeCount(unit.skillEffRange) == 0) {
				return false;
			}
			return checkAlreadyUsed(unit);
		case SKILL.TYPE.DAMAGE_REPEL:
			return checkAlreadyUsed(unit);
		case SKILL.TYPE.EXTEND_TIME:
		case SKILL.TYPE.ALL_INTO_CARD:
		case SKILL.TYPE.CARD_ATTRIB:
		case SKILL.TYPE.CARD_PLUS:
			return checkAlreadyUsed(unit, false);
		case SKILL.TYPE.REVERSE_JOKER:
			return panCard.reverseJokerCanUse;
		}
		return true;
	}
	/// <summary>
	/// A clash is an active skill of the same type and range; with all set, an active ALL-range
	/// skill of that type blocks every range. Card and timer skills pass all false, so only the
	/// same range blocks them.
	/// </summary>
	bool checkAlreadyUsed(Unit unit, bool all = true) {
		foreach(SKILL.DATA data in aliveSkillList) {
			if(data.type == unit.skillType) {
				if(all && data.effRange == SKILL.RANGE.ALL) {
					return false;
				} else if(data.effRange == unit.skillEffRange) {
					return false;
				}
			}
		}
		return true;
	}
	void stopSealedSkill() {
		// Sealed skills end at every wave change, whatever turns they have left.
		for(int i = 0; i < aliveSkillList.Count; i++) {
			SKILL.DATA content = aliveSkillList[i];
			if(content.type == SKILL.TYPE.SEALED) {
				aliveSkillList.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Reapplies every saved skill after a resume or continue, rebinding each entry to the unit at
	/// its index. Sealed enemies get unitSkillSealed(0) and force-combo units are set to full skill
	/// turns.
	/// </summary>
	public void resumeUnitSkill() {
		foreach(SKILL.DATA data in aliveSkillList) {
			Unit unit = units[data.index];
			data.setData(unit);
			switch(unit.skillType) {
			case SKILL.TYPE.DAMAGE_UP:
				List<Unit> aliveUnits = getUnitListOfAttribute(unit.skillEffRange);
				if(aliveUnits.Count > 0) {
					foreach(Unit aliveUnit in aliveUnits) {
						aliveUnit.skillDamageUp = unit.skillParamEx;
					}
				}
				break;
			case SKILL.TYPE.SEALED:
				List<Enemy> aliveEnemies = getEnemyListOfAttribute(unit.skillEffRange);
				if(aliveEnemies.Count > 0) {
					foreach(Enemy aliveEnemy in aliveEnemies) {
						aliveEnemy.unitSkillSealed(0);
					}
				}
				break;
			case SKILL.TYPE.DRAIN:
				isSkillDrain = true;
				drainUnitId = unit.id;
				drainValue = data.effParamEx / 100;
				break;
			case SKILL.TYPE.EXTEND_TIME:
				panGage.addSkillTimer(data.effParamEx);
				break;
			case SKILL.TYPE.ALL_INTO_CARD:
				panCard.usCardAllIntoFlg = true;
				panGage.addSkillTimer(data.effParamEx - panGage.maxTimer);
				break;
			case SKILL.TYPE.CARD_ATTRIB:
				panCard.usCardAttrib = data.effAttrib;
				panCard.usCardRate = (int)data.effParamEx;
				break;
			case SKILL.TYPE.CARD_PLUS:
				panCard.usCardPlus = (int)data.effParamEx;
				break;
			case SKILL.TYPE.FORCE_COMBO:
				unit.maxSkillTurn();
				break;
			}
		}
		nextSkillTurn();
	}
	int getUnitCountWithAttribute(SKILL.RANGE attrib) {
		int count = 0;
		foreach(Unit unit in units) {
			if((int)unit.attrib == (int)attrib) {
				count++;
			}
		}
		return count;
	}
	List<Unit> getUnitListOfAttribute(SKILL.RANGE attrib) {
		List<Unit> result = new List<Unit>();
		foreach(Unit unit in units) {
			if(attrib == SKILL.RANGE.ALL || (int)unit.attrib == (int)attrib) {
				result.Add(unit);
			}
		}
		return result;
	}
	List<Unit> getUnitListWithSortAttribute() {
		// Only units with an attribute from FIRE to WIND are included, grouped in that order.
		List<Unit> result = new List<Unit>();
		for(ATTRIBUTE attrib = ATTRIBUTE.FIRE; attrib <= ATTRIBUTE.WIND; attrib++) {
			foreach(Unit unit in units) {
				if(attrib == unit.attrib) {
					result.Add(unit);
				}
			}
		}
		return result;
	}

	public void introUnits() {
		foreach(Unit unit in units) {
			unit.intro();
		}
	}

	//	Unit共通設定
	public void initUnits() {
		// Builds unitIds from the deck's seven slots, skipping empty ones, then appends the
		// partner; the leader's equipment comes from the first equip slot.
		t_member_deck_seconds deck = DataManager.Instance.GetTMemberDecksList()[partyId];
		unitCount = 0;
		unitIds = new int[8];
		if(deck.t_unit_id_1 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_1;
		}
		if(deck.t_unit_id_2 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_2;
		}
		if(deck.t_unit_id_3 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_3;
		}
		if(deck.t_unit_id_4 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_4;
		}
		if(deck.t_unit_id_5 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_5;
		}
		if(deck.t_unit_id_6 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_6;
		}
		if(deck.t_unit_id_7 != 0) {
			unitIds[unitCount++] = deck.t_unit_id_7;
		}
		if(tmBattle.partner != null) {
			unitIds[unitCount++] = tmBattle.partner.id;
		}
		leaderEquipId = deck.t_equip_id_1_1;
	}
	/// <summary>
	/// Creates units in unitIds order. The last unit is the partner when there is one, with its own
	/// equipment and totals; the others take member data and killer-adjusted stats plus equipment,
	/// and the first also gets the leader equipment. The leader skill comes from the first unit's
	/// equipment, and the friend skill from the partner's only when friend_flg is set. Team status
	/// and skill icons follow, and the saved skills replace aliveSkillList.
	/// </summary>
	public void setUnits() {
		Dictionary<int,t_member_equips_with_master> tmEquips = DataManager.Instance.GetTMemberEquipList();
		units = new Unit[unitCount];
		for(int i = 0; i < unitCount; i++) {
			GameObject gobj = Utility.CreatePrefab(i, prefabUnit, gameObject, "Units");
			if(gobj != null) {
				Unit unit = gobj.GetComponent<Unit>();
				if(i == unitCount - 1 && tmBattle.partner != null) {
					unit.setMemberUnit(tmBattle.partner);
					//	装備反映
					unit.setPartnerEquip(tmBattle.tmEquip, tmBattle.equip_hp, tmBattle.equip_atk);
					unit.setStatus(tmBattle.hpTotal, tmBattle.atkTotal);
					unit.setSkillById();
					unit.setSkillLevel(tmBattle.partner.skill_lv);
				} else {
					unit.setMemberUnit(tmBattle[unitIds[i]]);
					//	装備反映
					if(i == 0) {
						unit.setLeaderEquip(leaderEquipId, tmEquips);
					}
					unit.setStatus(unit.hpWithKiller + unit.equipHp, unit.attackWithKiller + unit.equipAtk);
					unit.setSkillById();
					unit.setSkillLevel(tmBattle[unitIds[i]].skill_lv);
					if(unit.skillRequestSkillsId != 999) {
						MRequestSkill mrsk = new MRequestSkill();
						unit.mRequestSkill = mrsk.getDataById(unit.skillRequestSkillsId);
					}
				}
				units[i] = unit;
			}
		}
		leaderSkill = new LeaderSkill(units[0].tmEquip);

		friendSkill = new LeaderSkill(tmBattle.friend_flg ? tmBattle.tmEquip : null);
		initTeamStatus();
		setSkillWindows();
		aliveSkillList = tmResume.loadUnitSkill();
	}

	public void unitIntro() {
		foreach(Unit unit in units) {
			unit.intro();
		}
	}

	public void deleteUnits() {
		for(int i = 0; i < units.Length; i++) {
			Unit unit = units[i];
			if(unit != null) {
				Destroy(unit.gameObject);
				units[i] = null;
			}
		}
		for(int i = 0; i < skillIcons.Length; i++) {
			SkillIcon skillIcon = skillIcons[i];
			if(skillIcon != null) {
				Destroy(skillIcon.gameObject);
				skillIcons[i] = null;
			}
		}
		if(unitAtlas != null) {
			unitAtlas.Clear();
		}
		if(attackUnitList != null) {
			attackUnitList.Clear();
		}
		if(aliveSkillList != null) {
			aliveSkillList.Clear();
		}
	}
	
	/// <summary>
	/// Max HP and ATK are the sums over units. Current HP starts at the summed unit HP, is replaced
	/// by the player's participant HP in raids and by the saved HP when resuming, and both bars
	/// start from that value.
	/// </summary>
	void initTeamStatus() {
		hpTeamMaxStatus = 0;
		hpAtTeamStatus = 0;
		atkAtTeamStatus = 0;
		foreach(Unit unit in units) {
			hpAtTeamStatus += unit.hpAtStatus;
			atkAtTeamStatus += unit.atkAtStatus;
			hpTeamMaxStatus += unit.hpAtMaxStatus;
		}
		if(isRaidDungeon) {
			t_member_request_coops coop = getQB_Self;
			if(coop != null) {
				hpAtTeamStatus = coop.hp;
			}
		}
		if(tmResume.isResumeUnit) {
			hpAtTeamStatus = tmResume.teamHp;
		}
		hpAtEffect2 = hpAtEffect1 = tmResume.teamHp = hpAtTeamStatus;
		tmResume.resumeUnit();
		Debug.Log(string.Format("[BATTLE] Team:HP={0}, ATK={1}", hpAtTeamStatus, atkAtTeamStatus));
	}

	/// <summary>
	/// Waits about two frames only when a new atlas is loaded; repeated ids and id 0 are skipped.
	/// </summary>
	public IEnumerator loadUnits(System.Action<bool> callback) {
		unitAtlas = new Dictionary<int, UIAtlas>();
		for(int i = 0; i < unitCount; i++) {
			var unitId = 0;
			if(i == unitCount - 1 && tmBattle.partner != null) {
				unitId = tmBattle.partner.m_unit_id;
			} else {
				unitId = tmBattle[unitIds[i]].m_unit_id;
			}
			if(unitId != 0 && !unitAtlas.ContainsKey(unitId)) {
				unitAtlas.Add(unitId, atlasManager.GetUnitAtlas(unitId));
				yield return new WaitForSeconds(0.034f);
			}
		}
		callback(true);
	}

	void setSkillWindows() {
		// Always eight icons, so index 7 exists for the friend-bonus effect even with fewer units.
		skillIcons = new SkillIcon[8];
		for(int i = 0; i < 8; i++) {
			GameObject gobj = Utility.CreatePrefab(i, prefabSkillIcon, gameObject, "../SkillWindow/Icons");
			if(gobj != null) {
				skillIcons[i] = gobj.GetComponent<SkillIcon>();
			}
		}
	}
	/// <summary>
	/// Raises the icon of each unit whose attribute played cards.
	/// </summary>
	public void cardResultMoveSkillWindow() {
		foreach(Unit unit in units) {
			if(intoCardCount[(int)unit.attrib] > 0) {
				moveSkillWindow(unit.id, SKILL.ICON.UP);
			}
		}
	}
	void moveSkillWindow(int id, SKILL.ICON updown) {
		skillIcons[id].moveUpDown(updown, false);
	}
	public void moveSkillWindow() {
		foreach(SkillIcon skillIcon in skillIcons) {
			skillIcon.moveUpDown(SKILL.ICON.DOWN, true);
		}
	}
	/// <summary>
	/// Down arrow on icons weak against the locked enemy, up arrow on icons strong against it, and
	/// no arrow otherwise or when nothing is locked.
	/// </summary>
	public void setArrowSkillWindow(bool locked, ATTRIBUTE enemyAttrib) {
		foreach(SkillIcon skillIcon in skillIcons) {
			if(locked && CardInfo.isAttributeWeakThanWithAttribute(skillIcon.attrib, enemyAttrib)) {
				skillIcon.arrowUpDown(SKILL.ICON.DOWN);
			} else if(locked && CardInfo.isAttributeStrongThanWithAttribute(skillIcon.attrib, enemyAttrib)) {
				skillIcon.arrowUpDown(SKILL.ICON.UP);
			} else {
				skillIcon.arrowUpDown(SKILL.ICON.NONE);
			}
		}
	}

	public void tutorialSkillEnabled(int id) {
		// Opens one unit's skill in the tutorial by enabling its icon's collider and filling its
		// skill turns.
		Utility.SetBoxColliderEnabled(skillIcons[id].gameObject, true);
		units[id].maxSkillTurn();
		nextSkillTurn();
	}

	/// <summary>
	/// When isUseSkill refuses, a message explains why, defaulting to the clash message. Otherwise
	/// the intro cut-in starts, the unit's skill turns reset, and skillUseFlg stops skill durations
	/// from ticking at the end of this action.
	/// </summary>
	public void onPressButtonToUseSkillYes(int id) {
		skillUnitIndex = id;
		Unit unit = units[id];
		if(!isUseSkill(id)) {
			string title = "スキル使用失敗";
			string msg = "重複するスキルが発動中のため\n 現在このスキルは使用できません";
			switch(unit.skillType) {
			case SKILL.TYPE.HEAL:
				msg = "HP が全快のため、使用出来ません";
				break;
			case SKILL.TYPE.SEALED:
				if(unit.skillEffRange != SKILL.RANGE.ALL && getAttributeCount(unit.skillEffRange) == 0) {
					msg = "対象属性の魔物が存在しないため\n 現在このスキルは使用できません";
				}
				break;
			case SKILL.TYPE.DAMAGE_UP:
				if(unit.skillEffRange != SKILL.RANGE.ALL && getUnitCountWithAttribute(unit.skillEffRange) == 0) {
					msg = "対象属性のユニットが存在しないため\n 現在このスキルは使用できません";
				}
				break;
			case SKILL.TYPE.REVERSE_JOKER:
				msg = "これ以上ジョーカーを出すことができません";
				break;
			}
			panMain.openMessage(MESSAGE_WINDOW.TYPE_OK, title, msg, null, Dungeon.Layers.POPUP);
			return;
		}
		createSkillCutin(0, "Intro");
		unit.resetSkillTurn();
		skillUseFlg = true;
		skillIcons[id].skillCanUse(false, true);
		panCard.cguide.stop();
	}
	
	public void cutinSkillMain() {
		// The cut-in runs intro, main and end, and each stage destroys the object of the one
		// before.
		dungeon.nextStep(Dungeon.MAIN_STATUS.SKILL_CUTIN_VIEW, 1.5f);
		SoundManager.Instance.PlaySE(SE_NUM.SE_CUTIN_START);
		createSkillCutin(1, "Main");
		Destroy(Utility.Find(transform, "SkillCutin/CutinIntro"));
	}

	public void cutinSkillEnd() {
		dungeon.waitStep();
		createSkillCutin(2, "End");
		Destroy(Utility.Find(transform, "SkillCutin/CutinMain"));
	}

	/// <summary>
	/// Fades the end cut-in; iTween then calls cutinSkillFadeout by name on this object, so the
	/// name in oncomplete must match the method.
	/// </summary>
	public void cutinSkillFinished() {
		dungeon.nextStep(Dungeon.MAIN_STATUS.SKILL_CUTIN_VIEW_END, 0.3f);
		Hashtable parameters = new Hashtable();
		parameters.Add("color", new Color(0, 0, 0, 0));
		parameters.Add("time", 0.2f);
		parameters.Add("oncomplete", "cutinSkillFadeout");
		parameters.Add("oncompletetarget", gameObject);
		iTween.ColorTo(Utility.Find(transform, "SkillCutin/CutinEnd/Cutin_Cutin_Skill_End/Cutin_Cutin_Skill_End_01"), parameters);
	}

	void cutinSkillFadeout() {
		Destroy(Utility.Find(transform, "SkillCutin/CutinEnd"));
	}

	/// <summary>
	/// prefabCutinEffect 0 to 2 are the skill intro, main and end. The unit's sprite goes into
	/// element 02, and the main and end stages add the text in element 04.
	/// </summary>
	void createSkillCutin(int index, string name) {
		GameObject skillCutin = Utility.Find(transform, "SkillCutin");
		skillCutin = Utility.CreatePrefab("Cutin" + name, prefabCutinEffect[index], skillCutin);
		skillCutin.transform.localPosition = new Vector3(0, 200);
		string base_name = string.Format("Cutin_Cutin_Skill_{0}/Cutin_Cutin_Skill_{0}_", name);
		Unit unit = units[skillUnitIndex];
		UISprite sprite = Utility.SetSprite(skillCutin, base_name + "02",
			SUJAtlasCacheManager.GetUnitSpriteNameM(unit.unitId), 1, true);
		sprite.atlas = unitAtlas[unit.unitId];
		if(index > 0) {
			Utility.SetLabelText(skillCutin, base_name + "04", string.Format("{0}が\n{1}を発動！！", unit.unitName, unit.skillName));
		}
	}

	/// <summary>
	/// Shows party_attacks one at a time from partyIndex. When all have been shown it continues
	/// with LEADER_SKILL (partyType 0) or SKILL_FINISH (partyType 1). Entries with zero damage skip
	/// to the next at once; others create the main cut-in from prefabCutinEffect 3 with that
	/// member's leader sprite.
	/// </summary>
	void cutinPartyAttack() {
		if(party_attacks.Count <= partyIndex) {
			if(partyType == 0) {
				nextBattle(BATTLE_STEP.LEADER_SKILL);
			} else {
				nextSkill(SKILL_STEP.SKILL_FINISH);
			}
		} else {
			if(partyType == 0) {
				waitBattle();
			} else {
				nextSkill(SKILL_STEP.PARTY_WAIT);
			}
			if(party_attacks[partyIndex].damage == 0) {
				cutinPartyAttackEnd();
			} else {
				partyUnitAtlas = atlasManager.GetUnitAtlas(party_attacks[partyIndex].leader_m_unit_id);
				createPartyAttack(3, "Main");
			}
		}
	}

	/// <summary>
	/// After 1.5 seconds applies the member's damage to the boss, then swaps the main cut-in for
	/// the end one.
	/// </summary>
	public IEnumerator cutinPartyAttackMain() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CUTIN_START);
		yield return new WaitForSeconds(1.5f);
		int damage = party_attacks[partyIndex].damage;
		if(questEnemy != null && damage > 0) {
			questEnemy.setDamage(damage);
			questEnemy.damage(damage, ATTRIBUTE.NONE, false);
		}
		Destroy(Utility.Find(transform, "SkillCutin/CutinMain"));
		createPartyAttack(4, "End");
	}

	/// <summary>
	/// Fades the end cut-in; iTween calls cutinPartyAttackEnd by name when it completes.
	/// </summary>
	public void cutinPartyAttackFinished() {
		Hashtable parameters = new Hashtable();
		parameters.Add("color", new Color(0, 0, 0, 0));
		parameters.Add("time", 0.2f);
		parameters.Add("oncomplete", "cutinPartyAttackEnd");
		parameters.Add("oncompletetarget", gameObject);
		iTween.ColorTo(Utility.Find(transform, "SkillCutin/CutinEnd/GameObject/QuestBattle_PartyAttack_End_01"), parameters);
	}

	/// <summary>
	/// Removes the end cut-in and moves on to the next party attack.
	/// </summary>
	void cutinPartyAttackEnd() {
		Destroy(Utility.Find(transform, "SkillCutin/CutinEnd"));
		partyIndex++;
		cutinPartyAttack();
	}

	/// <summary>
	/// The text names the member and the boss and adds the combo count unless it is 0; the
	/// bracketed hex codes are label colour tags.
	/// </summary>
	void createPartyAttack(int index, string name) {
		PartyAttack party_attack = party_attacks[partyIndex];
		string boss_name = tmBattle.questBossName;
		GameObject skillCutin = Utility.Find(transform, "SkillCutin");
		skillCutin = Utility.CreatePrefab("Cutin" + name, prefabCutinEffect[index], skillCutin);
		skillCutin.transform.localPosition = new Vector3(0, 200);
		string base_name = string.Format("GameObject/QuestBattle_PartyAttack_{0}_", name);
		UISprite sprite = Utility.SetSprite(skillCutin, base_name + "02",
			SUJAtlasCacheManager.GetUnitSpriteNameM(party_attack.leader_m_unit_id), 1, true);
		sprite.atlas = partyUnitAtlas;
		string engage = string.Format("[D8FF00]{0}[241200]が{1}に攻撃!\n", party_attack.name, boss_name);
		if(party_attack.combo == 0) {
			engage += string.Format("[00FF00]{0}[241200]のダメージ", party_attack.damage);
		} else {
			engage += string.Format("[00FF00]{0}[241200]コンボ  [00FF00]{1}[241200]のダメージ", party_attack.combo, party_attack.damage);
		}
		Utility.SetLabelText(skillCutin, base_name + "04/Label", engage);
	}
}
