/*
 * Runs the battle screen's overlay layer: popups, fade panels, top-bar counters, skill icons and
 * the end-of-stage, game-over, time-over and continue flows, between the Dungeon step machine, the
 * Battle data and the PanelCard hand. A typical popup opens with its colliders off and plays a
 * scale tween (direction 0), and the tween callback turns the colliders back on. A button press
 * turns the colliders off, plays the closing tween (1), then hides the popup and tells the Dungeon
 * which step comes next. Modal windows set dungeon.pause and call buttonAllEnabled(false) on open,
 * and undo both on close. Raid dungeons (battle.isRaidDungeon) take separate branches that wait on
 * server callbacks before showing anything.
 */
using System;
using UnityEngine;

// パネル：メインレイヤー関係
public class PanelMain : MonoBehaviour
{
	[SerializeField] private GameObject panelPopup;		// ポップアップ
	[SerializeField] private GameObject panelTopMenu;	// ポップアップ-上部-メニュー
	/// <summary>
	/// Besides the shuffle button, this panel holds the "ccBattleLog" and "ccBattleUser" buttons,
	/// and Start shifts it vertically to fit the screen height.
	/// </summary>
	[SerializeField] public GameObject panelShuffle;	// ポップアップ-シャッフル-リーダースキル-ログ
	[SerializeField] private GameObject panelFieldCard;	// ポップアップ-フィールドカード
	[SerializeField] private GameObject panelDetail;	// ポップアップ-詳細
	/// <summary>
	/// Parent for the StageClear, GameOver and TimeOver animation prefabs. It is activated whenever
	/// one of them is spawned.
	/// </summary>
	[SerializeField] private GameObject cardResult;		// パネル-リザルトカード
	/// <summary>
	/// Dimming overlay: its UIPanel alpha is tweened to 0.5 while most popups are open and back to
	/// 0 when they close. Some paths snap it to 0 before tweening so the fade starts from clear.
	/// </summary>
	[SerializeField] private GameObject fadeCard;		// フェード-カード
	/// <summary>
	/// Second dimming overlay, handled like fadeCard. Several flows clear both together.
	/// </summary>
	[SerializeField] private GameObject fadeBattle;		// フェード-バトル
	/// <summary>
	/// Only goDungeonResult uses this one, tweening it fully opaque before the result step.
	/// </summary>
	[SerializeField] private GameObject fadeTop;		// フェード-トップ
	[SerializeField] private GameObject animStageClear;	// ステージクリア
	[SerializeField] private GameObject animGameOver;	// ゲームオーバー
	[SerializeField] private GameObject animTimeOver;	// タイムオーバー
	/// <summary>
	/// Instantiated under popupShopWindow in Start, and only when the dungeon is not a tutorial.
	/// </summary>
	[SerializeField] private GameObject prefabShopWindow;// クリスタルショップ
	/// <summary>
	/// Order matters: the getters below read fixed indices 0 to 13, so the inspector array needs at
	/// least 14 entries. closeAllPopup calls SetActive on every entry, so each one must be
	/// assigned.
	/// </summary>
	[SerializeField] private GameObject[] popupPanelList;// 明細
	// ポップアップパネル
	private GameObject popupMenu        { get { return popupPanelList[0]; } }   // メニュー
	private GameObject popupAttribute   { get { return popupPanelList[1]; } }   // 属性一覧
	private GameObject popupGetItem     { get { return popupPanelList[2]; } }   // 討伐獲得報酬
	private GameObject popupOption      { get { return popupPanelList[3]; } }   // オプション
	private GameObject popupSurrender   { get { return popupPanelList[4]; } }   // 諦める
	private GameObject popupSkillDetail { get { return popupPanelList[5]; } }   // スキル詳細
	private GameObject popupMessage     { get { return popupPanelList[6]; } }   // メッセージ
	private GameObject popupContinue    { get { return popupPanelList[7]; } }   // 挑戦する
	private GameObject popupCrystal     { get { return popupPanelList[8]; } }   // クリスタル不足
	private GameObject popupTips        { get { return popupPanelList[9]; } }   // TIPS
	private GameObject popupQBGameOver  { get { return popupPanelList[10]; } }  // 討伐敗北
	private GameObject popupQBComplete  { get { return popupPanelList[11]; } }  // 討伐クリア
	private GameObject popupQBTimeOver  { get { return popupPanelList[12]; } }  // 討伐タイムオーバー
	/// <summary>
	/// Host for the instantiated shop prefab. closeAllPopup hides it, and openPanelCrystal
	/// activates it together with the crystal-shortage popup.
	/// </summary>
	private GameObject popupShopWindow  { get { return popupPanelList[13]; } }  // クリスタルショップ
	// コンポーネント
	private UISprite[] spriteCardSkill;	// スキル画像
	//
	private Dungeon dungeon;	// ダンジョン
	/// <summary>
	/// Supplies raid state, resume counters (tmResume), drops (tmBattle), the atlas manager and the
	/// server calls used by the raid flows.
	/// </summary>
	private Battle battle;		// バトルデータ
	/// <summary>
	/// Hand-of-cards panel. Its auto button, card colliders and brightness follow buttonAllEnabled.
	/// </summary>
	private PanelCard panCard;	// カードパネル
	/// <summary>
	/// Stays null in the tutorial because Start skips creating the shop.
	/// </summary>
	private ShopWindow shopWindow;				// クリスタルショップ
	/// <summary>
	/// Set by each openMessage call, replacing any earlier callback, and invoked once the message
	/// popup has finished closing.
	/// </summary>
	private Action<bool> errorCallback = null;	// エラー時コールバック
	// TIPS
	string[] tipsStageClear = new string[] {
		"モンスターに有効な「属性」を狙うと\n攻撃力が「2倍」になるよっ！",
		"ユニットや装備品は強化すると強くなるよっ！",
		"限界突破すると上限レベルが上がってユニットや装備品が強くなるよ！",
		"スキルレベルが上がるとスキル発動のターン数が短縮！\n更に能力が上がるスキルもあるよっ！",
		"限界突破に必要な素材は曜日ダンジョンで獲得できるよっ！\n曜日によって獲得できる素材が違うから毎日チェックしてね！",
		"土日の曜日ダンジョンでは高く売れる素材が手に入るよっ！\nゴールドに困ったら狙ってみようー！",
		"装備品を装備しておくと強力なリーダースキルが使えるようになるよ。",
		"スキルレベルは同じスキルを持ったユニット同士で強化すると一定確率でアップするよ！",
		"ダンジョン最後のBOSSミッションをクリアすると手に入るユニットを素材にして、★5ユニットのスキルを育ててみようー！",
		"★5のユニットのHPとATKは別格の強さだよっ！",
		"★5のユニットはスキルLVを上げたら他のユニットよりも強くなるのが多いんだ！",
		"モンスターを1ターン倒すと「OverKill」発生！\nスキルのターン数が3ターン短くなるよっ！",
		"バトル中のコンボは多く組むほどゴールドがいっぱいもらえたり、ユニットスキルのターン数が短くなったりいいことづくしっ！",
		"討伐戦はフレンドと一緒にプレイすると攻撃力にボーナスがつくんだっ♪",
		"討伐戦でたまぁ～にすっごく強い装備が手に入ることがあるみたい！！",
		"装備を強化するときの素材集めは討伐戦と曜日イベントダンジョンがお勧めだよっ！",
		"ダンジョンにフレンドを連れて行くと、フレンドのリーダースキルも使用できるんだ！",
		"強い装備品と強化素材は討伐戦でも手に入るよっ！",
	};
	/// <summary>
	/// Shorter tip list used only by openPanelContinue as the continue popup's title.
	/// tipsStageClear feeds openTipWindow.
	/// </summary>
	string[] tipsGameOver = new string[] {
		"モンスターに有効な「属性」を狙うと\n攻撃力が「2倍」になるよっ！",
		"強化するときに同じスキル同士を組み合わせると\n能力が強くなる事があるよっ！",
		"手札内でジョーカーを5枚まで貯めると\n大コンボが狙えるよっ！",
		"手札内でカードを重ねて山札に出すと\nいつもより多くコンボができるよっ！",
		"モンスターを1ターンで倒すと「OverKill」発生！\nスキルのターン数が3ターン短くなるよっ！",
		"限界突破すると上限レベルが上がって\nユニットや装備品が強くなるよ！",
		"★5のユニットのHPとATKは別格の強さだよっ！",
	};

