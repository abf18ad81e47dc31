/*
 * Runs one dungeon battle scene as a state machine that is checked once per frame. Update counts
 * down an optional delay in mainWait, then execMainStep acts on mainStep. Each case either checks
 * a condition on Battle, PanelCard, PanelGage or PanelResult and stays put, or moves on with
 * nextStep. Background work reports back through callbacks that call nextStep or add to
 * loadFinished; steps waiting on such a callback park in WAIT, which has no case. LateUpdate
 * derives the timeup and time-over flags that INTO_PLAY and BATTLE_END read on the next frame. A
 * separate counter, tutorialStep, is advanced by setTutorialMode, nextTutorial and the state
 * machine, and unlocks controls at fixed step numbers.
 */
using System;
using UnityEngine;

public class Dungeon : MonoBehaviour
{
	public const float EXTRA_TIME = 0.3f;

	public const float BASE_TIME = 10f;

	/// <summary>
	/// Equals BASE_TIME plus EXTRA_TIME (10 + 0.3) but is its own literal, so changing either of
	/// those does not change this one.
	/// </summary>
	public const float TIMER_MAX = 10.3f;

	public const int BASE_DAY_DUNGEON = 1000;

	public const int BASE_DEKIRUMON = 2000;

	[SerializeField]
	private GameObject sceneLoader;

	[SerializeField]
	private GameObject panelMain;

	[SerializeField]
	private GameObject panelResult;

	[SerializeField]
	private GameObject cardResult;

	[SerializeField]
	private GameObject fadeCard;

	[SerializeField]
	private GameObject missionComment;

	private PanelMain panMain;

	private Battle battle;

	private PanelCard panCard;

	private PanelGage panGage;

	private PanelResult dResult;

	private LoadingCardManager loadingManager;

	public FirstTutorial firstTutorial;

	public bool pause;

	/// <summary>
	/// Counts finished loads in a phase. It is reset to 0 before each phase; UNIT_INTRO waits for 1
	/// (units) and ENEMY_INIT waits for 2 (turn view callback plus enemies). Only successful loads
	/// add to it.
	/// </summary>
	private int loadFinished;

	public bool timeupFlg;

	public bool timeOverFlg;

	public int tutorialStep;

	public Dungeon.MAIN_STATUS mainStep;

	/// <summary>
	/// Seconds left before execMainStep may run again; set by nextStep and counted down in Update.
	/// </summary>
	private float mainWait;

	private GameObject missionCommentGameobject;

	public bool tutorialFlg
	{
		get
		{
			return this.firstTutorial.isTutorial;
		}
	}

	/// <summary>
	/// True unless the "Play.EASY" preference is stored as true, so it is also true when no value
	/// has been stored; playAuto reads "Play.AUTO" the same way.
	/// </summary>
	public bool playEasy
	{
		get
		{
			return !PlayerPrefsBool.GetBool("Play.EASY", false);
		}
	}

	public bool playAuto
	{
		get
		{
			return !PlayerPrefsBool.GetBool("Play.AUTO", false);
		}
	}

	/// <summary>
	/// Only records the step. The step itself runs in a later Update: after wait seconds, or on the
	/// very next Update when wait is 0.
	/// </summary>
	public void nextStep(Dungeon.MAIN_STATUS step, float wait = 0f)
	{
		this.mainStep = step;
		this.mainWait = wait;
	}

	/// <summary>
	/// WAIT has no case in execMainStep, so only a callback or another component calling nextStep
	/// can resume the machine.
	/// </summary>
	public void waitStep()
	{
		this.mainStep = Dungeon.MAIN_STATUS.WAIT;
	}

	public bool isCardBattle
	{
		get
		{
			// Relies on MAIN_STATUS order: INTO_WAIT, INTO_PLAY and the three COMBO_VIEW steps lie
			// between these bounds, so reordering the enum changes what counts as card battle.
			Dungeon.MAIN_STATUS mainStatus = this.mainStep;
			return mainStatus >= Dungeon.MAIN_STATUS.INTO_WAIT && mainStatus <= Dungeon.MAIN_STATUS.COMBO_VIEW_END;
		}
	}

