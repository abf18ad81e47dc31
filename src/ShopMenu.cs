/*
 * Drives the shop screen. Update runs a step counter that builds the ShopWindow, waits for it and
 * the scene loader, plays the loading outro and then turns input back on. Recovery, slot
 * extension, gold exchange and boost each follow one pattern: the open method checks local member
 * data and either has ShopWindow show a message or fills and opens a dialog panel. That panel's
 * Yes handler posts to the server and, when the result is "0200", switches the dialog to its
 * result layout and refreshes the main menu. openDialog and closeDialog share panelFade and turn
 * colliders off and on around scale tweens, while the boost buttons stay greyed out during a
 * countdown that Update runs on labelBoostTime.
 */
using UnityEngine;
using System;
using System.Collections;

public class ShopMenu : MonoBehaviour
{

	/// <summary>
	/// isUnitOver refuses an extension when one more step would pass the cap: 195 slots gives 195 +
	/// 5 = 200 and is allowed, but 200 slots gives 205 &gt; 200 and is refused.
	/// </summary>
	private const int MAX_UNIT_NUM = 200;
	private const int ADD_UNIT_NUM = 5;
	/// <summary>
	/// Gold cap and base gold per crystal; during the money-up campaign the base amount is
	/// multiplied by the campaign bonus in isGoldOver and openGold.
	/// </summary>
	private const int MAX_GOLD_NUM = 999999999;
	private const int ADD_GOLD_NUM = 30000;
	private const int BOOST1_USE_NUM = 1;
	private const int BOOST1_HOUR = 1;
	private const int BOOST2_USE_NUM = 3;
	private const int BOOST2_HOUR = 12;

	[SerializeField]
	private GameObject prefabShopWindow;
	[SerializeField]
	private GameObject GUIPanel;
	[SerializeField]
	private GameObject panelShop;
	[SerializeField]
	private GameObject panelFade;
	[SerializeField]
	private GameObject panelWindow;
	[SerializeField]
	private GameObject panelReward;
	[SerializeField]
	private GameObject panelRecovery;
	[SerializeField]
	private GameObject panelExtension;
	[SerializeField]
	private GameObject panelGold;
	[SerializeField]
	private GameObject panelBoost1;
	[SerializeField]
	private GameObject panelBoost2;
	[SerializeField]
	private GameObject panelReview;
	[SerializeField]
	private GameObject shopMenuBg;
	[SerializeField]
	private GameObject CharacterSprite;

	/// <summary>
	/// Looked up only in step 2 of Update, so step 3 depends on step 2 having set it.
	/// </summary>
	private LoadingCardManager loadingManager;
	private ShopWindow shopWindow;
	private t_members tMember;

	/// <summary>
	/// Values used by Update: 0 builds the screen, 2 waits for the window and loader, 3 waits for
	/// the outro, and 4 or higher is idle.
	/// </summary>
	private int shopStep;
	private int showWait;

	/// <summary>
	/// Counts cached when a dialog opens, so the Yes handler can show them as the "before" value
	/// next to a fresh read.
	/// </summary>
	private int crystalNum;
	private int unitMax;
	private int goldNum;

	/// <summary>
	/// Label of the running boost's button; null whenever no countdown is shown.
	/// </summary>
	private UILabel labelBoostTime;
	private float boostTimeSeconds;
	/// <summary>
	/// 1-based index into ShopWindow.getMBoosts(), taken from the pressed button's name and sent as
	/// m_boost_id.
	/// </summary>
	private int pushMBoostId = 1;

	protected void Awake()
	{
		shopStep = 0;
		// Hides the reward sprite when the offer flag is off.
		if (!NoahHandler.offerFlag)
		{
			panelReward.transform.FindChild("SpriteReward").gameObject.SetActive(false);
		}
	}