	/// <summary>
	/// Resolves the shared components before Start and LateUpdate use them. It expects a Dungeon on
	/// the root and children named "PanelBattle" and "PanelCard". If either child is missing, Find
	/// returns null and GetComponent throws.
	/// </summary>
	protected void Awake()
	{
		// コンポーネント
		dungeon = transform.root.GetComponent<Dungeon>();
		battle = transform.Find("PanelBattle").GetComponent<Battle>();
		panCard = transform.Find("PanelCard").GetComponent<PanelCard>();
	}
	
	// (1F1回目のみUpdateの直後) 
	protected void Start()
	{
		// Layout baseline is a 960-high UIRoot, and the shuffle panel moves down by half of any
		// extra height. Example: manualHeight 1136 gives overHeight 176, so the panel drops 88
		// units. A value below 960 makes overHeight negative and moves it up instead.
		int overHeight = transform.root.GetComponent<UIRoot>().manualHeight - 960;
		panelShuffle.transform.localPosition -= new Vector3(0, overHeight / 2);

		// 全て操作を有効/無効
		buttonAllEnabled(false);
		// オートボタンを有効/無効
		panCard.autoButtonDisabled();
		// 発動中のスキルアイコンを無効
		ccSkillIconVisible(0);

		// 全てのポップアップを閉じる
		closeAllPopup();

		// panelDetail is activated here because onClick_GetItem later fetches its Detail
		// component.
		panelDetail.SetActive(true);

		// チュートリアルの時は生成しない
		if (!dungeon.tutorialFlg) {
			// Skipped in the tutorial, which leaves shopWindow null. setCloseEvent routes the
			// shop's close back into closeShopWindow.
			var obj = Utility.CreatePrefab("ShopWindow", prefabShopWindow, this.popupShopWindow);
			shopWindow = Utility.GetObject<ShopWindow>(obj);
			shopWindow.setCloseEvent(closeShopWindow);
		}
	}

	// すべてのポップアップを閉じる
	private void closeAllPopup()
	{
		// This also hides popupShopWindow, so the shop host stays inactive until openPanelCrystal
		// turns it on.
		foreach (var popup in popupPanelList) {
			popup.SetActive(false);
		}
	}

	//------------------------------------------------------------
	// [UI]
	//------------------------------------------------------------
	// 経過時間
	protected void LateUpdate()
	{
		// Runs every frame. In a raid, the time label is rewritten each frame and the game-over
		// leave countdown is refreshed. Otherwise, the box and coin labels are written only when
		// setChangeNum is raised. Clearing the flag first means each change produces exactly one
		// refresh.
		if (battle.isRaidDungeon) {
			Utility.SetLabelText(panelTopMenu, "LabelTime", battle.getRemainBossTime);
			// 討伐ゲームオーバー - 離脱経過時間
			setQBLeaveTime();
		} else {
			if (battle.tmResume.setChangeNum) {
				battle.tmResume.setChangeNum = false;
				// Example: getBoxNum 3 shows "x3".
				Utility.SetLabelText(panelTopMenu, "LabelBox", string.Format("x{0}", battle.tmResume.getBoxNum));
				Utility.SetLabelText(panelTopMenu, "LabelCoin", battle.tmResume.getCoinNum);
			}
		}
	}
	
	// メニュー--

	// 初期化
	public void initMenu()
	{
		// アイテム獲得総数or経過時間
		string[] stats = new string[] { "LabelBox", "LabelCoin", "SpriteBox", "SpriteCoin", "SpriteTime", "LabelTime" };
		// The first four entries (box and coin label and sprite) show only outside a raid, and the
		// last two (time sprite and label) only in a raid. Example: s = 4 ("SpriteTime") gets act
		// = isRaidDungeon.
		for (int s = 0; s < stats.Length; s++) {
			bool act = s < 4 ? !battle.isRaidDungeon : battle.isRaidDungeon;
			Utility.SetActive(panelTopMenu, stats[s], act);
		}
		// 全て操作を有効/無効
		buttonAllEnabled(false);
		// オートボタンを有効/無効
		panCard.autoButtonDisabled();
		// シャッフルボタンを表示
		shuffleButtonActive();
	}
	
	// リザルトへ移動
	public void goDungeonResult()
	{
		// Step change and fade share the 0.5 figure. fadeTop tweens to full alpha while the
		// dungeon waits to enter DUNGEON_RESULT.
		dungeon.nextStep(Dungeon.MAIN_STATUS.DUNGEON_RESULT, 0.5f);

		Utility.SetTweenAlpha(fadeTop, 0.5f, 1f, null);
	}
	
	// スキル発動中アイコンの有効/無効
	public void ccSkillIconVisible(int disp)
	{
		// disp is a bit mask: bit 1 shows the top-menu icon and text, and bit 2 the field-card
		// pair. 0 hides both and 3 shows both. Example: disp 2 hides the top pair and shows the
		// field pair.
		Utility.SetVisible<UISprite>(panelTopMenu, new string[] { "ccSkillIcon", "ccSkillText" }, (disp & 1) == 1);
		Utility.SetVisible<UISprite>(panelFieldCard, new string[] { "ccSkillIcon", "ccSkillText" }, (disp & 2) == 2);
	}
	