	public bool isAutoBattle
	{
		get
		{
			// A narrower range that covers only INTO_WAIT and INTO_PLAY.
			Dungeon.MAIN_STATUS mainStatus = this.mainStep;
			return mainStatus >= Dungeon.MAIN_STATUS.INTO_WAIT && mainStatus <= Dungeon.MAIN_STATUS.INTO_PLAY;
		}
	}

	public bool isTimerRunning
	{
		get
		{
			// The turn timer counts only when every condition holds: not paused, in INTO_PLAY, no
			// ultimate card view showing, and time left on the gauge.
			return !this.pause && this.mainStep == Dungeon.MAIN_STATUS.INTO_PLAY && !this.panCard.isUltimateView && this.panGage.atTimer > 0f;
		}
	}

	protected void Awake()
	{
		// GameObject.Find returns only active objects, so the serialized objects are switched on
		// before the panels are looked up by name.
		this.sceneLoader.SetActive(true);
		this.panelMain.SetActive(true);
		this.cardResult.SetActive(true);
		this.panelResult.SetActive(true);
		this.panMain = GameObject.Find("PanelMain").GetComponent<PanelMain>();
		this.battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
		this.panCard = GameObject.Find("PanelCard").GetComponent<PanelCard>();
		this.panGage = GameObject.Find("PanelGage").GetComponent<PanelGage>();
		this.dResult = this.panelResult.GetComponent<PanelResult>();
		this.loadingManager = this.sceneLoader.GetComponent<LoadingCardManager>();
		this.firstTutorial = GameObject.Find("FirstTutorial").GetComponent<FirstTutorial>();
	}

	protected void Start()
	{
		// Starts paused. initGameForActionEnd clears pause when the first turn begins, so timeup
		// handling stays off during loading.
		this.pause = true;
		this.tutorialStep = 0;
		this.firstTutorial.init(1);
		this.nextStep(Dungeon.MAIN_STATUS.START, 0f);
		this.mainWait = 0f;
	}

	protected void Update()
	{
		// Example: nextToFade(0.2f, ...) sets mainWait to 0.2. This returns each frame until about
		// 0.2 s have passed, then zeroes the remainder and runs the step in that same frame. While
		// waiting, the skill loop and guide check below are skipped too.
		if (this.mainWait > 0f)
		{
			this.mainWait -= Time.deltaTime;
			if (this.mainWait > 0f)
			{
				return;
			}
			this.mainWait = 0f;
		}
		this.execMainStep();
		this.battle.loopActionAliveSkills();
		// The card guide is stopped as soon as the machine leaves the card battle steps.
		if (this.panCard.cguide.isActive && !this.isCardBattle)
		{
			this.panCard.cguide.stop();
		}
	}

	protected void LateUpdate()
	{
		if (this.isCardBattle)
		{
			// Timeup means the timer is exactly 0 while no card is being moved. A raid also ends
			// when its boss time runs out. Buttons disabled here are turned back on by BATTLE or
			// initGameForActionEnd.
			this.timeupFlg = (!this.panCard.isCardMoved && this.panGage.atTimer == 0f);
			this.timeOverFlg = (this.battle.isRaidDungeon && !this.battle.isRemainBossTime);
			if (this.timeupFlg || this.timeOverFlg)
			{
				this.panMain.buttonAllEnabled(false);
			}
		}
	}

