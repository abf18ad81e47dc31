/*
 * Runs the card-play panel of a dungeon battle. It holds the two field cards in onBoard and the
 * five hand cards in myCards, decides where a dragged or auto-played hand card may land, and turns
 * each successful play into combo count, added gauge time and over-combo skill turns. LateUpdate
 * drives three per-frame loops in a fixed order: combo popups, the multi-joker card stream state
 * machine, and auto battle. ngCardList is shared state consulted by isNgCard; plays, shuffles,
 * joker reversal and stream cards remove and re-add its entries. Sealing skills set msSealedId and
 * msSealedAttrib, which the placement, auto and shuffle code read to skip sealed slots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PanelCard : MonoBehaviour
{
	//=========================================================================
	// Constants
	//-------------------------------------------------------------------------
	public const float CARD_MOVE_TIME = 0.07f;	/**< カード移動 */	
	/// <summary>
	/// Reused as the delay between auto plays, the duration of each shuffle slide, the gap between
	/// streamed ultimate cards and the first wait of a joker reversal.
	/// </summary>
	private const float CARD_AUTO_TIME = 0.1f;	/**< カードオート */	
	/// <summary>
	/// Seconds the auto button stays locked after a press; autoTimerProcess counts it down and
	/// autoButtonDisplay shows its ceiling on the spTimer sprite.
	/// </summary>
	private const float AUTO_WAIT_TIME = 5.00f;	/**< ボタンタップ後のオートON/OFF クールタイム */	
	/// <summary>
	/// setOverCombo grants skill turns each time an attribute's played card total crosses a
	/// multiple of OVER_COMBO, for at most OVER_CMAX crossings: totals 5, 10 and 15 pay out, 20
	/// does not.
	/// </summary>
	private const int OVER_COMBO = 5;			/**< オーバーコンボ間隔 */	
	private const int OVER_CMAX = 3;			/**< オーバーコンボ最大 */	
	/// <summary>
	/// isShuffleMax compares shuffleCount against this, and the shuffle button is disabled once it
	/// is reached.
	/// </summary>
	private const int SHUFFLE_MAX = 5;			/**< シャッフル回数 */	

	//=========================================================================
	// Valiables
	//-------------------------------------------------------------------------
	[SerializeField] UIAtlas[] ujAtlas;			/**< アルティメットジョーカー用アトラス */	
	[SerializeField] GameObject animBad;		/**< アニメーション Bad	*/
	[SerializeField] GameObject[] animCardOn;	/**< アニメーション カード出現 */
	[SerializeField] GameObject animUlitimate;	/**< アニメーション ジョーカー */
	[SerializeField] GameObject animFire;		/**< アニメーション ジョーカー燃え落ちる */
	[SerializeField] GameObject[] animSealed;	/**< 封印 */
	[SerializeField] GameObject efctShuffle;	/**< シャッフルエフェクト */
	[SerializeField] GameObject ccFieldCard;	/**< フィールドカード */
	[SerializeField] GameObject ccMyCard;		/**< mycard */
	[SerializeField] GameObject ccMaxCombo;		/**< 最大コンボ */
	[SerializeField] GameObject ccUltimate;		/**< アルティメットジョーカー */
	[SerializeField] GameObject ccSealed;		/**< 封印 */
	
	//=========================================================================
	[SerializeField] GameObject prefabMyCard;	/**< MyCard */
	[SerializeField] GameObject prefabCombo;	/**< コンボ */
	[SerializeField] GameObject prefabUltimate;	/**< アルティメットジョーカー Ultimate */
	[SerializeField] GameObject prefabSealedA;	/**< 属性封印演出 */

	//=========================================================================
	private Dungeon dungeon;

	//=========================================================================
	private PanelMain panMain;
	private PanelGage panGage;
	private Battle battle;

	//=========================================================================
	public CardGuide cguide;				/**< カードガイド */
	public CardInfo[] onBoard;				/**< フィールドカード */
	public MyCard[] myCards;				/**< プレイヤーカード */
	public List<CardInfo> playCardList;		/**< プレイしたカードリスト */
	public List<CardInfo> ngCardList;		/**< 配置済みで重複させないカードリスト */

//private
	private bool isCardInit;				/**< カード初期化済み */

	private bool isShuffle;							/**< シャッフル中 */
	/// <summary>
	/// Saved by disabledCardSprite and restored by enabledCardSprite for each of the 5 hand slots,
	/// so those two calls must be made as a pair, hide first.
	/// </summary>
	private string[] sprite_name = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };	/**< Spriteの名前 */
	private bool[]	 overlap_flg = new bool[5];			/**< SpriteOverlapの有効無効状態 */

	/// <summary>
	/// Hand slot id of the card currently flying to the field, or -1 when none; isCardMoved reads
	/// it, and intoPlayCard and auto battle refuse to act while it is set.
	/// </summary>
	public int moveCard;					/**< カードを移動させる番号 */
	public int shuffleCount;				/**< シャッフル回数 */

	//ultimate joker
	private int ultimateType;				/**< アルティメットジョーカー種別 */
	/// <summary>
	/// State of the stream: 0 idle, 1 start requested, 2 waiting for startUltimateCard after the
	/// joker banner, 3 spawning cards, 4 waiting for the last spawn gap before returning to 0.
	/// </summary>
	private int ultimateView;				/**< アルティメットジョーカー演出中か */
	/// <summary>
	/// Holds the joker tier (stack size minus 2, so 0 to 3) until ultimateJoker state 1 replaces it
	/// with the card count from ujCardCount.
	/// </summary>
	private int ultimateCount;				/**< アルティメットジョーカーのカード数 */
	private int ultimateIndex;				/**< アルティメットジョーカーのインデックス */
	private float ultimateWait;				/**< アルティメットジョーカー追加待ち */
	private readonly string[] ujSpriteName = new string[4]{ "dualjoker", "triplejoker", "quadjoker", "ultimatejoker" };
	/// <summary>
	/// Card counts indexed [ultimateType, tier]; both rows hold the same values, so a 2-joker stack
	/// streams 14 cards and a 5-joker stack 30.
	/// </summary>
	private readonly int[,] ujCardCount = new int[2,4]{ { 14, 20, 25, 30 }, { 14, 20, 25, 30 } };
	private readonly SE_NUM[,] ujSE = new SE_NUM[2,4] {
		{ SE_NUM.SE_DUALJOKER, SE_NUM.SE_TRIPLEJOKER, SE_NUM.SE_QUADJOKER, SE_NUM.SE_ULTIMATEJOKER },
		{ SE_NUM.SE_GORGEOUS_DUALJOKER, SE_NUM.SE_GORGEOUS_TRIPLEJOKER, SE_NUM.SE_GORGEOUS_QUADJOKER, SE_NUM.SE_GORGEOUS_ULTIMATEJOKER }
	};

//combo
	static readonly int[] comboBonus = { 0, 1, 6, 10, 15, 20 };	/**< 重ね枚数毎のコンボボーナス */
	public int comboNowNum;					/**< 現在のコンボ数 */
	public int comboMaxNum;					/**< 発動終了時までの最大コンボ数 */
	/// <summary>
	/// Last tens bucket and twenties bucket of the max combo for which dispMaxComboNumber has
	/// already played a sound.
	/// </summary>
	private int[] comboMaxSe;				/**< 最大コンボSEチェック用 */
	/// <summary>
	/// Per-attribute running total of played cards, and the number of OVER_COMBO multiples already
	/// rewarded for that attribute.
	/// </summary>
	public int[] overComboNum;				/**< オーバーコンボ各属性毎の枚数 */
	public int[] overComboChk;				/**< オーバーコンボ各属性チェック */
	private bool cardGuideFlag = false;			/**< カードガイドのフラグ */
	private float cardGuideTimer = 0.0f;		/**< カードガイドのタイマー */