	// スキル発動中アイコンの設定
	public void ccSkillIconSet(SKILL.DATA skillData)
	{
		// Default icon size used on the top menu. CARD_ATTRIB and CARD_PLUS replace it with their
		// own sizes.
		Vector2 size = new Vector2(110, 84);
		// Stays empty for any skill type not listed below, and that case hides the icon pair
		// further down.
		string iconName = string.Empty;

		switch (skillData.type) {
		// 攻撃力上昇
		case SKILL.TYPE.DAMAGE_UP:
			// The range enum is cast to int and embedded in the sprite name. Example: effRange 2
			// gives "sk_icon_damageup_03_2_20-hd".
			iconName = string.Format("sk_icon_damageup_03_{0}_20-hd", ((int)skillData.effRange));
			break;
		// ダメージ反射
		case SKILL.TYPE.DAMAGE_REPEL:
			iconName = string.Format("sk_icon_reflect_{0}-hd", ((int)skillData.effRange));
			break;
		// 被ダメージ緩和
		case SKILL.TYPE.DAMAGE_CUT:
			// effParam is formatted straight into the name, so only values that have a matching
			// sprite will display.
			iconName = string.Format("sk_icon_damagecut_{0}-hd", skillData.effParam);
			break;
		// 制限時間延長
		case SKILL.TYPE.EXTEND_TIME:
			iconName = string.Format("sk_icon_extendtime_{0}-hd", skillData.effParam);
			break;
		// パーフェクトタイム
		case SKILL.TYPE.ALL_INTO_CARD:
			iconName = "sk_icon_perfecttime-hd";
			break;
		// ドレイン
		case SKILL.TYPE.DRAIN:
			iconName = "drain";
			break;
		// 属性選択
		case SKILL.TYPE.CARD_ATTRIB:
			size = new Vector2(124, 90);
			// Example: effAttrib with value 3 gives "boost_03".
			iconName = string.Format("boost_0{0}", (int)skillData.effAttrib);
			break;
		// カード枚数+
		case SKILL.TYPE.CARD_PLUS:
			size = new Vector2(124, 70);
			iconName = "chain";
			break;
		}
		// Only the two card-related types draw on the field-card panel. Every other type,
		// including unlisted ones, targets the top menu.
		GameObject target = (skillData.type == SKILL.TYPE.CARD_ATTRIB || skillData.type == SKILL.TYPE.CARD_PLUS) ? panelFieldCard : panelTopMenu;
		if (iconName == string.Empty) {
			Utility.SetVisible<UISprite>(target, new string[] { "ccSkillIcon", "ccSkillText" }, false);
		} else {
			// Turn count is zero-padded to two digits. Example: atTurn 5 gives "sk_turn_cnt05-hd",
			// and 12 gives "sk_turn_cnt12-hd".
			Utility.SetSprite(target, "ccSkillText", string.Format("sk_turn_cnt{0:D2}-hd", skillData.atTurn), true);
			Utility.SetSprite(target, "ccSkillIcon", iconName, true);
			// アイコンのサイズを変更
			UISprite icon = Utility.GetObject<UISprite>(target, "ccSkillIcon");
			// Width and height are applied after the sprite is set, so the size from the switch is
			// the one that sticks.
			icon.width = (int)size.x;
			icon.height = (int)size.y;
		}
	}

	// シャッフルボタンを有効にする
	public void shuffleButtonActive()
	{
		// The shuffle button is always shown, while the log and user buttons appear only in a
		// raid.
		Utility.SetActive(panelShuffle, "Button/ccShuffleButton", true);
		Utility.SetActive(panelShuffle, new string[] { "ccBattleLog", "ccBattleUser" }, battle.isRaidDungeon);
	}

	// シャッフルボタンを押せるようにする
	public void shuffleButtonEnabled(bool enabled)
	{
		// Collider and tint change together. Disabled means half-grey (128) and unclickable, and
		// enabled restores white.
		Utility.SetBoxColliderEnabled(panelShuffle, "Button/ccShuffleButton", enabled);

		// 使用不可の場合は暗く表示して無効化
		UISprite shuffleIcon = Utility.GetObject<UISprite>(panelShuffle, "Button/ccShuffleButton");
		shuffleIcon.color = enabled ? new Color32(255, 255, 255, 255) : new Color32(128, 128, 128, 255);
	}
	
	// 全てのボタンを押せるようにする
	public void buttonAllEnabled(bool enabled)
	{
		// In the tutorial, enable requests are ignored so the controls stay locked. Disable
		// requests always go through. Card brightness is updated either way, so cards can brighten
		// in the tutorial while staying unclickable.
		if (!(enabled && dungeon.tutorialFlg)) {
			// Topメニュー-中央アイコン
			Utility.SetBoxColliderEnabled(panelTopMenu, enabled);
			// スキルウィンドウ-アイコン
			Utility.SetBoxColliderEnabled(this.gameObject, "SkillWindow/Icons", enabled);
			// 右下-バトルログ/ユーザー
			Utility.SetBoxColliderEnabled(panelShuffle, new string[] { "ccBattleLog", "ccBattleUser" }, enabled);
			// オートボタン
			panCard.autoButtonEnabled(enabled);
			// シャッフルボタン
			shuffleButtonEnabled(enabled);
			// カード
			panCard.setCardCollider(enabled);
		}
		// カードの明るさ
		panCard.setMyCardsBright(enabled);
	}

	// レイドボタンを押せるようにする
	public void buttonQBEnabled(bool enabled)
	{
		// 右下-バトルログ/ユーザー
		Utility.SetBoxColliderEnabled(panelShuffle, new string[] { "ccBattleLog", "ccBattleUser" }, enabled);
	}