	private void execMainStep()
	{
		// A case that does not change mainStep runs again on every frame until its condition
		// holds.
		switch (this.mainStep)
		{
		case Dungeon.MAIN_STATUS.START:
			this.battle.initDungeonData(delegate(bool result)
			{
				if (result)
				{
					this.nextStep(Dungeon.MAIN_STATUS.LOAD, 0f);
				}
				else
				{
					this.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
				}
			});
			break;
		case Dungeon.MAIN_STATUS.LOAD:
			this.panMain.initMenu();
			this.battle.initStage();
			this.battle.initUnits();
			this.firstTutorial.start();
			base.StartCoroutine(this.panCard.resumeCard());
			// The background loads in a coroutine with an empty callback, so no step waits for it.
			base.StartCoroutine(this.battle.setDungeonBg(delegate(bool result)
			{
			}));
			this.nextStep(Dungeon.MAIN_STATUS.LOAD_BG, 0f);
			break;
		case Dungeon.MAIN_STATUS.LOAD_BG:
			this.battle.setUnits();
			// Only the unit load counts here; UNIT_INTRO waits for loadFinished to reach 1 and for
			// the loading screen outro to end.
			this.loadFinished = 0;
			base.StartCoroutine(this.battle.loadUnits(delegate(bool result)
			{
				if (result)
				{
					this.loadFinished++;
				}
			}));
			if (this.loadingManager != null)
			{
				this.loadingManager.PlayOutro();
			}
			this.nextStep(Dungeon.MAIN_STATUS.UNIT_INTRO, 0f);
			break;
		case Dungeon.MAIN_STATUS.UNIT_INTRO:
			// With no LoadingCardManager, the intro starts without waiting for the units to load.
			if (this.loadingManager == null || (!this.loadingManager.isPlaying && this.loadFinished == 1))
			{
				Utility.SetFPS(60);
				this.battle.unitIntro();
				this.nextStep(Dungeon.MAIN_STATUS.TURN_VIEW, 0f);
			}
			break;
		case Dungeon.MAIN_STATUS.TURN_VIEW:
			// Reset for each wave: the turn view callback adds one and the enemy load adds one, so
			// ENEMY_INIT waits for 2. NEXT_BATTLE comes back here for every later wave.
			this.loadFinished = 0;
			this.battle.turnView(delegate
			{
				this.loadFinished++;
			});
			this.nextStep(Dungeon.MAIN_STATUS.ENEMY_LOAD, 0f);
			break;
		case Dungeon.MAIN_STATUS.ENEMY_LOAD:
			if (this.battle.isFinishedAction)
			{
				// A cleared stage skips enemy loading and goes straight to results.
				if (this.battle.isStageClear)
				{
					this.nextStep(Dungeon.MAIN_STATUS.INIT_RESULT, 0f);
				}
				else
				{
					this.battle.initEnemies();
					base.StartCoroutine(this.battle.loadEnemies(delegate(bool result)
					{
						if (result)
						{
							this.loadFinished++;
						}
					}));
					this.nextStep(Dungeon.MAIN_STATUS.ENEMY_INIT, 0f);
				}
			}
			break;
		case Dungeon.MAIN_STATUS.ENEMY_INIT:
			if (this.loadFinished == 2)
			{
				this.battle.setEnemies();
				this.nextStep(Dungeon.MAIN_STATUS.ENEMY_INTRO, 0f);
			}
			break;
		case Dungeon.MAIN_STATUS.ENEMY_INTRO:
			if (this.battle.isIntroFinished)
			{
				this.battle.resumeUnitSkill();
				this.battle.resumeMonsterSkill();
				this.battle.tmResume.finishInit();
				if (this.battle.isViewMissionTalk)
				{
					// When tmResume.missionTalk is set, the talk has already been shown, so only
					// the boss music is restarted instead of replaying the talk.
					if (!this.battle.tmResume.missionTalk)
					{
						this.startMissionTalk(0, !this.battle.missionTalk, false);
					}
					else
					{
						SoundManager.Instance.PlayBGM(BGM_NUM.BGM_QUEST_BOSS, true);
					}
				}
				else if (this.battle.isViewEventMissionTalk && this.battle.isDekirumonDn && !this.battle.tmResume.missionTalk)
				{
					this.startEventMissionTalk(0);
				}
				this.nextStep(Dungeon.MAIN_STATUS.MISSION_TALK, 0f);
			}
			break;
		case Dungeon.MAIN_STATUS.MISSION_TALK:
			// Besides returning true, isFinishedMissionTalk fades the card cover out once the
			// comment object is gone. After that, a raid hands off to initQuestBattle, a wiped
			// team goes to game over, and otherwise the first turn begins.
			if (this.battle.isFinishedAction && this.isFinishedMissionTalk())
			{
				if (this.battle.isRaidDungeon)
				{
					this.battle.initQuestBattle();
				}
				else if (this.battle.isTeamKill)
				{
					this.panMain.openGameOver(true);
				}
				else
				{
					this.firstTutorial.next();
					this.initGameStart();
				}
			}
			break;
		case Dungeon.MAIN_STATUS.INIT_GAME:
			this.initGameStart();
			break;
		case Dungeon.MAIN_STATUS.INTO_TURN:
			// In the tutorial, setTutorialMode starts the guide itself at step 36.
			if (!this.tutorialFlg)
			{
				this.panCard.cguide.start();
			}
			this.nextStep(Dungeon.MAIN_STATUS.INTO_WAIT, 0f);
			break;
		case Dungeon.MAIN_STATUS.INTO_WAIT:
			// Nothing in this case advances INTO_WAIT; it only reacts to a raid running out of
			// time.
			if (this.timeOverFlg)
			{
				this.panMain.timeOver();
			}
			break;
		case Dungeon.MAIN_STATUS.INTO_PLAY:
			// At tutorial step 36, more than 10 combos zero the timer, so LateUpdate raises
			// timeupFlg and the turn ends.
			if (this.tutorialFlg && this.tutorialStep == 36 && this.panCard.comboNowNum > 10)
			{
				this.panGage.atTimer = 0f;
			}
			if (this.timeOverFlg)
			{
				this.panMain.timeOver();
			}
			else if (!this.pause && this.timeupFlg)
			{
				this.panMain.shuffleButtonActive();
				this.battle.makeIntoCardList();
				this.battle.beforeBattle();
				this.panCard.saveCombo();
				this.panCard.saveCard(true);
			}
			break;
		case Dungeon.MAIN_STATUS.COMBO_VIEW_START:
			// Fades the card cover to half alpha over 0.2 s and waits the same 0.2 s, so
			// COMBO_VIEW starts as the fade ends.
			this.nextToFade(0.2f, 0.5f, Dungeon.MAIN_STATUS.COMBO_VIEW);
			break;
		case Dungeon.MAIN_STATUS.COMBO_VIEW:
			this.cardResult.GetComponent<CardResult>().startResult();
			break;
		case Dungeon.MAIN_STATUS.COMBO_VIEW_END:
			this.nextToFade(0.2f, 0f, Dungeon.MAIN_STATUS.BATTLE);
			break;
		case Dungeon.MAIN_STATUS.BATTLE:
			GC.Collect();
			// Buttons disabled at timeup in LateUpdate come back on as the battle starts.
			this.panMain.buttonAllEnabled(true);
			this.battle.startBattle();
			break;
		case Dungeon.MAIN_STATUS.BATTLE_END:
			// Step 36 is a hold: the increment to 37 lets nextTutorial pass its step-36 guard and
			// move on to 38.
			if (this.tutorialFlg && this.tutorialStep == 36)
			{
				this.tutorialStep++;
				this.nextTutorial(0);
			}
			else if (this.battle.isAllEnemyKill)
			{
				// At tutorial step 19, a won wave hands over to the tutorial (step 20) and parks
				// the machine instead of moving on.
				if (this.tutorialFlg && this.tutorialStep == 19)
				{
					this.nextTutorial(0);
					this.waitStep();
				}
				else
				{
					this.battle.tmResume.overKillTurn = 0;
					// A raid always goes to results once its enemies die; other dungeons move to
					// the next wave until the stage is cleared.
					if (this.battle.isRaidDungeon || this.battle.isStageClear)
					{
						this.nextStep(Dungeon.MAIN_STATUS.INIT_RESULT, 0f);
					}
					else
					{
						this.nextStep(Dungeon.MAIN_STATUS.NEXT_BATTLE, 0f);
					}
				}
			}
			else if (this.battle.isRaidDungeon && this.timeOverFlg)
			{
				this.panMain.timeOver();
			}
			else
			{
				// A turn that neither won nor ran out of raid time either ends the game or starts
				// a new turn, and tmResume is updated in both cases.
				if (this.battle.isTeamKill)
				{
					this.panMain.openGameOver(true);
				}
				else
				{
					this.initGameForActionEnd();
				}
				this.battle.tmResume.updateResume();
			}
			break;
		case Dungeon.MAIN_STATUS.GAME_OVER:
			this.panMain.openGameOver(false);
			break;
		case Dungeon.MAIN_STATUS.SKILL_CUTIN_VIEW:
			this.battle.cutinSkillEnd();
			break;
		case Dungeon.MAIN_STATUS.SKILL_CUTIN_VIEW_END:
			this.battle.skillAttack();
			break;
		case Dungeon.MAIN_STATUS.SKILL_EFFECT_VIEW:
			this.battle.execSkillAttack();
			break;
		case Dungeon.MAIN_STATUS.NEXT_BATTLE:
			this.battle.tmResume.updateResume();
			this.panMain.buttonAllEnabled(true);
			// turnChange reports through its callback, which goes back to TURN_VIEW to load the
			// next wave.
			this.battle.turnChange(delegate
			{
				this.nextStep(Dungeon.MAIN_STATUS.TURN_VIEW, 0f);
			});
			break;
		case Dungeon.MAIN_STATUS.BOSS_TALK:
			if (this.isFinishedMissionTalk())
			{
				this.panMain.openStageClear();
			}
			break;
		case Dungeon.MAIN_STATUS.CONTINUE:
			// Play resumes with buttons enabled only after the heal has finished.
			if (this.battle.isFinishedHeal)
			{
				this.panMain.buttonAllEnabled(true);
				this.nextStep(Dungeon.MAIN_STATUS.INTO_TURN, 0f);
			}
			break;
		case Dungeon.MAIN_STATUS.INIT_TIMEOVER:
			// Parking in WAIT before the call keeps initTimeOver from starting again on the next
			// frame; the callback chooses the next step.
			this.waitStep();
			this.dResult.initTimeOver(delegate(bool result)
			{
				if (!result)
				{
					this.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
				}
				else
				{
					this.panMain.goDungeonResult();
				}
			});
			break;
		case Dungeon.MAIN_STATUS.INIT_RESULT:
			// As with INIT_TIMEOVER, WAIT prevents repeated calls. The resume is disabled first. A
			// failed result returns to the main menu and a cleared raid opens stage clear. Other
			// dungeons may show a mission or event talk, which BOSS_TALK then waits on.
			this.waitStep();
			this.dResult.initDungeonResult(delegate(bool result)
			{
				this.battle.tmResume.disableResume(false);
				if (!result)
				{
					this.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
				}
				else if (this.battle.isRaidDungeon)
				{
					if (this.dResult.isRaidClear)
					{
						this.panMain.openStageClear();
					}
					else
					{
						this.nextStep(Dungeon.MAIN_STATUS.DUNGEON_RESULT, 0f);
					}
				}
				else
				{
					if (this.battle.isViewMissionTalk && this.dResult.isMissionClear)
					{
						this.startMissionTalk(1, !this.battle.missionTalk, this.dResult.isMissionClear);
					}
					else if (this.battle.isViewEventMissionTalk)
					{
						this.startEventMissionTalk(1);
					}
					this.nextStep(Dungeon.MAIN_STATUS.BOSS_TALK, 0f);
				}
			});
			break;
		case Dungeon.MAIN_STATUS.DUNGEON_RESULT:
			this.waitStep();
			// Cards, units and enemies are deleted before garbage collection and the result
			// screen.
			this.panMain.closePanelTips();
			this.panCard.deleteCards();
			this.battle.deleteUnits();
			this.battle.deleteEnemies();
			GC.Collect();
			this.dResult.startDungeonResult();
			break;
		case Dungeon.MAIN_STATUS.MAIN_MENU:
			// Drops back to 30 FPS (UNIT_INTRO raised it to 60) and destroys the prefab cache
			// object; the scene switch happens on the next frame.
			Utility.SetFPS(30);
			UnityEngine.Object.Destroy(GameObject.Find("Prefab.Cache"));
			GC.Collect();
			this.nextStep(Dungeon.MAIN_STATUS.SWITCH_MAIN_MENU, 0f);
			break;
		case Dungeon.MAIN_STATUS.SWITCH_MAIN_MENU:
			// WAIT keeps SwitchScene from being sent more than once.
			this.waitStep();
			SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
			break;
		}
	}