	protected void Update()
	{
		switch (shopStep)
		{
		case 0:
			// Screen colliders stay off until step 3 sees the outro finish.
			Utility.SetBoxColliderEnabled(gameObject, false);
			initShopMenu();
			break;

		case 2:
			// Waits until ShopWindow reports it has loaded and no scene switch is in progress.
			if (shopWindow.initFinished && !SceneLoader.instance.sceanLoaderStart)
			{
				loadingManager = GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>();
				loadingManager.PlayOutro();
				shopStep++;
				shopMenuBg.transform.GetComponent<TweenScale>().enabled = true;
				CharacterSprite.transform.GetComponent<TweenPosition>().enabled = true;
				CharacterSprite.transform.GetComponent<TweenAlpha>().enabled = true;
				SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_SHOP);

				// Seeds the countdown that the block at the end of Update runs.
				boostTimeSeconds = shopWindow.getBoostTimeSecond();
				if (boostTimeSeconds > 0f)
				{
					setActiveBoostButton(false);
				}
				else
				{
					setActiveBoostButton(true);
				}
			}
			break;

		case 3:
			// The outro is over: input is re-enabled and the boost buttons are set from the
			// current countdown value.
			if (!loadingManager.isPlaying)
			{
				Utility.SetBoxColliderEnabled(gameObject, true);
				if (boostTimeSeconds > 0f)
				{
					setActiveBoostButton(false);
				}
				else
				{
					setActiveBoostButton(true);
				}
				shopStep++;
			}
			break;
		}

