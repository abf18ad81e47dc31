/*
 * Drives the main menu's button handlers. The bottom navigation asks SceneLoader to switch
 * sub-scenes. The "other" popup opens user info, options, books, lists, help, title, age check and
 * item PIN entry. Start resolves mMenuManagerScript and caches memberList from DataManager. Start
 * must run before any navigation handler, since they write activeMenuId through that script.
 * Several popups read and refresh memberList, and server calls go through WwwUtility coroutines
 * whose callbacks update the popups. While a scene load is running, navigation handlers only
 * record the wanted menu id in SceneLoader.sceneLoaderTemp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

public class InterFaceMainMenu : MonoBehaviour {
	[SerializeField]
    private GameObject mMainMenuManager;
	
	[SerializeField]
	private GameObject mBlackBG;
	[SerializeField]
	private GameObject mMenuPopUP;
	[SerializeField]
	private GameObject mUserInfoPopUP;
	[SerializeField]
	private GameObject mOptionPopUP;
	[SerializeField]
	private GameObject mIDCopyPopUP;
	[SerializeField]
	private GameObject mInfoNameChangePopUP;
	[SerializeField]
	private GameObject mInfoNameChangeCompPopUP;
	[SerializeField]
	private GameObject mInputNameChange;
	[SerializeField]
	private GameObject mStatusPopup;
	
	/// <summary>
	/// Resolved in Start from mMainMenuManager. Navigation handlers set its activeMenuId before
	/// asking SceneLoader to switch.
	/// </summary>
	private MainMenuManager mMenuManagerScript;
	
	private int			mTempScene = 0;
	
	/// <summary>
	/// Cached member record, refreshed in Start, onPressButtonToUserInfo, onPressStatus and
	/// updateTmember. The ID copy and name-change handlers read whatever this last held, so they
	/// depend on one of those refreshes having run.
	/// </summary>
	private t_members	memberList;

	[SerializeField]
	private GameObject TopLeftAnchor;

	private m_levels[] levelList;
	private m_levels level;
	private m_ranks rank;
	private UILabel actTimeLabel;
	private UILabel actLabel;
	private UILabel base_actTimeLabel;
	private UILabel base_actLabel;

	
	/**
	*	ボタン感知
	*/
	private void OnClickHomeMenu()
	{
		// While SceneLoader is already loading, the click switches nothing and only stores the
		// menu id in sceneLoaderTemp. The ids used are Home 5, Unit 2, Ranking 2, Shop 5 and Gacha
		// 4.
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
			// Campaign badges are re-evaluated on every navigation click, so a campaign that
			// opened or closed since the last click is reflected.
			isOpenCampaignUnit();
			isOpenCampaignShop();
	        mMenuManagerScript.activeMenuId = 5;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 5;
		}
	}

	private void OnClickUnitMenu()
	{
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
			isOpenCampaignUnit();
			isOpenCampaignShop();
	        mMenuManagerScript.activeMenuId = 2;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitMenu");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 2;
		}
	}
	
	private void OnClickRankingMenu()
	{
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
			isOpenCampaignUnit();
			isOpenCampaignShop();
	        mMenuManagerScript.activeMenuId = 2;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "RankingMenu");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 2;
		}
	}

	private void OnClickShopMenu()
	{
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
			isOpenCampaignUnit();
			isOpenCampaignShop();
	        mMenuManagerScript.activeMenuId = 5;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "ShopMenu");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 5;
		}
	}
	
	private void OnClickGachaMenu()
	{
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
			isOpenCampaignUnit();
			isOpenCampaignShop();
	        mMenuManagerScript.activeMenuId = 4;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "GachaMenu");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 4;
		}
	}
	private void OnClickOtherMenu()
	{
		// Version recheck runs each time the popup is opened, before it becomes visible.
		popupCodeButton.GetComponent<BuildVersionCheck>().Recheck();
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// The black background and the popup's TweenScale are paired; OnClickBack deactivates the
		// background and plays the tween in reverse.
		mBlackBG.SetActive(true);
		var pu = mMenuPopUP.transform.GetComponent<TweenScale>();
		pu.PlayForward();
	}
	/// <summary>
	/// Also called by OnClickOtherBook, OnClickUnitList and OnClickUnitEquip to close the popup
	/// before they switch sub-scene, which plays the cancel sound after their click sound.
	/// </summary>
	private void OnClickBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		mBlackBG.SetActive(false);
		var pu = mMenuPopUP.transform.GetComponent<TweenScale>();
		pu.PlayReverse();
	}

	private void onPressButtonToUserInfo()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		mUserInfoPopUP.SetActive(true);
		// Refreshed here so the copy and name-change buttons in this popup act on current data.
		memberList = DataManager.Instance.GetTMember();
		
		UILabel memberName = mUserInfoPopUP.transform.FindChild("Name/LabelName").transform.GetComponent<UILabel>();
		memberName.text = memberList.name;
		

		UILabel memberID = mUserInfoPopUP.transform.FindChild("ID/LabelID").transform.GetComponent<UILabel>();
		memberID.text = memberList.invite_id;

		UILabel memberLv = mUserInfoPopUP.transform.FindChild("Level/LabelLV").transform.GetComponent<UILabel>();
		memberLv.text = memberList.lv.ToString();

		Dictionary<int, m_levels> mlevellist = DataManager.Instance.GetMLevelList();

		// The gauge shows progress within the current level. At max level (lv equals the table's
		// Count), both numbers become the last step's width, so the gauge reads full. Otherwise
		// current is exp minus this level's threshold and goal is the next threshold minus this
		// one. For example, thresholds 200 at lv3 and 350 at lv4 with exp 260 give 60/150 and
		// fillAmount 0.4. Lookups require keys lv-1, lv and lv+1 to exist, or indexing throws
		// KeyNotFoundException.
		int gmemberlv = (memberList.lv == mlevellist.Count) ? mlevellist[memberList.lv].exp - mlevellist[memberList.lv-1].exp : memberList.exp - mlevellist[memberList.lv].exp;
		int tomemberlv = (memberList.lv == mlevellist.Count) ? mlevellist[memberList.lv].exp - mlevellist[memberList.lv-1].exp : mlevellist[memberList.lv+1].exp - mlevellist[memberList.lv].exp;

		UILabel memberLvNumber = mUserInfoPopUP.transform.FindChild("Level/LabelLVNumber").transform.GetComponent<UILabel>();
		memberLvNumber.text = gmemberlv + "/" + tomemberlv;

		UISprite memberLvSprite = mUserInfoPopUP.transform.FindChild("Level/LevelGage/LvGageOn").transform.GetComponent<UISprite>();
		memberLvSprite.fillAmount = (float)gmemberlv / (float)tomemberlv;

		Dictionary<int, m_ranks> mrankrlist = DataManager.Instance.GetMRankList();
		
		// Same scheme as the level gauge, applied to fame (fair_name) against the rank table.
		int gmemberrank = (memberList.rank == mrankrlist.Count) ? mrankrlist[memberList.rank].fair_name - mrankrlist[memberList.rank-1].fair_name : memberList.fair_name - mrankrlist[memberList.rank].fair_name;
		int tomemberrank = (memberList.rank == mrankrlist.Count) ? mrankrlist[memberList.rank].fair_name - mrankrlist[memberList.rank-1].fair_name : mrankrlist[memberList.rank+1].fair_name - mrankrlist[memberList.rank].fair_name;

		UILabel rankLabel = mUserInfoPopUP.transform.FindChild("Fame/LabelRank").transform.GetComponent<UILabel>();
		rankLabel.text = Utility.getRank(memberList.rank);

		UILabel memberRankNumber = mUserInfoPopUP.transform.FindChild("Fame/LabelFameNumber").transform.GetComponent<UILabel>();
		memberRankNumber.text = gmemberrank + "/" + tomemberrank;

		UISprite memberRankSprite = mUserInfoPopUP.transform.FindChild("Fame/FameGage/GageOn").transform.GetComponent<UISprite>();
		memberRankSprite.fillAmount = (float)gmemberrank / (float)tomemberrank;

		UISprite leaderIcon = mUserInfoPopUP.transform.FindChild("LeaderIcon").GetComponent<UISprite>();

		// Leader icon chain: the member's second main deck id, then its leader unit id, then the
		// member unit, then m_unit_id for atlas and sprite name. GameObject.Find needs an active
		// object named SUJAtlasCacheManager in the scene.
		var belsarexAtlasCacheManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		var deck = new TMemberDecks();
		var mainSecondDeckId = memberList.main_t_member_deck_second_id;
		var leaderUnitId = deck.getLeaderUnitIdByDeckId(mainSecondDeckId);
		t_member_units_with_master memberUnit = new TMemberUnit().getForId(leaderUnitId);

		leaderIcon.atlas = belsarexAtlasCacheManager.GetUnitFaceAtlas(memberUnit.m_unit_id);
		leaderIcon.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(memberUnit.m_unit_id);
	}

	private void onPressButtonToOption()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		mOptionPopUP.SetActive(true);
		// Draws the On/Off sprites from the stored preferences each time the popup opens.
		initOption();
	}
	
	private void OnClickOtherBook()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// Unlike the bottom navigation, the click sound plays before the loader check, so it
		// sounds even when the switch is deferred.
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			OnClickBack();
	        mMenuManagerScript.activeMenuId = 4;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "OtherBooks");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 4;
		}
	}
	
	private void OnClickUnitList()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			OnClickBack();
			// The stored LISTDECISION value is the only difference between this handler and
			// OnClickUnitEquip; both switch to the OtherList sub-scene after storing it.
			PlayerPrefs.SetString("LISTDECISION", "UNIT");
	        mMenuManagerScript.activeMenuId = 4;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "OtherList");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 4;
		}
	}
	
	private void OnClickUnitEquip()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			OnClickBack();
			PlayerPrefs.SetString("LISTDECISION", "EQUIP");
	        mMenuManagerScript.activeMenuId = 4;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "OtherList");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 4;
		}
	}

	
	private void onPressButtonToOtherHelp()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		if(SceneLoader.instance.sceanLoaderStart == false)
		{
			// Closes the popup inline rather than through OnClickBack, so no cancel sound follows
			// the click sound.
			mBlackBG.SetActive(false);
			var pu = mMenuPopUP.transform.GetComponent<TweenScale>();
			pu.PlayReverse();
			isOpenCampaignUnit();
			isOpenCampaignShop();
	        mMenuManagerScript.activeMenuId = 4;
	        SceneLoader.instance.SendMessage("SwitchSubScene", "OtherHelp");
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 4;
		}
	}


	private void onPressButtonToTitle()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// Full scene switch via SwitchScene, not a sub-scene, and it is not guarded by
		// sceanLoaderStart.
		SceneLoader.instance.SendMessage("SwitchScene", "Title");
	}
	
	private void onPressButtonToBBS()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
	}
		
	/**
	 *  ボタン感知ユーザー情報
	 */
	private void onPressButtonToUserInfoBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		mUserInfoPopUP.SetActive(false);
	}

	private void onPressButtonToldCopy()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// Copies the invite id from the cached memberList, then swaps the user info popup for the
		// copy confirmation; onPressButtonToCopyOk swaps them back.
		ClipBoard.ExportString(memberList.invite_id.ToString());
		mIDCopyPopUP.SetActive(true);
		mUserInfoPopUP.SetActive(false);
	}

	private void onPressButtonToNameChange()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// Pre-fills the input with the current name so the user edits rather than retypes it.
		UIInput memberName = mInfoNameChangePopUP.transform.FindChild("Input").transform.GetComponent<UIInput>();
		memberName.text = memberList.name;
		mInfoNameChangePopUP.SetActive(true);
		mUserInfoPopUP.SetActive(false);
	}

	private void onPressButtonToCopyOk()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		mIDCopyPopUP.SetActive(false);
		mUserInfoPopUP.SetActive(true);
	}

	/**
	 *  ボタン感知名前変更
	 */
	private void onPressButtonToNameOk()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		mInfoNameChangePopUP.SetActive(false);
		// The name is read from the input's child label, and the name popup is already hidden
		// before the request is sent.
		UILabel labelText = mInfoNameChangePopUP.transform.FindChild("Input/InputLabel").transform.GetComponent<UILabel>();
		string nameText = labelText.text;
		Hashtable post = new Hashtable();
		post.Add("name", nameText);

		// The server's answer is handled in CallBackRegistName once the coroutine finishes.
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/member_useful/change_name", post, CallBackRegistName, false, false, true));
	}

	[SerializeField]
	private GameObject ChangeNameError;

	private void CallBackRegistName(string json, string resultCode){
		// Codes 4401 and 4402 show ChangeNameError, whose OK button reopens the name popup for
		// another try. Any other non-0200 code returns with both the name popup and the user info
		// popup hidden.
		if (resultCode != "0200") {
			// 登録済みか
			if (resultCode == "4401" || resultCode == "4402") {
				ChangeNameError.SetActive(true);
			}
			// 他のエラー
			return;
		}
		// 名前変更につき更新
		var jsonObj = Json.Deserialize(json) as IDictionary;
		UILabel labelText = mInfoNameChangePopUP.transform.FindChild("Input/InputLabel").transform.GetComponent<UILabel>();
		mInfoNameChangeCompPopUP.SetActive(true);
		
		UILabel memberName = mInfoNameChangeCompPopUP.transform.FindChild("Label1").transform.GetComponent<UILabel>();
		// The message takes the name from new TMember().getData(), not from the text that was
		// posted, and is built before DataManager.SetTMember refreshes the member.
		memberName.text = "「"+new TMember().getData().name + "」に変更しました";

		DataManager.Instance.SetTMember();
	}

	#region エラーポップアップ
	[SerializeField]
	private GameObject prefabAgeWindow;
	[SerializeField]
	private GameObject popupCodeWindow;
	[SerializeField]
	private GameObject popupCodeResult;
	[SerializeField]
	private GameObject popupCodeButton;

	/// <summary>
	/// Reopens the name input so the user can try another name after the error.
	/// </summary>
	private void onPressErrorPopupOk() {
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		mInfoNameChangePopUP.SetActive(true);
		ChangeNameError.SetActive(false);
	}
	#endregion
		
	private void onPressButtonToNameBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		mInfoNameChangePopUP.SetActive(false);
		mUserInfoPopUP.SetActive(true);
	}

	private void onPressButtonNameCompOk()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		mInfoNameChangeCompPopUP.SetActive(false);
		// Reloads the whole MainMenu scene after a successful rename.
		SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
	}

	/**
	 *  ボタン感知オプション
	 */
	private void onPressButtonToOptionBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		mOptionPopUP.SetActive(false);
	}
	
	/// <summary>
	/// Option indices are BGM 0, SE 1, VOICE 2, EASY 3, AUTO 4. Each On button passes false and
	/// each Off button passes true, matching the stored meaning where true disables the feature.
	/// </summary>
	public void onPressButtonToBgmOn()
	{
		updateOption(0, false);
	}

	public void onPressButtonToBgmOff()
	{
		updateOption(0, true);
	}

	public void onPressButtonToSeOn()
	{
		updateOption(1, false);
	}
	
	public void onPressButtonToSeOff()
	{
		updateOption(1, true);
	}
	
	public void onPressButtonToVoiceOn()
	{
		updateOption(2, false);
	}
	
	public void onPressButtonToVoiceOff()
	{
		updateOption(2, true);
	}

	public void onPressButtonToEasyOn()
	{
		updateOption(3, false);
	}

	public void onPressButtonToEasyOff()
	{
		updateOption(3, true);
	}

	public void onPressButtonToAutoOn()
	{
		updateOption(4, false);
	}
	
	public void onPressButtonToAutoOff()
	{
		updateOption(4, true);
	}

	/// <summary>
	/// オプションの状態更新
	/// </summary>
	/// <param name="type"> 0:BGM 1:SE 2:VOICE 3:EASY 4:AUTO </param>
	/// <param name="flag"> true:機能OFF false:機能ON </param>
	private void updateOption(int type, bool flag)
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );

		// An index outside 0 to 4 writes no key but still saves and redraws.
		switch(type)
		{
		case 0:
			PlayerPrefsBool.SetBool("Sound.BGM", flag);
			break;
		case 1:
			PlayerPrefsBool.SetBool("Sound.SE", flag);
			break;
		case 2:
			PlayerPrefsBool.SetBool("Sound.VOICE", flag);
			break;
		case 3:
			PlayerPrefsBool.SetBool("Play.EASY", flag);
			break;
		case 4:
			PlayerPrefsBool.SetBool("Play.AUTO", flag);
			break;
		}

		// Flushes to disk immediately so the choice survives the app being killed.
		PlayerPrefs.Save();

		// Only indices 0 to 2 are sound settings, so only they need the volumes recomputed.
		if( type < 3 ) {
			// サウンド更新
			SoundManager.Instance.UpdateSoundVolume();
		}
		// 再描画
		initOption();
	}

	/// <summary>
	/// 見た目の初期化
	/// </summary>
	private void initOption()
	{
		// ON OFFのスプライト
		UISprite[] sprites = mOptionPopUP.GetComponentsInChildren<UISprite>();
		// Sprites are matched by GameObject name, and GetComponentsInChildren without
		// includeInactive skips inactive children. Each On/Off pair always gets opposite variants:
		// when the key is true, On gets the _bl name and Off the plain one, and the reverse when
		// it is false.
		foreach(var sprite in sprites)
		{
			switch(sprite.name)
			{
			case "BGMButtonOn":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Sound.BGM")) ? "on_btn_bl-hd" : "on_btn-hd";
				break;
				
			case "BGMButtonOff":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Sound.BGM")) ? "off_btn-hd" : "off_btn_bl-hd";
				break;
			case "SEButtonOn":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Sound.SE")) ? "on_btn_bl-hd" : "on_btn-hd";
				break;
				
			case "SEButtonOff":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Sound.SE")) ? "off_btn-hd" : "off_btn_bl-hd";
				break;
				
			case "VOICEButtonOn":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Sound.VOICE")) ? "on_btn_bl-hd" : "on_btn-hd";
				break;
				
			case "VOICEButtonOff":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Sound.VOICE")) ? "off_btn-hd" : "off_btn_bl-hd";
				break;

			case "EASYButtonOn":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Play.EASY")) ? "on_btn_bl-hd" : "on_btn-hd";
				break;
				
			case "EASYButtonOff":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Play.EASY")) ? "off_btn-hd" : "off_btn_bl-hd";
				break;

			case "AUTOButtonOn":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Play.AUTO")) ? "on_btn_bl-hd" : "on_btn-hd";
				break;
				
			case "AUTOButtonOff":
				sprite.spriteName = (PlayerPrefsBool.GetBool("Play.AUTO")) ? "off_btn-hd" : "off_btn_bl-hd";
				break;
			}		
		}
	}
	

	
	private void onPressStatus()
	{
		memberList = DataManager.Instance.GetTMember();
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// Converts the mouse's screen position to world space through the main camera, then into
		// the parent's local space. The popup is placed 400 units to the right of that point at z
		// 0.
		var pos = transform.parent.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));

		Vector3 temp = mStatusPopup.transform.localPosition;
		temp.x = pos.x + 400.0f;
		temp.y = pos.y;
		temp.z = 0.0f;

		mStatusPopup.transform.localPosition = temp;

		mStatusPopup.SetActive(true);

		Dictionary<int, m_levels> mlevellist = DataManager.Instance.GetMLevelList();
		// Differs from the user info popup at max level: there the current value is exp minus the
		// previous threshold. For example, exp 1000 with the previous threshold 900 and the last
		// threshold 950 shows 100/50.
		int mlv = (memberList.lv == mlevellist.Count) ? memberList.exp - mlevellist[memberList.lv-1].exp : memberList.exp - mlevellist[memberList.lv].exp;
		int tlv = (memberList.lv == mlevellist.Count) ? mlevellist[memberList.lv].exp - mlevellist[memberList.lv-1].exp : mlevellist[memberList.lv+1].exp - mlevellist[memberList.lv].exp;

		Dictionary<int, m_ranks> mrankrlist = DataManager.Instance.GetMRankList();
		// Fame current is fair_name minus the current rank's threshold. At max rank the goal is
		// the rank's absolute threshold rather than a step width, so fair_name 5200 at a last
		// threshold of 5000 shows 200/5000.
		int mrank = memberList.fair_name - mrankrlist[memberList.rank].fair_name;
		int trank = (memberList.rank == mrankrlist.Count) ? mrankrlist[memberList.rank].fair_name : mrankrlist[memberList.rank+1].fair_name - mrankrlist[memberList.rank].fair_name;

		UILabel lvGage = mStatusPopup.transform.FindChild("Label_Exp").transform.GetComponent<UILabel>();
		UILabel fameGage = mStatusPopup.transform.FindChild("Label_Fame").transform.GetComponent<UILabel>();

		lvGage.text = mlv.ToString() + "/" + tlv.ToString();
		fameGage.text = mrank.ToString() + "/" + trank.ToString();

		
		// Seconds since act_date modulo a 300-second cycle, turned into seconds left. For example,
		// 430 seconds elapsed leaves 130, so 300 minus 130 is 170, formatted as "(2:50)".
		float ap_remaining = (float)(Utility.DiffUnixTimeToNowTime(memberList.act_date) % 300d);
		ap_remaining = 300f - ap_remaining;
		string apText = string.Format("({0:0}:{1:00})", System.Math.Floor(ap_remaining/60), System.Math.Floor(ap_remaining%60));
	}

	private void onReleaseStatus()
	{
		mStatusPopup.SetActive(false);
		// Looks up the member's mission for the m_mission_id in DataManager entry 1. The flag is
		// true only when a record was found, and it is only logged.
		int mission_id = DataManager.Instance.getData(1).m_mission_id;
		Debug.Log("mission_id:"+ mission_id);
		t_member_missions temp = new TMemberMissions().getDataByMissionId(mission_id);

		bool flag = false;

		if(temp == null){
			flag = false;
		}else{
			flag = true;
		}

		Debug.Log("flag:"+ flag);
	}

	// Use this for initialization
	void Start () {
		// Must run before any navigation handler, because they write activeMenuId through this
		// script.
		mMenuManagerScript = mMainMenuManager.GetComponent<MainMenuManager>();
		memberList = DataManager.Instance.GetTMember();
		// Badges are initialised at startup only when tutorial 1 is at step 4; otherwise they stay
		// as set in the scene until the first navigation click.
		if(new TTutorial().getStep(1) == 4)
		{
			isOpenCampaignUnit();
			isOpenCampaignShop();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	#region 年齢確認ポップアップ
	/// <summary>
	/// 年齢確認ポップアップを表示する
	/// </summary>
	public void onPressButtonAge() {
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// 操作ブロック
		Utility.SetBoxColliderEnabled(mMenuPopUP, false);

		GameObject ageWindow = Utility.CreatePrefab("AGE", prefabAgeWindow, this.gameObject);
		AgeVerification script = ageWindow.GetComponent<AgeVerification>();
		script.Open(1, closePopupAgeWindow);
	}

	/// <summary>
	/// プレハブから呼ばれる閉じる
	/// </summary>
	public void closePopupAgeWindow(bool ok) {
		// 操作ブロック解除
		Utility.SetBoxColliderEnabled(mMenuPopUP, true);
	}
	#endregion

	#region コード入力ポップアップ
	/// <summary>
	/// コードを開く
	/// </summary>
	public void onPressButtonCode() {
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		// 操作ブロック
		Utility.SetBoxColliderEnabled(mMenuPopUP, false);

		popupCodeWindow.SetActive(true);
		// Clears any previous entry each time the window opens.
		Utility.GetObject<UIInput>(popupCodeWindow, "Input").value = string.Empty;
		Utility.SetLabelText(popupCodeWindow, "Input/InputLabel", "ここに入力してください");
		Utility.SetLabelText(popupCodeWindow, "LabelTitle", "アイテムPIN入力");
		Utility.SetLabelText(popupCodeWindow, "LabelMessage", "アイテムPINを入力してください");
		Utility.SetLabelText(popupCodeWindow, "LabelNote", "※英字は大文字/小文字どちらでも入力可能。\n※アイテムPINは20桁の英数字です。\n※同じアイテムPINは1度しか入力できません。\n※英字と数字にご注意ください。\n例：O(オー)と0(ゼロ)、Z(ゼット)と2(ニ)、\nI(アイ)とl(エル)と1(イチ)。");
	}

	/// <summary>
	/// コードのOK
	/// </summary>
	public void onPressCodeOK() {
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		string code = Utility.GetLabelText(popupCodeWindow, "Input/InputLabel");
		int result = 0;

		// Only exactly 20 characters are sent; any other length, for example 19, shows the
		// invalid-PIN result without a network call.
		if( code.Length != 20 ) {
			openPopupCodeResult(-1);
			return;
		}

		Hashtable post = new Hashtable();
		// Upper-cased so lower- and upper-case entries reach the server as the same PIN.
		post.Add("pin", code.ToUpper());

		StartCoroutine(new WwwUtility().PostRequest ("http://game.example/public_html/ArcanaFiling/index.php/pin/exec", post,
		                                             (string json, string resultCode) => {
			// 0200 is success and updates the present count; 5203 is too many attempts; 5202 is
			// already used; every other code is shown as an invalid PIN.
			if( resultCode == "0200" ) {
				openPopupCodeResult(0);
				setPresentCount(json);
			} else if( resultCode == "5203" ) {
				// 入力可能な回数をオーバーしてます
				openPopupCodeResult(1);
			} else if( resultCode == "5202" ) {
				// このアイテムPINは既に使用されています
				openPopupCodeResult(2);
			} else {
				// pinが正しくありません
				openPopupCodeResult(-1);
			}
		}, false, false, true));
	}

	/// <summary>
	/// プレゼントカウント
	/// </summary>
	/// <param name="json">Json.</param>
	private void setPresentCount(string json) {
		// The present count is updated only when the home menu manager exists at this path and the
		// response has a get_items list; its badge is set to that list's length.
		GameObject homeObject = GameObject.Find("/HomeMenu/Contents/MenusHomeManager");
		if(homeObject != null) {
			Debug.Log(json);
			IDictionary i = Json.Deserialize(json) as IDictionary;
			if(i.Contains ("get_items")) {
				IList presentBox = i["get_items"] as IList;
				Debug.Log(presentBox.Count);
				homeObject.GetComponent<MenusHomeManager>().setPresentCount(presentBox.Count);
			}
		}
	}

	/// <summary>
	/// コードのキャンセル
	/// </summary>
	public void onPressCodeNO() {
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		Utility.SetBoxColliderEnabled(mMenuPopUP, true);
		popupCodeWindow.SetActive(false);
	}

	/// <summary>
	/// Lets other components refresh the cached member after they change it.
	/// </summary>
	public void updateTmember(){
		memberList = DataManager.Instance.GetTMember();
	}

	/// <summary>
	/// アイテムPIN結果ポップアップ
	/// type = 0(入力成功)
	/// type = 1(入力可能な回数をオーバー)
	/// type = 2(使用済みのアイテムPIN)
	/// それ以外(アイテムPINが正しくない)
	/// </summary>
	private void openPopupCodeResult(int type) {
		// Only success hides the input window; on failure it stays open behind the result so the
		// user can correct the PIN.
		if( type == 0 ) {
			popupCodeWindow.SetActive(false);
		}

		popupCodeResult.SetActive(true);
		Utility.SetLabelText(popupCodeResult, "LabelTitle", "アイテムPIN入力");
		
		string message;
		switch(type) {
		case 0: message = "アイテムPINの入力が完了しました\nアイテムはプレゼントへ贈られます"; break;
		case 1: message = "入力可能な回数をオーバーしています\nこれ以上入力できません"; break;
		case 2: message = "このアイテムPINは既に使用されています"; break;
		default: message = "アイテムPINが正しくありません\nもう一度入力しなおしてください"; break;
		}
		Utility.SetLabelText(popupCodeResult, "LabelMessage", message);
	}
	
	/// <summary>
	/// アイテムPIN結果閉じる
	/// </summary>
	public void closePopupCodeResult() {
		// Re-enables the menu popup's colliders that onPressButtonCode disabled.
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		// 操作ブロック解除
		Utility.SetBoxColliderEnabled(mMenuPopUP, true);
		popupCodeResult.SetActive(false);
	}
	
	#endregion

	[SerializeField]
	private GameObject spriteUnitCampaign;
	[SerializeField]
	private GameObject spriteShopCampaign;

	/// <summary>
	/// The badge is active exactly when the given campaign type is open, checked on each call. It
	/// is called from Start and from every navigation handler except OnClickOtherMenu.
	/// </summary>
	public void isOpenCampaignUnit(){
		if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MIX_UP)){
			spriteUnitCampaign.SetActive(true);
		}else{
			spriteUnitCampaign.SetActive(false);
		}
	}
	public void isOpenCampaignShop(){
		if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_SHOP)){
			spriteShopCampaign.SetActive(true);
		}else{
			spriteShopCampaign.SetActive(false);
		}
	}

	#region デバッグ用コード

	/// <summary>
	/// 全ステージクリア
	/// </summary>
	private void onPressButtonAllStageClear() {
		// The request is sent only in development builds; in other builds the button does nothing.
		// The callback takes no action on the result.
		if(Debug.isDebugBuild) {
			Hashtable param = new Hashtable();
			StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/dungeon/debug_all_stage_clear", param, CallBackAllStageClear, false, false, false));
		}
	}

	/// <summary>
	/// 全ステージクリアコールバック
	/// </summary>
	private void CallBackAllStageClear(string json, string resultCode){
		// 成功
		if (resultCode != "0200"){
			return;
		}
	}
	#endregion
}