	private void nextToFade(float duration, float alpha, Dungeon.MAIN_STATUS status)
	{
		// The step wait equals the tween duration, so status runs once the fade has played.
		Utility.SetTweenAlpha(this.fadeCard, duration, alpha, null);
		this.nextStep(status, duration);
	}

	public void setTutorialMode()
	{
		// Outside the tutorial this does nothing. It increments tutorialStep first and then acts
		// on the new value; for example, going from 1 to 2 enables the shuffle button. Steps
		// without a case only advance the counter.
		if (this.tutorialFlg)
		{
			this.tutorialStep++;
			switch (this.tutorialStep)
			{
			case 2:
			case 13:
			case 23:
				this.panMain.shuffleButtonEnabled(true);
				break;
			case 4:
			case 15:
				this.panCard.setCardCollider(1, true);
				break;
			case 6:
			case 32:
				this.panGage.startTimer = false;
				break;
			case 7:
				for (int i = 2; i < 5; i++)
				{
					this.panCard.setCardCollider(i, true);
				}
				break;
			case 11:
				this.panCard.setCardCollider(3, true);
				break;
			case 17:
			case 30:
				this.panCard.setCardCollider(0, true);
				break;
			case 19:
			case 34:
				this.panGage.atTimer = 0f;
				break;
			case 21:
				// Step 21 ends the turn directly by jumping to BATTLE_END.
				this.nextStep(Dungeon.MAIN_STATUS.BATTLE_END, 0f);
				break;
			case 25:
				for (int i = 1; i < 5; i++)
				{
					this.panCard.setCardCollider(i, true);
				}
				this.firstTutorial.deleteArrow2(0);
				break;
			case 36:
				// Step 36 enables the shuffle button, calls setCardCollider with -1 and starts the
				// card guide. nextTutorial cannot move past this step; only BATTLE_END does.
				this.panMain.shuffleButtonEnabled(true);
				this.panCard.setCardCollider(-1, true);
				this.panCard.cguide.start();
				break;
			case 39:
				this.battle.tutorialSkillEnabled(4);
				break;
			case 43:
				this.battle.tutorialSkillEnabled(5);
				break;
			case 50:
				this.dResult.tutorialEnd();
				break;
			}
		}
	}

