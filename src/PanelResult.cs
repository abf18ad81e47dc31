/*
 * Runs the result screen shown after a dungeon or raid battle as a per-frame state machine: Update
 * reads dresStep and calls the handler for that step, and nextStep changes the step and can set a
 * delay in mainWait. Before the screen starts, initDungeonResult or initTimeOver posts the outcome
 * to the server and builds tmClear and tmPartner from the reply, and startDungeonResult then
 * enters RESULT_INIT. A raid hands tmClear to a quest clear or failure prefab and then idles.
 * Other runs count up exp, fame, coin, gold and gacha points, with level-up and rank-up popups,
 * then open the drop boxes one at a time, show the first-clear popup, offer friend requests and a
 * message window, and finally show the navigation buttons. Taps come in through OnPress, and every
 * nextStep call clears them, so a tap only counts in the step where it arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PanelResult : MonoBehaviour
{
	/// <summary>
	/// The numeric order matters: nextStep(float) moves to _dresStep + 1, so each popup step is
	/// followed by its LOOP and END steps (LV_UP 8 → LV_UP_LOOP 9), and BOX_INTRO is followed by
	/// BOX_OPEN1. WAIT has no case in Update, so the machine idles there until a coroutine,
	/// callback or outside caller calls nextStep. QUO passed to nextStep leaves the step unchanged
	/// but still applies the wait and clears onPress.
	/// </summary>
	public enum DRES_STEP {
		QUO					=	 -1,
		WAIT				=	  0,
		RESULT_INIT			=	  1,	// クリア報酬看板初期化
		RESULT_START		=	  2,	// クリア報酬ウインドウ表示
		EXP_GET				=	  3,	// Exp獲得中
		FAIR_GET			=	  4,	// 名声獲得中
		COIN_GET			=	  5,	// Coin獲得中
		GOLD_GET			=	  6,	// ゴールド獲得中
		GACHA_GET			=	  7,
		LV_UP				=	  8,
		LV_UP_LOOP			=	  9,
		LV_UP_END			=	 10,
		RANK_UP				=	 11,
		RANK_UP_LOOP		=	 12,
		RANK_UP_END			=	 13,
		BOX_INTRO			=	 14,
		BOX_OPEN1			=	 15,
		BOX_OPEN2			=	 16,
		BOX_GET				=	 17,
		BOX_END				=	 18,
		BOX_WAIT			=	 19,
		CLEAR				=	 20,
		CLEAR_LOOP			=	 21,
		CLEAR_END			=	 22,
		PARTNER				=	 23,
		PARTNER_LOOP		=	 24,
		PARTNER_END			=	 25,
		MESSAGE				=	 26,
		MESSAGE_LOOP		=	 27,
		MESSAGE_END			=	 28,
		RESULT_END			=	 29,
	}

	/// <summary>
	/// Cast to int in setPartnerDispType to pick a row of messageNames, so the values must stay 0,
	/// 1 and 2 in this order.
	/// </summary>
	private enum PANEL_TYPE {
		CONFIRM				=	  0,
		COMPLETE			=	  1,
		ERROR				=	  2,
	}

	/// <summary>
	/// Each value is an index into animList. waitPopup moves on with popupAnim++, so every *_INTRO
	/// entry must sit directly before its *_END entry.
	/// </summary>
	private enum eANIM {
		BOX_INTRO			=	  0,
		BOX_LOOP			=	  1,
		BOX_OPEN_INTRO		=	  2,
		BOX_OPEN			=	  3,
		CLEAR_INTRO			=	  4,
		CLEAR_END			=	  5,
		ITEM_GET			=	  6,
		EQUIP_NORMAL		=	  7,
		EQUIP_9000			=	  8,
		UNIT_NORMAL			=	  9,
		UNIT_9000			=	 10,
		LVUP_INTRO			=	 11,
		LVUP_END			=	 12,
		RANKUP_INTRO		=	 13,
		RANKUP_END			=	 14,
		PARTNER_INTRO		=	 15,
		PARTNER_END			=	 16,
		QUEST_INTRO			=	 17,
		QUEST_END			=	 18,
	}

	/// <summary>
	/// Each value is an index into effectList, one counter effect per reward kind.
	/// </summary>
	private enum eEFCT {
		COIN				=	  0,
		EXP					=	  1,
		FAME				=	  2,
		GOLD				=	  3,
		GACHA				=	  4,
	}

	/// <summary>
	/// onPressCheck shows CHECKBOX_NO on a selected partner and CHECKBOX_YES on an unselected one,
	/// and ChangeSpriteSend picks SEND_OK or SEND_NO.
	/// </summary>
	private const string SEND_OK = "send_red";
	private const string SEND_NO = "send_gray";
	private const string CHECKBOX_YES = "checkbox_01-hd";
	private const string CHECKBOX_NO = "checkbox_02-hd";

	[SerializeField]
	private GameObject fadeTop;
	[SerializeField]
	private GameObject panelMain;
	[SerializeField]
	private GameObject cardResult;
	[SerializeField]
	private GameObject panelBattle;
	[SerializeField]
	private GameObject panelCard;
	[SerializeField]
	private GameObject itemAtlas;
	[SerializeField]
	private GameObject panelBase;
	[SerializeField]
	private GameObject panelClear;
	[SerializeField]
	private GameObject resultEffect;
	[SerializeField]
	private GameObject resultWindow;
	[SerializeField]
	private GameObject prefabQuestClear;
	[SerializeField]
	private GameObject prefabQuestFaile;
	[SerializeField]
	private GameObject prefabMessage;
	/// <summary>
	/// Indexed by (int)eANIM in setAnimation, so the inspector order must follow the eANIM values.
	/// </summary>
	[SerializeField]
	private GameObject[] animList;
	/// <summary>
	/// Indexed by (int)eEFCT in setEffect.
	/// </summary>
	[SerializeField]
	private GameObject[] effectList;

	private Dungeon dungeon;
	private Battle battle;
	/// <summary>
	/// Replaced by the server callbacks in initDungeonResult and initTimeOver. Every after*
	/// property and most steps read it, so it must be set before startDungeonResult runs.
	/// </summary>
	public BattleClear tmClear;
	/// <summary>
	/// Built together with tmClear; its indexer and partners list drive the friend request and
	/// message steps.
	/// </summary>
	private BattlePartner tmPartner;
	/// <summary>
	/// Index of the partner shown now; the PARTNER step resets it to 0 and endPartner advances it.
	/// </summary>
	private int partnerIndex;
	/// <summary>
	/// UIRoot manualHeight, stored by startDungeonResult; adjustPanelPosition uses half of it to
	/// pin panels to the top or bottom edge.
	/// </summary>
	private int screenHeight;
	private Dictionary<int, m_ranks> mRank;
	private Dictionary<int, m_levels> mLevel;
	/// <summary>
	/// Index of the drop box being opened. initClearReward sets it to -1 and setBoxOpenIntro
	/// increments it before use, so the first box is 0.
	/// </summary>
	private int boxIndex;
	private GameObject[] boxObject;
	/// <summary>
	/// Atlases loaded ahead of time for unit and equip art, keyed by type plus id, such as
	/// "unit12". RESULT_END clears it.
	/// </summary>
	private Dictionary<string, UIAtlas> boxAtlas;
	/// <summary>
	/// The popup animation on screen now; waitPopup advances it from INTRO to END.
	/// </summary>
	private eANIM popupAnim;
	/// <summary>
	/// Set once the auto-battle tips have been shown, so they appear at most once per result
	/// screen.
	/// </summary>
	private bool dispTips;

	/// <summary>
	/// now* is the value shown on the gauges and totals, get* is the amount still to count, and
	/// add* is the amount counted per frame.
	/// </summary>
	private int nowLevel;
	private int nowRank;
	private int nowExpNum;
	private int nowFameNum;
	private int nowCoinNum;
	private int nowGachaNum;
	private int addExpNum;
	private int addFameNum;
	private int addCoinNum;
	private int addGoldNum;
	private int addGachaNum;
	private int getExpNum;
	private int getFameNum;
	private int getCoinNum;
	private int getGoldNum;
	private int getGachaNum;

	/// <summary>
	/// The step Update dispatches on. _dresStep keeps the last step that was not WAIT or BOX_WAIT,
	/// so the parameterless nextStep can resume the sequence after a wait.
	/// </summary>
	public DRES_STEP dresStep;
	private DRES_STEP _dresStep;
	/// <summary>
	/// Seconds Update still waits before dispatching again; nextStep and the exec* methods set it.
	/// </summary>
	private float mainWait;
	/// <summary>
	/// True for one tap: OnPress sets it when a press ends and each nextStep clears it.
	/// </summary>
	private bool onPress;

	private PANEL_TYPE partnerPanelType;
	private GameObject partnerObject;
	private string partnerResult;
	private PANEL_TYPE messagePanelType;
	private GameObject messageObject;
	private string messageResult;
	private GameObject SpriteSend;
	private GameObject PopupErrorMessage;
	/// <summary>
	/// Boxed int indices of the partners ticked in the message window; MessageSend sends only to
	/// these.
	/// </summary>
	private ArrayList check_numbers = new ArrayList();

	/// <summary>
	/// before* values come from the battle snapshot taken before the clear, and after* values come
	/// from the server reply in tmClear; the result screen animates from one to the other.
	/// </summary>
	private int beforeCoin {
		get { return battle.tmBattle.memberCoin; }
	}
	private int beforeLv {
		get { return battle.tmBattle.memberLv; }
	}
	private int beforeExp {
		get { return battle.tmBattle.memberExp; }
	}
	private int beforeRank {
		get { return battle.tmBattle.memberRank; }
	}
	private int beforeFair {
		get { return battle.tmBattle.memberFair; }
	}
	private int beforeAct {
		get { return battle.tmBattle.memberAct; }
	}
	private int beforeCost {
		get { return battle.tmBattle.memberCost; }
	}
	private int afterLv {
		get { return tmClear.memberLv; }
	}
	private int afterExp {
		get { return tmClear.memberExp; }
	}
	private int afterRank {
		get { return tmClear.memberRank; }
	}
	private int afterFair {
		get { return tmClear.memberFair; }
	}
	private int afterAct {
		get { return tmClear.memberAct; }
	}
	private int afterCost {
		get { return tmClear.memberCost; }
	}
	public bool isMissionClear {
		get { return tmClear.mission_clear; }
	}
	public bool isRaidClear {
		get { return tmClear.clear_flg; }
	}

	/// <summary>
	/// Sets the step only when it is not QUO. The wait is applied only when it is positive, so an
	/// earlier mainWait carries over a zero-wait call. This matters: closePopup sets a 0.2 s wait
	/// and the waitStep that follows at once keeps it.
	/// </summary>
	private void nextStep(DRES_STEP step, float wait = 0) {
		if (step != DRES_STEP.QUO) {
			dresStep = step;
			if (step != DRES_STEP.WAIT && step != DRES_STEP.BOX_WAIT) {
				_dresStep = step;
			}
		}
		if (wait > 0f) {
			mainWait = wait;
		}
		onPress = false;
	}

	/// <summary>
	/// Advances from the last non-waiting step. For example, after openPopup in LV_UP has switched
	/// to WAIT, _dresStep is still LV_UP, so this call lands on LV_UP_LOOP.
	/// </summary>
	public void nextStep(float wait = 0) {
		nextStep(_dresStep + 1, 0f);
		if (wait > 0f) {
			mainWait = wait;
		}
	}

	private void waitStep() {
		nextStep(DRES_STEP.WAIT, 0f);
	}

	private void boxWaitStep() {
		onPress = false;
		nextStep(DRES_STEP.BOX_WAIT, 0f);
	}

	/// <summary>
	/// NGUI sends press true on touch down and false on release, so onPress becomes true only when
	/// the finger lifts.
	/// </summary>
	protected void OnPress(bool press) {
		onPress = !press;
	}

	/// <summary>
	/// Entry point of the result screen; tmClear must already be filled. Panels are hidden here and
	/// revealed by initClearReward.
	/// </summary>
	public void startDungeonResult() {
		panelMain.SetActive(false);
		cardResult.SetActive(false);
		panelBase.SetActive(false);
		panelClear.SetActive(false);
		screenHeight = transform.root.GetComponent<UIRoot>().manualHeight;
		nextStep(DRES_STEP.RESULT_INIT, 0f);
	}

	/// <summary>
	/// Dungeon sits on the root object and Battle on panelBattle; both are read all through the
	/// flow.
	/// </summary>
	protected void Awake() {
		dungeon = transform.root.GetComponent<Dungeon>();
		battle = panelBattle.GetComponent<Battle>();
	}

	/// <summary>
	/// Caches every prefab the result screen can spawn, and hides the clear panel until
	/// initClearReward shows it.
	/// </summary>
	protected void Start() {
		Utility.CachePrefab(animList);
		Utility.CachePrefab(effectList);
		Utility.CachePrefab(prefabQuestClear);
		Utility.CachePrefab(prefabQuestFaile);
		panelClear.SetActive(false);
	}

	/// <summary>
	/// Counts mainWait down by frame time. On the frame it reaches zero the switch still runs, so a
	/// 0.2 s wait costs no extra frame.
	/// </summary>
	protected void Update() {
		if (mainWait > 0f) {
			mainWait -= Time.deltaTime;
			if (mainWait > 0f) {
				return;
			}
			mainWait = 0f;
		}
		switch (dresStep) {
		case DRES_STEP.RESULT_INIT:
			// Raids skip the built-in reward sequence. Their clear or failure prefab gets tmClear,
			// and the step stays at WAIT after the fade.
			if (battle.isRaidDungeon) {
				if (isRaidClear) {
					GameObject clearObject = Utility.CreatePrefab(prefabQuestClear.name, prefabQuestClear, gameObject, 8);
					clearObject.GetComponent<ResultQuestManager>().SetRequestBattleClear(tmClear, gameObject);
				} else {
					Utility.SetFPS(30);
					GameObject failureObject = Utility.CreatePrefab(prefabQuestFaile.name, prefabQuestFaile, gameObject, 8);
					Utility.GetObject<QuestFailureManager>(failureObject, "Top/QuestFailureManager").SetRequestBattleFailure(tmClear);
				}
				fadeScreen(0.5f, 0f, DRES_STEP.WAIT);
			} else {
				SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN, true);
				// Rewards and gauges are set up before the fade starts, so the first visible frame
				// already shows the starting values.
				initClearReward();
				fadeScreen(0.5f, 0f, DRES_STEP.RESULT_START);
			}
			break;
		case DRES_STEP.RESULT_START:
			// The coroutine runs waitStep before its first yield, so it is started only once even
			// though this case is hit every frame.
			StartCoroutine(initGetExp());
			break;
		case DRES_STEP.EXP_GET:
			if (execGetExp()) {
				// When the level did not change, LV_UP_END is used directly; it closes no popup
				// and goes straight on to fame.
				nextStep(beforeLv != afterLv ? DRES_STEP.LV_UP : DRES_STEP.LV_UP_END, 0f);
			}
			break;
		case DRES_STEP.FAIR_GET:
			if (execGetFame()) {
				nextStep(beforeRank != afterRank ? DRES_STEP.RANK_UP : DRES_STEP.RANK_UP_END, 0f);
			}
			break;
		case DRES_STEP.COIN_GET:
			if (execGetCoin()) {
				// The tutorial skips gold and gacha and goes straight to the boxes.
				if (dungeon.tutorialFlg) {
					nextStep(DRES_STEP.BOX_INTRO, 0f);
				} else {
					StartCoroutine(initGetGold());
				}
			}
			break;
		case DRES_STEP.GOLD_GET:
			if (execGetGold()) {
				StartCoroutine(initGetGacha());
			}
			break;
		case DRES_STEP.GACHA_GET:
			if (execGetGacha()) {
				closePopup(DRES_STEP.BOX_INTRO);
			}
			break;
		case DRES_STEP.LV_UP:
			openPopup(eANIM.LVUP_INTRO);
			break;
		// closePopup sets FAIR_GET with a 0.2 s wait, and then initGetFame switches to WAIT at
		// once. FAIR_GET begins only when the coroutine calls nextStep 0.5 s later, so this order
		// must be kept.
		case DRES_STEP.LV_UP_END:
			closePopup(DRES_STEP.FAIR_GET);
			StartCoroutine(initGetFame());
			break;
		case DRES_STEP.RANK_UP:
			openPopup(eANIM.RANKUP_INTRO);
			break;
		case DRES_STEP.RANK_UP_END:
			closePopup(DRES_STEP.COIN_GET);
			StartCoroutine(initGetCoin());
			break;
		// All three loop steps wait for a tap in waitPopup; each popup stays on screen until it is
		// dismissed.
		case DRES_STEP.LV_UP_LOOP:
		case DRES_STEP.RANK_UP_LOOP:
		case DRES_STEP.CLEAR_LOOP:
			waitPopup();
			break;
		case DRES_STEP.BOX_INTRO:
			setBoxIntro();
			break;
		case DRES_STEP.BOX_OPEN1:
			setBoxOpenIntro();
			break;
		case DRES_STEP.BOX_OPEN2:
			setBoxOpen();
			break;
		case DRES_STEP.BOX_GET:
			setGetAnimation();
			break;
		// BOX_END arrives without a tap (see setGetAnimation). BOX_WAIT is reached from the box
		// animations, where a tap skips ahead.
		case DRES_STEP.BOX_END:
		case DRES_STEP.BOX_WAIT:
			endGetAnimation();
			break;
		case DRES_STEP.CLEAR:
			// The clear popup is shown only on a first clear; otherwise the sequence goes straight
			// to the partners.
			if (tmClear.first_flg) {
				openPopup(battle.isRaidDungeon ? eANIM.QUEST_INTRO : eANIM.CLEAR_INTRO);
			} else {
				nextStep(DRES_STEP.PARTNER, 0f);
			}
			break;
		case DRES_STEP.CLEAR_END:
			closePopup(DRES_STEP.PARTNER);
			break;
		// Outside the tutorial, the partner step waits for a tap before it shows anything.
		case DRES_STEP.PARTNER:
			if (dungeon.tutorialFlg) {
				dungeon.nextTutorial(0);
				waitStep();
			} else if (onPress) {
				SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
				// With no partner list, or in a Dekirumon dungeon, the partner and message steps
				// are skipped.
				if (tmPartner.partners == null || battle.isDekirumonDn) {
					nextStep(DRES_STEP.RESULT_END, 0f);
				} else {
					partnerIndex = 0;
					openPartner();
				}
			}
			break;
		// Idle steps; the friend buttons and the message window move on from here.
		case DRES_STEP.PARTNER_LOOP:
			break;
		case DRES_STEP.PARTNER_END:
			endPartner();
			break;
		case DRES_STEP.MESSAGE:
			openMessage();
			break;
		case DRES_STEP.MESSAGE_LOOP:
			break;
		case DRES_STEP.MESSAGE_END:
			closeMessage();
			break;
		case DRES_STEP.RESULT_END:
			// Releases the preloaded atlas references once no popup or box needs them.
			if (boxAtlas != null) {
				boxAtlas.Clear();
			}
			// The close button always appears; the training and select buttons are left out during
			// the tutorial.
			Utility.SetActive(resultWindow, "ButtonClose", true);
			if (!dungeon.tutorialFlg) {
				Utility.SetActive(resultWindow, new string[] { "ButtonUnits", "ButtonSelect" }, true);
				Utility.SetSprite(resultWindow, "ButtonUnits", battle.isDekirumonDn ? "mana_kakusei" : "to_training", -1, true);
				Utility.SetSprite(resultWindow, "ButtonSelect", battle.isRaidDungeon ? "to_request" : "to_dungeonselect", -1, true);
			}
			waitStep();
			break;
		}
	}

	public void tutorialEnd() {
		nextStep(DRES_STEP.RESULT_END, 0f);
	}

	/// <summary>
	/// The fade duration is also used as the step wait, so the next step starts only after the fade
	/// ends.
	/// </summary>
	public void fadeScreen(float duration, float alpha, DRES_STEP status) {
		Utility.SetTweenAlpha(fadeTop, duration, alpha, null);
		nextStep(status, duration);
	}

	public void onClick_ButtonClose() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f, false);
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	public void onClick_ButtonUnits() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		// Stores the scene name for the main menu to open, then hands control back to Dungeon.
		PlayerPrefs.SetString("MainMenu.NextScene", battle.isDekirumonDn ? "KakuseiMenu" : "UnitTraining");
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	public void onClick_ButtonSelect() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		PlayerPrefs.SetString("MainMenu.NextScene", battle.isRaidDungeon ? "Quest" : "DungeonSelect");
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	/// <summary>
	/// Builds tmClear and tmPartner, then reports success through the callback. Raids use the event
	/// request API and normalize the result code first. The tutorial makes no request and builds
	/// empty objects. Other dungeons pick the stage parameter name and endpoint from dungeonType.
	/// Only result "0200" builds objects, and success also needs tmClear.isSuccess; on any other
	/// code tmClear is left unchanged and the callback gets false.
	/// </summary>
	public void initDungeonResult(Action<bool> callback) {
		Hashtable param = new Hashtable();
		if (battle.isRaidDungeon) {
			param.Add(BattleUtility.GetRequestIdName(battle.eventId, "t"), battle.requestId);
			param.Add("joker_overlap", battle.tmResume.jokerOverlap);
			StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(battle.eventId, BattleUtility.REQ_TYPE.BATTLE_CLEAR), param, (string json, string result) => {
				bool success = false;
				result = BattleUtility.GetResultCode(result);
				if (result == "0200") {
					battle.setQuestBattle(false);
					tmClear = new BattleClear(json, battle.eventId);
					tmClear.req_member_id = battle.getCoopsByRequest.t_member_id;
					tmPartner = new BattlePartner(tmClear);
					success = tmClear.isSuccess;
				}
				callback(success);
			}, false, false, false));
		} else if (dungeon.tutorialFlg) {
			tmClear = new BattleClear(string.Empty, battle.dungeonType);
			tmPartner = new BattlePartner();
			callback(true);
		} else {
			// The normal endpoint compares the raw result with "0200", unlike the raid branch,
			// which passes it through GetResultCode first.
			string url, stageKey;
			switch (battle.dungeonType) {
			case Dungeon.MAP_TYPE.DAY:
				stageKey = "m_day_stage_id";
				url = "http://api.example/public_html/ArcanaFiling/index.php/days/day_dungeon/clear";
				break;
			case Dungeon.MAP_TYPE.DEKIRUMON:
				stageKey = "m_e_dekirumon_stage_id";
				url = "http://api.example/public_html/ArcanaFiling/index.php/events/dekirumon_dungeon/clear";
				break;
			default:
				stageKey = "m_stage_id";
				url = "http://api.example/public_html/ArcanaFiling/index.php/dungeon/clear";
				break;
			}
			setRequestParam(stageKey, ref param);
			StartCoroutine(new WwwUtility().PostRequest(url, param, (string json, string result) => {
				bool success = false;
				if (result == "0200") {
					tmClear = new BattleClear(json, battle.dungeonType);
					tmPartner = new BattlePartner(battle.tmBattle);
					success = tmClear.isSuccess;
				}
				callback(success);
			}, false, false, false));
		}
	}

	/// <summary>
	/// Adds the stage id and the battle statistics, then a post_code digest. bossCombo must hold at
	/// least five entries, one total and four per element.
	/// </summary>
	private void setRequestParam(string pstage, ref Hashtable param) {
		param.Add(pstage, battle.stageId);
		param.Add("secret_code", battle.tmBattle.secret_code);
		param.Add("joker_overlap", battle.tmResume.jokerOverlap);
		param.Add("total_overkill", battle.tmResume.overKillCount);
		param.Add("boss_overkill", battle.tmResume.overKillBoss);
		param.Add("max_attack", battle.tmResume.battleAttack);
		param.Add("max_combo", battle.tmResume.battleMaxCombo);
		param.Add("total_combo", battle.tmResume.battleAllCombo);
		param.Add("boss_combo", battle.tmResume.bossCombo[0]);
		param.Add("boss_combo_fire", battle.tmResume.bossCombo[1]);
		param.Add("boss_combo_water", battle.tmResume.bossCombo[2]);
		param.Add("boss_combo_earth", battle.tmResume.bossCombo[3]);
		param.Add("boss_combo_wind", battle.tmResume.bossCombo[4]);
		// The digest is SHA-1 of a fixed prefix, the secret code and each statistic in this exact
		// order. Adding, removing or reordering a term changes post_code, even when the params are
		// the same.
		string source = "POST_CODE_SALT_PLACEHOLDER"
			+ battle.tmBattle.secret_code
			+ battle.tmResume.jokerOverlap.ToString()
			+ battle.tmResume.overKillCount.ToString()
			+ battle.tmResume.overKillBoss.ToString()
			+ battle.tmResume.battleAttack.ToString()
			+ battle.tmResume.battleMaxCombo.ToString()
			+ battle.tmResume.battleAllCombo.ToString()
			+ battle.tmResume.bossCombo[0].ToString()
			+ battle.tmResume.bossCombo[1].ToString()
			+ battle.tmResume.bossCombo[2].ToString()
			+ battle.tmResume.bossCombo[3].ToString()
			+ battle.tmResume.bossCombo[4].ToString();
		param.Add("post_code", Utility.sha1(source));
	}

	/// <summary>
	/// Same raid reply handling as initDungeonResult, but sent as a time-over request with only the
	/// request id.
	/// </summary>
	public void initTimeOver(Action<bool> callback) {
		Hashtable param = new Hashtable();
		param.Add(BattleUtility.GetRequestIdName(battle.eventId, "t"), battle.requestId);
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl(battle.eventId, BattleUtility.REQ_TYPE.BATTLE_TIME_OVER), param, (string json, string result) => {
			bool success = false;
			result = BattleUtility.GetResultCode(result);
			if (result == "0200") {
				battle.setQuestBattle(false);
				tmClear = new BattleClear(json, battle.eventId);
				tmClear.req_member_id = battle.getCoopsByRequest.t_member_id;
				tmPartner = new BattlePartner(tmClear);
				success = tmClear.isSuccess;
			}
			callback(success);
		}, false, false, false));
	}

	/// <summary>
	/// Highlights the exp row, waits 0.5 s, and starts the counter effect and looping sound only
	/// when there is exp to count. It then enters EXP_GET with a 0.2 s delay.
	/// </summary>
	private IEnumerator initGetExp() {
		Utility.StartTween<TweenColor>(resultWindow, "TitleExp", null);
		Utility.StartTween<TweenColor>(resultWindow, "ccExp", null);
		waitStep();
		yield return new WaitForSeconds(0.5f);
		if (getExpNum > 0) {
			setEffect(eEFCT.EXP, new Vector3(190f, -60f));
			SoundManager.Instance.PlaySE(SE_NUM.SE_COUNTDOWN, 0f, true);
		}
		nextStep(DRES_STEP.EXP_GET, 0.2f);
	}

	/// <summary>
	/// Runs once per frame. A tap adds the whole remainder and jumps to afterLv. Otherwise
	/// addExpNum is added, cut down to what is left. For 200 exp the step is ceil(200/90) = 3: 66
	/// frames add 198, and the 67th adds the last 2. When the gauge reaches 100%, nowLevel goes up
	/// for the next frame, so the bar is drawn full once before it wraps. It returns true when
	/// done, with a 0.5 s pause.
	/// </summary>
	private bool execGetExp() {
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			nowExpNum += getExpNum;
			getExpNum = 0;
			nowLevel = afterLv;
		} else if (getExpNum > 0) {
			if (getExpNum < addExpNum) {
				addExpNum = getExpNum;
			}
			nowExpNum += addExpNum;
			getExpNum -= addExpNum;
		}
		float percent = getExpPercent(nowLevel, nowExpNum);
		setGageValue(panelClear, "GageLevel", nowLevel.ToString(), percent);
		// The label shows the amount still to count over the total, so it runs down to 0/total.
		Utility.SetLabelText(resultWindow, "ccExp", string.Format("{0}/{1}", getExpNum, tmClear.exp));
		if (percent >= 1f) {
			nowLevel++;
		}
		if (getExpNum <= 0) {
			deleteEffect();
			mainWait = 0.5f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same as initGetExp for the fame row, one row lower.
	/// </summary>
	private IEnumerator initGetFame() {
		Utility.StartTween<TweenColor>(resultWindow, "TitleFame", null);
		Utility.StartTween<TweenColor>(resultWindow, "ccFame", null);
		waitStep();
		yield return new WaitForSeconds(0.5f);
		if (getFameNum > 0) {
			setEffect(eEFCT.FAME, new Vector3(190f, -88f));
			SoundManager.Instance.PlaySE(SE_NUM.SE_COUNTDOWN, 0f, true);
		}
		nextStep(DRES_STEP.FAIR_GET, 0.2f);
	}

	/// <summary>
	/// Same counting scheme as execGetExp, using rank thresholds. A tap jumps nowRank to afterRank,
	/// and the gauge title comes from the rank table.
	/// </summary>
	private bool execGetFame() {
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			nowFameNum += getFameNum;
			getFameNum = 0;
			nowRank = afterRank;
		} else if (getFameNum > 0) {
			if (getFameNum < addFameNum) {
				addFameNum = getFameNum;
			}
			nowFameNum += addFameNum;
			getFameNum -= addFameNum;
		}
		float percent = getFamePercent(nowRank, nowFameNum);
		setGageValue(panelClear, "GageRank", mRank[nowRank].rank, percent);
		Utility.SetLabelText(resultWindow, "ccFame", string.Format("{0}/{1}", getFameNum, tmClear.fair_name));
		if (percent >= 1f) {
			nowRank++;
		}
		if (getFameNum <= 0) {
			deleteEffect();
			mainWait = 0.5f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same as initGetExp for the coin row, except that waitStep comes before the tweens.
	/// </summary>
	private IEnumerator initGetCoin() {
		waitStep();
		Utility.StartTween<TweenColor>(resultWindow, "TitleCoin", null);
		Utility.StartTween<TweenColor>(resultWindow, "ccCoin", null);
		yield return new WaitForSeconds(0.5f);
		if (getCoinNum > 0) {
			setEffect(eEFCT.COIN, new Vector3(190f, -116f));
			SoundManager.Instance.PlaySE(SE_NUM.SE_COUNTDOWN, 0f, true);
		}
		nextStep(DRES_STEP.COIN_GET, 0.2f);
	}

	/// <summary>
	/// Coins have no gauge; only the running total and the remaining label change.
	/// </summary>
	private bool execGetCoin() {
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			nowCoinNum += getCoinNum;
			getCoinNum = 0;
		} else if (getCoinNum > 0) {
			if (getCoinNum < addCoinNum) {
				addCoinNum = getCoinNum;
			}
			nowCoinNum += addCoinNum;
			getCoinNum -= addCoinNum;
		}
		setCoinValue(nowCoinNum);
		Utility.SetLabelText(resultWindow, "ccCoin", string.Format("{0}/{1}", getCoinNum, tmClear.money));
		if (getCoinNum <= 0) {
			deleteEffect();
			mainWait = 0.5f;
			return true;
		}
		return false;
	}

	private IEnumerator initGetGold() {
		Utility.StartTween<TweenColor>(resultWindow, "TitleGold", null);
		Utility.StartTween<TweenColor>(resultWindow, "ccGold", null);
		waitStep();
		yield return new WaitForSeconds(0.5f);
		if (getGoldNum > 0) {
			setEffect(eEFCT.GOLD, new Vector3(190f, -144f));
			SoundManager.Instance.PlaySE(SE_NUM.SE_COUNTDOWN, 0f, true);
		}
		nextStep(DRES_STEP.GOLD_GET, 0.2f);
	}

	/// <summary>
	/// Gold adds into nowCoinNum, so the coin total on screen keeps rising from where the coin step
	/// stopped.
	/// </summary>
	private bool execGetGold() {
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			nowCoinNum += getGoldNum;
			getGoldNum = 0;
		} else if (getGoldNum > 0) {
			if (getGoldNum < addGoldNum) {
				addGoldNum = getGoldNum;
			}
			nowCoinNum += addGoldNum;
			getGoldNum -= addGoldNum;
		}
		setCoinValue(nowCoinNum);
		Utility.SetLabelText(resultWindow, "ccGold", string.Format("{0}/{1}", getGoldNum, tmClear.bonus));
		if (getGoldNum <= 0) {
			deleteEffect();
			mainWait = 0.5f;
			return true;
		}
		return false;
	}

	private IEnumerator initGetGacha() {
		Utility.StartTween<TweenColor>(resultWindow, "TitleGacha", null);
		Utility.StartTween<TweenColor>(resultWindow, "ccGacha", null);
		waitStep();
		yield return new WaitForSeconds(0.5f);
		if (getGachaNum > 0) {
			setEffect(eEFCT.GACHA, new Vector3(190f, -172f));
			SoundManager.Instance.PlaySE(SE_NUM.SE_COUNTDOWN, 0f, true);
		}
		nextStep(DRES_STEP.GACHA_GET, 0.2f);
	}

	/// <summary>
	/// Same scheme for gacha or mana points. setGachaValue updates both the total and the remaining
	/// label.
	/// </summary>
	private bool execGetGacha() {
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			nowGachaNum += getGachaNum;
			getGachaNum = 0;
		} else if (getGachaNum > 0) {
			if (getGachaNum < addGachaNum) {
				addGachaNum = getGachaNum;
			}
			nowGachaNum += addGachaNum;
			getGachaNum -= addGachaNum;
		}
		setGachaValue(nowGachaNum);
		if (getGachaNum <= 0) {
			deleteEffect();
			mainWait = 0.5f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// With no drops the box steps are skipped. Otherwise every box is shown and nextStep(0.2f)
	/// moves from BOX_INTRO to BOX_OPEN1.
	/// </summary>
	private void setBoxIntro() {
		if (tmClear.drop_items == null) {
			nextStep(DRES_STEP.CLEAR, 0f);
		} else {
			for (int i = 0; i < tmClear.drop_items.Count; i++) {
				boxObject[i].SetActive(true);
			}
			nextStep(0.2f);
		}
	}

	/// <summary>
	/// Moves to the next box; after the last one the flow goes on to CLEAR. New items play the
	/// open-intro animation and wait in BOX_WAIT, where a tap runs endGetAnimation and skips to the
	/// item icon. Known items become their icon at once and come back here after 0.2 s.
	/// </summary>
	private void setBoxOpenIntro() {
		boxIndex++;
		if (boxIndex >= tmClear.drop_items.Count) {
			nextStep(DRES_STEP.CLEAR, 0f);
		} else {
			BattleClear.DropItem item = tmClear.drop_items[boxIndex];
			if (item.new_flg) {
				boxObject[boxIndex].SetActive(false);
				boxObject[boxIndex].GetComponent<Animator>().enabled = false;
				GameObject animObject = setBoxOpenAnimation(eANIM.BOX_OPEN_INTRO);
				animObject.transform.localPosition = getBoxPosition(boxIndex);
				boxWaitStep();
			} else {
				setBoxToItem(item);
				nextStep(DRES_STEP.BOX_OPEN1, 0.2f);
			}
		}
	}

	/// <summary>
	/// Plays the box-open animation with its three parts moved to this box's position. BOX_WAIT
	/// leaves _dresStep at BOX_OPEN2, so the next parameterless nextStep goes to BOX_GET.
	/// </summary>
	private void setBoxOpen() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_21, 0f, false);
		GameObject animObject = setBoxOpenAnimation(eANIM.BOX_OPEN);
		Vector3 pos = getBoxPosition(boxIndex);
		animObject.transform.Find("DungeonResult_Box_Box_Open_01").localPosition = pos;
		animObject.transform.Find("DungeonResult_Box_Box_Open_pt01").localPosition = pos;
		animObject.transform.Find("DungeonResult_Box_Box_Open_pt02").localPosition = pos;
		boxWaitStep();
	}

	/// <summary>
	/// A grid of five columns 110 units apart, starting at (-220, -210). Index 7 is column 2, row
	/// 1, which gives (0, -320).
	/// </summary>
	private Vector3 getBoxPosition(int index) {
		return new Vector3(-220 + 110 * (index % 5), -210 - 110 * (index / 5));
	}

	/// <summary>
	/// Box art depends on item.index: 4 is silver, 5, 6 and 1000 are gold, and any other value is
	/// the default. initClearReward uses the same mapping.
	/// </summary>
	private GameObject setBoxOpenAnimation(eANIM anim) {
		BattleClear.DropItem item = tmClear.drop_items[boxIndex];
		string boxType = "hd";
		switch (item.index) {
		case 4:
			boxType = "silver";
			break;
		case 5:
		case 6:
		case 1000:
			boxType = "gold";
			break;
		}
		GameObject animObject = setAnimation("BOX", resultEffect, anim);
		if (anim == eANIM.BOX_OPEN_INTRO) {
			Utility.SetSpriteX(animObject, "DungeonResult_Box_Box_Open_Intro_01_1", "box_icon-" + boxType, -1);
			Utility.SetSpriteX(animObject, "DungeonResult_Box_Box_Open_Intro_01_2", "boxopen_icon-" + boxType, -1);
		} else {
			Utility.SetSpriteX(animObject, "DungeonResult_Box_Box_Open_01", "boxopen_icon-" + boxType, -1);
		}
		return animObject;
	}

	/// <summary>
	/// Enters BOX_WAIT first, so a tap during the get animation ends it. Types without an animation
	/// go to BOX_END and set onPress after nextStep, because nextStep clears it; endGetAnimation
	/// then runs on the next frame without a tap.
	/// </summary>
	private void setGetAnimation() {
		BattleClear.DropItem item = tmClear.drop_items[boxIndex];
		boxWaitStep();
		switch (item.type) {
		case ITEM.TYPE.UNIT:
			setUnitGet(SUJDefinition.isSpecialUnit(item.id) ? eANIM.UNIT_9000 : eANIM.UNIT_NORMAL);
			break;
		case ITEM.TYPE.EQUIP:
			setEquipGet(SUJDefinition.isSpecialEquip(item.id) ? eANIM.EQUIP_9000 : eANIM.EQUIP_NORMAL);
			break;
		case ITEM.TYPE.ITEM:
			setItemGet();
			break;
		default:
			nextStep(DRES_STEP.BOX_END, 0f);
			onPress = true;
			break;
		}
	}

	/// <summary>
	/// Removes the box animation, turns the box into its item icon and moves on to the next box
	/// after 0.2 s.
	/// </summary>
	private void endGetAnimation() {
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			Utility.DeleteAnimation(resultEffect, "BOX");
			setBoxToItem(tmClear.drop_items[boxIndex]);
			nextStep(DRES_STEP.BOX_OPEN1, 0.2f);
		}
	}

	/// <summary>
	/// The unit art atlas comes from boxAtlas, which initClearReward filled for new drops. The
	/// element icon name adds 96 to nature_type, so nature_type 1 gives "at_icon097-hd". Special
	/// units show their description; others show their base stats at level 1.
	/// </summary>
	private void setUnitGet(eANIM anim) {
		m_units unit = tmClear.mUnits[tmClear.drop_items[boxIndex].id];
		GameObject animObject = setBoxAnimation(anim);
		adjustPanelPosition(animObject, "DungeonResult_Unit_00/Panel", true);
		UISprite sprite = Utility.SetSprite(animObject, "DungeonResult_Unit_02", SUJAtlasCacheManager.GetUnitSpriteName(unit.id), -1, true);
		sprite.atlas = getAtlasList("unit", unit.id);
		GameObject panel = Utility.Find(animObject, "DungeonResult_Unit_00/Panel");
		Utility.SetLabelText(panel, "LabelName", unit.name);
		Utility.SetLabelText(panel, "LabelRare", "レア度");
		Utility.SetLabelText(panel, "LabelStar", Utility.StringInsert(1, "★ ", unit.rare));
		Utility.SetSprite(panel, "DungeonResult_Unit_05", string.Format("at_icon0{0}-hd", unit.nature_type + 97 - 1), -1, true);
		if (anim == eANIM.UNIT_9000) {
			GameObject infoPanel = Utility.Find(animObject, "DungeonResult_Unit_06/Panel");
			adjustPanelPosition(infoPanel, null, false);
			Utility.SetLabelText(infoPanel, "LabelInfo", unit.description);
		} else {
			GameObject statusPanel = Utility.Find(animObject, "DungeonResult_Unit_06_Normal/Panel");
			adjustPanelPosition(statusPanel, null, false);
			Utility.SetLabelText(statusPanel, "LabelAtk", unit.atk_default);
			Utility.SetLabelText(statusPanel, "LabelCost", unit.cost);
			Utility.SetLabelText(statusPanel, "LabelGenkai", 0);
			Utility.SetLabelText(statusPanel, "LabelHp", unit.hp_default);
			Utility.SetLabelText(statusPanel, "LabelLevel", string.Format("1 / {0}", unit.max_lv_min));
			// A skill id of 0 or less means no skill, and the skill label is left empty.
			m_skills skill = unit.m_skill_id > 0 ? tmClear.mSkills[unit.m_skill_id] : null;
			Utility.SetLabelText(statusPanel, "LabelSkill", skill == null ? string.Empty : skill.getDescription(1, 1));
		}
	}

	/// <summary>
	/// Same layout as setUnitGet for equipment; the skill text comes from the first entry of the
	/// equip skill group.
	/// </summary>
	private void setEquipGet(eANIM anim) {
		m_equips equip = tmClear.mEquips[tmClear.drop_items[boxIndex].id];
		GameObject animObject = setBoxAnimation(anim);
		adjustPanelPosition(animObject, "DungeonResult_Equip_02/Panel", true);
		adjustPanelPosition(animObject, "DungeonResult_Equip_05/Panel", false);
		UISprite sprite = Utility.SetSprite(animObject, "DungeonResult_Equip_03", SUJAtlasCacheManager.GetEquipSpriteName(equip.id), -1, true);
		sprite.atlas = getAtlasList("equip", equip.id);
		GameObject panel = Utility.Find(animObject, "DungeonResult_Equip_02/Panel");
		Utility.SetLabelText(panel, "LabelName", equip.name);
		Utility.SetLabelText(panel, "LabelRare", "レア度");
		Utility.SetLabelText(panel, "LabelStar", Utility.StringInsert(1, "★ ", equip.rare));
		if (anim == eANIM.EQUIP_9000) {
			GameObject infoPanel = Utility.Find(animObject, "DungeonResult_Equip_05/Panel");
			Utility.SetLabelText(infoPanel, "LabelInfo", equip.description);
		} else {
			GameObject statusPanel = Utility.Find(animObject, "DungeonResult_Equip_05/Panel");
			Utility.SetLabelText(statusPanel, "LabelCost", equip.cost);
			Utility.SetLabelText(statusPanel, "LabelGenkai", 0);
			Utility.SetLabelText(statusPanel, "LabelLevel", equip.max_lv_min);
			m_equip_skills skill = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(equip.skill_group, 1);
			Utility.SetLabelText(statusPanel, "LabelSkill", skill == null ? string.Empty : skill.description);
		}
	}

	/// <summary>
	/// The item sprite name is the id padded to two digits, so id 5 gives "05-hd".
	/// </summary>
	private void setItemGet() {
		m_items item = tmClear.mItems[tmClear.drop_items[boxIndex].id];
		GameObject animObject = setBoxAnimation(eANIM.ITEM_GET);
		adjustPanelPosition(animObject, "DungeonResult_ItemGet_02/Panel", true);
		GameObject panel = Utility.Find(animObject, "DungeonResult_ItemGet_02/Panel");
		Utility.SetLabelText(panel, "LabelName", item.name);
		Utility.SetSprite(animObject, "DungeonResult_ItemGet_03", string.Format("{0:D2}-hd", item.id), -1, true);
	}

	/// <summary>
	/// Shows the box again with an opaque white tint and loads icon art for its type. Crystals
	/// always use sprite "7" from the item atlas. A drop whose index is 0 also gets the MVP label.
	/// </summary>
	private void setBoxToItem(BattleClear.DropItem item) {
		GameObject box = boxObject[boxIndex];
		box.SetActive(true);
		UISprite sprite = box.GetComponent<UISprite>();
		if (sprite != null) {
			sprite.color = new Color32(255, 255, 255, 255);
		}
		switch (item.type) {
		case ITEM.TYPE.UNIT:
			StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(box, item.id));
			break;
		case ITEM.TYPE.EQUIP:
			StartCoroutine(battle.atlasManager.SetEquipListAtlas(box, item.id));
			break;
		case ITEM.TYPE.ITEM:
			sprite = Utility.GetObject<UISprite>(box, null);
			sprite.spriteName = string.Format("{0}", item.id);
			sprite.atlas = itemAtlas.GetComponent<UIAtlas>();
			break;
		case ITEM.TYPE.CRYSTAL:
			sprite = Utility.GetObject<UISprite>(box, null);
			sprite.spriteName = string.Format("{0}", 7);
			sprite.atlas = itemAtlas.GetComponent<UIAtlas>();
			break;
		}
		if (item.index == 0) {
			UILabel mvpLabel = Utility.GetObject<UILabel>(box, "MVP");
			if (mvpLabel != null) {
				mvpLabel.enabled = true;
				mvpLabel.text = "MVP";
			}
		}
	}

	/// <summary>
	/// Loads the level and rank tables and seeds each counter from the battle snapshot and the
	/// reply. The step is ceil(total / 90), so each counter finishes in about 90 frames: 1000 coins
	/// step by 12, which takes 84 frames. Dekirumon dungeons count mana from tmClear instead of
	/// gacha points. It also lays out the panels and labels, builds hidden drop boxes, and preloads
	/// atlases for items that popups or get animations will show.
	/// </summary>
	public void initClearReward() {
		mLevel = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelList();
		mRank = SingletonMonoBehaviour<DataManager>.Instance.GetMRankList();
		nowLevel = beforeLv;
		nowRank = beforeRank;
		nowCoinNum = beforeCoin;
		getCoinNum = tmClear.money;
		addCoinNum = Mathf.CeilToInt(getCoinNum / 90f);
		getGoldNum = tmClear.bonus;
		addGoldNum = Mathf.CeilToInt(getGoldNum / 90f);
		nowFameNum = beforeFair;
		getFameNum = tmClear.fair_name;
		addFameNum = Mathf.CeilToInt(getFameNum / 90f);
		nowExpNum = beforeExp;
		getExpNum = tmClear.exp;
		addExpNum = Mathf.CeilToInt(getExpNum / 90f);
		if (battle.isDekirumonDn) {
			nowGachaNum = tmClear.mana_point;
			getGachaNum = tmClear.mana_point_get;
			addGachaNum = Mathf.CeilToInt(getGachaNum / 90f);
		} else {
			nowGachaNum = battle.tmBattle.memberGacha;
			getGachaNum = tmClear.gacha_point_get;
			addGachaNum = Mathf.CeilToInt(getGachaNum / 90f);
		}
		Debug.Log(string.Format("LV:{0}=>{1}, Exp:{2}+{3}=>{4}, Rank:{5}=>{6}, Fair:{7}+{8}=>{9}, Coin:{10}+{11}+{12}=>{13}, Gacha:{14}+{15}=>{16}",
			beforeLv, afterLv, getExpNum, beforeExp, afterExp, beforeRank, afterRank, getFameNum, beforeFair, afterFair,
			beforeCoin, getCoinNum, getGoldNum, beforeCoin + getCoinNum + getGoldNum, nowGachaNum, getGachaNum, nowGachaNum + getGachaNum));
		panelBase.SetActive(true);
		panelClear.SetActive(true);
		adjustPanelPosition(panelClear, "SpriteClear", true);
		// Navigation buttons stay hidden until RESULT_END shows them again.
		Utility.SetActive(resultWindow, new string[] { "ButtonClose", "ButtonUnits", "ButtonSelect" }, false);
		Utility.SetLabelText(panelClear, "GageLevel/Title", "Lv");
		Utility.SetLabelText(panelClear, "GageRank/Title", "ランク");
		Utility.SetLabelText(panelClear, "Coin/Title", "所持G");
		setGageValue(panelClear, "GageLevel", nowLevel.ToString(), getExpPercent(nowLevel, nowExpNum));
		setGageValue(panelClear, "GageRank", mRank[nowRank].rank, getFamePercent(nowRank, nowFameNum));
		setCoinValue(nowCoinNum);
		string text;
		if (battle.isDekirumonDn) {
			text = natureName + "のマナ";
			Utility.SetLabelText(panelClear, "Mana/Title", text);
			Utility.SetSprite(panelClear, "Mana/Sprite", string.Format("at_icon0{0}_s-hd", natureType), -1, true);
			Utility.SetActive(panelClear, "Gacha", false);
		} else {
			text = "所持ガチャP";
			Utility.SetLabelText(panelClear, "Gacha/Title", text);
			Utility.SetActive(panelClear, "Mana", false);
		}
		setGachaValue(nowGachaNum);
		Utility.SetLabelText(resultWindow, "TitleGacha", text);
		if (battle.isRaidDungeon) {
			text = battle.QuestName;
		} else if (battle.isDekirumonDn) {
			text = stageName;
		} else {
			text = dungeonName + "\n" + stageName;
		}
		Utility.SetLabelText(resultWindow, "StageName", text);
		Utility.SetLabelText(resultWindow, "TitleCoin", "獲得G");
		Utility.SetLabelText(resultWindow, "TitleExp", "獲得経験値");
		Utility.SetLabelText(resultWindow, "TitleFame", "獲得名声");
		// The bonus is divided by 3 to show a combo count at 3G each; integer division drops any
		// remainder.
		Utility.SetLabelText(resultWindow, "TitleGold", string.Format("{0}コンボ x 3G", tmClear.bonus / 3));
		// Each counter label starts as total/total and counts down during its step.
		Utility.SetLabelText(resultWindow, "ccCoin", string.Format("{0}/{0}", getCoinNum));
		Utility.SetLabelText(resultWindow, "ccExp", string.Format("{0}/{0}", getExpNum));
		Utility.SetLabelText(resultWindow, "ccFame", string.Format("{0}/{0}", getFameNum));
		Utility.SetLabelText(resultWindow, "ccGold", string.Format("{0}/{0}", getGoldNum));
		boxIndex = -1;
		boxAtlas = new Dictionary<string, UIAtlas>();
		if (tmClear.drop_items != null) {
			boxObject = new GameObject[tmClear.drop_items.Count];
			GameObject boxParent = Utility.Find(resultWindow, "Box");
			for (int i = 0; i < tmClear.drop_items.Count; i++) {
				// Each box starts hidden and 70 units below its grid slot; setBoxIntro shows them
				// all together.
				GameObject box = setAnimation(i.ToString(), boxParent, eANIM.BOX_INTRO);
				box.SetActive(false);
				box.transform.localPosition = getBoxPosition(i) - new Vector3(0f, 70f, 0f);
				boxObject[i] = box;
				BattleClear.DropItem item = tmClear.drop_items[i];
				string spriteName = "box_icon-hd";
				switch (item.index) {
				case 4:
					spriteName = "box_icon-silver";
					break;
				case 5:
				case 6:
				case 1000:
					spriteName = "box_icon-gold";
					break;
				}
				Utility.SetSpriteX(box, string.Empty, spriteName, -1);
				// Only new drops get the full get animation, so only those need their atlas
				// loaded.
				setAtlasList(item, false);
			}
		}
		// First-clear and clear rewards are always preloaded, because the clear popup may show
		// them.
		if (tmClear.first_item != null) {
			foreach (BattleClear.DropItem item in tmClear.first_item) {
				setAtlasList(item, true);
			}
		}
		// Raid clears do not load clear_items.
		if (!battle.isRaidDungeon && tmClear.clear_items != null) {
			foreach (BattleClear.DropItem item in tmClear.clear_items) {
				setAtlasList(item, true);
			}
		}
	}

	/// <summary>
	/// Returns null when the id is 0 or less, or when the atlas was not preloaded.
	/// </summary>
	private UIAtlas getAtlasList(string type, int id) {
		UIAtlas atlas = null;
		if (id > 0) {
			string key = string.Format("{0}{1}", type, id);
			if (boxAtlas.ContainsKey(key)) {
				atlas = boxAtlas[key];
			}
		}
		return atlas;
	}

	private void setAtlasList(BattleClear.DropItem item, bool cnew) {
		if (cnew || item.new_flg) {
			switch (item.type) {
			case ITEM.TYPE.UNIT:
				setAtlasList("unit", item.id);
				break;
			case ITEM.TYPE.EQUIP:
				setAtlasList("equip", item.id);
				break;
			}
		}
	}

	/// <summary>
	/// Loads each unit or equip atlas once per key; duplicate drops reuse it.
	/// </summary>
	private void setAtlasList(string type, int id) {
		if (id > 0) {
			string key = string.Format("{0}{1}", type, id);
			if (!boxAtlas.ContainsKey(key)) {
				boxAtlas.Add(key, type == "unit" ? battle.atlasManager.GetUnitAtlas(id) : battle.atlasManager.GetEquipAtlas(id));
			}
		}
	}

	/// <summary>
	/// Fraction of the way from this level's exp threshold to the next. With thresholds 100 and 300
	/// and 250 exp, it gives (250 - 100) / 200 = 0.75. At or above the table size it returns 0, and
	/// the level after lv must exist in mLevel.
	/// </summary>
	private float getExpPercent(int lv, int now) {
		if (lv >= mLevel.Count) {
			return 0f;
		}
		int startExp = mLevel[lv].exp;
		int range = mLevel[lv + 1].exp;
		range -= startExp;
		now -= startExp;
		return (float)now / (float)range;
	}

	/// <summary>
	/// Same calculation using the rank table's fame thresholds.
	/// </summary>
	private float getFamePercent(int rank, int now) {
		if (rank >= mRank.Count) {
			return 0f;
		}
		int startFame = mRank[rank].fair_name;
		int range = mRank[rank + 1].fair_name;
		range -= startFame;
		now -= startFame;
		return (float)now / (float)range;
	}

	private void setCoinValue(int gold) {
		Utility.SetLabelText(panelClear, "Coin/Value", string.Format("{0}G", gold));
	}

	/// <summary>
	/// Writes to the Mana or Gacha value, whichever the dungeon type uses, and refreshes the
	/// remaining/total label from getGachaNum.
	/// </summary>
	private void setGachaValue(int point) {
		Utility.SetLabelText(panelClear, battle.isDekirumonDn ? "Mana/Value" : "Gacha/Value", string.Format("{0}P", point));
		Utility.SetLabelText(resultWindow, "ccGacha", string.Format("{0}/{1}", getGachaNum, battle.isDekirumonDn ? tmClear.mana_point_get : tmClear.gacha_point_get));
	}

	/// <summary>
	/// Caps the fraction at 1 and scales the bar's width to percent × 150, so 0.75 gives 112.5.
	/// </summary>
	private void setGageValue(GameObject panel, string path, string text, float percent) {
		panel = Utility.Find(panel, path);
		Utility.SetLabelText(panel, "Value", text);
		if (percent > 1f) {
			percent = 1f;
		}
		panel.transform.Find("Gage/SpriteG").localScale = new Vector3(percent * 150f, 1f, 1f);
	}

	private GameObject setBoxAnimation(eANIM anim) {
		return setAnimation("BOX", resultEffect, anim);
	}

	/// <summary>
	/// Replaces any popup, fills its text and reward art, and waits. _dresStep stays on LV_UP,
	/// RANK_UP or CLEAR, so the next parameterless nextStep reaches the matching LOOP step. The
	/// sound depends on the popup.
	/// </summary>
	private void openPopup(eANIM anim) {
		popupAnim = anim;
		GameObject popup = setAnimation("POPUP", resultEffect, anim);
		setPopupLabelText(popup);
		setPopupItem(popup);
		waitStep();
		switch (popupAnim) {
		case eANIM.LVUP_INTRO:
			SoundManager.Instance.PlaySE(SE_NUM.JIN_LEVEL_UP, 0f, false);
			break;
		case eANIM.RANKUP_INTRO:
			SoundManager.Instance.PlaySE(SE_NUM.JIN_RANK_UP, 0f, false);
			break;
		case eANIM.CLEAR_INTRO:
		case eANIM.QUEST_INTRO:
			SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_COMBO_NUM_TO_SKILL_ICON, 0.77f, false);
			SoundManager.Instance.PlaySE(SE_NUM.JIN_RANK_UP, 1f, false);
			break;
		}
	}

	/// <summary>
	/// During the tutorial, step 46 advances the tutorial, and taps are ignored until the tutorial
	/// reaches step 48. On a tap, a level-up that first crosses from below 3 to 3 or more shows the
	/// tips layer. The step is reset to LV_UP and then WAIT, so the popup loops once more.
	/// Otherwise it plays the END animation and waits.
	/// </summary>
	private void waitPopup() {
		if (dungeon.tutorialFlg) {
			if (dungeon.tutorialStep == 46) {
				dungeon.nextTutorial(0);
			}
			if (dungeon.tutorialStep < 48) {
				onPress = false;
			}
		}
		if (onPress) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
			if (popupAnim == eANIM.LVUP_INTRO && beforeLv < 3 && afterLv >= 3 && !dispTips) {
				GameObject tipsLayer = Utility.SetActive(resultEffect, "POPUP/TipsLayer", true);
				if (tipsLayer != null) {
					setTipsLabelText(tipsLayer);
					dispTips = true;
					nextStep(DRES_STEP.LV_UP, 0f);
					waitStep();
					return;
				}
			}
			// Moves from an INTRO animation to the END that directly follows it in eANIM.
			popupAnim++;
			GameObject popup = setAnimation("POPUP", resultEffect, popupAnim);
			setPopupLabelText(popup);
			setPopupItem(popup);
			if (popupAnim == eANIM.LVUP_END) {
				if (!dispTips) {
					Utility.SetActive(popup, "LvupLayer", true);
				} else {
					GameObject tipsLayer = Utility.SetActive(popup, "TipsLayer", true);
					setTipsLabelText(tipsLayer);
				}
			}
			waitStep();
		}
	}

	/// <summary>
	/// Removes the popup and moves to the given step after 0.2 s.
	/// </summary>
	private void closePopup(DRES_STEP step) {
		Utility.DeleteAnimation(resultEffect, "POPUP");
		nextStep(step, 0.2f);
	}

	/// <summary>
	/// Only the first entry of first_item or clear_items is shown. The art is placed on the INTRO
	/// or END child, depending on which animation is playing.
	/// </summary>
	private void setPopupItem(GameObject gobj) {
		switch (popupAnim) {
		case eANIM.QUEST_INTRO:
		case eANIM.QUEST_END:
			if (tmClear.first_item[0].type == ITEM.TYPE.EQUIP) {
				m_equips equip = tmClear.mEquips[tmClear.first_item[0].id];
				string equipPath = popupAnim == eANIM.QUEST_INTRO ? "Quest_Result_Firstclear_Intro_02" : "Quest_Result_Firstclear_End_02";
				UISprite equipSprite = Utility.SetSprite(gobj, equipPath, SUJAtlasCacheManager.GetEquipSpriteName(equip.id), -1, true);
				equipSprite.atlas = getAtlasList("equip", equip.id);
			}
			break;
		case eANIM.CLEAR_INTRO:
		case eANIM.CLEAR_END:
			if (tmClear.clear_items != null) {
				if (tmClear.clear_items[0].type == ITEM.TYPE.UNIT) {
					m_units unit = tmClear.mUnits[tmClear.clear_items[0].id];
					string unitPath = popupAnim == eANIM.CLEAR_INTRO ? "DungeonResult_DungeonAllClearLayer_Allclear_Intro_02" : "DungeonResult_DungeonAllClearLayer_Allclear_End_02";
					UISprite unitSprite = Utility.SetSprite(gobj, unitPath, SUJAtlasCacheManager.GetUnitSpriteName(unit.id), -1, true);
					unitSprite.atlas = getAtlasList("unit", unit.id);
					unitSprite.transform.localPosition = Vector3.zero;
					unitPath = popupAnim == eANIM.CLEAR_INTRO ? "DungeonResult_DungeonAllClearLayer_Allclear_Intro_03" : "DungeonResult_DungeonAllClearLayer_Allclear_End_03";
					Utility.SetSprite(gobj, unitPath, "unitget_txt-hd", -1, true);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Fills the text for the popup that popupAnim names. The strength line is level × 2 percent,
	/// so level 4 to 5 shows 8% → 10%. In the clear message, an equip first-clear reward takes
	/// priority; failing that, a unit clear reward changes the title; otherwise the default reward
	/// name is used.
	/// </summary>
	private void setPopupLabelText(GameObject gobj) {
		switch (popupAnim) {
		case eANIM.LVUP_INTRO:
		case eANIM.LVUP_END:
			gobj = Utility.Find(gobj, "LvupLayer");
			Utility.SetLabelText(gobj, "TitleCost", "コスト");
			Utility.SetLabelText(gobj, "TitleLV", "Lv");
			Utility.SetLabelText(gobj, "TitleExp", "強化Exp");
			Utility.SetLabelText(gobj, "LabelCost", string.Format("{0} → {1}", beforeCost, afterCost));
			Utility.SetLabelText(gobj, "LabelLV", string.Format("{0} → {1}", beforeLv, afterLv));
			Utility.SetLabelText(gobj, "LabelExp", string.Format("{0}% → {1}%UP", beforeLv * 2, afterLv * 2));
			break;
		case eANIM.RANKUP_INTRO:
		case eANIM.RANKUP_END:
			gobj = Utility.Find(gobj, "RankupLayer");
			Utility.SetLabelText(gobj, "TitleRank", "ランク");
			Utility.SetLabelText(gobj, "TitleAct", string.Empty);
			Utility.SetLabelText(gobj, "LabelRank", string.Format("{0} → {1}", mRank[beforeRank].rank, mRank[afterRank].rank));
			Utility.SetLabelText(gobj, "LabelAct", string.Empty);
			Utility.SetLabelText(gobj, "LabelMsg1", "新たなダンジョンが出現しました");
			Utility.SetLabelText(gobj, "LabelMsg2", "新たな依頼が発生しました");
			break;
		case eANIM.CLEAR_INTRO:
		case eANIM.CLEAR_END:
		case eANIM.QUEST_INTRO:
		case eANIM.QUEST_END:
			string title = battle.isRaidDungeon ? "初討伐" : "ダンジョン制覇";
			string reward = "クリスタル";
			if (tmClear.first_item != null && tmClear.first_item[0].type == ITEM.TYPE.EQUIP) {
				reward = tmClear.mEquips[tmClear.first_item[0].id].name;
			} else if (tmClear.clear_items != null && tmClear.clear_items[0].type == ITEM.TYPE.UNIT) {
				title = "クリア";
				reward = tmClear.mUnits[tmClear.clear_items[0].id].name;
			}
			Utility.SetLabelText(gobj, "AllClearLayer/LabelMessage", string.Format("{0}おめでとう！\n報酬として {1} を獲得したよ。\nプレゼントから受けとってね♪", title, reward));
			break;
		}
	}

	private void setTipsLabelText(GameObject gobj) {
		Utility.SetLabelText(gobj, "LabelTitle", "オートバトル解放！");
		Utility.SetLabelText(gobj, "LabelMsg1", "バトル中に山札の間に表示されている「AUTO」ボタンを\n押すと簡易オートバトルが可能になります。");
		Utility.SetLabelText(gobj, "LabelMsg2", "[FFFF00]※オートボタンは設定で「表示・非表示」の切り替えが可能です。\n※オート機能は発動後に止める事も可能です。");
	}

	/// <summary>
	/// Partners who are already friends are skipped through endPartner, which can chain through
	/// several. Otherwise it shows the confirm panel and sets PARTNER and then WAIT, so a later
	/// nextStep() lands on PARTNER_LOOP.
	/// </summary>
	private void openPartner() {
		if (tmPartner[partnerIndex].friend_flg) {
			endPartner();
		} else {
			GameObject animObject = setAnimation("PARTNER", resultEffect, eANIM.PARTNER_INTRO);
			adjustPanelPosition(animObject, "DungeonResult_PartnerLayer_Partner_Intro_02/Sprite", true);
			setPartnerPanelText(animObject);
			setPartnerDispType(PANEL_TYPE.CONFIRM, animObject, true);
			nextStep(DRES_STEP.PARTNER, 0f);
			waitStep();
		}
	}

	/// <summary>
	/// After the last partner the flow moves on to the message window.
	/// </summary>
	private void endPartner() {
		Utility.DeleteAnimation(resultEffect, "PARTNER");
		partnerIndex++;
		if (partnerIndex >= tmPartner.partners.Count) {
			nextStep(DRES_STEP.MESSAGE, 0f);
		} else {
			openPartner();
		}
	}

	/// <summary>
	/// Plays the closing animation with the current panel state, without wiring the buttons again.
	/// An error panel gets its stored message back, because passing an empty string keeps
	/// partnerResult.
	/// </summary>
	private void closePartner() {
		waitStep();
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		Utility.SetBoxColliderEnabled(resultEffect, "PARTNER", false);
		GameObject animObject = setAnimation("PARTNER", resultEffect, eANIM.PARTNER_END);
		adjustPanelPosition(animObject, "DungeonResult_PartnerLayer_Partner_End_02/Sprite", true);
		setPartnerPanelText(animObject);
		setPartnerDispType(partnerPanelType, animObject, false);
		if (partnerPanelType == PANEL_TYPE.ERROR) {
			setPartnerErrorMessage(string.Empty);
		}
	}

	public void onPressButtonToFriendOk() {
		closePartner();
	}

	public void onPressButtonToFriendNo() {
		closePartner();
	}

	/// <summary>
	/// Blocks taps on the panel while the request runs. The callback allows taps again and switches
	/// to the complete or error panel, wiring the OK button.
	/// </summary>
	public void onPressButtonToFriendYes() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		Utility.SetBoxColliderEnabled(resultEffect, "PARTNER", false);
		Debug.Log(string.Format("友達申請 : {0},{1}", tmPartner[partnerIndex].partner_id, tmPartner[partnerIndex].name));
		Hashtable param = new Hashtable();
		param.Add("partner_t_member_id", tmPartner[partnerIndex].partner_id);
		StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/dungeon/friend_request", param, (string json, string result) => {
			Utility.SetBoxColliderEnabled(resultEffect, "PARTNER", true);
			Debug.Log(json);
			if (result == "0200") {
				setPartnerDispType(PANEL_TYPE.COMPLETE, null, true);
			} else {
				setPartnerDispType(PANEL_TYPE.ERROR, null, true);
				setPartnerErrorMessage(result);
			}
		}, false, false, true));
	}

	/// <summary>
	/// A null gobj reuses the panel from the last call. Confirm shows Yes and No; complete and
	/// error show OK. EventDelegate.Set replaces any earlier handlers, and only the message group
	/// whose row equals the type stays visible.
	/// </summary>
	private void setPartnerDispType(PANEL_TYPE type, GameObject gobj = null, bool setEvent = true) {
		partnerPanelType = type;
		if (gobj != null) {
			partnerObject = gobj;
		}
		GameObject panel = Utility.Find(partnerObject, "PartnerLayer/PanelButton");
		if (type != PANEL_TYPE.CONFIRM) {
			Utility.SetActive(panel, new string[] { "SpriteYes", "SpriteNo" }, false);
			Utility.SetActive(panel, "SpriteOK", true);
			if (setEvent) {
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteOK").onClick, new EventDelegate.Callback(onPressButtonToFriendOk));
				panel = Utility.Find(partnerObject, "PartnerLayer/PanelPartner");
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteFace").onClick, new EventDelegate.Callback(onPressFriendFaceIcon));
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteEquip").onClick, new EventDelegate.Callback(onPressFriendEquipIcon));
			}
		} else {
			Utility.SetActive(panel, "SpriteOK", false);
			Utility.SetActive(panel, new string[] { "SpriteYes", "SpriteNo" }, true);
			if (setEvent) {
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteYes").onClick, new EventDelegate.Callback(onPressButtonToFriendYes));
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteNo").onClick, new EventDelegate.Callback(onPressButtonToFriendNo));
				panel = Utility.Find(partnerObject, "PartnerLayer/PanelPartner");
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteFace").onClick, new EventDelegate.Callback(onPressFriendFaceIcon));
				EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panel, "SpriteEquip").onClick, new EventDelegate.Callback(onPressFriendEquipIcon));
			}
		}
		string[][] messageNames = new string[][] {
			new string[] { "FriendMsg0", "FriendMsg1", "FriendMsg2" },
			new string[] { "FriendMsg3" },
			new string[] { "FriendMsg4" }
		};
		panel = Utility.Find(partnerObject, "PartnerLayer/PanelMessage");
		for (int i = 0; i < 3; i++) {
			Utility.SetActive(panel, messageNames[i], i == (int)type);
		}
	}

	/// <summary>
	/// An empty result keeps the previous code, so closePartner can show the same message again.
	/// Codes the switch does not list get the general failure text.
	/// </summary>
	private void setPartnerErrorMessage(string result = "") {
		if (result != string.Empty) {
			partnerResult = result;
		}
		string message;
		switch (partnerResult) {
		case "0207":
			message = "申請を送る相手が存在しません";
			break;
		case "0208":
			message = "友達がいっぱいです";
			break;
		case "0209":
			message = string.Format("{0}さんのフレンド枠が\n上限に達している為申請が行えませんでした", tmPartner[partnerIndex].name);
			break;
		case "0210":
			message = "すでに友達になっています";
			break;
		case "0211":
			message = "すでにフレンド申請を送っています";
			break;
		case "0212":
			message = "すでにフレンド申請が来ています";
			break;
		default:
			message = "友達申請に失敗しました";
			break;
		}
		Utility.SetLabelText(partnerObject, "PartnerLayer/PanelMessage/FriendMsg4", message);
	}

	/// <summary>
	/// Loads the partner's face art, and equip art only when equip_id is not 0. It also sets every
	/// message text, which setPartnerDispType then shows or hides.
	/// </summary>
	private void setPartnerPanelText(GameObject gobj) {
		gobj = Utility.Find(gobj, "PartnerLayer");
		Utility.SetLabelText(gobj, "LabelTitle", "同行してくれたユーザー");
		GameObject panel = Utility.Find(gobj, "PanelPartner");
		StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(panel, "SpriteFace"), tmPartner[partnerIndex].m_unit_id));
		if (tmPartner[partnerIndex].equip_id != 0) {
			StartCoroutine(battle.atlasManager.SetEquipListAtlas(Utility.Find(panel, "SpriteEquip"), tmPartner[partnerIndex].equip_id));
		}
		Utility.SetLabelText(panel, "NameMember", tmPartner[partnerIndex].name);
		Utility.SetLabelText(panel, "ValueHP", tmPartner[partnerIndex].hp);
		Utility.SetLabelText(panel, "ValueATK", tmPartner[partnerIndex].atk);
		panel = Utility.Find(gobj, "PanelMessage");
		Utility.SetLabelText(panel, "FriendMsg0", "フレンド特典");
		Utility.SetLabelText(panel, "FriendMsg1", "ダンジョンでフレンドのリーダースキルが使えるよ！\n討伐戦のときに参加フレンドの数だけつよくなるよ！");
		Utility.SetLabelText(panel, "FriendMsg2", "フレンド申請を行いますか？");
		Utility.SetLabelText(panel, "FriendMsg3", string.Format("{0}さんにフレンド申請を送りました", tmPartner[partnerIndex].name));
		Utility.SetLabelText(panel, "FriendMsg4", string.Empty);
	}

	public void onPressFriendFaceIcon() {
		createDetailWindow(0, tmPartner[partnerIndex].partner_id);
	}

	/// <summary>
	/// Does nothing for a partner with no equipment.
	/// </summary>
	public void onPressFriendEquipIcon() {
		if (tmPartner[partnerIndex].equip_id != 0) {
			createDetailWindow(1, tmPartner[partnerIndex].partner_id);
		}
	}

	/// <summary>
	/// Type 0 opens the unit detail and any other value opens the equip detail, both fetched by
	/// member id.
	/// </summary>
	private void createDetailWindow(int type, int memberId) {
		Detail detail = GameObject.Find("PanelPopup/PanelDetail").GetComponent<Detail>();
		if (type == 0) {
			detail.UnitServerDetail(memberId);
		} else {
			detail.EquipServerDetail(memberId);
		}
	}

	/// <summary>
	/// Creates the message window and routes its button messages to this object. The input's submit
	/// and change events call onSubmit and onChange by method name. Partner slots are children
	/// named 0 to 2, which onPressCheck parses as indices, and slots past the partner count are
	/// hidden.
	/// </summary>
	private void openMessage() {
		GameObject messageWindow = Utility.CreatePrefab("MESSAGE", prefabMessage, resultEffect, -1);
		Utility.setTargetUIButtonMessage(messageWindow.transform.FindChild("PanelButton/SpriteSend").gameObject, gameObject);
		Utility.setTargetUIButtonMessage(messageWindow.transform.FindChild("PanelButton/SpriteClose").gameObject, gameObject);
		Utility.setTargetUIButtonMessage(messageWindow.transform.FindChild("PanelButton/SpriteOk").gameObject, gameObject);
		GameObject inputObject = messageWindow.transform.FindChild("PanelMessage/Input").gameObject;
		UIInput input = inputObject.GetComponent<UIInput>();
		List<EventDelegate> submitList = new List<EventDelegate>();
		List<EventDelegate> changeList = new List<EventDelegate>();
		EventDelegate submitDelegate = new EventDelegate();
		EventDelegate changeDelegate = new EventDelegate();
		submitDelegate.target = this;
		submitDelegate.methodName = "onSubmit";
		submitList.Add(submitDelegate);
		input.onSubmit = submitList;
		changeDelegate.target = this;
		changeDelegate.methodName = "onChange";
		changeList.Add(changeDelegate);
		input.onChange = changeList;
		SpriteSend = messageWindow.transform.FindChild("PanelButton/SpriteSend").gameObject;
		for (int i = 0; i < 3; i++) {
			GameObject partner = messageWindow.transform.FindChild("PanelPartner/" + i).gameObject;
			if (i < tmPartner.partners.Count) {
				Utility.setTargetUIButtonMessage(partner.transform.FindChild("SpriteCheck").gameObject, gameObject);
				Utility.setTargetUIButtonMessage(partner.transform.FindChild("SpriteFace").gameObject, gameObject);
				Debug.Log("名前：" + tmPartner[i].name);
				StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(partner, "SpriteFace"), tmPartner[i].m_unit_id));
				if (tmPartner[i].equip_id != 0) {
					Utility.setTargetUIButtonMessage(partner.transform.FindChild("SpriteEquip").gameObject, gameObject);
					StartCoroutine(battle.atlasManager.SetEquipListAtlas(Utility.Find(partner, "SpriteEquip"), tmPartner[i].equip_id));
				}
				Utility.SetLabelText(partner, "NameMember", tmPartner[i].name);
				Utility.SetLabelText(partner, "ValueHP", tmPartner[i].hp);
				Utility.SetLabelText(partner, "ValueATK", tmPartner[i].atk);
			} else {
				partner.SetActive(false);
			}
		}
		PopupErrorMessage = messageWindow.transform.FindChild("PopUPMessageError").gameObject;
		PopupErrorMessage.transform.FindChild("SpriteButtonOk").GetComponent<UIButtonMessage>().target = gameObject;
		PopupErrorMessage.SetActive(false);
		nextStep(DRES_STEP.MESSAGE_LOOP, 0f);
	}

	public void onPressSend() {
		onSubmit();
	}

	/// <summary>
	/// Switches the send button between its red and gray sprites and turns its press scaling on or
	/// off.
	/// </summary>
	private void ChangeSpriteSend(bool enable) {
		UISprite sprite = SpriteSend.GetComponent<UISprite>();
		UIButtonScale buttonScale = SpriteSend.GetComponent<UIButtonScale>();
		string spriteName = string.Empty;
		if (enable) {
			spriteName = SEND_OK;
		} else {
			spriteName = SEND_NO;
		}
		sprite.spriteName = spriteName;
		buttonScale.enabled = enable;
	}

	/// <summary>
	/// Send is enabled only when the text is not empty and at least one partner is ticked;
	/// onPressCheck uses the same rule.
	/// </summary>
	public void onChange() {
		string text = resultEffect.transform.FindChild("MESSAGE/PanelMessage/Input").GetComponent<UIInput>().value;
		Debug.Log("Change:" + text);
		if (text.Length > 0 && check_numbers.Count > 0) {
			ChangeSpriteSend(true);
		} else {
			ChangeSpriteSend(false);
		}
	}

	public void onSubmit() {
		string text = resultEffect.transform.FindChild("MESSAGE/PanelMessage/Input").GetComponent<UIInput>().value;
		Debug.Log("Submit:" + text);
		MessageSend(text);
	}

	/// <summary>
	/// Does nothing when the text is empty or nobody is ticked. Each ticked index i adds
	/// target_person_id_i. Code 4401 shows the error popup, 0200 switches the window to its sent
	/// layout, and any other code changes nothing.
	/// </summary>
	private void MessageSend(string text) {
		if (text == string.Empty) {
			return;
		}
		if (check_numbers.Count <= 0) {
			return;
		}
		Hashtable param = new Hashtable();
		param.Add("message", text);
		for (int i = 0; i < tmPartner.partners.Count; i++) {
			if (check_numbers.Contains(i)) {
				param.Add("target_person_id_" + i, tmPartner[i].partner_id);
			}
		}
		StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/message/send", param, (string json, string result) => {
			if (result == "4401") {
				PopupErrorMessage.SetActive(true);
				return;
			}
			if (result == "0200") {
				resultEffect.transform.FindChild("MESSAGE/PanelButton/SpriteSend").gameObject.SetActive(false);
				resultEffect.transform.FindChild("MESSAGE/PanelMessage/Input").gameObject.SetActive(false);
				resultEffect.transform.FindChild("MESSAGE/PanelButton/SpriteClose").gameObject.SetActive(false);
				resultEffect.transform.FindChild("MESSAGE/PanelMessage/Label0").gameObject.SetActive(false);
				resultEffect.transform.FindChild("MESSAGE/PanelMessage/LabelTitle1").gameObject.SetActive(false);
				resultEffect.transform.FindChild("MESSAGE/PanelButton/SpriteOk").gameObject.SetActive(true);
				resultEffect.transform.FindChild("MESSAGE/PanelMessage/Label1").gameObject.SetActive(true);
				resultEffect.transform.FindChild("MESSAGE/PanelMessage/LabelTitle2").gameObject.SetActive(true);
			}
		}, false, false, true));
	}

	/// <summary>
	/// The slot index comes from the parent object's name. Remove on the ArrayList matches the
	/// boxed int by value.
	/// </summary>
	public void onPressCheck(GameObject go) {
		int number = int.Parse(go.transform.parent.name);
		UISprite sprite = go.GetComponent<UISprite>();
		string spriteName = sprite.spriteName;
		if (spriteName == CHECKBOX_NO) {
			check_numbers.Remove(number);
			sprite.spriteName = CHECKBOX_YES;
		} else {
			check_numbers.Add(number);
			sprite.spriteName = CHECKBOX_NO;
		}
		string text = resultEffect.transform.FindChild("MESSAGE/PanelMessage/Input").GetComponent<UIInput>().value;
		if (check_numbers.Count > 0 && text.Length > 0) {
			ChangeSpriteSend(true);
		} else {
			ChangeSpriteSend(false);
		}
	}

	private void closePopupErrorMessage() {
		PopupErrorMessage.SetActive(false);
	}

	/// <summary>
	/// Starts the reverse scale tween and moves to RESULT_END at once, without waiting for the
	/// tween to finish.
	/// </summary>
	private void closeMessage() {
		TweenScale tween = resultEffect.transform.FindChild("MESSAGE").GetComponent<TweenScale>();
		tween.enabled = true;
		tween.PlayReverse();
		nextStep(DRES_STEP.RESULT_END, 0f);
	}

	/// <summary>
	/// Finds PanelDetail by name anywhere in the scene. A parent name that is not a number is
	/// ignored.
	/// </summary>
	private void onPressUnit(GameObject go) {
		int index = 0;
		if (int.TryParse(go.transform.parent.name, out index)) {
			Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
			detail.UnitServerDetail(tmPartner[index].partner_id);
		}
	}

	private void onPressEquip(GameObject go) {
		int index = 0;
		if (int.TryParse(go.transform.parent.name, out index)) {
			Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
			detail.EquipServerDetail(tmPartner[index].partner_id);
		}
	}

	private string dungeonName {
		get { return SingletonMonoBehaviour<DataManager>.Instance.GetMDungeonList(battle.dungeonType, battle.dungeonId).name; }
	}

	private string stageName {
		get { return SingletonMonoBehaviour<DataManager>.Instance.GetMStageList(battle.dungeonType, battle.stageId).name; }
	}

	private int natureType {
		get { return SingletonMonoBehaviour<DataManager>.Instance.GetMDungeonList(battle.dungeonType, battle.dungeonId).nature_type; }
	}

	/// <summary>
	/// natureType 1 to 4 map to the four element names, and 0 gives an empty string.
	/// </summary>
	private string natureName {
		get {
			string[] names = new string[] { string.Empty, "炎", "水", "土", "風" };
			return names[natureType];
		}
	}

	/// <summary>
	/// An empty path moves gobj itself. y becomes plus or minus half of screenHeight, so a
	/// manualHeight of 960 gives 480 or -480; x and z are kept.
	/// </summary>
	private void adjustPanelPosition(GameObject gobj, string path, bool top) {
		Transform target = string.IsNullOrEmpty(path) ? gobj.transform : gobj.transform.Find(path);
		Vector3 pos = target.localPosition;
		pos.y = top ? screenHeight / 2 : -screenHeight / 2;
		target.localPosition = pos;
	}

	/// <summary>
	/// Deletes any child with the same name first, so each name ("BOX", "POPUP", "PARTNER") has at
	/// most one live animation.
	/// </summary>
	private GameObject setAnimation(string name, GameObject gobj, eANIM anim) {
		Utility.DeleteAnimation(gobj, name);
		return Utility.CreatePrefab(name, animList[(int)anim], gobj, -2);
	}

	/// <summary>
	/// Each counter effect is named EFFECT under resultWindow/Effect, which is the path
	/// deleteEffect removes.
	/// </summary>
	private GameObject setEffect(eEFCT effect, Vector3 pos) {
		GameObject effectObject = Utility.Find(resultWindow, "Effect");
		effectObject = Utility.CreatePrefab("EFFECT", effectList[(int)effect], effectObject, 9);
		effectObject.transform.localPosition = pos;
		return effectObject;
	}

	/// <summary>
	/// Also stops the looping countdown sound started in the initGet* coroutines.
	/// </summary>
	private void deleteEffect() {
		Utility.DeleteAnimation(resultWindow, "Effect/EFFECT");
		SoundManager.Instance.StopSE();
	}
}