		// Counts down each frame while a boost label is tracked.
		if (labelBoostTime != null && boostTimeSeconds > 0f)
		{
			// Subtracts the frame time first; once it reaches zero, setActiveBoostButton(true)
			// clears the label and seconds, which stops the countdown.
			if ((boostTimeSeconds -= Time.deltaTime) > 0f)
			{
				labelBoostTime.text = Utility.changeSecondsToTime(boostTimeSeconds);
			}
			else
			{
				setActiveBoostButton(true);
			}
		}
	}

	// ショップメニュー画面を初期化
	private void initShopMenu()
	{
		// Moves step 0 to 1 and, at the end, to 2, so the next frame's Update enters the wait in
		// case 2.
		shopStep++;

		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN);

		// iPhone X 対応
		int newPosY = transform.root.GetComponent<UIRoot>().manualHeight;
		// Shifts the panel by half the height above 960: with manualHeight 1136 it moves up by
		// (1136 - 960) / 2 = 88; integer division drops the half unit for odd differences.
		GUIPanel.transform.localPosition += new Vector3(0f, (newPosY - 960) / 2);

		// タイトル
		Utility.SetLabelText(GUIPanel, "TopLeft/Titlebar/Label", "ショップ");

		// ダイアログは非表示
		panelRecovery.SetActive(false);
		panelExtension.SetActive(false);
		panelGold.SetActive(false);

		// ウィンドウの生成
		GameObject objWindow = Utility.CreatePrefab("ShopWindow", prefabShopWindow, panelWindow);
		shopWindow = Utility.GetObject<ShopWindow>(objWindow);
		// Closing the window calls back into closeShopWindow, which undoes the fade and collider
		// changes made in openShopWindow.
		shopWindow.setCloseEvent(new EventDelegate.Callback(closeShopWindow));
		updateMainMenu();

		shopStep++;
	}

	// メインメニュー画面を更新
	private void updateMainMenu()
	{
		// メインメニューマネージャーを取得
		GameObject obj = GameObject.Find("MenuManager");

		// メインメニュー画面の更新
		if (obj != null)
		{
			// Tmemberデータの更新
			SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
			// Member data is reloaded before the navigation bar is refreshed, so it shows
			// post-purchase values; if no MenuManager object exists, nothing is refreshed.
			MainMenuManager menuManager = obj.GetComponent<MainMenuManager>();
			menuManager.UpdateGlobalNaviInformation();
		}
	}

	// 会員データを取得
	private void getMemberData()
	{
		// Reloads the member record on every call; the properties below call it so each read sees
		// the latest local data.
		tMember = new TMember().getData();
	}

	// クリスタル数
	private int getCrystalNum
	{
		get
		{
			t_member_crystals tmc = new TMemberCrystal().getData();
			// A missing crystal record counts as zero crystals.
			return (tmc == null) ? 0 : tmc.num;
		}
	}

	// 体力最大
	private bool isActMax
	{
		get
		{
			getMemberData();
			return (tMember.act_now == tMember.act_max);
		}
	}

	// 所持数最大
	private int getUnitMax
	{
		get
		{
			getMemberData();
			return tMember.unit_max;
		}
	}

	// 追加不可
	private bool isUnitOver
	{
		get
		{
			// Reads the cached unitMax, so openExtension must set unitMax before this check.
			return (unitMax + ADD_UNIT_NUM > MAX_UNIT_NUM);
		}
	}

	// 所持ゴールド
	private int getGoldNum
	{
		get
		{
			getMemberData();
			return tMember.money;
		}
	}

	// 追加不可
	private bool isGoldOver
	{
		get
		{
			int powerBonus;
			// With a campaign the bonus multiplies the amount: at 999,950,000 gold, 30,000 more
			// fits under the cap but a bonus of 2 (60,000) exceeds it and is refused; goldNum must
			// be set first.
			if (Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_SHOP, out powerBonus))
			{
				return (goldNum + ADD_GOLD_NUM * powerBonus > MAX_GOLD_NUM);
			}
			return (goldNum + ADD_GOLD_NUM > MAX_GOLD_NUM);
		}
	}

	// 戻る
	public void onPressBack()
	{
		// Ignored while a scene switch is already under way.
		if (!SceneLoader.instance.sceanLoaderStart)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
			SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
	}

	// ショップウィンドウを開く
	public void openShopWindow()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Utility.GetObject<UIPanel>(panelFade).alpha = 0.5f;
		// Screen colliders stay off until closeShopWindow turns them back on.
		Utility.SetBoxColliderEnabled(gameObject, false);
		StartCoroutine(shopWindow.openWindow());
	}

	// ショップウィンドウを閉じる
	public void closeShopWindow()
	{
		shopWindow.reInitialize();
		Utility.GetObject<UIPanel>(panelFade).alpha = 0f;
		Utility.SetBoxColliderEnabled(gameObject, true);
	}

	// 回復ウィンドウを開く
	public void openRecovery()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// 既に体力最大なら
		if (isActMax)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.ACT_MAX);
		}
		// クリスタルが無ければ
		else if ((crystalNum = getCrystalNum) == 0)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.ZERO_CRYSTAL);
		}
		// ウィンドウを開く
		else
		{
			panelRecovery.SetActive(true);
			Utility.SetVisible<UISprite>(panelRecovery, new string[]{
				"ButtonYes", "ButtonNo"
			},true);
			Utility.SetVisible<UISprite>(panelRecovery, "ButtonOK", false);
			Utility.SetLabelText(panelExtension, "LabelTitle", "体力を回復");
			Utility.SetLabelText(panelRecovery, "LabelMsg1", "クリスタルを1個使用して\n体力を全回復しますか？");
			Utility.SetLabelText(panelRecovery, "LabelMsg2", string.Format("【所持クリスタル】\n[E8FF00]{0}", crystalNum));
			openDialog(panelRecovery);
		}
	}

	// 回復ウィンドウを閉じる
	public void closeRecovery()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		closeDialog(panelRecovery);
	}

	// 回復ウィンドウ
	public void onPressRecoreryNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		closeDialog(panelRecovery);
	}

	// 回復ウィンドウ
	public void onPressRecoreryYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// 回復処理
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/item/act_recovery", null,
			(string json, string result) => {

			// 失敗
			if (result != "0200")
			{
				// エラー表示
				panelRecovery.SetActive(false);
				// On failure the panel is hidden at once, without the close tween, and ShopWindow
				// shows the result code.
				shopWindow.openMessage(ShopWindow.MESSAGE.ACT_MAX, result);
			}
			// 成功
			else
			{
				Utility.SetVisible<UISprite>(panelRecovery, new string[]{
					"ButtonYes", "ButtonNo"
				}, false);
				Utility.SetVisible<UISprite>(panelRecovery, "ButtonOK", true);
				Utility.SetLabelText(panelRecovery, "LabelMsg1", "クリスタルを1個使用して\n体力を全回復しました");
				Utility.SetLabelText(panelRecovery, "LabelMsg2",
				                     string.Format("【所持クリスタル】\n{0:#,0} → [E8FF00]{1:#,0}", crystalNum, getCrystalNum));
				// Turns the dialog's colliders back on so its OK button can be pressed.
				Utility.SetBoxColliderEnabled(panelRecovery, true);
				updateMainMenu();
			}
		}));
	}

	// 拡張ウィンドウを開く
	public void openExtension()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Must run before isUnitOver, which reads this field.
		unitMax = getUnitMax;

		// 上限まで拡張済みなら
		if (isUnitOver)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.EXT_MAX);
		}
		// クリスタルが無ければ
		else if ((crystalNum = getCrystalNum) == 0)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.ZERO_CRYSTAL);
		}
		// ウィンドウを開く
		else
		{
			panelExtension.SetActive(true);
			// Resets the dialog to its question layout, because a previous success may have left
			// the result layout showing.
			Utility.SetActive(panelExtension, new string[]{
				"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg2"
			},true);
			Utility.SetActive(panelExtension, new string[]{
				"ButtonOK", "LabelMsg3", "LabelMsg4"
			}, false);
			Utility.SetLabelText(panelExtension, "LabelTitle", "ユニット/装備所持枠の拡張");
			Utility.SetLabelText(panelExtension, "LabelMsg1", "クリスタルを1個使用して\nユニットと装備品それぞれの所持枠を\n5個拡張しますか？");
			Utility.SetLabelText(panelExtension, "LabelMsg2", string.Format("【現在の所持枠】\n[E8FF00]{0}", unitMax));
			openDialog(panelExtension);
		}
	}

	// 拡張ウィンドウを閉じる
	public void closeExtension()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		closeDialog(panelExtension);
	}

	// 拡張ウィンドウ
	public void onPressExtensionNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		closeDialog(panelExtension);
	}

	// 拡張ウィンドウ
	public void onPressExtensionYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// 拡張処理
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/item/extension", null,
			 (string json, string result) => {

			// 失敗
			if (result != "0200")
			{
				// エラー表示
				panelExtension.SetActive(false);
				shopWindow.openMessage(ShopWindow.MESSAGE.EXT_MAX, result);
			}
			// 成功
			else
			{
				Utility.SetActive(panelExtension, new string[]{
					"ButtonOK", "LabelMsg3", "LabelMsg4"
				}, true);
				Utility.SetActive(panelExtension, new string[]{
					"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg2"
				}, false);
				Utility.SetLabelText(panelExtension, "LabelMsg3", "所持枠を拡張しました", true);
				// unitMax is the cached pre-request value; getUnitMax reloads member data for the
				// new value.
				Utility.SetLabelText(panelExtension, "LabelMsg4",
				                     string.Format("【所持枠】\n{0} → [E8FF00]{1}[FFFFFF]\n\n【所持クリスタル】\n{2:#,0} → [E8FF00]{3:#,0}",
				                              unitMax, getUnitMax, crystalNum, getCrystalNum), true);
				Utility.SetBoxColliderEnabled(panelExtension, true);
				updateMainMenu();
			}
		}));
	}

	public void openGold()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Must run before isGoldOver, which reads this field.
		goldNum = getGoldNum;

		// 上限までゴールド満タンなら
		if (isGoldOver)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.GOLD_MAX);
		}
		// クリスタルが無ければ
		else if ((crystalNum = getCrystalNum) == 0)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.ZERO_CRYSTAL);
		}
		// ウィンドウを開く
		else
		{
			panelGold.SetActive(true);
			// The out parameter overwrites this value; it then gives the extra amount: a bonus of
			// 2 shows 30,000 extra and a 60,000 exchange.
			int powerBonus = 1;
			if (Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_SHOP, out powerBonus))
			{
				Utility.SetActive(panelGold, new string[]{
					"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg3", "LabelMsg2"
				}, true);
				DateTime start;
				DateTime end;
				Utility.isOpenCampaignStartEnd(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_SHOP, out start, out end);
				Utility.SetLabelText(panelGold, "LabelMsg3", string.Format("[ff0000]{0}まで{1}G増量中！！[000000] ", end.ToString("M月d日H時m分"), ADD_GOLD_NUM * (powerBonus - 1)));
				Utility.SetLabelText(panelGold, "LabelMsg1", string.Format("クリスタルを1個使用して\n{0:#,0}ゴールドと交換しますか？", ADD_GOLD_NUM * powerBonus));
			}
			else
			{
				Utility.SetActive(panelGold, new string[]{
					"LabelMsg3"
				}, false);

				Utility.SetActive(panelGold, new string[]{
					"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg2"
				},true);
				Utility.SetLabelText(panelGold, "LabelMsg1", string.Format("クリスタルを1個使用して\n{0:#,0}ゴールドと交換しますか？", ADD_GOLD_NUM));
			}

			// Result-layout items are hidden in both branches, since an earlier exchange may have
			// left them showing.
			Utility.SetActive(panelGold, new string[]{
				"ButtonOK", "LabelMsg4", "ButtonToGacha", "ButtonToTraining"
			}, false);
			Utility.SetLabelText(panelGold, "LabelTitle", "ゴールド交換");
			Utility.SetLabelText(panelGold, "LabelMsg2", string.Format("【現在のゴールド】\n[E8FF00]{0:#,0}", goldNum));
			openDialog(panelGold);
		}
	}

	// ゴールドウィンドウを閉じる
	public void closeGold()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		closeDialog(panelGold);
	}

	// ゴールドウィンドウ
	public void onPressGoldNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		closeDialog(panelGold);
	}

	// ゴールドウィンドウ
	public void onPressGoldYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// 引換処理
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/item/change_gold", null,
			 (string json, string result) => {

			// 失敗
			if (result != "0200")
			{
				// エラー表示
				panelGold.SetActive(false);
				shopWindow.openMessage(ShopWindow.MESSAGE.GOLD_MAX, result);
			}
			else
			{
				// The result layout adds shortcuts to the gacha and training screens, handled by
				// onPressToGacha and onPressToTraining.
				Utility.SetActive(panelGold, new string[]{
					"ButtonOK", "LabelMsg3", "LabelMsg4", "ButtonToGacha", "ButtonToTraining"
				}, true);
				Utility.SetActive(panelGold, new string[]{
					"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg2"
				}, false);
				Utility.SetLabelText(panelGold, "LabelMsg3", "ゴールドに交換しました", true);
				Utility.SetLabelText(panelGold, "LabelMsg4",
				                     string.Format("【ゴールド】\n{0:#,0} → [E8FF00]{1:#,0}[FFFFFF]\n\n【所持クリスタル】\n{2:#,0} → [E8FF00]{3:#,0}",
				                              goldNum, getGoldNum, crystalNum, getCrystalNum), true);
				Utility.SetBoxColliderEnabled(panelGold, true);
				updateMainMenu();
			}
		}));
	}

	// ゴールドウィンドウ
	public void onPressToGacha()
	{
		if (!SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "GachaMenu");
		}
	}

	// ゴールドウィンドウ
	public void onPressToTraining()
	{
		if (!SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
		}
	}

	// ブーストウィンドウ
	public void openBoost(string name)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		pushMBoostId = 1;
		// A button named "btnBoost2" gives 2; a name without a number logs and returns, which
		// leaves pushMBoostId at 0.
		bool bResult = Int32.TryParse(name.Replace("btnBoost",string.Empty),out pushMBoostId);
		if (!bResult) {
			Debug.Log("MissGameObjectName");
			return;
		}

		IList list = shopWindow.getMBoosts();
		IDictionary dic;
		// Accepts ids from 1 to list.Count and maps them to the zero-based list index.
		if(list != null && list.Count > 0 && pushMBoostId > 0 && pushMBoostId <= list.Count) {
			dic = (IDictionary)list [pushMBoostId-1];
			Debug.Log("m_boost:"+dic["time"]);
		} else {
			Debug.Log("MissDatabase");
			return;
		}

		// ブースト中なら
		t_member_boosts tmb = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberBoostNow();
		if (tmb != null)
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.BOOST_ALREADY);
		}
		// クリスタルが無ければ
		else if ((crystalNum = getCrystalNum) < Int32.Parse(dic["use_item_num"].ToString()))
		{
			shopWindow.openMessage(ShopWindow.MESSAGE.ZERO_CRYSTAL);
		}
		// ウィンドウを開く
		else
		{
			panelBoost1.SetActive(true);
			Utility.SetActive(panelBoost1, new string[]{
				"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg2"
			},true);
			Utility.SetActive(panelBoost1, new string[]{
				"ButtonOK", "LabelMsg3", "LabelMsg4"
			}, false);
			Utility.SetLabelText(panelBoost1, "LabelTitle", string.Format("EXP・名声{0}倍", dic["param"]));
			Utility.SetLabelText(panelBoost1, "LabelMsg1",
			                     string.Format("クリスタルを{0}個使用して\nEXPと名声を{1}倍にしますか？？", dic["use_item_num"], dic["param"]));
			// The duration in seconds becomes text with zero parts left out, so 5400 becomes one
			// hour and thirty minutes with no seconds part.
			int time = Int32.Parse(dic["time"].ToString());
			string strTime = string.Empty;
			TimeSpan ts = new TimeSpan(0, 0, time);
			int h = ts.Hours;
			int m = ts.Minutes;
			int s = ts.Seconds;
			if (time >= 0) {
				strTime += (h!=0)? h.ToString()+"時間":string.Empty;
				strTime += (m!=0)? m.ToString()+"分":string.Empty;
				strTime += (s!=0)? s.ToString()+"秒":string.Empty;
			} else {
				strTime = "０秒";
			}
			Utility.SetLabelText(panelBoost1, "LabelMsg2",
			                     string.Format("[E8FF00]有効範囲：全ダンジョン、全討伐戦\n有効時間：{0}",
			                                   strTime));
			openDialog(panelBoost1);
		}
	}

	public void closeBoost()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		closeDialog(panelBoost1);
	}

	public void onPressBoostNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		closeDialog(panelBoost1);
	}

	public void onPressBoostYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		Hashtable param = new Hashtable();
		// Tells the server which boost row was chosen in openBoost.
		param.Add("m_boost_id",pushMBoostId);
		// 引換処理
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/item/exec_boost", param,
			(string json, string result) => {
			
			// 失敗
			if (result != "0200")
			{
				// エラー表示
				panelBoost1.SetActive(false);
				shopWindow.openMessage(ShopWindow.MESSAGE.EXT_MAX, result);
			}
			else
			{
				// Boost data is reloaded before reading it, so the end date and time come from the
				// new boost.
				SingletonMonoBehaviour<DataManager>.Instance.SetTMemberBoosts();
				string strEndTime = string.Empty;
				t_member_boosts tmb = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberBoost();
				Debug.Log("tmb:"+tmb);
				if ( tmb != null) {
					strEndTime = tmb.end_date;
				}
				Utility.SetActive(panelBoost1, new string[]{
					"ButtonOK", "LabelMsg3", "LabelMsg4"
				}, true);
				Utility.SetActive(panelBoost1, new string[]{
					"ButtonYes", "ButtonNo", "LabelMsg1", "LabelMsg2"
				}, false);
				Utility.SetLabelText(panelBoost1, "LabelMsg3", "EXP・名声ブースト開始", true);
				Utility.SetLabelText(panelBoost1, "LabelMsg4",
				                     string.Format("【終了時間】\n[E8FF00]{0}[FFFFFF]\n\n【所持クリスタル】\n{1:#,0} → [E8FF00]{2:#,0}",
				                                   strEndTime, crystalNum, getCrystalNum), true);
				Utility.SetBoxColliderEnabled(panelBoost1, true);
				updateMainMenu();
				// A nonzero time makes setActiveBoostButton take the countdown from tmb.time
				// instead of asking ShopWindow.
				setActiveBoostButton(false,tmb.time);
			}
		}));
	}

	/// <summary>
	/// Both buttons always change together; active = true also clears the countdown state that
	/// Update checks.
	/// </summary>
	public void setActiveBoostButton(bool active,int time=0)
	{
		GameObject objBoost1 = panelShop.transform.FindChild("btnBoost1").gameObject;
		GameObject objBoost2 = panelShop.transform.FindChild("btnBoost2").gameObject;
		GameObject objLabelTime1 = objBoost1.transform.FindChild("LabelTime").gameObject;
		GameObject objLabelTime2 = objBoost2.transform.FindChild("LabelTime").gameObject;
		UISprite spriteBoost1 = objBoost1.GetComponent<UISprite>();
		UISprite spriteBoost2 = objBoost2.GetComponent<UISprite>();

		if (active)
		{
			spriteBoost1.color = Color.white;
			spriteBoost2.color = Color.white;
			objBoost1.collider.enabled = true;
			objBoost2.collider.enabled = true;
			objLabelTime1.SetActive(false);
			objLabelTime2.SetActive(false);
			labelBoostTime = null;
			boostTimeSeconds = 0f;
		}
		else
		{
			// Greyed and collider-free so no second boost can be bought.
			spriteBoost1.color = new Color(0.25f, 0.25f, 0.25f);
			spriteBoost2.color = new Color(0.25f, 0.25f, 0.25f);
			objBoost1.collider.enabled = false;
			objBoost2.collider.enabled = false;
			// Only the label of the running boost's button is shown; with no running boost, or an
			// id other than 1 or 2, the labels and countdown keep their previous state.
			t_member_boosts tmb = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberBoostNow();
			if (tmb != null)
			{
				if (tmb.m_boost_id == 1)
				{
					objLabelTime1.SetActive(true);
					objLabelTime2.SetActive(false);
					labelBoostTime = objLabelTime1.GetComponent<UILabel>();
					// The value of time only picks the source; its number is not used.
					if(time==0){
						boostTimeSeconds = shopWindow.getBoostTimeSecond();
					} else {
						boostTimeSeconds = tmb.time;
					}
				}
				else if (tmb.m_boost_id == 2)
				{
					objLabelTime1.SetActive(false);
					objLabelTime2.SetActive(true);
					labelBoostTime = objLabelTime2.GetComponent<UILabel>();
					if(time==0){
						boostTimeSeconds = shopWindow.getBoostTimeSecond();
					} else {
						boostTimeSeconds = tmb.time;
					}
				}
			}
		}
	}

	// ダイアログを出すトゥイーンを開始
	private void openDialog(GameObject gobj)
	{
		// ブラウン管起動アニメーション
		Utility.GetObject<UIPanel>(panelFade).alpha = 0.5f;
		// The dialog starts nearly invisible and grows through its TweenScale at index 0;
		// colliders stay off until that tween finishes, which blocks presses during the animation.
		gobj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		Utility.SetBoxColliderEnabled(gobj, false);
		Utility.StartTween<TweenScale>(gobj, 0, () => {
			Utility.SetBoxColliderEnabled(gobj, true);
		});
	}
	
	// ダイアログを消すトゥイーンを開始
	private void closeDialog(GameObject gobj)
	{
		Utility.SetBoxColliderEnabled(gobj, false);
		// The panel is deactivated and the fade cleared only after TweenScale index 1 finishes.
		Utility.StartTween<TweenScale>(gobj, 1, () => {
			gobj.SetActive(false);
			Utility.GetObject<UIPanel>(panelFade).alpha = 0f;
		});
	}

	// レビューウィンドウを開く
	public void openReview()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);		
		panelReview.SetActive(true);
		openDialog(panelReview);
	}
	
	public void onPressReviewNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		closeDialog(panelReview);
	}
	
	public void onPressReviewYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		
		// お礼プレゼント
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/shop/review", null,
			(string json, string result) => {
			
			// 失敗
			if (result != "0200")
			{
			}
			else
			{

				// On success the response's google_url is opened and the review sprite on the
				// reward panel is hidden; on failure nothing happens.
				IDictionary jsonObj = (IDictionary)MiniJSON.Json.Deserialize(json);
				Application.OpenURL((string)jsonObj["google_url"]);
							                 
				panelReward.transform.FindChild("SpriteReview").gameObject.SetActive(false);
			}
		}));
		
		// Runs as soon as the request starts, without waiting for the response.
		closeDialog(panelReview);
	}

	// Notice for Noah offer wall
	public void onPressOffer()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// The member id is sent as text to the offer wall along with the portrait orientation.
		string userId = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().id.ToString();
		NoahUnity.Noah.Instance.Offer(userId, NoahUnity.Noah.Orientation.PORTRAIT);
	}
}