	public void nextTutorial(int cardId = 0)
	{
		// Advances the tutorial by one step, except at 36. The checks below test the value after
		// the increment: 8 to 10 call deleteArrow, 26 to 29 call deleteArrow2, and 10, 12 and 29
		// call setCardCollider(-1, false).
		if (this.tutorialFlg)
		{
			if (this.tutorialStep == 36)
			{
				return;
			}
			this.tutorialStep++;
			this.firstTutorial.next();
			if (this.tutorialStep >= 8 && this.tutorialStep <= 10)
			{
				this.firstTutorial.deleteArrow(cardId);
			}
			if (this.tutorialStep >= 26 && this.tutorialStep <= 29)
			{
				this.firstTutorial.deleteArrow2(cardId);
			}
			if (this.tutorialStep == 10 || this.tutorialStep == 12 || this.tutorialStep == 29)
			{
				this.panCard.setCardCollider(-1, false);
			}
		}
	}

	private void initGameStart()
	{
		this.initGameForActionEnd();
		// The tutorial counts the start of the first turn as one extra step; later turns go
		// through initGameForActionEnd alone.
		if (this.tutorialFlg)
		{
			this.tutorialStep++;
		}
	}

	private void initGameForActionEnd()
	{
		// Clears pause and both end flags so that the new turn starts unpaused, with no timeup or
		// time-over pending.
		this.pause = false;
		this.timeupFlg = false;
		this.timeOverFlg = false;
		this.panCard.initGameForActionEnd();
		this.battle.initGameForActionEnd();
		this.panMain.buttonAllEnabled(true);
		GC.Collect();
		this.nextStep(Dungeon.MAIN_STATUS.INTO_TURN, 0f);
	}