//time
	static readonly float[,] rTimeOverlap = {
		{ 1f, 0.8f, 0.7f, 0.6f, 0.55f, 0.5f, 0.45f, 0.4f, 0.36f, 0.32f, 0.3f, 0.3f, 0.25f, 0.2f, 0.1f },
		{ 0.8f, 0.75f, 0.7f, 0.65f, 0.6f, 0.55f, 0.5f, 0.45f, 0.4f, 0.35f, 0.3f, 0.25f, 0.25f, 0.25f, 0.25f }
	};	/**< 加算時間 通常 */
	/// <summary>
	/// Seconds added per play by calcAddTimer, indexed [rate, step] like rTimeOverlap just above;
	/// rate is 1 when battle.isDekirumonDn is set, and this table is multiplied by the stack size.
	/// </summary>
	static readonly float[,] rTimeInto = {
		{ 1f, 0.8f, 0.7f, 0.6f, 0.55f, 0.5f, 0.45f, 0.4f, 0.36f, 0.32f, 0.3f, 0.3f, 0.25f, 0.2f, 0.1f },
		{ 1.6f, 1.4f, 1.2f, 1f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f, 0.35f, 0.3f, 0.25f, 0.25f, 0.25f, 0.25f }
	};	/**< 加算時間 重ねカード */
	/// <summary>
	/// Extra seconds indexed by the number of jokers in the played stack; 0 or 1 joker add nothing,
	/// 2 to 5 add 3, 3, 4 and 5.
	/// </summary>
	static readonly float[] rTimeUltimate = { 0f, 0f, 3f, 3f, 4f, 5f };	/**< 加算時間 ジョーカー */

	//auto battle
	private bool autoSwitchFlg;				/**< オートON/OFFできる？ */
	private float autoWaitTimer;			/**< 待ち時間 */
	public bool autoBattleFlg;				/**< オートバトルフラグ */
	/// <summary>
	/// Set when auto battle releases a card, so calcAddTimer skips adding gauge time for that play
	/// and then clears it.
	/// </summary>
	private bool autoTimerFlg;				//オート中
	private float autoInterval;				/**< オート間隔 */

	//unit skill
	public ATTRIBUTE usCardAttrib;
	public int usCardRate;
	public int usCardPlus;
	public bool usCardAllIntoFlg;

	//reverse joker
	private int reverseType;
	private int reverseCount;

	//sealed
	public int msSealedId;
	public ATTRIBUTE msSealedAttrib;

	/// <summary>
	/// True once SHUFFLE_MAX shuffles have been counted by checkShuffleCount.
	/// </summary>
	public bool isShuffleMax { get { return shuffleCount >= SHUFFLE_MAX; } }

	/// <summary>
	/// Looks up the dungeon on the root object and the other panels by scene object name, allocates
	/// the card arrays and calls stopCard, because moveCard left at 0 would make isCardMoved report
	/// a moving card before anything was played.
	/// </summary>
	void Awake()
	{
		isCardInit = false;
		dungeon = transform.root.GetComponent<Dungeon>();

		panMain = GameObject.Find("PanelMain").GetComponent<PanelMain>();
		panGage = GameObject.Find("PanelGage").GetComponent<PanelGage>();
		battle = GameObject.Find("PanelBattle").GetComponent<Battle>();

		cguide = GameObject.Find("CardGuide").GetComponent<CardGuide>();
		playCardList = new List<CardInfo>();
		ngCardList = new List<CardInfo>();
		onBoard = new CardInfo[2];
		myCards = new MyCard[5];

		overComboNum = new int[6];
		overComboChk = new int[6];
		comboMaxSe = new int[2];
		stopCard();
	}


	// Use this for initialization
	void Start ()
	{

		prefabCache ();
		ccMaxCombo.SetActive (false);
		Utility.SetActive (gameObject, "ccFieldCard/ccAuto", false);

		// Creates the five hand cards; isCardInit then releases the wait loop in resumeCard.
		for (int i = 0; i < 5; ++i) {
			GameObject obj = Utility.CreatePrefab (i, prefabMyCard, ccMyCard);
			myCards [i] = obj.GetComponent<MyCard>();
		}

		isCardInit = true;
	}

	private void prefabCache() {
		Utility.CachePrefab (animBad);
		Utility.CachePrefab (animCardOn);
		Utility.CachePrefab (animUlitimate);
		Utility.CachePrefab (animFire);
		Utility.CachePrefab (prefabCombo);
		Utility.CachePrefab (prefabUltimate);
	}

	/// <summary>
	/// Runs after the frame's Update calls, in a fixed order: combo popups, the joker stream state
	/// machine, then auto battle, which reads isUltimateView set by the stream.
	/// </summary>
	void LateUpdate ()
	{
		dispCombo ();
		ultimateJoker ();
		autoBattle ();
	}

	/// <summary>
	/// Each frame refreshes the auto button, counts down its lock, and while auto is on and no card
	/// is moving, returning, shuffling or streaming, acts every CARD_AUTO_TIME seconds: first
	/// stacks two jokers, else releases a random playable card, else shuffles.
	/// </summary>
	void autoBattle ()
	{
		autoButtonDisplay (false);

		if (dungeon.pause || !autoSwitchFlg) {
			return;
		}

		autoTimerProcess ();
		// Auto pauses while any card animation or the joker stream is running, so it never
		// releases a second card mid-move.
		if (!dungeon.isAutoBattle || dungeon.timeOverFlg || dungeon.timeupFlg || !autoBattleFlg || isUltimateView || isShuffle || isCardMoved || isCardReturned) {
			return;
		}

		if (autoInterval > 0f) {
			autoInterval -= Time.deltaTime;
			return;
		}

		autoTimerFlg = true;
		autoInterval = CARD_AUTO_TIME;

		// autoTimerFlg stays set for a released card so calcAddTimer skips time for it; the
		// shuffle path clears it because no play follows.
		if (!autoOrverlap ()) {
			int index = autoGetIntoCard ();
			if (index < 0) {
				autoShuffle ();
				autoTimerFlg = false;
			} else {
				MyCard mc = myCards [index];
				// Depth 20 lifts the card above its neighbours; isDrag false lets getIntoDirection
				// choose the non-joker field side when one side is a joker, and OnPress(false)
				// sends the card through the card's own release handler.
				setMyCardDepth (mc.gameObject, 20);
				mc.isDrag = false;
				mc.OnPress (false);
			}
		}
	}

	/// <summary>
	/// True while any hand card is flagged as returning to its slot after a failed play.
	/// </summary>
	private bool isCardReturned {
		get {
			foreach (MyCard mc in myCards) {
				if (mc != null && mc.isReturn) {
					return true;
				}
			}
			return false;
		}
	}

	//出せるカードをランダムに選ぶ
	int autoGetIntoCard ()
	{
		// Collects ids of unsealed non-joker hand cards that fit a field card (every one when
		// usCardAllIntoFlg is set) and returns one at random, or -1 when none fit; a joker is
		// never returned here.
		int count = 0;
		int[] ids = new int[5];
		int jokerId = -1;
		foreach (MyCard mc in myCards) {
			if (mc == null || mc.card == null || mc.msSealed) {
				continue;
			}
			if (mc.card.attrib == ATTRIBUTE.ALL) {
				jokerId = mc.id;
			} else if (usCardAllIntoFlg || autoIsIntoCard (mc.card)) {
				ids [count++] = mc.id;
			}
		}
		if (count == 0) {
			return -1;
		}
		return ids [UnityEngine.Random.Range (0, count)];
	}

	/// <summary>
	/// A card fits when an unsealed field side is a joker, or when its number differs from an
	/// unsealed field number by 1 or by 12, so the two ends of the range count as neighbours (0 and
	/// 12); a sealed side yields -1, which matches nothing.
	/// </summary>
	bool autoIsIntoCard (CardInfo ci)
	{
		//All封印
		if (msSealedId != 1 && onBoard[0].attrib == ATTRIBUTE.ALL ||
			msSealedId != 2 && onBoard[1].attrib == ATTRIBUTE.ALL) {
			return true;
		}
		int dist1 = msSealedId == 1 ? -1 : Mathf.Abs(ci.number - onBoard[0].number);
		int dist2 = msSealedId == 2 ? -1 : Mathf.Abs(ci.number - onBoard[1].number);
		return dist1 == 1 || dist1 == 12 || dist2 == 1 || dist2 == 12;
	}

	/// <summary>
	/// Picks a random unsealed non-joker hand card and drives a value tween from 0 to -200 on its
	/// object; iTween looks up autoShuffleUpdate and autoShuffleComplete on that object. With no
	/// eligible card nothing happens.
	/// </summary>
	void autoShuffle ()
	{
		int[] ids = new int[5];
		int count = 0;
		foreach (MyCard mc in myCards) {
			if (mc != null && mc.card != null && !mc.msSealed && mc.card.attrib != ATTRIBUTE.ALL) {
				ids [count++] = mc.id;
			}
		}
		int id = count > 0 ? ids [UnityEngine.Random.Range (0, count)] : -1;
		if (id >= 0) {
			MyCard mc = myCards [id];
			moveCard = mc.id;
			iTween.ValueTo (mc.gameObject, iTween.Hash ("from", 0, "to", -200, "time", 0.05f, "onupdate", "autoShuffleUpdate", "oncomplete", "autoShuffleComplete"));
			GameObject obj = Utility.CreatePrefab ("autoShuffle", efctShuffle, gameObject, 14);
			// Places the effect under the hand slot, using the same 120-unit spacing from -240 as
			// the hand layout.
			obj.transform.localPosition = new Vector3 (-240 + mc.id * 120, -426f);
		}
	}

	//ジョーカーの重ね
	bool autoOrverlap ()
	{
		// Looks only for jokers: kind becomes 13 when a second unsealed joker is seen, and the
		// scan stops there, so with fewer than two unsealed jokers it returns false at once.
		int[] counts = new int[14];
		int kind = -1;
		MyCard src = null;
		MyCard dst = null;
		foreach (MyCard mc in myCards) {
			if (mc != null && mc.card != null && !mc.msSealed && mc.card.attrib == ATTRIBUTE.ALL) {
				if (++counts [13] > 1) {
					kind = 13;
					src = mc;
					break;
				}
			}
		}
		if (src == null) {
			return false;
		}
		foreach (MyCard mc in myCards) {
			if (mc == null || mc.card == null || mc.msSealed || mc.id == src.id) {
				continue;
			}
			if (kind == 13) {
				if (mc.card.attrib == ATTRIBUTE.ALL) {
					dst = mc;
					break;
				}
			} else if (mc.card.number == src.card.number) {
				dst = mc;
				break;
			}
		}
		if (dst == null) {
			return false;
		}
		// Draws 0 to 999 and swaps on 0 to 500, so either joker is moved with about even odds.
		if (UnityEngine.Random.Range (0, 1000) <= 500) {
			swap (ref src, ref dst);
		}
		setMyCardDepth (src.gameObject, 20);
		Vector3 pos = src.gameObject.transform.localPosition;
		// Nudges the moving joker 41 units toward the other joker before releasing it as a drag.
		pos.x += dst.id < src.id ? -41 : 41;
		src.gameObject.transform.localPosition = pos;
		src.isDrag = true;
		src.OnPress (false);
		return true;
	}

	void swap<T> (ref T a, ref T b)
	{
		T tmp = a;
		a = b;
		b = tmp;
	}

	/// <summary>
	/// Counts the lock down only while not paused and no stream runs, and clamps it to exactly 0,
	/// because OnPressAutoButton and autoButtonEnabled test for 0 exactly.
	/// </summary>
	void autoTimerProcess ()
	{
		if (dungeon.pause || isUltimateView || autoWaitTimer <= 0f) {
			return;
		}
		autoWaitTimer -= Time.deltaTime;
		if (autoWaitTimer <= 0f) {
			autoWaitTimer = 0f;
			autoButtonEnabled (true);
		}
	}

	/// <summary>
	/// Ignored while the lock timer is running; otherwise toggles auto, restarts the lock, and
	/// turns hand colliders off while auto is on so touches cannot interfere.
	/// </summary>
	public void OnPressAutoButton ()
	{
		if (dungeon.pause || autoWaitTimer != 0f) {
			return;
		}
		autoWaitTimer = AUTO_WAIT_TIME;
		autoBattleFlg = !autoBattleFlg;
		setCardCollider (!autoBattleFlg);
		autoButtonDisplay (true);
		autoButtonEnabled (true);
		cguide.auto ();
		if (autoBattleFlg) {
			autoInterval = CARD_AUTO_TIME;
		}
	}

	public void autoButtonDisabled ()
	{
		Utility.SetBoxColliderEnabled (gameObject, "ccFieldCard/ccAuto/btnAuto", false);
	}

	/// <summary>
	/// The auto collider is enabled only once the lock timer is 0, and the shuffle button only when
	/// auto is off and shuffles remain.
	/// </summary>
	public void autoButtonEnabled (bool enabled = true)
	{
		Utility.SetBoxColliderEnabled (gameObject, "ccFieldCard/ccAuto/btnAuto", enabled && autoWaitTimer == 0f);
		panMain.shuffleButtonEnabled (!autoBattleFlg && !isShuffleMax);
	}

	/// <summary>
	/// Called every frame with force false, so the button is only rebuilt when availability
	/// changes; losing availability also turns auto off. The timer sprite shows the lock rounded
	/// up, e.g. 4.2 s shows 5, and hides at 0.
	/// </summary>
	void autoButtonDisplay (bool force = false)
	{
		if (battle.tmBattle != null) {
			bool enable = !dungeon.tutorialFlg && dungeon.playAuto && battle.tmBattle.memberLv >= 3;
			if (force || autoSwitchFlg != enable) {
				autoSwitchFlg = enable;
				if (autoSwitchFlg) {
					Utility.SetActive (gameObject, "ccFieldCard/ccAuto", true);
					Utility.SetSprite (gameObject, "ccFieldCard/ccAuto/btnAuto", autoBattleFlg ? "auto_red" : "auto_glay", -1, true);
				} else {
					autoBattleFlg = false;
					Utility.SetActive (gameObject, "ccFieldCard/ccAuto", false);
				}
			}
		}
		int sec = Mathf.CeilToInt (autoWaitTimer);
		if (sec == 0) {
			Utility.SpriteEnable (gameObject, "ccFieldCard/ccAuto/spTimer", false);
		} else {
			Utility.SetSprite (gameObject, "ccFieldCard/ccAuto/spTimer", string.Format ("dm_num_{0}-hd", sec), true);
		}
	}

	/// <summary>
	/// Destroys the hand card objects, empties both lists and stops the card guide; the field cards
	/// in onBoard are left in place.
	/// </summary>
	public void deleteCards ()
	{
		for (int i = 0; i < myCards.Length; i++) {
			MyCard mc = myCards [i];
			if (mc != null) {
				Destroy (mc.gameObject);
				myCards [i] = null;
			}
		}
		playCardList.Clear ();
		ngCardList.Clear ();
		cguide.enabled = false;
	}

	/// <summary>
	/// Waits until Start has created the hand, fills the field, resets ngCardList to just the two
	/// field cards, reinitialises each hand card, and writes a fresh save only when this is not a
	/// resumed battle.
	/// </summary>
	public IEnumerator resumeCard ()
	{
		while (!isCardInit) {
			yield return null;
		}
		shufflePanelCard ();
		initNgCardList ();
		foreach (MyCard mc in myCards) {
			if (mc != null) {
				mc.init (0, 0, false);
			}
		}
		if (!battle.tmResume.isResumeCard) {
			saveCard (false);
		}
		battle.tmResume.resumeCard ();
	}

	/// <summary>
	/// Save slots 0 to 4 are hand card ids and 5 and 6 the field cards; each entry carries the
	/// packed extra attributes from getResumeNgCard.
	/// </summary>
	public void saveCard (bool update)
	{
		battle.tmResume.setCard (5, onBoard [0], getResumeNgCard (onBoard [0]));
		battle.tmResume.setCard (6, onBoard [1], getResumeNgCard (onBoard [1]));
		foreach (MyCard mc in myCards) {
			if (mc != null && mc.card != null) {
				battle.tmResume.setCard (mc.id, mc.card, getResumeNgCard (mc.card));
			}
		}
		if (update) {
			battle.tmResume.updateResume ();
		}
	}

	public void initGameForActionEnd ()
	{
		playCardList.Clear ();
		initCombo ();
		shuffleCount = 0;
	}

	/// <summary>
	/// Acts only on the first play, while the dungeon still waits in INTO_WAIT: it switches to
	/// INTO_PLAY, resets the shuffle count and starts the gauge timer.
	/// </summary>
	void initTimerStart ()
	{
		if (dungeon.mainStep != Dungeon.MAIN_STATUS.INTO_WAIT) {
			return;
		}
		dungeon.nextStep (Dungeon.MAIN_STATUS.INTO_PLAY, 0f);
		shuffleCount = 0;
		panMain.shuffleButtonEnabled (!autoBattleFlg && !isShuffleMax);
		panGage.initTimer ();
		panGage.startTimer = true;
		panMain.buttonQBEnabled (false);
	}

	public void setMyCardsBright (bool bright)
	{
		// Full white for bright, mid grey otherwise; sealed cards are skipped so their seal tint
		// stays.
		Color32 color = bright ? new Color32 (255, 255, 255, 255) : new Color32 (128, 128, 128, 255);
		foreach (MyCard mc in myCards) {
			if (mc == null || mc.msSealed) {
				continue;
			}
			foreach (UISprite sprite in mc.gameObject.GetComponentsInChildren<UISprite> ()) {
				sprite.color = color;
			}
		}
	}

	void initCombo ()
	{
		ultimateView = 0;
		comboNowNum = 0;
		comboMaxNum = 0;
		comboMaxSe [0] = 0;
		comboMaxSe [1] = 0;
		for (int i = 0; i < overComboNum.Length; i++) {
			overComboNum [i] = 0;
			overComboChk [i] = 0;
		}
	}

	/// <summary>
	/// Keeps the best single max combo and adds this action's max combo to the battle total.
	/// </summary>
	public void saveCombo ()
	{
		if (battle.tmResume.battleMaxCombo < comboMaxNum) {
			battle.tmResume.battleMaxCombo = comboMaxNum;
		}
		battle.tmResume.battleAllCombo += comboMaxNum;
	}

	/// <summary>
	/// Field cards carry maxCombo from intoCard; the larger positive value produces one popup this
	/// frame and both are reset to 0, so each play shows once. Failed plays set -1, which is
	/// skipped.
	/// </summary>
	void dispCombo ()
	{
		int addCombo = 1;
		int maxCombo = 0;
		foreach (CardInfo ci in onBoard) {
			if (ci == null || ci.maxCombo <= 0) {
				continue;
			}
			if (maxCombo < ci.maxCombo) {
				addCombo = ci.addCombo;
				maxCombo = ci.maxCombo;
			}
			ci.maxCombo = 0;
		}
		if (maxCombo > 0) {
			GameObject obj = Utility.CreatePrefab (maxCombo, prefabCombo, gameObject, "ccCombo", -1);
			obj.GetComponent<Combo> ().setData (addCombo, maxCombo);
		}
	}

	/// <summary>
	/// On first use this activates the max combo panel fully opaque with the grade hidden and
	/// digits cleared; the number then updates after a short tween.
	/// </summary>
	public void dispMaxCombo (int maxCombo)
	{
		if (!ccMaxCombo.activeSelf) {
			ccMaxCombo.SetActive (true);
			Utility.GetObject<UIPanel> (ccMaxCombo, null).alpha = 1f;
			Utility.SpriteEnable (ccMaxCombo, "SpriteGrade", false);
			setComboNumber (0);
		}
		if (ccMaxCombo.activeSelf) {
			StartCoroutine (dispMaxComboNumber (maxCombo));
		}
	}

	/// <summary>
	/// A sound plays whenever the tens bucket changes, and another whenever the twenties bucket
	/// changes, chosen from five consecutive entries starting at 79: combo 45 gives 45/20 = 2, then
	/// 1, so entry 80; the offset is capped at 4. Buckets are recorded even while a stream mutes
	/// them.
	/// </summary>
	IEnumerator dispMaxComboNumber (int maxCombo)
	{
		Utility.StartTween<TweenPosition> (ccMaxCombo, "Number", null);
		yield return new WaitForSeconds (0.05f);
		setComboNumber (maxCombo);

		int value = maxCombo / 10;
		if (value != comboMaxSe [0]) {
			comboMaxSe [0] = value;
			if (ultimateView == 0) {
				SoundManager.Instance.PlaySE (SE_NUM.SE_DUNGEON_SKILL_DAMAGE_REPEL, 0f, false);
			}
		}

		value = maxCombo / 20;
		if (value != comboMaxSe [1]) {
			comboMaxSe [1] = value;
			if (ultimateView == 0) {
				value--;
				if (value >= 0) {
					if (value > 4) {
						value = 4;
					}
					SoundManager.Instance.PlaySE ((SE_NUM)(79 + value), 0f, false);
				}
			}
		}
	}

	/// <summary>
	/// Clamps to 999 and sets Sprite3, Sprite2, Sprite1 to hundreds, tens and ones, hiding each
	/// digit whose place value exceeds the combo: 47 shows only 4 and 7, and 0 shows nothing.
	/// </summary>
	void setComboNumber (int combo)
	{
		if (combo > 999) {
			combo = 999;
		}
		int rest = combo;
		int digit = 100;
		for (int i = 3; i > 0; i--) {
			Utility.SetSprite (ccMaxCombo, "Number/Sprite" + i, string.Format ("combo_num_{0}-hd", rest / digit), combo >= digit);
			rest %= digit;
			digit /= 10;
		}
	}

	/// <summary>
	/// ccCombo permanently holds the two ccEffect holders, so this waits while any other popup or
	/// animation remains under it before fading the panel out.
	/// </summary>
	public IEnumerator eraseMaxCombo ()
	{
		Transform trns = Utility.Find (gameObject, "ccCombo").transform;
		while (trns.childCount > 2) {
			yield return null;
		}
		Utility.StartTween<TweenAlpha> (ccMaxCombo, 0, () => ccMaxCombo.SetActive (false));
	}

	/// <summary>
	/// Field cards take ids 10 and 11 through intoCard; the tutorial uses fixed cards, a resumed
	/// battle restores save slots 5 and 6, and otherwise random ones are drawn.
	/// </summary>
	void shufflePanelCard ()
	{
		CardInfo[] cards = { new CardInfo (10), new CardInfo (11) };
		if (dungeon.tutorialFlg) {
			cards [0].setCard (ATTRIBUTE.HEAL, 2);
			cards [1].setCard (ATTRIBUTE.HEAL, 7);
		} else if (battle.tmResume.isResumeCard) {
			cards [0].setCard (battle.tmResume.getCard (5));
			cards [1].setCard (battle.tmResume.getCard (6));
		} else {
			cards [0].setCard (CardInfo.Attribute (ATTRIBUTE.NONE, ATTRIBUTE.NONE, 0), CardInfo.Number);
			cards [1].setCard (CardInfo.Attribute (ATTRIBUTE.NONE, ATTRIBUTE.NONE, 0), CardInfo.Number);
		}
		intoCard (0, cards [0], 0);
		intoCard (1, cards [1], 0);
	}

	void initNgCardList ()
	{
		ngCardList.Clear ();
		foreach (CardInfo ci in onBoard) {
			ngCardList.Add (ci);
		}
	}

	/// <summary>
	/// Jokers are never blocked; any other card is blocked when an entry has the same attribute and
	/// number.
	/// </summary>
	public bool isNgCard (CardInfo ci)
	{
		if (ci.attrib == ATTRIBUTE.ALL) {
			return false;
		}
		foreach (CardInfo ng in ngCardList) {
			if (ng.attrib == ci.attrib && ng.number == ci.number) {
				return true;
			}
		}
		return false;
	}

	public void addNgCard (CardInfo ci)
	{
		ngCardList.Add (new CardInfo (ci));
	}

	/// <summary>
	/// Entries are matched by slot id, not by value, so this removes every entry tagged with that
	/// card's slot; the i-- keeps the index right after a removal. Null is ignored.
	/// </summary>
	public void removeNgCard (CardInfo ci)
	{
		if (ci == null) {
			return;
		}
		for (int i = 0; i < ngCardList.Count; i++) {
			CardInfo ng = ngCardList [i];
			if (ng != null && ng.id == ci.id) {
				ngCardList.RemoveAt (i--);
			}
		}
	}

	/// <summary>
	/// Moves entries tagged with one slot id to another, so a stack that changes slot keeps its
	/// blocked pairs.
	/// </summary>
	public void overlapNgCardWithBeforeCardPos (int before, int after)
	{
		foreach (CardInfo ng in ngCardList) {
			if (ng.id == before) {
				ng.id = after;
			}
		}
	}

	/// <summary>
	/// Sorts ngCardList in place by id before logging, and prints numbers 1-based.
	/// </summary>
	public void printNgCard (string methodName)
	{
		ngCardList.Sort ((x, y) => x.id - y.id);
		string text = string.Empty;
		foreach (CardInfo ng in ngCardList) {
			text += string.Format ("{0}:{1}-{2} / ", ng.id, ng.attrib, ng.number + 1);
		}
		Debug.Log (methodName + " ... " + text);
	}

	/// <summary>
	/// For a stacked non-joker card, packs the attributes of other entries with the same slot id
	/// four bits each, earlier entries in higher bits: attributes 2 then 3 give 0x23. Jokers and
	/// single cards give 0.
	/// </summary>
	int getResumeNgCard (CardInfo ci)
	{
		int result = 0;
		if (ci.attrib != ATTRIBUTE.ALL && ci.overlap > 1) {
			foreach (CardInfo ng in ngCardList) {
				if (ci.id == ng.id && ci.attrib != ng.attrib) {
					result = result << 4 | (int)ng.attrib;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Field slot id is stored as 10 or 11; a non-negative addCombo is replaced by the card's
	/// combo, while a negative one from the joker stream is kept. nowCombo above 0 makes dispCombo
	/// show a popup.
	/// </summary>
	void intoCard (int id, CardInfo ci, int nowCombo = 0)
	{
		ci.id = id + 10;
		ci.maxCombo = nowCombo;
		if (ci.addCombo >= 0) {
			ci.addCombo = ci.combo;
		}
		onBoard [id] = ci;
		addNgCard (ci);
		Utility.SetSprite (ccFieldCard, string.Format ("{0}/SpriteCard", id), ci.getCardImage (), -1, true);
	}

	public void setMyCardDepth (GameObject gobj, int depth)
	{
		Utility.GetObject<UISprite> (gobj, "SpriteCard").depth = depth;
		Utility.GetObject<UISprite> (gobj, "SpriteOverlap").depth = depth + 1;
	}

	/// <summary>
	/// True from the moment a card starts flying to the field until stopCard resets moveCard.
	/// </summary>
	public bool isCardMoved { get { return moveCard >= 0; } }

	public void stopCard ()
	{
		moveCard = -1;
	}

	/// <summary>
	/// Adds stack sizes, so a stack of three jokers counts as three; reverseJokerCanUse needs fewer
	/// than five.
	/// </summary>
	public int getJokerCount ()
	{
		int count = 0;
		foreach (MyCard mc in myCards) {
			if (mc != null && mc.card != null && mc.card.attrib == ATTRIBUTE.ALL) {
				count += mc.card.overlap;
			}
		}
		return count;
	}

	public void OnPressButtonShuffle ()
	{
		if (!dungeon.pause && !autoBattleFlg) {
			execCardShuffle ();
		}
	}

	/// <summary>
	/// Starts the shuffle animation unless shuffles are used up; only shuffles made before the
	/// first play, while still in INTO_WAIT, are counted. In the tutorial a shuffle advances the
	/// step and disables the button.
	/// </summary>
	void execCardShuffle ()
	{
		if (isShuffle) {
			return;
		}
		if (!isShuffleMax) {
			StartCoroutine (startCardShuffle ());
		}
		if (dungeon.tutorialFlg && dungeon.tutorialStep != 36) {
			dungeon.nextTutorial (0);
			panMain.shuffleButtonEnabled (false);
		} else if (dungeon.mainStep == Dungeon.MAIN_STATUS.INTO_WAIT) {
			checkShuffleCount ();
		}
	}

	/// <summary>
	/// Returns true when the limit is reached; at the limit it plays the shuffle sound instead of
	/// counting, and the fifth counted shuffle disables the button immediately.
	/// </summary>
	public bool checkShuffleCount ()
	{
		if (isShuffleMax) {
			SoundManager.Instance.PlaySE (SE_NUM.SE_SHUFFLE, 0f, false);
		} else {
			shuffleCount++;
		}
		if (isShuffleMax) {
			panMain.shuffleButtonEnabled (false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Slides unsealed hand cards 640 units left, redeals them, slides them in from 640 units
	/// right, then restores depth, colliders and the guide; isShuffle blocks re-entry and auto play
	/// meanwhile.
	/// </summary>
	IEnumerator startCardShuffle ()
	{
		isShuffle = true;
		SoundManager.Instance.PlaySE (SE_NUM.SE_19, 0f, false);
		setCardCollider (false);
		cguide.stop ();

		foreach (MyCard mc in myCards) {
			if (mc != null && !mc.msSealed) {
				GameObject gobj = Utility.Find (ccMyCard, mc.id.ToString ());
				Vector3 pos = new Vector3 (-240 + mc.id * 120, 0f);
				Utility.SetTweenPosition (gobj, CARD_AUTO_TIME, pos - new Vector3 (640f, 0f), null);
				setMyCardDepth (gobj, 20);
			}
		}
		yield return new WaitForSeconds (CARD_AUTO_TIME);

		// Redeals every unsealed hand card up to 10 times, stopping as soon as the guide's
		// checkCard reports any true entry; after 10 tries the last deal stays. The old card's
		// blocked entries are freed before each redeal.
		for (int i = 0; i < 10; i++) {
			foreach (MyCard mc in myCards) {
				if (mc != null && mc.card != null && !mc.msSealed) {
					removeNgCard (mc.card);
					mc.init (0, 20, false);
				}
			}
			if (cguide.checkCard ().Contains (true)) {
				break;
			}
		}
		battle.tmResume.jokerCombos = 0;

		foreach (MyCard mc in myCards) {
			if (mc != null && !mc.msSealed) {
				GameObject gobj = Utility.Find (ccMyCard, mc.id.ToString ());
				Vector3 pos = new Vector3 (-240 + mc.id * 120, 0f);
				gobj.transform.localPosition = pos + new Vector3 (640f, 0f);
				Utility.SetTweenPosition (gobj, CARD_AUTO_TIME, pos, null);
			}
		}
		yield return new WaitForSeconds (CARD_AUTO_TIME);

		foreach (MyCard mc in myCards) {
			if (mc != null && !mc.msSealed) {
				GameObject gobj = Utility.Find (ccMyCard, mc.id.ToString ());
				setMyCardDepth (gobj, 0);
				if (!dungeon.tutorialFlg || dungeon.tutorialStep == 36) {
					setCardCollider (mc.id, true);
				}
			}
		}
		if (!dungeon.tutorialFlg || dungeon.tutorialStep == 36) {
			cguide.start ();
		}
		isShuffle = false;
	}

	/// <summary>
	/// Refuses the play outside card battle, while a card moves or a stream runs, at tutorial steps
	/// 15 and 25 to 29, after time-up, or for a null card; otherwise starts the play coroutine and
	/// returns true.
	/// </summary>
	public bool intoPlayCard (MyCard drag)
	{
		if (!dungeon.isCardBattle || isCardMoved || isUltimateView) {
			return false;
		}
		if (dungeon.tutorialFlg) {
			if (dungeon.tutorialStep == 15) {
				return false;
			}
			if (dungeon.tutorialStep >= 25 && dungeon.tutorialStep <= 29) {
				return false;
			}
		}
		if (dungeon.timeupFlg || dungeon.timeOverFlg) {
			return false;
		}
		if (drag == null) {
			return false;
		}
		StartCoroutine (IntoPlayCardFinished (drag));
		return true;
	}

	/// <summary>
	/// isIntoPlayCard returns 0 or 1 for a valid side and side minus 2 on failure, so -2 maps back
	/// to 0 and -1 to 1; the card flies to x -116 or 116 either way before the outcome is applied.
	/// </summary>
	IEnumerator IntoPlayCardFinished (MyCard drag)
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CARD_SET, 0f, false);
		moveCard = drag.id;
		int moveId = isIntoPlayCard (drag);
		int id = moveId < 0 ? moveId + 2 : moveId;
		Utility.SetTweenScale (drag.gameObject, CARD_MOVE_TIME, Vector3.one, null);
		Utility.SetTweenPosition (drag.gameObject, CARD_MOVE_TIME, new Vector3 (-116 + id * 232, 232f), null);
		yield return new WaitForSeconds (CARD_MOVE_TIME);

		initTimerStart ();
		if (moveId < 0) {
			//置けなかった
			if (drag.card.attrib != ATTRIBUTE.ALL) {
				dispBad (moveId + 2);
			}
			stopCard ();
			drag.returnCard ();
			// Marks the field card with -1 so dispCombo skips it and no popup appears for a failed
			// play.
			onBoard [moveId + 2].maxCombo = -1;
			SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL, 0f, false);
			if (!dungeon.tutorialFlg) {
				// Outside the tutorial a miss costs combo/25 seconds of gauge, at most 1 and never
				// below 0: combo 10 costs 0.4 s.
				float subt = comboNowNum / 25f;
				if (subt > 1f) {
					subt = 1f;
				}
				panGage.atTimer -= subt;
				if (panGage.atTimer < 0f) {
					panGage.atTimer = 0f;
				}
			}
		} else {
			dungeon.nextTutorial (drag.card.id);
			setCardOnEffect (moveId);
			SoundManager.Instance.PlaySE (SE_NUM.SE_MAIN_CLICK, 0f, false);
			// Order matters: the old field card and the played card leave ngCardList, the combo
			// bonus is taken from the stack size, the combo is added, and only then is the card
			// placed with the new total so its popup shows it.
			removeNgCard (onBoard [moveId]);
			removeNgCard (drag.card);
			drag.card.combo = comboBonus [drag.card.overlap];
			addIntoCard (drag.card);
			intoCard (moveId, drag.card, comboNowNum);
			setOverCombo (drag.card);

			int numJoker = drag.card.attrib == ATTRIBUTE.ALL ? drag.card.overlap : 0;
			// Two or more jokers start the stream; ultimateCount holds the tier, 0 for two jokers
			// up to 3 for five.
			if (numJoker >= 2) {
				ultimateType = drag.card.number == 0 ? 0 : 1;
				ultimateCount = numJoker - 2;
				ultimateView = 1;
				if (dungeon.tutorialFlg) {
					panMain.buttonAllEnabled (false);
				}
			} else {
				setCardOnOverlapCard (drag.card.overlap);
				if (battle.eventId == Dungeon.EVENT.GORGEOUS) {
					// During the gorgeous event, a combo of 20 or more plays a voice on about 101
					// of 1000 draws, and 10 to 19 plays another on about 201.
					int rnd = UnityEngine.Random.Range (0, 1000);
					if (comboNowNum >= 20) {
						if (rnd <= 100) {
							SoundManager.Instance.PlaySE (SE_NUM.SE_GORGEOUS_TIMER_1, 0f, false);
							Debug.Log ("### SE_GORGEOUS_TIMER_1 ###");
						}
					} else if (comboNowNum >= 10 && rnd <= 200) {
						SoundManager.Instance.PlaySE (SE_NUM.SE_GORGEOUS_TIMER_2, 0f, false);
						Debug.Log ("### SE_GORGEOUS_TIMER_2 ###");
					}
				}
			}
			stopCard ();
			drag.newCard (-200, false);
			calcAddTimer (drag.card.overlap, numJoker);
		}
	}

	/// <summary>
	/// Adds nothing in the tutorial, after time-up, during auto play or all-into skills, or at zero
	/// combo. Step is combo/5 capped at 11 below 100, then 12, 13 and 14 from 100, 200 and 300.
	/// Combo 37 with a stack of 2 and no jokers gives step 7 and rTimeInto[0,7] 0.4 times 2, 0.8 s.
	/// </summary>
	public void calcAddTimer (int overlap = 0, int numJoker = 0)
	{
		if (dungeon.tutorialFlg || dungeon.timeupFlg || dungeon.timeOverFlg || autoBattleFlg || autoTimerFlg || usCardAllIntoFlg || comboNowNum == 0) {
			autoTimerFlg = false;
			return;
		}
		int rate = battle.isDekirumonDn ? 1 : 0;
		int step = comboNowNum / 5;
		if (comboNowNum >= 300) {
			step = 14;
		} else if (comboNowNum >= 200) {
			step = 13;
		} else if (comboNowNum >= 100) {
			step = 12;
		} else if (step >= 11) {
			step = 11;
		}
		float add;
		if (overlap == 0) {
			add = rTimeOverlap [rate, step];
		} else {
			add = rTimeInto [rate, step] * overlap + rTimeUltimate [numJoker];
		}
		panGage.atTimer += add;
	}

	void dispBad (int side)
	{
		GameObject obj = Utility.Find (ccFieldCard, side.ToString ());
		if (obj != null) {
			Utility.SetAnimation ("Bad", obj, animBad);
		}
	}

	/// <summary>
	/// Spawns the side-specific landing animation, then the shared one at index 2, on that side's
	/// effect holder.
	/// </summary>
	void setCardOnEffect (int side)
	{
		Transform trns = transform.Find (string.Format ("ccCombo/ccEffect{0}", side));
		if (trns != null) {
			Utility.CreatePrefab ("CardOn", animCardOn [side], trns.gameObject, 14);
			Utility.CreatePrefab ("CardIn", animCardOn [2], trns.gameObject, 14);
		}
	}

	/// <summary>
	/// Stacks of 2 and 3 both show good, 4 great and 5 excellent, each with its sound; single cards
	/// show nothing.
	/// </summary>
	void setCardOnOverlapCard (int overlap)
	{
		if (overlap < 2) {
			return;
		}
		overlap -= 2;
		string[] names = { "good_txt-hd", "good_txt-hd", "great_txt-hd", "excellent_txt-hd" };
		SE_NUM[] ses = { SE_NUM.SE_DUNGEON_GOOD2, SE_NUM.SE_DUNGEON_GOOD2, SE_NUM.SE_DUNGEON_GREAT, SE_NUM.SE_DUNGEON_EXCELLENT };
		GameObject grade = Utility.Find (ccMaxCombo, "SpriteGrade");
		UISprite sprite = Utility.GetObject<UISprite> (grade, null);
		sprite.spriteName = names [overlap];
		sprite.color = new Color32 (255, 255, 255, 255);
		sprite.enabled = true;
		Utility.StartTween<TweenScale> (grade, 0, null);
		Utility.StartTween<TweenAlpha> (grade, 0, null);
		SoundManager.Instance.PlaySE (ses [overlap], 0f, false);
	}

	/// <summary>
	/// A new max combo is passed to battle.startLeaderSkillUsed, and the largest joker stack played
	/// is kept in the resume data.
	/// </summary>
	void addIntoCard (CardInfo ci)
	{
		playCardList.Add (ci);
		battle.tmResume.jokerCombos += ci.overlap;
		comboNowNum += ci.combo;
		if (comboMaxNum < comboNowNum) {
			comboMaxNum = comboNowNum;
			battle.startLeaderSkillUsed (comboMaxNum);
		}
		if (ci.attrib == ATTRIBUTE.ALL && ci.overlap > 1 && battle.tmResume.jokerOverlap < ci.overlap) {
			battle.tmResume.jokerOverlap = ci.overlap;
		}
	}

	//置ける場所 置けない時はマイナス
	int isIntoPlayCard (MyCard drag)
	{
		// A sealed side redirects the choice to the other side. Jokers take the chosen side unless
		// it already holds a joker, then the first unsealed non-joker side; other cards need a
		// joker or a neighbouring number.
		CardInfo ci = drag.card;
		int side = getIntoDirection (ci, drag.transform.localPosition.x, drag.isDrag);
		bool left = msSealedId != 1;
		bool right = msSealedId != 2;
		if (!left && side == 0) {
			side = 1;
		}
		if (!right && side == 1) {
			side = 0;
		}
		// With an all-into skill active, any card is accepted on the chosen side without checks.
		if (usCardAllIntoFlg) {
			return side;
		}
		if (ci.attrib == ATTRIBUTE.ALL) {
			if (onBoard [side].attrib != ATTRIBUTE.ALL) {
				return side;
			}
			if (left && onBoard [0].attrib != ATTRIBUTE.ALL) {
				return 0;
			}
			if (right && onBoard [1].attrib != ATTRIBUTE.ALL) {
				return 1;
			}
		} else {
			if (onBoard [side].attrib == ATTRIBUTE.ALL) {
				return side;
			}
			// A sealed side gets distance 0, which never counts as adjacent; 12 is folded to 1 so
			// the ends of the range neighbour each other, e.g. 12 on 0.
			int dist1 = left ? Mathf.Abs (ci.number - onBoard [0].number) : 0;
			int dist2 = right ? Mathf.Abs (ci.number - onBoard [1].number) : 0;
			if (dist1 == 12) {
				dist1 = 1;
			}
			if (dist2 == 12) {
				dist2 = 1;
			}
			// When both sides fit, the side the player aimed at wins; otherwise the fitting side
			// is taken even if the card was dropped on the other.
			if (dist1 == 1 && dist2 == 1) {
				return side;
			}
			if (dist1 == 1) {
				return 0;
			}
			if (dist2 == 1) {
				return 1;
			}
			if (left && onBoard [0].attrib == ATTRIBUTE.ALL) {
				return 0;
			}
			if (right && onBoard [1].attrib == ATTRIBUTE.ALL) {
				return 1;
			}
		}
		// Failure keeps the aimed side in the result: -2 for left, -1 for right, which dispBad and
		// the miss handling use.
		return side - 2;
	}

	int getIntoDirection (CardInfo ci, float xpos, bool isDrag)
	{
		// Released drags use the x position; an auto release (isDrag false) with a joker on the
		// field picks the first non-joker side instead.
		int side = xpos < 0f ? 0 : 1;
		if (!isDrag && (onBoard [0].attrib == ATTRIBUTE.ALL || onBoard [1].attrib == ATTRIBUTE.ALL)) {
			if (onBoard [0].attrib != ATTRIBUTE.ALL) {
				side = 0;
			} else if (onBoard [1].attrib != ATTRIBUTE.ALL) {
				side = 1;
			}
		}
		return side;
	}

	void setOverCombo (CardInfo card)
	{
		// Attributes from 5 upward, jokers included, are not tracked. A stack of 3 then a stack of
		// 2 of one attribute totals 5, so every unit of that attribute gains a skill turn; after
		// the third payout the check still advances but grants nothing.
		int attrib = (int)card.attrib;
		if (attrib >= 5) {
			return;
		}
		overComboNum [attrib] += card.overlap;
		int over = overComboNum [attrib] / OVER_COMBO;
		if (over <= overComboChk [attrib]) {
			return;
		}
		overComboChk [attrib] = over;
		if (over <= OVER_CMAX) {
			bool added = false;
			foreach (Unit unit in battle.units) {
				if (unit.attrib == card.attrib) {
					unit.addSkillTurn (1);
					added = true;
				}
			}
			if (added) {
				SoundManager.Instance.PlaySE (SE_NUM.SE_CUTIN_START, 0f, false);
			}
		}
	}

	/// <summary>
	/// Enabling is refused while auto is on so auto keeps sole control; sealed cards keep their own
	/// collider state.
	/// </summary>
	public void setCardCollider (bool enabled)
	{
		if (enabled && autoBattleFlg) {
			return;
		}
		foreach (MyCard mc in myCards) {
			if (mc != null && !mc.msSealed) {
				Utility.SetBoxColliderEnabled (mc.gameObject, enabled);
			}
		}
	}

	/// <summary>
	/// A negative id applies the change to all unsealed hand cards.
	/// </summary>
	public void setCardCollider (int id, bool enabled)
	{
		if (id < 0) {
			setCardCollider (enabled);
			return;
		}
		MyCard mc = myCards [id];
		if (mc != null && !mc.msSealed) {
			Utility.SetBoxColliderEnabled (mc.gameObject, enabled);
		}
	}

	public bool isUltimateView { get { return ultimateView != 0; } }

	/// <summary>
	/// Moves the stream from its waiting state 2 into spawning.
	/// </summary>
	public void startUltimateCard ()
	{
		ultimateView = 3;
	}

	/// <summary>
	/// Type 10 skips the joker banner and streams combo cards, none of which are jokers.
	/// </summary>
	public void startForceCombo (int combo)
	{
		ultimateType = 10;
		ultimateView = 1;
		ultimateCount = combo;
	}

	void ultimateJoker ()
	{
		switch (ultimateView) {
		case 1:
			cguide.stop ();
			// Type 10 increments twice here and goes straight to spawning; joker streams stop at 2
			// until startUltimateCard.
			if (ultimateType >= 10) {
				ultimateView++;
			} else {
				GameObject anim = Utility.SetAnimation ("UltimateJoker", Utility.Find (transform, "ccCombo"), animUlitimate);
				UISprite sprite = Utility.GetObject<UISprite> (anim, null);
				sprite.atlas = ujAtlas [ultimateType];
				sprite.spriteName = ujSpriteName [ultimateCount];
				UISpriteData data = sprite.GetAtlasSprite ();
				sprite.width = data.width;
				sprite.height = data.height;
				SoundManager.Instance.PlaySE (ujSE [ultimateType, ultimateCount], 0f, false);
				ultimateCount = ujCardCount [ultimateType, ultimateCount];
			}
			ultimateIndex = 0;
			ultimateWait = 0f;
			ultimateView++;
			break;
		case 3:
			ultimateWait -= Time.deltaTime;
			if (ultimateWait < 0f) {
				ultimateWait = CARD_AUTO_TIME;
				GameObject obj = Utility.CreatePrefab (ultimateIndex, prefabUltimate, ccUltimate, -1);
				Ultimate ult = obj.GetComponent<Ultimate> ();
				setCardOnEffect (ultimateIndex & 1);
				SoundManager.Instance.PlaySE (SE_NUM.SE_19, 0f, false);
				while (true) {
					ult.card = new CardInfo (ultimateIndex);
					// In joker streams the last two cards are jokers, number 1 during the gorgeous
					// event and 0 otherwise; other cards redraw until isNgCard rejects nothing.
					// With 14 cards, indices 12 and 13 are jokers.
					if (ultimateType < 10 && ultimateIndex >= ultimateCount - 2) {
						ult.card.attrib = ATTRIBUTE.ALL;
						ult.card.number = battle.eventId == Dungeon.EVENT.GORGEOUS ? 1 : 0;
						break;
					}
					ult.card.setCard (msSealedAttrib);
					if (!isNgCard (ult.card)) {
						break;
					}
				}
				ultimateIndex++;
				// The negative addCombo tags the card with its stream position and survives
				// intoCard.
				ult.card.addCombo = -ultimateIndex;
				if (ultimateIndex >= ultimateCount) {
					ultimateView++;
				}
			}
			break;
		case 4:
			ultimateWait -= Time.deltaTime;
			// ultimateWait was last reset to CARD_AUTO_TIME at the final spawn, so the stream ends
			// that long after the last card; the tutorial then advances instead of restarting the
			// guide.
			if (ultimateWait < 0f) {
				ultimateCount = 0;
				ultimateView = 0;
				battle.tmResume.jokerCombos = 0;
				if (dungeon.tutorialFlg) {
					dungeon.nextTutorial (0);
				} else {
					cguide.start ();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Same bookkeeping as a normal landing, but without a new combo bonus, over-combo count or
	/// added time.
	/// </summary>
	public void overlapUltimateJoker (int side, CardInfo ci)
	{
		removeNgCard (onBoard [side]);
		addIntoCard (ci);
		intoCard (side, ci, comboNowNum);
	}

	public bool reverseJokerCanUse { get { return getJokerCount () < 5; } }

	public bool isFinishedReverseJoker { get { return reverseCount <= 0; } }

	/// <summary>
	/// Turns up to num randomly chosen non-joker hand cards into jokers, limited so total jokers
	/// stay at most five: with 2 jokers and num 4, three cards change. Each change is a coroutine,
	/// and reverseCount tracks them.
	/// </summary>
	public void reverseJoker (int type, int num)
	{
		reverseType = type;
		reverseCount = 0;
		int count = 0;
		foreach (MyCard mc in myCards) {
			if (mc != null && mc.card != null && mc.card.attrib != ATTRIBUTE.ALL) {
				count++;
			}
		}
		if (count <= 0) {
			return;
		}
		int[] ids = new int[count];
		int n = 0;
		foreach (MyCard mc in myCards) {
			if (mc != null && mc.card != null && mc.card.attrib != ATTRIBUTE.ALL) {
				ids [n++] = mc.id;
			}
		}
		ids = Utility.arrayShuffle<int> (ids);
		setMyCardsBright (true);
		count = 5 - getJokerCount ();
		if (count > num) {
			count = num;
		}
		for (int i = 0; i < count; i++) {
			StartCoroutine (execReverseJoker (ids [i]));
		}
		SoundManager.Instance.PlaySE (SE_NUM.SE_19, 0f, false);
	}

	/// <summary>
	/// Squashes the card flat, burns it, swaps in a single joker of reverseType with its blocked
	/// entry renewed, then expands and settles at 0.8 scale; isFinishedReverseJoker turns true when
	/// every coroutine has ended.
	/// </summary>
	IEnumerator execReverseJoker (int id)
	{
		reverseCount++;
		MyCard mc = myCards [id];
		Utility.SetTweenScale (mc.gameObject, 0.15f, new Vector3 (0f, 0.8f, 0.8f), null);
		yield return new WaitForSeconds (CARD_AUTO_TIME);

		GameObject gobj = Utility.CreatePrefab ("Fire", animFire, gameObject, "ccCombo", 14);
		gobj.transform.localPosition = mc.transform.parent.localPosition + mc.transform.localPosition + new Vector3 (0f, 80f);
		SoundManager.Instance.PlaySE (SE_NUM.SE_SKILL_FIRE, 0f, false);
		yield return new WaitForSeconds (0.05f);

		removeNgCard (mc.card);
		mc.card.attrib = ATTRIBUTE.ALL;
		mc.card.number = reverseType;
		mc.card.overlap = 1;
		mc.dispCard (20);
		addNgCard (mc.card);
		Utility.SetTweenScale (mc.gameObject, 0.15f, new Vector3 (1f, 1f, 1f), null);
		yield return new WaitForSeconds (0.2f);

		mc.dispCard (0);
		Utility.SetTweenScale (mc.gameObject, 0.15f, new Vector3 (0.8f, 0.8f, 0.8f), null);
		yield return new WaitForSeconds (0.2f);

		mc.gameObject.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		reverseCount--;
	}

	/// <summary>
	/// Old seal objects are destroyed first. Ids 1 and 2 seal a field side; id 3 seals hand slots
	/// packed three bits each in targets, value 1 to 5 mapping to objects 10 to 14: targets 17
	/// seals slots 0 and 1. Unpacking stops at the first zero group.
	/// </summary>
	public void startSealedCardId (MSKILL.DATA mskillData)
	{
		if (msSealedId != 0) {
			foreach (int id in getSealedObjects ()) {
				Destroy (Utility.Find (ccSealed, id));
			}
		}
		msSealedId = mskillData.sealedId;
		if (msSealedId != 3) {
			StartCoroutine (setSealedCard (msSealedId, 0));
		} else {
			for (int targets = mskillData.targets; (targets & 7) != 0; targets >>= 3) {
				StartCoroutine (setSealedCard ((targets & 7) + 9, 0));
			}
		}
	}

	/// <summary>
	/// Plays the release animation on every current seal object and clears the id so placement
	/// treats both sides as open again.
	/// </summary>
	public void stopSealedCardId ()
	{
		if (msSealedId != 0) {
			foreach (int id in getSealedObjects ()) {
				StartCoroutine (setSealedCard (id, 2));
			}
		}
		msSealedId = 0;
	}

	/// <summary>
	/// Seal objects are named by their numeric id, since Convert.ToInt32 throws on any other name.
	/// </summary>
	int[] getSealedObjects ()
	{
		List<int> ids = new List<int> ();
		foreach (Transform child in ccSealed.transform) {
			ids.Add (Convert.ToInt32 (child.name));
		}
		return ids.ToArray ();
	}

	/// <summary>
	/// anim 0 seals and greys the card to 128, other values release and restore white. Ids below 10
	/// are field sides (1 left, 2 right); 10 and above are hand slots, whose collider and msSealed
	/// flag change at once while colour follows 0.3 s later.
	/// </summary>
	IEnumerator setSealedCard (int id, int anim)
	{
		Destroy (Utility.Find (ccSealed, id));
		GameObject gobj = Utility.CreatePrefab (id, animSealed [anim], ccSealed, -1);
		if (gobj == null) {
			yield break;
		}
		Utility.SetParticleLayer (gobj, 14);
		if (anim == 0) {
			SoundManager.Instance.PlaySE (SE_NUM.SE_SKILL_WIND, 0f, false);
		}
		foreach (UISprite sprite in gobj.GetComponentsInChildren<UISprite> ()) {
			sprite.depth++;
		}
		Color32 color = anim == 0 ? new Color32 (128, 128, 128, 255) : new Color32 (255, 255, 255, 255);
		if (id < 10) {
			//フィールドカード
			id--;
			gobj.transform.localPosition = id == 0 ? new Vector3 (-122f, -105f) : new Vector3 (122f, -105f);
			yield return new WaitForSeconds (0.3f);
			UISprite card = Utility.GetObject<UISprite> (ccFieldCard, string.Format ("{0}/SpriteCard", id));
			if (card != null) {
				card.color = color;
			}
		} else {
			//プレイヤーカード
			id -= 10;
			gobj.transform.localPosition = new Vector3 (-244 + id * 120, -340f);
			gobj.transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
			myCards [id].msSealed = anim == 0;
			Utility.SetBoxColliderEnabled (myCards [id].gameObject, anim != 0);
			yield return new WaitForSeconds (0.3f);
			foreach (UISprite sprite in myCards [id].gameObject.GetComponentsInChildren<UISprite> ()) {
				sprite.color = color;
			}
			cguide.update (3);
		}
		if (anim == 0) {
			SoundManager.Instance.PlaySE (SE_NUM.SE_DUNGEON_SKILL_SEALED, 0f, false);
		}
	}

	/// <summary>
	/// Non-zero attributes show the seal effect, then after 0.5 s set msSealedAttrib, which the
	/// joker stream passes to setCard, and change each matching hand card 0.25 s apart. The
	/// callback runs in every case, also when attrib is 0.
	/// </summary>
	public IEnumerator startSealedCardAttrib (ATTRIBUTE attrib, Action callback = null)
	{
		if (attrib != 0) {
			GameObject gobj = Utility.CreatePrefab ("ATTRIB", prefabSealedA, ccSealed, -1);
			gobj.transform.localPosition = new Vector3 (0f, -94f);
			yield return null;

			SealedAttribute sa = gobj.GetComponent<SealedAttribute> ();
			StartCoroutine (sa.start (attrib));
			yield return new WaitForSeconds (0.5f);

			msSealedAttrib = attrib;
			foreach (MyCard mc in myCards) {
				if (mc != null && mc.card != null && mc.card.attrib == attrib) {
					StartCoroutine (mc.cardChangeOfSealed ());
					SoundManager.Instance.PlaySE (SE_NUM.SE_SKILL_FIRE, 0f, false);
					yield return new WaitForSeconds (0.25f);
				}
			}
			yield return new WaitForSeconds (0.5f);
			sa.stop ();
		}
		if (callback != null) {
			callback ();
		}
	}

	public void stopSealedCardAttrib ()
	{
		msSealedAttrib = ATTRIBUTE.NONE;
	}

	//カードを裏返す
	public void disabledCardSprite ()
	{
		// Touches all five slots without null checks, so it needs the hand created by Start; the
		// saved names and flags feed enabledCardSprite.
		for (int i = 0; i < 5; i++) {
			UISprite card = myCards [i].transform.FindChild ("SpriteCard").GetComponent<UISprite> ();
			UISprite overlap = myCards [i].transform.FindChild ("SpriteOverlap").GetComponent<UISprite> ();
			sprite_name [i] = card.spriteName;
			card.spriteName = "back-hd";
			overlap_flg [i] = overlap.enabled;
			overlap.enabled = false;
		}
		cguide.stop ();
	}

	//カードを表に戻す
	public void enabledCardSprite ()
	{
		// Restores exactly what disabledCardSprite saved for each slot and restarts the card
		// guide.
		for (int i = 0; i < 5; i++) {
			myCards [i].transform.FindChild ("SpriteCard").GetComponent<UISprite> ().spriteName = sprite_name [i];
			myCards [i].transform.FindChild ("SpriteOverlap").GetComponent<UISprite> ().enabled = overlap_flg [i];
		}
		cguide.start ();
	}
}