	//------------------------------------------------------------
	// ステージクリア処理
	//------------------------------------------------------------
	// ステージクリアウィンドウ-開始
	public void openStageClear()
	{
		// 入力待機
		dungeon.waitStep();
		// 全て操作を無効
		buttonAllEnabled(false);
		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeBattle, 0.2f, 0.5f, null);
		// BGMを停止
		SoundManager.Instance.StopBGM();
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_WIN);
		// Two sounds are layered after the BGM stops: the win effect and the stage-clear jingle.
		SoundManager.Instance.PlaySE(SE_NUM.JIN_STAGE_CLEAR);
		// ステージクリア用ウィンドウ表示
		cardResult.SetActive(true);
		// アニメーション
		GameObject obj = Utility.CreatePrefab("StageClear", animStageClear, cardResult);
		// Sits 90 units above cardResult's origin. closePanelTips looks up a child named
		// "StageClear" under cardResult to destroy it, so the two names must match.
		obj.transform.localPosition = new Vector3(0, 90, 0);
	}

	// ステージクリアTIPSの表示
	public void openTipWindow()
	{
		// Random.Range with int arguments excludes the maximum, so the tip index runs from 0 to
		// Length - 1.
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);

		popupTips.SetActive(true);
		Utility.SetLabelText(popupTips, "LabelTitle", "TIPS");
		Utility.SetLabelText(popupTips, "LabelMessage", tipsStageClear[UnityEngine.Random.Range(0, tipsStageClear.Length)]);
		Utility.SetBoxColliderEnabled(popupTips, false);

		// Colliders stay off until the open tween finishes, so the OK button cannot be pressed
		// mid-animation.
		Utility.StartTween<TweenScale>(popupTips, 0, (EventDelegate.Callback)(() => {
			// 入力待機の解除
			Utility.SetBoxColliderEnabled(popupTips, true);
		}));
	}
	
	// OKボタンを押した
	public void OnPressTipsReturn()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// Colliders go off so a second press cannot request another step. The popup itself stays
		// visible until closePanelTips hides it.
		Utility.SetBoxColliderEnabled(popupTips, false);
		// リザルトへ移動
		dungeon.nextStep(Dungeon.MAIN_STATUS.DUNGEON_RESULT, 0f);
	}
	
	// ステージクリアウィンドウ-終了
	public void closePanelTips()
	{
		// ポップアップクローズ
		popupTips.SetActive(false);
		// The QB complete popup is hidden here as well, so one teardown serves both the
		// stage-clear and raid-complete endings.
		popupQBComplete.SetActive(false);
		// ステージクリア用ウィンドウ削除
		Destroy(Utility.Find(cardResult, "StageClear"));
		// フェードキール
		fadeCard.GetComponent<UIPanel>().alpha = 0;
		// The alphas are set directly rather than tweened, so both overlays clear at once.
		fadeBattle.GetComponent<UIPanel>().alpha = 0;
	}

	//------------------------------------------------------------
	// 討伐戦クリア処理
	//------------------------------------------------------------
	// 討伐戦クリアウィンドウ-開始
	public void openQBComplete()
	{
		// 入力待機
		dungeon.waitStep();
		// 全て操作を無効
		buttonAllEnabled(false);
		// 討伐戦用ポップアップ表示
		battle.closeQBAllWindow();
		// 全てのポップアップを閉じる
		closeAllPopup();
		// フェードアウト-カード
		fadeCard.GetComponent<UIPanel>().alpha = 0f;
		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);

		// Before this, fadeCard is snapped to 0 and then tweened to 0.5, so the dimming always
		// starts from clear even if a popup had left it dark.
		popupQBComplete.SetActive(true);
		Utility.SetLabelText(popupQBComplete, "LabelTitle", "討伐完了!");
		Utility.SetLabelText(popupQBComplete, "TitleName", "討伐者");
		Utility.SetLabelText(popupQBComplete, "LabelName", battle.last_member_name);
		Debug.Log(string.Format("QB_Complete : id={0}, name={1}", battle.last_member_unitId, battle.last_member_name));
		// The face sprite loads in a coroutine on this component, so it can appear after the popup
		// has opened.
		StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(popupQBComplete, "SpriteFace"), battle.last_member_unitId));
		Utility.SetBoxColliderEnabled(popupQBComplete, false);

		Utility.StartTween<TweenScale>(popupQBComplete, 0, (EventDelegate.Callback)(() => {
			// 入力待機の解除
			Utility.SetBoxColliderEnabled(popupQBComplete, true);
		}));
	}

	// OKボタンを押した
	public void OnPressQBComplete()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Utility.SetBoxColliderEnabled(popupQBComplete, false);

		// The INIT_RESULT step is requested only after the closing tween completes and the popup
		// is hidden.
		Utility.StartTween<TweenScale>(popupQBComplete, 1, (EventDelegate.Callback)(() => {
			// ポップアップクローズ
			popupQBComplete.SetActive(false);
			// ディレイ
			dungeon.nextStep(Dungeon.MAIN_STATUS.INIT_RESULT, 0f);
		}));
	}

	//------------------------------------------------------------
	// ゲームオーバー処理/討伐戦敗北処理
	//------------------------------------------------------------
	// ゲームオーバーウィンドウ-開始
	public void openGameOver(bool setTime)
	{
		// 入力待機
		dungeon.waitStep();
		// 全て操作を無効
		buttonAllEnabled(false);

		// Non-raid dungeons go straight to the game-over presentation. Raids first send QB_Leave.
		// On failure, only connectionMessageAction runs and no game-over window opens.
		if (!battle.isRaidDungeon) {
			// ゲームオーバー演出へ進む
			gameOver();
		} else {
			// 戦闘終了申請
			battle.QB_Leave(setTime, (bool result) => {
				if (!result) {
					battle.connectionMessageAction();
				} else {
					gameOver();
				}
			});
		}
	}

	/// <summary>
	/// Also re-entered from OnPressSurrenderNo and closeShopWindow. Non-raid spawns the GameOver
	/// animation. A raid moves to INTO_WAIT and opens the QB game-over popup with a live recovery
	/// countdown and crystal count. Both branches play the same two sounds.
	/// </summary>
	private void gameOver()
	{
		// 全て操作を無効
		buttonAllEnabled(false);

		if (!battle.isRaidDungeon) {
			// 入力待機
			dungeon.waitStep();
			// フェードイン-モンスター/ユニット
			Utility.SetTweenAlpha(fadeBattle, 0.2f, 0.5f, null);
			// ゲームオーバー用ウィンドウ表示
			cardResult.SetActive(true);
			// アニメーション
			Utility.CreatePrefab("GameOver", animGameOver, cardResult);
		} else {
			// ディレイ
			dungeon.nextStep(Dungeon.MAIN_STATUS.INTO_WAIT, 0f);
			// フェードイン-モンスター/ユニット
			Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);
			// ポップアップオープン
			popupQBGameOver.SetActive(true);
			// All labels are rewritten on each open because setQBLeaveTime replaces them with the
			// recovered wording once the countdown hits zero.
			Utility.SetLabelText(popupQBGameOver, "LabelTitle", "HPが0のため再戦不可");
			Utility.SetLabelText(popupQBGameOver, "LabelMsg1", "HP回復まであと");
			Utility.SetLabelText(popupQBGameOver, "LabelMsg2", "クリスタルを1個消費して\nHPを回復しますか?");
			Utility.SetLabelText(popupQBGameOver, "LabelMsg3", "クリスタル所持数");
			// "#,0" adds group separators. Example: 1234 shows "1,234".
			Utility.SetLabelText(popupQBGameOver, "LabelCrystal", getCrystalNum.ToString("#,0"));
			// 討伐ゲームオーバー - 離脱経過時間
			setQBLeaveTime();
			//
			Utility.SetBoxColliderEnabled(popupQBGameOver, false);

			Utility.StartTween<TweenScale>(popupQBGameOver, 0, (EventDelegate.Callback)(() => {
				// 入力待機の解除
				Utility.SetBoxColliderEnabled(popupQBGameOver, true);
			}));
		}

		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_LOST);
		SoundManager.Instance.PlaySE(SE_NUM.JIN_GAMEOVER);
	}

	// 討伐戦ゲームオーバー - 離脱経過時間
	private int getQBLeaveTime
	{
		// Seconds left until qbLeaveTime. The int cast truncates toward zero and the value turns
		// negative once the time has passed. Examples: 90.7 gives 90, and -3.2 gives -3.
		get { return (int)(battle.qbLeaveTime - DateTime.Now).TotalSeconds; }
	}
	// クリスタル所持数
	private int getCrystalNum
	{
		get {
			// Crystal data is read fresh on every access, and a null record counts as 0 crystals.
			var data = new TMemberCrystal().getData();
			return data == null ? 0 : data.num;
		}
	}
	// 討伐戦ゲームオーバー - 離脱経過時間
	private void setQBLeaveTime()
	{
		// Called every frame from LateUpdate in a raid, but it does work only while the QB
		// game-over popup is showing.
		if (popupQBGameOver.activeSelf) {
			TimeSpan time = battle.qbLeaveTime - DateTime.Now;
			// Negative spans are clamped to zero so the label never shows negative minutes or
			// seconds.
			if (time.TotalSeconds < 0) {
				time = new TimeSpan(0);
			}
			// Seconds are zero-padded. Example: 4 minutes 7 seconds shows "4分07秒".
			Utility.SetLabelText(popupQBGameOver, "LabelTime", string.Format("{0}分{1:D2}秒", time.Minutes, time.Seconds));

			// 戦闘可能になった場合
			if (time.TotalSeconds == 0) {
				Utility.SetLabelText(popupQBGameOver, "LabelTitle", "HPが回復しました");
				Utility.SetLabelText(popupQBGameOver, "LabelMsg2", "\n\n討伐戦に参戦しますか？");
				Utility.SetLabelText(popupQBGameOver, "LabelMsg3", string.Empty);
				Utility.SetLabelText(popupQBGameOver, "LabelCrystal", string.Empty);
			}
		}
	}

	// 復活(YES)
	public void OnPressRebornYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Utility.SetBoxColliderEnabled(popupQBGameOver, false);

		// Decision runs after the closing tween. Example: 0 crystals with getQBLeaveTime 45 opens
		// the shortage popup. 0 crystals with -2 rejoins for free. 3 crystals rejoin regardless of
		// the timer.
		Utility.StartTween<TweenScale>(popupQBGameOver, 1, (EventDelegate.Callback)(() => {
			popupQBGameOver.SetActive(false);
			if (getCrystalNum == 0) {
				if (getQBLeaveTime > 0) {
					// クリスタルがないので購入を促す
					openPanelCrystal();
				} else {
					// 再挑戦
					QBReborn();
				}
			} else {
				// 再挑戦
				QBReborn();
			}
		}));
	}

	// 再挑戦
	private void QBReborn()
	{
		// If QB_Recovery fails, the dungeon moves to GAME_OVER after 0.5. If it succeeds, both
		// overlays fade out and the battle continues.
		battle.QB_Recovery((bool result) => {
			if (!result) {
				dungeon.nextStep(Dungeon.MAIN_STATUS.GAME_OVER, 0.5f);
			} else {
				// フェードキール
				Utility.SetTweenAlpha(fadeBattle, 0.2f, 0f, null);
				Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);
				battle.Continue();
			}
		});
	}

	// 復活(NO)
	public void OnPressRebornNo()
	{
		// No sound here because surrenderYes plays the click. Unlike OnPressButtonToSurrenderYes,
		// this path does not call disableResume.
		Utility.SetBoxColliderEnabled(popupQBGameOver, false);
		// 諦める
		surrenderYes();
	}

	//------------------------------------------------------------
	// タイムオーバー処理
	//------------------------------------------------------------
	public void timeOver()
	{
		// 入力待機
		dungeon.waitStep();
		// 全て操作を無効
		buttonAllEnabled(false);
		// QBタイムオーバー → クリアかもしれないからチェック
		battle.QB_Before(true, (string result) => {
			// The result string from QB_Before decides the ending: "1602" opens the raid-complete
			// window, and any other value opens the time-over window.
			if (result == "1602") {
				openQBComplete();
			} else {
				openTimeOver();
			}
		});
	}

	// タイムオーバーウィンドウ-開始
	public void openTimeOver()
	{
		// 入力待機
		dungeon.waitStep();
		// 全て操作を無効
		buttonAllEnabled(false);
		// 討伐戦用ポップアップ表示
		battle.closeQBAllWindow();
		// 全てのポップアップを閉じる
		closeAllPopup();
		// フェードアウト-カード
		fadeCard.GetComponent<UIPanel>().alpha = 0f;
		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeBattle, 0.2f, 0.5f, null);
		// タイムオーバー用ウィンドウ表示
		cardResult.SetActive(true);
		// アニメーション
		Utility.CreatePrefab("TimeOver", animTimeOver, cardResult);
	}

	//------------------------------------------------------------
	// 討伐戦タイムオーバー
	//------------------------------------------------------------
	public void openQBTimeOver()
	{
		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);
		// ポップアップオープン
		popupQBTimeOver.SetActive(true);
		// 全て操作を可能に
		Utility.SetBoxColliderEnabled(popupQBTimeOver, true);
	}

	// OKボタンを押した
	public void OnPressQBReturn()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// Hidden immediately with no closing tween, then the step moves to INIT_TIMEOVER.
		popupQBTimeOver.SetActive(false);
		// ディレイ
		dungeon.nextStep(Dungeon.MAIN_STATUS.INIT_TIMEOVER, 0f);
	}

	//------------------------------------------------------------
	// コンティニュー処理
	//------------------------------------------------------------

	// パネル表示
	public void openPanelContinue()
	{
		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);
		// ポップアップオープン
		popupContinue.SetActive(true);
		// A random game-over tip fills the title slot.
		Utility.SetLabelText(popupContinue, "LabelTitle", tipsGameOver[UnityEngine.Random.Range(0, tipsGameOver.Length)]);
		Utility.SetLabelText(popupContinue, "LabelMsg1", "クリスタルを1個使用して\nコンティニューしますか?");
		Utility.SetLabelText(popupContinue, "LabelMsg2", "【所持クリスタル】");
		Utility.SetLabelText(popupContinue, "LabelCrystal", getCrystalNum.ToString("#,0"));
		//
		Utility.SetBoxColliderEnabled(popupContinue, false);

		Utility.StartTween<TweenScale>(popupContinue, 0, (EventDelegate.Callback)(() => {
			// 入力待機の解除
			Utility.SetBoxColliderEnabled(popupContinue, true);
		}));
	}

	// はい
	public void OnPressContinueYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Utility.SetBoxColliderEnabled(popupContinue, false);

		// After closing, 0 crystals sends the player to the shortage popup. Otherwise a retry
		// request is posted. "0200" clears both overlays and resumes the battle. Any other result
		// code goes to connectionMessageAction and the battle stays stopped.
		Utility.StartTween<TweenScale>(popupContinue, 1, (EventDelegate.Callback)(() => {
			popupContinue.SetActive(false);

			if (getCrystalNum == 0) {
				// クリスタルがないので購入を促す
				openPanelCrystal();
			} else {
				// クリスタル使用
				StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/item/dungeon_retry", null, (string json, string result) => {
					if (result != "0200") {
						battle.connectionMessageAction(result);
					} else {
						// フェードキール
						Utility.SetTweenAlpha(fadeBattle, 0.2f, 0f, null);
						Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);
						battle.Continue();
					}
				}, false, false, true));
			}
		}));
	}

	// いいえ
	public void OnPressContinueNo()
	{
		// Declining to continue leads to the surrender confirmation, wired to OnPressSurrenderYes
		// and OnPressSurrenderNo.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		Utility.SetBoxColliderEnabled(popupContinue, false);

		Utility.StartTween<TweenScale>(popupContinue, 1, (EventDelegate.Callback)(() => {
			// ポップアップクローズ
			popupContinue.SetActive(false);
			// 最終確認
			openPanelSurrender();
		}));
	}

	// 諦める(確認)
	private void openPanelSurrender()
	{
		// 文字入れ替え
		setPanelSurrender(OnPressSurrenderYes, OnPressSurrenderNo);
		// setPanelSurrender has just enabled the colliders, so they are turned off again until the
		// open tween ends.
		Utility.SetBoxColliderEnabled(popupSurrender, false);

		Utility.StartTween<TweenScale>(popupSurrender, 0, (EventDelegate.Callback)(() => {
			Utility.SetBoxColliderEnabled(popupSurrender, true);
		}));
	}

	// 諦める - はい
	public void OnPressSurrenderYes()
	{
		// Resume data is disabled before leaving for the main menu.
		battle.tmResume.disableResume(false);
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SoundManager.Instance.StopFadeOutBGM(0.5f);

		Utility.SetBoxColliderEnabled(popupSurrender, false);
		// メインメニューへ
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	// 諦める - いいえ
	public void OnPressSurrenderNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		// Declining to surrender clears both overlays, closes the popup, then re-enters gameOver.
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);
		Utility.SetTweenAlpha(fadeBattle, 0.2f, 0f, null);
		Utility.SetBoxColliderEnabled(popupSurrender, false);

		Utility.StartTween<TweenScale>(popupSurrender, 1, (EventDelegate.Callback)(() => {
			// ポップアップクローズ
			popupSurrender.SetActive(false);
			// ゲームオーバーへ
			gameOver();
		}));
	}

	//------------------------------------------------------------
	// クリスタル不足処理
	//------------------------------------------------------------

	// パネル表示
	public void openPanelCrystal()
	{
		// The shop host is activated together with the shortage popup, so the shop prefab is live
		// before openCrystalShop runs.
		popupCrystal.SetActive(true);
		popupShopWindow.SetActive(true);
		Utility.SetLabelText(popupCrystal, "LabelTitle", "クリスタル不足");
		Utility.SetLabelText(popupCrystal, "LabelMsg1", "クリスタルが足りません");
		Utility.SetLabelText(popupCrystal, "LabelMsg2", "クリスタル購入画面に移動します");
		//
		Utility.SetBoxColliderEnabled(popupCrystal, false);

		Utility.StartTween<TweenScale>(popupCrystal, 0, (EventDelegate.Callback)(() => {
			Utility.SetBoxColliderEnabled(popupCrystal, true);
		}));
	}
	
	// OKボタンを押した
	public void OnPressCrystalOK()
	{
		// The shop opens only after the closing tween finishes and the popup is hidden.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Utility.SetBoxColliderEnabled(popupCrystal, false);

		//隠す
		Utility.StartTween<TweenScale>(popupCrystal, 1, (EventDelegate.Callback)(() => {
			// ポップアップクローズ
			popupCrystal.SetActive(false);
			// クリスタルショップを開く
			openCrystalShop();
		}));
	}

	// 獲得ミッションを閉じる
	public void OnPressMissionClose()
	{
		// Forwards the close request to Battle.
		battle.closeGorgeousMission();
	}

	// クリスタルショップを開く
	private void openCrystalShop()
	{
		// shopWindow is null in the tutorial, so nothing opens there.
		if (shopWindow != null) {
			StartCoroutine(shopWindow.openWindow());
		}
	}

	// クリスタルショップを閉じる
	public void closeShopWindow()
	{
		// データのリフレッシュ
		shopWindow.reInitialize();

		// 購入した本人以外は元に戻す
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);
		// After the shop closes, gameOver runs again. In a raid, the popup therefore shows a
		// freshly read crystal count.
		Utility.SetTweenAlpha(fadeBattle, 0.2f, 0f, null);
		// ゲームオーバーへ
		gameOver();
	}

	//------------------------------------------------------------
	// 汎用メッセージ
	//------------------------------------------------------------

	// パネル表示(メッセージ-ポップアップ)
	public void openMessage(MESSAGE_WINDOW type, string title, string message, Action<bool> callback = null, Dungeon.Layers layer = Dungeon.Layers.POPUP)
	{
		// エラーコールバックに登録
		errorCallback = callback;
		// 停止処理
		dungeon.pause = true;
		// 全て操作を有効/無効
		buttonAllEnabled(false);
		// 共通処理
		string[] buttonNames = new string[] { "ButtonOK", "ButtonOK2", "ButtonReturn", "ButtonYes", "ButtonNo", "ButtonRetry" };
		// Every button starts hidden. A window type not handled in the switch shows a popup with
		// no buttons at all.
		bool[] setActives = new bool[buttonNames.Length];
		// TYPE_OK shows ButtonOK, TYPE_OK_BACK shows ButtonOK2 and ButtonReturn, TYPE_YES_NO shows
		// ButtonYes and ButtonNo, and TYPE_RETRY shows ButtonRetry.
		switch (type) {
		case MESSAGE_WINDOW.TYPE_OK:    setActives[0] = true;                      break;// : OKのみ         ([OK]        / ==)
		case MESSAGE_WINDOW.TYPE_OK_BACK:  setActives[1] = setActives[2] = true;   break;// : OK+戻る         ([戻る][OK]  / ==)
		case MESSAGE_WINDOW.TYPE_YES_NO:   setActives[3] = setActives[4] = true;   break;// : YES+NO         ([YES][NO]   / ==)
		case MESSAGE_WINDOW.TYPE_RETRY: setActives[5] = true;                   break;// : OK+やり直し    ([やり直し] / ===)
		}
		popupMessage.SetActive(true);
		// The layer sets which elements draw over which. Callers can raise it above the default
		// POPUP layer.
		Utility.SetLayer(popupMessage, null, (int)layer);		// 表示順を制御する番号指定
		// Full scale is set directly, so the message appears without an opening animation.
		popupMessage.transform.localScale = Vector3.one;		// 開くアニメーションしなくする
		// ボタン制御
		for (int i = 0; i < buttonNames.Length; i++) {
			Utility.SetActive(popupMessage, buttonNames[i], setActives[i]);
		}
		Utility.SetLabelText(popupMessage, "LabelTitle", title);
		Utility.SetLabelText(popupMessage, "LabelMessage", message);
	}

	// メッセージを閉じる
	private void closeMessage()
	{
		// All six message buttons end up here, so the buttons differ only in appearance. The popup
		// then unpauses the dungeon and re-enables controls, subject to the tutorial rule in
		// buttonAllEnabled.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		Utility.StartTween<TweenScale>(popupMessage, 0, (EventDelegate.Callback)(() => {
			// ポップアップクローズ
			popupMessage.SetActive(false);
			// 停止処理
			dungeon.pause = false;
			// 全て操作を有効/無効
			buttonAllEnabled(true);
			// エラーコールバックがあれば呼ぶ
			if (errorCallback != null) {
				// The callback receives false whichever button closed the message.
				errorCallback(false);
			}
		}));
	}

	// OKボタンを押した
	public void OnPressMessageOK()		{ closeMessage(); }
	// OKボタンを押した
	public void OnPressMessageOK2()		{ closeMessage(); }
	// 戻るボタンを押した
	public void OnPressMessageReturn()	{ closeMessage(); }
	// YESボタンを押した
	public void OnPressMessageYes()		{ closeMessage(); }
	// NOボタンを押した
	public void OnPressMessageNo()		{ closeMessage(); }
	// やり直しボタンを押した
	public void OnPressMessageRetry()	{ closeMessage(); }

	//------------------------------------------------------------
	// 属性ウィンドウ
	//------------------------------------------------------------
	
	// パネル表示(属性一覧)
	public void openAttributeWindow()
	{
		// 停止処理
		dungeon.pause = true;
		// 全て操作を有効/無効
		buttonAllEnabled(false);
		// ポップアップオープン
		popupAttribute.SetActive(true);
		// Only the close button is offered in this battle context.
		Utility.SetActive(popupAttribute, "ButtonBack", false);		// 戻る無効
		Utility.SetActive(popupAttribute, "ButtonClose", true);		// 閉じる有効
		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// 明細ウィンドウを表示
		popupAttribute.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);		// 開くアニメーションする
		// Scale is first shrunk to 0.01 so the open tween grows the window from almost nothing. No
		// callback is needed because the colliders were never disabled.
		Utility.StartTween<TweenScale>(popupAttribute, 0, null);
	}

	// 属性ウィンドウを閉じた
	public void closeAttributeWindow()
	{
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		// フェードキール
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);

		// ポップアップを消す
		Utility.StartTween<TweenScale>(popupAttribute, 1, (EventDelegate.Callback)(() => {
			// Unpausing and re-enabling controls wait until the closing tween completes.
			popupAttribute.SetActive(false);
			// 停止処理
			dungeon.pause = false;
			// 全て操作を有効/無効
			buttonAllEnabled(true);
		}));
	}

	//------------------------------------------------------------
	// 討伐獲得報酬ウィンドウ
	//------------------------------------------------------------

	// パネル表示(討伐獲得報酬一覧)
	public void oenGetItemWindow()
	{
		// 停止処理
		dungeon.pause = true;
		// 全て操作を有効/無効
		buttonAllEnabled(false);
		// ポップアップオープン
		popupGetItem.SetActive(true);
		Utility.SetLabelText(popupGetItem, "LabelTitle", "獲得報酬一覧");
		// Fills the same reward fields that the surrender confirmation uses.
		setGetItems(popupGetItem);

		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// 明細ウィンドウを表示
		popupGetItem.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);		// 開くアニメーションする
		Utility.StartTween<TweenScale>(popupGetItem, 0, null);
	}

	// 討伐獲得報酬一覧ウィンドウを閉じた
	public void closeGetItemWindow()
	{
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		// フェードキール
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);

		// ポップアップを消す
		Utility.StartTween<TweenScale>(popupGetItem, 1, (EventDelegate.Callback)(() => {
			// Same close sequence as the attribute window.
			popupGetItem.SetActive(false);
			// 停止処理
			dungeon.pause = false;
			// 全て操作を有効/無効
			buttonAllEnabled(true);
		}));
	}

	// ダンジョン名
	private string dungeonName
	{
		// Read fresh from master data on each access, keyed by the battle's dungeon type and id.
		get { return DataManager.Instance.GetMDungeonList(battle.dungeonType, battle.dungeonId).name; }
	}
	private string stageName
	{
		// Same lookup for the current stage name.
		get { return DataManager.Instance.GetMStageList(battle.dungeonType, battle.stageId).name; }
	}

	//------------------------------------------------------------
	// メニューボタン
	//------------------------------------------------------------
	
	// パネル表示(メニュー)
	public void OnPressButtonToMenu()
	{
		// Card sprites are disabled while the menu is open, and OnPressButtonToCloseMenu
		// re-enables them.
		panCard.disabledCardSprite();
		// 停止処理
		dungeon.pause = true;
		// 全て操作を有効/無効
		buttonAllEnabled(false);
		// 諦める表示を削除
		popupSurrender.SetActive(false);
		// Scale is reset in case a surrender popup was left shrunk by an earlier closing tween.
		popupSurrender.transform.localScale = Vector3.one;
		// ポップアップオープン
		popupMenu.SetActive(true);
		Utility.SetLabelText(popupMenu, "LabelTitle", "メニュー");
		Utility.SetBoxColliderEnabled(popupMenu, false);

		if (battle.isRaidDungeon) {
			Utility.SetActive(popupMenu, "Normal", false);
			Utility.SetActive(popupMenu, "Quest", true);
			Utility.SetLabelText(popupMenu, "Quest/LabelQuest", battle.QuestName);
			UISprite retBtn = Utility.GetObject<UISprite>(popupMenu, "Quest/ButtonReturn");
			// In a raid, the return button is greyed while mainStep is INTO_PLAY. The matching
			// collider is disabled in the tween callback after the whole popup is enabled, because
			// that order keeps the blanket enable from switching it back on.
			if (dungeon.mainStep != Dungeon.MAIN_STATUS.INTO_PLAY) {
				retBtn.color = new Color32(255, 255, 255, 255);
			} else {
				retBtn.color = new Color32(128, 128, 128, 255);
			}
		} else {
			Utility.SetActive(popupMenu, "Normal", true);
			Utility.SetActive(popupMenu, "Quest", false);
			Utility.SetLabelText(popupMenu, "Normal/LabelDungeon", dungeonName);
			// Example: stage "Forest", turn 3 of 5 gives "Forest (3/5)".
			Utility.SetLabelText(popupMenu, "Normal/LabelStage", string.Format("{0} ({1}/{2})", stageName, battle.tmResume.turnNow, battle.tmResume.turnMax));
		}

		// フェードイン-モンスター/ユニット
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0.5f, null);
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// 明細ウィンドウを表示
		Utility.StartTween<TweenScale>(popupMenu, 0, (EventDelegate.Callback)(() => {
			Utility.SetBoxColliderEnabled(popupMenu, true);
			if (battle.isRaidDungeon && dungeon.mainStep == Dungeon.MAIN_STATUS.INTO_PLAY) {
				Utility.SetBoxColliderEnabled(popupMenu, "Quest/ButtonReturn", false);
			}
		}));
	}

	// メニューを閉じた
	public void OnPressButtonToCloseMenu()
	{
		// Undoes the card-sprite disabling done when the menu opened.
		panCard.enabledCardSprite();
		// SEを鳴らす
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		// フェードキール
		Utility.SetTweenAlpha(fadeCard, 0.2f, 0f, null);

		// ポップアップを消す
		Utility.StartTween<TweenScale>(popupMenu, 1, (EventDelegate.Callback)(() => {
			popupMenu.SetActive(false);
			// 停止処理
			dungeon.pause = false;
			// 全て操作を有効/無効
			buttonAllEnabled(true);
		}));
	}

	// ユニット育成へ
	public void OnPressButtonToTraining()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Stores the scene name under "MainMenu.NextScene" before moving to the MAIN_MENU step.
		PlayerPrefs.SetString("MainMenu.NextScene", "UnitTraining");
		// メインメニューへ
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	// 編成画面へ
	public void OnPressButtonToUEdit()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Same as the training button, but with "UnitEdit".
		PlayerPrefs.SetString("MainMenu.NextScene", "UnitEdit");
		// メインメニューへ
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	// オプション表示(メニュー-オプション)
	public void OnPressButtonToOption()
	{
		// The menu stays visible underneath with its colliders off. OnPressButtonToBackMenu hides
		// the options and re-enables the menu.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// メニュー閉じる
		Utility.SetBoxColliderEnabled(popupMenu, false);
		// ポップアップオープン
		popupOption.SetActive(true);
		Utility.SetLabelText(popupOption, "LabelTitle", "オプション");
		Utility.SetLabelText(popupOption, "BGM/LabelBGM", "BGM");
		Utility.SetLabelText(popupOption, "SE/LabelSE", "SE");
		Utility.SetLabelText(popupOption, "VOICE/LabelVOICE", "VOICE");
		Utility.SetLabelText(popupOption, "EASY/LabelEASY", "簡易操作");
		Utility.SetLabelText(popupOption, "AUTO/LabelAUTO", "AUTOバトル");

		// Draws each on/off button from the saved preferences.
		initOption();
	}

	// 諦める(確認)(メニュー-諦める)
	public void OnPressButtonToSurrender()
	{
		// From the menu, yes means surrender and no returns to the menu. The continue flow wires
		// the same popup differently.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// メニュー閉じる
		Utility.SetBoxColliderEnabled(popupMenu, false);
		// 文字入れ替え
		setPanelSurrender(OnPressButtonToSurrenderYes, OnPressButtonToBackMenu);
	}
	/// <summary>
	/// EventDelegate.Set replaces any existing onClick handlers, so one popup serves both the menu
	/// and continue paths with whichever yes/no pair was passed last.
	/// </summary>
	private void setPanelSurrender(EventDelegate.Callback yes, EventDelegate.Callback no)
	{
		popupSurrender.SetActive(true);
		Utility.SetBoxColliderEnabled(popupSurrender, true);
		EventDelegate.Set(Utility.GetObject<UIEventTrigger>(popupSurrender, "ButtonYes").onClick, yes);
		EventDelegate.Set(Utility.GetObject<UIEventTrigger>(popupSurrender, "ButtonNo").onClick, no);
		Utility.SetLabelText(popupSurrender, "LabelTitle", "本当に諦めますか？");
		// The message line is the heading for the reward list filled below.
		Utility.SetLabelText(popupSurrender, "LabelMsg", "獲得報酬一覧");
		setGetItems(popupSurrender);
	}

	/// <summary>
	/// Shared by the reward window and the surrender confirmation, so both show the same
	/// experience, coin and item summary.
	/// </summary>
	private void setGetItems(GameObject root)
	{
		// Example: 12345 experience shows " x 12,345".
		Utility.SetLabelText(root, "LabelExp", string.Format(" x {0:#,0}", battle.tmResume.getExpNum));
		// Coins are shown as the collected amount plus three per combo. Example: 1500 coins with
		// battleAllCombo 20 shows " x 1,500 + 60".
		Utility.SetLabelText(root, "LabelCoin", string.Format(" x {0:#,0} + {1:#,0}", battle.tmResume.getCoinNum, battle.tmResume.battleAllCombo * 3));

		// アイテムは10まで
		for (int i = 1; i <= 10; i++) {
			// アイテム画像
			UISprite sprite = Utility.GetObject<UISprite>(root, "Items/" + i);
			// 獲得していない場合は透明にする
			if (i > battle.tmResume.getBoxNum) {
				// Slots beyond the box count are hidden. Example: getBoxNum 4 shows slots 1 to 4
				// and hides 5 to 10.
				sprite.enabled = false;
			} else {
				// 獲得している場合は表示してアイテムによって画像を変更
				sprite.enabled = true;
				// drop_flgs is indexed from 1, matching the slot name, so it must hold entries up
				// to getBoxNum.
				var item = battle.tmBattle.drop_flgs[i];
				switch (item.type) {
				case ITEM.TYPE.UNIT:	StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(sprite.gameObject, item.id));	break;
				case ITEM.TYPE.EQUIP:	StartCoroutine(battle.atlasManager.SetEquipListAtlas(sprite.gameObject, item.id));	break;
				// Plain items use their id as the sprite name, and crystals use the fixed sprite
				// named "7". Other types keep whatever sprite the slot already had.
				case ITEM.TYPE.ITEM:	sprite.spriteName = string.Format("{0}", item.id);	break;
				case ITEM.TYPE.CRYSTAL: sprite.spriteName = string.Format("{0}", 7); break;
				}
			}
		}
	}

	// アイテムを押した
	public void onClick_GetItem(int id)
	{
		// id is the slot number from the button. Only unit and equipment drops open a detail view,
		// and other types are only logged.
		var item = battle.tmBattle.drop_flgs[id];
		Debug.Log(item.type + "/" + item.id);
		switch (item.type) {
		case ITEM.TYPE.UNIT:	panelDetail.GetComponent<Detail>().UnitMasterDetail(item.id);	break;
		case ITEM.TYPE.EQUIP:	panelDetail.GetComponent<Detail>().EquipMasterDetail(item.id);	break;
		}
	}

	/// <summary>
	/// Disables resume data, then runs the common surrender steps.
	/// </summary>
	public void OnPressButtonToSurrenderYes()
	{
		battle.tmResume.disableResume(false);
		Utility.SetBoxColliderEnabled(popupSurrender, false);
		surrenderYes();
	}

	/// <summary>
	/// Fades the BGM over 0.5 and returns to the main menu step. Both surrender paths end here.
	/// </summary>
	private void surrenderYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SoundManager.Instance.StopFadeOutBGM(0.5f);
		// メインメニューへ
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}

	// もとに戻る(諦める->メニュー)
	public void OnPressButtonToBackMenu()
	{
		// Used as the "no" of the menu-side surrender popup and as the way back from options. It
		// hides both popups whichever one was open.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		// ポップアップを元の階層へ戻す
		Utility.SetBoxColliderEnabled(popupMenu, true);
		popupOption.SetActive(false);
		popupSurrender.SetActive(false);
	}

	// 中断する(メニュー-戻る)
	public void OnPressButtonToReturn()
	{
		// Colliders go off first so a second tap cannot request the step twice.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Utility.SetBoxColliderEnabled(popupMenu, false);
		SoundManager.Instance.StopFadeOutBGM(0.5f);
		// メインメニューへ
		dungeon.nextStep(Dungeon.MAIN_STATUS.MAIN_MENU, 0f);
	}


	//------------------------------------------------------------
	// オプションボタン
	//------------------------------------------------------------
	
	// パネル表示(メニュー-オプション)
	public void OnPressButtonToBgmOn()		{ updateOption(0, false); }
	/// <summary>
	/// Each On button stores false and each Off button stores true, and initOption reads the same
	/// keys back.
	/// </summary>
	public void OnPressButtonToBgmOff()		{ updateOption(0, true);  }
	public void OnPressButtonToSeOn()		{ updateOption(1, false); }
	public void OnPressButtonToSeOff()		{ updateOption(1, true);  }
	public void OnPressButtonToVoiceOn()	{ updateOption(2, false); }
	public void OnPressButtonToVoiceOff()	{ updateOption(2, true);  }
	public void OnPressButtonToEasyOn()		{ updateOption(3, false); }
	public void OnPressButtonToEasyOff()	{ updateOption(3, true);  }
	public void OnPressButtonToAutoOn()		{ updateOption(4, false); }
	public void OnPressButtonToAutoOff()	{ updateOption(4, true);  }

	/// <summary>
	/// type selects the preference: 0 BGM, 1 SE, 2 VOICE, 3 EASY, 4 AUTO. Any other value saves
	/// nothing but still plays the click and redraws.
	/// </summary>
	private void updateOption(int type, bool flag)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		switch (type) {
		case 0: PlayerPrefsBool.SetBool("Sound.BGM", flag);		break;
		case 1: PlayerPrefsBool.SetBool("Sound.SE", flag);		break;
		case 2: PlayerPrefsBool.SetBool("Sound.VOICE", flag);	break;
		case 3: PlayerPrefsBool.SetBool("Play.EASY", flag);		break;
		case 4: PlayerPrefsBool.SetBool("Play.AUTO", flag);		break;
		}

		// Writes the preferences to storage at once rather than waiting for the application to
		// quit.
		PlayerPrefs.Save();

		// オーディオ再設定
		if (type < 3) {
			// Only the three sound options (types 0 to 2) need the volume reapplied.
			SoundManager.Instance.UpdateSoundVolume();
		}
		// 表示更新
		initOption();
	}

	private void initOption()
	{
		// Sprites are matched by GameObject name. GetComponentsInChildren without includeInactive
		// skips inactive objects, so hidden buttons are not updated.
		var list = popupOption.GetComponentsInChildren<UISprite>();
		foreach (var sprite in list) {
			switch (sprite.name) {
			// A true flag gives "on_btn_bl-hd" to the On button and "off_btn-hd" to the Off
			// button, and false swaps them. The same pattern repeats for each option.
			case "ccOptionBgmOn":	sprite.spriteName = PlayerPrefsBool.GetBool("Sound.BGM")	? "on_btn_bl-hd" : "on_btn-hd";		break;
			case "ccOptionBgmOff":	sprite.spriteName = PlayerPrefsBool.GetBool("Sound.BGM")	? "off_btn-hd" : "off_btn_bl-hd";	break;
			case "ccOptionSeOn":	sprite.spriteName = PlayerPrefsBool.GetBool("Sound.SE")		? "on_btn_bl-hd" : "on_btn-hd";		break;
			case "ccOptionSeOff":	sprite.spriteName = PlayerPrefsBool.GetBool("Sound.SE")		? "off_btn-hd" : "off_btn_bl-hd";	break;
			case "ccOptionVoiceOn":	sprite.spriteName = PlayerPrefsBool.GetBool("Sound.VOICE")	? "on_btn_bl-hd" : "on_btn-hd";		break;
			case "ccOptionVoiceOff":sprite.spriteName = PlayerPrefsBool.GetBool("Sound.VOICE")	? "off_btn-hd" : "off_btn_bl-hd";	break;
			case "ccOptionEasyOn":	sprite.spriteName = PlayerPrefsBool.GetBool("Play.EASY")	? "on_btn_bl-hd" : "on_btn-hd";		break;
			case "ccOptionEasyOff":	sprite.spriteName = PlayerPrefsBool.GetBool("Play.EASY")	? "off_btn-hd" : "off_btn_bl-hd";	break;
			case "ccOptionAutoOn":	sprite.spriteName = PlayerPrefsBool.GetBool("Play.AUTO")	? "on_btn_bl-hd" : "on_btn-hd";		break;
			case "ccOptionAutoOff":	sprite.spriteName = PlayerPrefsBool.GetBool("Play.AUTO")	? "off_btn-hd" : "off_btn_bl-hd";	break;
			}
		}
	}
}