	private void startMissionTalk(int type, bool alreadyClear, bool isClear)
	{
		Utility.SetTweenAlpha(this.fadeCard, 0.2f, 0.5f, null);
		// The prefab is created under cardResult with the name "MissionComment", and
		// isFinishedMissionTalk treats the talk as over once no such child remains. type is 0
		// before the fight and 1 after results.
		this.missionCommentGameobject = Utility.CreatePrefab("MissionComment", this.missionComment, this.cardResult, -1);
		this.missionCommentGameobject.GetComponent<MissionCommentManager>().SetData(this.battle.dungeonId, type, alreadyClear, isClear);
	}

	private void startEventMissionTalk(int type)
	{
		// Only stage 7 has an event talk. For any other stage nothing is created, so
		// isFinishedMissionTalk returns true at once.
		if (this.battle.stageId == 7)
		{
			Utility.SetTweenAlpha(this.fadeCard, 0.2f, 0.5f, null);
			this.missionCommentGameobject = Utility.CreatePrefab("MissionComment", this.missionComment, this.cardResult, -1);
			this.missionCommentGameobject.GetComponent<MissionCommentManager>().SetDataEvent(2007, type);
		}
	}

	private bool isFinishedMissionTalk()
	{
		if (Utility.Find(this.cardResult, "MissionComment") != null)
		{
			return false;
		}
		// Runs on every call made after the comment is gone, not just the first.
		Utility.SetTweenAlpha(this.fadeCard, 0.2f, 0f, null);
		return true;
	}

	public void debugClearTurn()
	{
		// Works only in development builds, outside the tutorial, and during the card battle
		// steps.
		if (Debug.isDebugBuild && !this.tutorialFlg && this.isCardBattle)
		{
			this.panMain.buttonAllEnabled(false);
			this.battle.debugEnemyAllKill();
			base.StartCoroutine(this.panCard.eraseMaxCombo());
		}
	}

	/// <summary>
	/// Layer indices: DEFAULT is 0, and BATTLE starts at 8, the first user layer in Unity, with the
	/// rest counting up to ANIMATION at 20.
	/// </summary>
	public enum Layers
	{
		DEFAULT,
		BATTLE = 8,
		EFFECT,
		MENU,
		ICON,
		ICON_EFFECT,
		CARD,
		CARD_EFFECT,
		POPUP,
		TOP,
		COMBO,
		MAIN_MENU,
		LOADING,
		ANIMATION
	}

	/// <summary>
	/// Order matters: isCardBattle and isAutoBattle compare ranges of these values. WAIT has no
	/// case in execMainStep.
	/// </summary>
	public enum MAIN_STATUS
	{
		WAIT,
		START,
		LOAD,
		LOAD_BG,
		UNIT_INTRO,
		TURN_VIEW,
		ENEMY_LOAD,
		ENEMY_INIT,
		ENEMY_INTRO,
		MISSION_TALK,
		BOSS_TALK,
		INIT_GAME,
		INTO_TURN,
		INTO_WAIT,
		INTO_PLAY,
		COMBO_VIEW_START,
		COMBO_VIEW,
		COMBO_VIEW_END,
		BATTLE,
		BATTLE_END,
		SKILL_CUTIN_VIEW,
		SKILL_CUTIN_VIEW_END,
		SKILL_EFFECT_VIEW,
		NEXT_BATTLE,
		CONTINUE,
		GAME_OVER,
		INIT_TIMEOVER,
		INIT_RESULT,
		DUNGEON_RESULT,
		MAIN_MENU,
		SWITCH_MAIN_MENU
	}

	public enum MAP_TYPE
	{
		NORMAL,
		DAY,
		RAID,
		DEKIRUMON,
		MAX
	}

	public enum EVENT
	{
		NONE,
		GORGEOUS,
		/// <summary>
		/// Value 2 is not used in this enum.
		/// </summary>
		QUEST_2 = 3
	}

	public enum EVENT_DUNGEON
	{
		DEKIRUMON = 2001
	}

	public enum EVENT_ID
	{
		DEKIRUMON = 2
	}

	// Values stored in "Dungeon.Type" for quest battles; Battle reads the key as MAP_TYPE, and
	// only RAID loads the quest and party ids they write with it.
	public enum Mode
	{
		TOBATUSENN = (int)MAP_TYPE.RAID
	}

	/// <summary>
	/// TYPE, Type and PARTY_MODE also each equal MAP_TYPE.RAID, which is 2.
	/// </summary>
	public enum TYPE
	{
		COOP = (int)MAP_TYPE.RAID
	}

	public enum Type
	{
		RAID = (int)MAP_TYPE.RAID
	}

	public enum PARTY_MODE
	{
		MODE_REQUEST_BATTLE = (int)MAP_TYPE.RAID
	}

	// Mission categories as DataManager keeps them (MenusMissionManager: DAILY 1, EXPERT 2, BOSS 3).
	public enum MISSION_TYPE
	{
		Beginner = 1,
		EXPERT,
		Boss
	}
}
