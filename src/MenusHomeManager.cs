/*
 * Drives the home screen: it posts the player's state to the server, fills the ranking labels,
 * badges, leader portrait and campaign banners from the reply, then plays the entry or login-bonus
 * animations. Start either kicks off the request, whose reply lands in CallBackMypageIndex, or, at
 * tutorial step 2, skips it and hands control to the tutorial. The callback sets isFinished or the
 * bonus counts, and Update polls those flags each frame, waiting until the scene loader has
 * finished before showing anything. The banner carousel, the boost countdown and the rotating
 * campaign icons share per-instance counters that Update, SetPage and the timed InvokeRepeating
 * methods advance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

//ホーム画面
public class MenusHomeManager : MonoBehaviour {
	[SerializeField]
	private GameObject InterfaceMenusHome;
	[SerializeField]
	private GameObject m_LeaderUnitSprite;
	[SerializeField]
	private GameObject m_MaxCombo;
	[SerializeField]
	private GameObject m_TotalOverkill;
	[SerializeField]
	private GameObject m_MaxAttack;
	[SerializeField]
	private GameObject m_TotalCombo;
	[SerializeField]
	private GameObject m_ScrollView;
	[SerializeField]
	private GameObject Top;
	[SerializeField]
	private GameObject Bottom;

	[SerializeField]
	private GameObject BannerPrefab;

    [SerializeField]
    private GameObject UnreadCount;
    [SerializeField]
    private GameObject PresentCount;
    [SerializeField]
    private GameObject FriendRequest;
    [SerializeField]
    private GameObject Message;
    [SerializeField]
    private GameObject MissionCount;
	[SerializeField]
	private GameObject RequestCount;

    [SerializeField]
    private StampBonusAnimationManager stampBonusAnimationManager;
    [SerializeField]
    private LoginBonusAnimationManager loginBonusAnimationManager;

	[SerializeField]
	private GameObject	LabelNaviSerif;

	[SerializeField]
	private GameObject	AccountErrorPopup;
	[SerializeField]
	private GameObject	WebViewPrefab;

	[SerializeField]
	private GameObject	BaseBg;
	[SerializeField]
	private GameObject DungeonEventOpen;
	[SerializeField]
	private GameObject QuestEventOpen;
	[SerializeField]
	private GameObject DungeonSpriteCampaign;
	[SerializeField]
	private GameObject QuestSpriteCampaign;
	[SerializeField]
	private GameObject boost;

	[SerializeField]
	private GameObject	VersionErrorPopup;

	/// <summary>
	/// Text shown in the ranking labels when the request fails, then the last ranking values read
	/// from the server reply; all of them stay empty until a reply arrives.
	/// </summary>
	private string errortext = String.Empty;
	private string errortext2 = String.Empty;
	private string max_combo = String.Empty;
	private string max_combo_ranking = String.Empty;
	private string total_combo = String.Empty;
	private string total_combo_ranking = String.Empty;
	private string max_attack = String.Empty;
	private string max_attack_ranking = String.Empty;
	private string total_overkill = String.Empty;
	private string total_overkill_ranking = String.Empty;
	
	private int unitId = 1;
	private t_members[] memberList;
	private string lunaisle_url = String.Empty;
	private bool isFinished = false;

	private IDictionary m_userRank = null;

	private Hashtable AtlasListUnit = new Hashtable();
	private Hashtable AtlasListEquip = new Hashtable();

	//使用アトラス管理クラスの本体
	private SUJAtlasCacheManager atlasManager = null;

	/// <summary>
	/// Bonus counts parsed from the server reply. A value above zero steers Update into the bonus
	/// animation path instead of the plain entry path.
	/// </summary>
	private int stamp_bonus_count = 0;
	private int login_count = 0;

	/// <summary>
	/// Popup list from the last reply. While it is null, onPressNews does nothing.
	/// </summary>
	private IList popupList = null;

	private WebView webView = null;

	private IDictionary[] popupsDictionary = null;

	/// <summary>
	/// Sprite names cycled by the two campaign icons, with the index of the one currently shown;
	/// ArrayCampaign rebuilds both lists.
	/// </summary>
	private ArrayList arrayQuestCampaign = new ArrayList();
	private ArrayList arrayDungeonCampaign = new ArrayList();
	private int questCampaignCount = 0;
	private int dungeonCampaignCount = 0;
	
	/// <summary>
	/// Found lazily by CheckBoost. Update counts boostTimeSeconds down only once this label exists.
	/// </summary>
	private UILabel labelBoostTime = null;
	private float boostTimeSeconds = 0f;

    /// <summary>
    /// Handshake for the bonus screen: LoginBonusStart makes Update request the UI part only once,
    /// and loadLoginBonusFinished is set by that load's callback and cleared as soon as Update has
    /// used it.
    /// </summary>
    private bool loadLoginBonusFinished = false;
	private bool LoginBonusStart = false;
	private bool loadTutorialFinished = false;
	private bool TutorialStart = false;
	private bool Tutorial = false;

	// ゲーム開始時に一回だけ呼ばれる関数
	void Start()
	{
		// At tutorial step 4, a pending request is looked up by the event id stored in
		// PlayerPrefs; its member id is sent to the server, and 0 is sent when there is none.
		TutorialStart = false;
		Tutorial = false;

		questCampaignCount	= 0;
		SoundManager.Instance.PlayBGM( BGM_NUM.BGM_MAIN, true );
		
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		
		GameObject mmObj = GameObject.Find("MenuManager");
		mmObj.GetComponent<MainMenuManager>().UpdateGlobalNaviInformation();

        int requestId = 0;
		Debug.Log("チュートリアルステップ:" + new TTutorial().getDataByType(1).step);
		if(new TTutorial().getDataByType(1).step == 4)
		{
			//チュートリアルステップ４(最後)
			t_member_requests reqData = new TMemberRequest((Dungeon.EVENT)PlayerPrefs.GetInt("Dungeon.EventId")).getData();
			if(reqData != null)
			{
				requestId = reqData.t_member_id;
			}
		}
		// The gacha and campaign versions sent here come from the cached member row; the reply's
		// master data is later compared against those same versions.
		Hashtable args = new Hashtable();
		args.Add("t_member_request_id",requestId.ToString());
		args.Add("gacha_version",DataManager.Instance.GetTMember().gacha_version);
		args.Add("campaign_version",DataManager.Instance.GetTMember().campaign_version);
		string URL = "http://game.example/public_html/ArcanaFiling/index.php/mypage/index";

		//ヘッダｰとフッター分解像度上昇であわせる
		int height = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;
		Vector3 position = this.Top.transform.localPosition;
		position.y += (height - 960) / 2;
		this.Top.transform.localPosition = position;
		position = this.Bottom.transform.localPosition;
		position.y -= (height - 960) / 2;
		this.Bottom.transform.localPosition = position;
		
		// The rotations fire every 2 s after a 2 s delay. CheckBoost here runs before any reply,
		// while boostTimeSeconds is still 0, so the boost panel starts hidden until the callback
		// sets a time.
		if(new TTutorial().getDataByType(1).step == 4)
		{
			InvokeRepeating("QuestCampaignRotaitionStart", 2f, 2f);
			InvokeRepeating("DungeonCampaignRotaitionStart", 2f, 2f);
			SetEventCampaign();
			CheckBoost();
		}
		
		//初回チュートリアルの場合
		if(new TTutorial().getDataByType(1).step == 2)
		{
			
			//代表キャラを取得
			TMemberDecks tMemberDecks = new TMemberDecks();
			int deckId = new TMember().getData().main_t_member_deck_second_id;
			int leaderId = tMemberDecks.getLeaderUnitIdByDeckId(deckId);
			
			if(leaderId != 0)
			{
				t_member_units_with_master data = new TMemberUnit().getForId(leaderId);
				StartCoroutine(SetDetailSprite(data.m_unit_id));
			}
			
			Debug.Log("チュートリアルステップ２");
			
			FirstTutorial firstTutorialObj = GameObject.Find("FirstTutorial").GetComponent<FirstTutorial>();
			firstTutorialObj.init(2);
			firstTutorialObj.start();

			Tutorial = true;
			isFinished = true;
			
		}
		else
		{
			//サーバーに接続
			WwwUtility wu = new WwwUtility();
			StartCoroutine(wu.PostRequest(URL ,args,  CallBackMypageIndex));
		}
	}

	#region 発生エラー画面関数
	/// <summary>
	/// Sends the scene loader back to the "Logo" scene.
	/// </summary>
	private void onPressAccountErrorPopupBack()
	{
		((GameObject)(SceneLoader.instance).gameObject).SendMessage("SwitchScene", "Logo");
	}

	#endregion

	// 毎フレーム毎に呼ばれる関数
	void Update()
	{

		// The entry path waits until the scene loader is idle and clears isFinished, so the outro,
		// tweens and voice play once. It and the bonus path below never both run, because
		// isFinished is only set when both bonus counts are zero.
		if(isFinished && !SceneLoader.instance.sceanLoaderStart){
		
			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
			isFinished = false;
			
			BaseBg.transform.GetComponent<TweenScale>().enabled = true;
			this.m_LeaderUnitSprite.transform.GetComponent<TweenPosition>().enabled = true;
			this.m_LeaderUnitSprite.transform.GetComponent<TweenAlpha>().enabled = true;
			this.m_LeaderUnitSprite.transform.GetComponent<TweenScale>().enabled = true;

			SoundManager.Instance.PlayVOICE( VOICE_NUM.SE_HOME, 0.0f, false );
			
			GameObject.Destroy(this.m_ScrollView.transform.FindChild("not_delete").gameObject);

		}
		
		// The bonus UI part is requested once, guarded by LoginBonusStart; its callback sets
		// loadLoginBonusFinished only on success. The plugin event fires only when the stamp count
		// is exactly 1.
		if(this.stamp_bonus_count > 0 || this.login_count > 0){
			if (!this.LoginBonusStart)
			{
				if(this.stamp_bonus_count == 1){
					GMOMarsPlugin.doEvent("YOUR_MARS_APP_ID","YOUR_MARS_APP_KEY","tutorial3");
				}
				this.LoginBonusStart = true;
				StartCoroutine(SceneLoader.instance.ReadTextureUIPart("HomeMenu_LoginBonus", (result)=>{
					if (result)
					{
						this.loadLoginBonusFinished = true;
					}
				}));
				Debug.Log("loadLoginBonusFinished:"+this.loadLoginBonusFinished);
			}

			
		}
		
		// Stamp bonuses take precedence. With a stamp count above zero both animation parents are
		// activated; otherwise only the login-bonus parent is. The header and footer are hidden
		// while the bonus plays.
		if(this.loadLoginBonusFinished && !SceneLoader.instance.sceanLoaderStart){
			this.loadLoginBonusFinished = false;
			
			if(this.stamp_bonus_count > 0){
				
				this.stampBonusAnimationManager.transform.parent.gameObject.SetActive(true);
				this.loginBonusAnimationManager.transform.parent.gameObject.SetActive(true);
				
				Debug.Log("this.stamp_bonus_count"+this.stamp_bonus_count);
				stampBonusAnimationManager.StartStampBonusAnimation(this.stamp_bonus_count);
				
			}else if(this.login_count > 0){
				
				this.stampBonusAnimationManager.transform.parent.gameObject.SetActive(false);
				this.loginBonusAnimationManager.transform.parent.gameObject.SetActive(true);
				loginBonusAnimationManager.StartLoginBonusAnimation(this.login_count);
				
			}
			
			GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter(false);
			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
			GameObject.Destroy(this.m_ScrollView.transform.FindChild("not_delete").gameObject);
			
		}

		// Counts the boost down by the frame time and redraws the label. Example: 90 s left and a
		// 0.016 s frame leaves 89.984 s. When the time reaches 0 the panel is hidden, and the
		// outer check then stops further updates.
		if(this.labelBoostTime != null && this.boostTimeSeconds > 0f){
			if( (this.boostTimeSeconds -= Time.deltaTime) > 0f){
				this.labelBoostTime.text = Utility.changeSecondsToTime(boostTimeSeconds);
			}else{
				boost.SetActive(false);
			}
		}

		// Advances the banner every changeBannerTime seconds (3 by default) unless a banner is
		// held down. Holding one keeps the timer at 0, so the full interval restarts on release.
		// With no banners, SetPage just leaves nowBanner at 0.
		if(!this.isPress){
			nowChangeBannerTime += Time.deltaTime;
			if(nowChangeBannerTime > changeBannerTime){
				nowChangeBannerTime = 0;
				SetPage(nowBanner+1);
			}
		}else{
			nowChangeBannerTime = 0;
		}

	}

	/// <summary>
	/// Handles the home request reply. Any result other than "0200" returns before anything is
	/// touched, so the labels and badges keep their previous state. Missing keys or non-numeric
	/// values in the JSON make the parse calls below throw.
	/// </summary>
	private void CallBackMypageIndex (string json, string resultCode)
	{
		if (resultCode != "0200") {
			return;
		}
		
		IDictionary jsonRoot = (IDictionary)Json.Deserialize (json);
		
		UILabel	labelMaxCombo = this.m_MaxCombo.transform.FindChild("Label_MaxCombo").transform.GetComponent<UILabel>();
		UILabel	labelMaxComboRanking = this.m_MaxCombo.transform.FindChild("Label_MaxCombo_Ranking").transform.GetComponent<UILabel>();
		UILabel	labelTotalCombo = this.m_TotalCombo.transform.FindChild("Label_TotalCombo").transform.GetComponent<UILabel>();
		UILabel	labelTotalComboRanking = this.m_TotalCombo.transform.FindChild("Label_TotalCombo_Ranking").transform.GetComponent<UILabel>();
		UILabel	labelMaxAttack = this.m_MaxAttack.transform.FindChild("Label_MaxAttack").transform.GetComponent<UILabel>();
		UILabel	labelMaxAttackRanking = this.m_MaxAttack.transform.FindChild("Label_MaxAttack_Ranking").transform.GetComponent<UILabel>();
		UILabel	labelTotalOverkill = this.m_TotalOverkill.transform.FindChild("Label_TotalOverkill").transform.GetComponent<UILabel>();
		UILabel	labelTotalOverkillRanking = this.m_TotalOverkill.transform.FindChild("Label_TotalOverkill_Ranking").transform.GetComponent<UILabel>();
						
		// The boost panel is shown only after the tutorial, step 4. Update then takes over the
		// countdown.
		this.boostTimeSeconds = float.Parse(jsonRoot["boost_time_second"].ToString());
		
		if(this.boostTimeSeconds > 0f && new TTutorial().getDataByType(1).step == 4){
			CheckBoost();
		}
		
		if(jsonRoot["lunaisle_url"] != null)
		{
			this.lunaisle_url = jsonRoot["lunaisle_url"].ToString();
		}
		
		if(resultCode != "0200")
		{
			this.errortext2 = "通信失敗";
			labelMaxCombo.text = this.errortext2;
			labelMaxComboRanking.text = String.Empty;
			labelTotalCombo.text = this.errortext2;
			labelTotalComboRanking.text = String.Empty;
			labelMaxAttack.text = this.errortext2;
			labelMaxAttackRanking.text = String.Empty;
			labelTotalOverkill.text = this.errortext2;
			labelTotalOverkillRanking.text = String.Empty;
		}
		else
		{
			this.max_combo = jsonRoot["max_combo"].ToString();
			this.max_combo_ranking = jsonRoot["max_combo_ranking"].ToString();
			this.total_combo = jsonRoot["total_combo"].ToString();
			this.total_combo_ranking = jsonRoot["total_combo_ranking"].ToString();
			this.max_attack = jsonRoot["max_attack"].ToString();
			this.max_attack_ranking = jsonRoot["max_attack_ranking"].ToString();
			this.total_overkill = jsonRoot["total_overkill"].ToString();
			this.total_overkill_ranking = jsonRoot["total_overkill_ranking"].ToString();

			// These two counts decide which Update path runs; see the isFinished check further
			// down.
			this.stamp_bonus_count = int.Parse(jsonRoot["stamp_bonus_count"].ToString());
			this.login_count = int.Parse(jsonRoot["login_count"].ToString());

	        // BTN_COMBO		
	    	labelMaxCombo.text = this.max_combo ;
			// The ranking number is shown with the "位" suffix appended; the value itself is shown
			// as sent.
			labelMaxComboRanking.text = this.max_combo_ranking + "位";
			
	        // BTN_CONTINUE		
	   		labelTotalCombo.text = this.total_combo ;
			labelTotalComboRanking.text = this.total_combo_ranking + "位";

	        // BTN_DAMAGE		
	    	labelMaxAttack.text = this.max_attack ;
			labelMaxAttackRanking.text = this.max_attack_ranking + "位";
			
			// BTN_DESTRUCTION				
			labelTotalOverkill.text = this.total_overkill ;
			labelTotalOverkillRanking.text = this.total_overkill_ranking + "位";
		}

		// Each badge is activated only when its count is above zero and is never deactivated here,
		// so a badge stays shown after a later reply with zero.
		t_members memberData = new TMember().getData();
        if (memberData.unread_count > 0)
        {
            this.UnreadCount.SetActive(true);
			this.UnreadCount.transform.FindChild("LabelUnreadCount").GetComponent<UILabel>().text = memberData.unread_count.ToString();
        }
        if (memberData.present_count > 0)
        {
            this.PresentCount.SetActive(true);
            this.PresentCount.transform.FindChild("LabelPresentCount").GetComponent<UILabel>().text = memberData.present_count.ToString();
        }
        if (memberData.friend_request_count > 0)
        {
            this.FriendRequest.SetActive(true);
            this.FriendRequest.transform.FindChild("LabelFriendRequestCount").GetComponent<UILabel>().text = memberData.friend_request_count.ToString();
        }
        if (memberData.message_count > 0)
        {
            this.Message.SetActive(true);
            this.Message.transform.FindChild("LabelMessageCount").GetComponent<UILabel>().text = memberData.message_count.ToString();
        }
        // The mission badge shows unclaimed missions plus daily missions. Example: 2 unclaimed and
        // 1 daily show "3".
        System.Int32 missionCount = new TMemberMissions().getUnReceiveCount() ;
		if (missionCount > 0 || memberData.daily_mission_count > 0)
        {
            this.MissionCount.SetActive(true);
			this.MissionCount.transform.FindChild("LabelMissionCount").GetComponent<UILabel>().text = (missionCount + memberData.daily_mission_count).ToString();
        }

		//依頼数取得
		int requestCount = int.Parse(jsonRoot["request_count"].ToString());
		if(requestCount > 0){
			this.RequestCount.SetActive(true);
			this.RequestCount.transform.FindChild("LabelRequestCount").GetComponent<UILabel>().text = requestCount.ToString();
		}

		//代表キャラを取得
		TMemberDecks tMemberDecks = new TMemberDecks();
		int deckId = memberData.main_t_member_deck_second_id;
		int leaderId = tMemberDecks.getLeaderUnitIdByDeckId(deckId);
		
		if(leaderId != 0)
		{
			t_member_units_with_master data = new TMemberUnit().getForId(leaderId);
			StartCoroutine(SetDetailSprite(data.m_unit_id));
		}
							
		// Rebuilds the banner carousel from campaign master data, discarding any banners already
		// built.
		SetBannersBG();
		
		
		this.LabelNaviSerif.SetActive(true);

		// With no bonuses to show, the plain entry animation is triggered; otherwise Update runs
		// the bonus path.
		if( this.stamp_bonus_count == 0 && this.login_count == 0){
			this.isFinished = true;
		}
		
		this.webView = this.WebViewPrefab.GetComponent<WebView>();
		this.WebViewPrefab.layer = 18;

		//newsデータ受け取り
		IList tmpPopupList = (IList)jsonRoot["popup"];
		this.popupList = tmpPopupList;

		this.webView.start_popup(tmpPopupList,false);
		
		if(int.Parse(jsonRoot["popup_flg"].ToString()) == 0){
			WebViewObject webViewObject = this.webView.transform.FindChild("Mid/PanelWebView").gameObject.GetComponent<WebViewObject>();
			if(webViewObject != null){
				webViewObject.SetVisibility(true);
			}
		}
		
		// masterdataキャッシュ
		DataManager.Instance.SetTMember();
		Dictionary<int, m_gachas> mGachaData = new MGacha().getAllData();
		Dictionary<int, m_campaigns> mCampaignData = new MCampaign().getAllData();

		Debug.Log("m_gachasのガチャバージョン:"+mGachaData[1].version);
		Debug.Log("m_campaignsのガチャバージョン:"+mCampaignData[1].version);
		Debug.Log("t_membersのガチャバージョン:"+new TMember().getData().gacha_version);
		Debug.Log("t_membersのキャンペーンバージョン:"+new TMember().getData().campaign_version);

		bool campaign = mCampaignData[1].version != memberData.campaign_version ? true : false;
		bool gacha = mGachaData[1].version != memberData.gacha_version ? true : false;

		// Only a version that differs is sent; the other is sent as 0. Example: a campaign
		// mismatch alone posts campaign_version = member's version and gacha_version = 0. The
		// reply goes to CallBackUpdateCampaign.
		if (campaign || gacha) {
			Debug.Log ("バージョンが違うよ!");
			Hashtable params_ = new Hashtable ();
			int gachaVer = 0;
			int campaignVer = 0;
			if(campaign && gacha){
				gachaVer = memberData.gacha_version;
				campaignVer = memberData.campaign_version;
			}else if (campaign){
				campaignVer = memberData.campaign_version;
			}else if (gacha) {
				gachaVer = memberData.gacha_version;
			}
			params_.Add ("campaign_version", campaignVer);
			params_.Add ("gacha_version", gachaVer);
			WwwUtility wwwUtility = new WwwUtility ();
			StartCoroutine (wwwUtility.PostRequest ("http://game.example/public_html/ArcanaFiling/index.php/version/update_version", params_, CallBackUpdateCampaign));
		} else {
			DataManager.Instance.SetMCampaign ();
			SetBannersBG();
			
			// CancelInvoke before InvokeRepeating keeps a single schedule; at step 4, Start has
			// already scheduled this rotation, and without the cancel it would run twice every 2
			// s.
			CancelInvoke ("QuestCampaignRotaitionStart");
			InvokeRepeating ("QuestCampaignRotaitionStart", 2f, 2f);
			SetEventCampaign ();
		}
	}

	/// <summary>
	/// Runs after the version update request. It re-reads the local data, and if either version
	/// still differs it shows the version error popup and stops without refreshing the banners or
	/// campaigns.
	/// </summary>
	private void CallBackUpdateCampaign(string json, string resultCode)
	{
		if (resultCode != "0200") {
			return;
		}
		t_members memberData = new TMember().getData();
		Dictionary<int, m_gachas> mGachaData = new MGacha().getAllData();
		Dictionary<int, m_campaigns> mCampaignData = new MCampaign().getAllData();
		Debug.Log("m_gachasのガチャバージョン:"+mGachaData[1].version);
		Debug.Log("m_campaignsのガチャバージョン:"+mCampaignData[1].version);
		Debug.Log("t_membersのガチャバージョン:"+memberData.gacha_version);
		Debug.Log("t_membersのキャンペーンバージョン:"+memberData.campaign_version);
		bool campaign = mCampaignData[1].version != memberData.campaign_version ? true : false;
		bool gacha = mGachaData[1].version != memberData.gacha_version ? true : false;
		if (campaign || gacha) {
			SetVersionErrorPopup(true);
			return;
		}
		DataManager.Instance.SetMCampaign ();
		Debug.Log("updateeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
		
		Debug.Log(json);
		SetBannersBG();
		CancelInvoke("QuestCampaignRotaitionStart");
		InvokeRepeating("QuestCampaignRotaitionStart", 2f, 2f);
		SetEventCampaign();
	}

	/// <summary>
	/// Closes the version error popup with a cancel sound; nothing else is retried.
	/// </summary>
	private void onPressVersionErrorPopupBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f, false );
		SetVersionErrorPopup(false);
	}

	public void SetVersionErrorPopup(bool enable){
		this.VersionErrorPopup.SetActive(enable);
	}
	
	private void onPressInsuiryPlay()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		Application.OpenURL("http://support.example/support/index.aspx");
	}

	/// <summary>
	/// Copies the cached member's invite id to the clipboard as text.
	/// </summary>
	public void onPressIdCopy(){
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		ClipBoard.ExportString(DataManager.Instance.GetTMember().invite_id.ToString());
	}

    /// <summary>
    /// Adjusts the shown present count by add, which may be negative. Example: "3" with add = -1
    /// becomes "2". If the label text is not an integer, it is left unchanged.
    /// </summary>
    public void setPresentCount(int add)
    {
        UILabel	labelPresentCount = this.PresentCount.transform.FindChild("LabelPresentCount").GetComponent<UILabel>();
        int prevCount;
        if (Int32.TryParse(labelPresentCount.text, out prevCount))
        {
            labelPresentCount.text = (prevCount + add).ToString();
        }
    }


    #region バナー関数	
	/// <summary>
	/// Carousel state. nowMin and nowMax are the indices of the banners that are currently leftmost
	/// and rightmost, which SetPage moves to keep the loop seamless. lightNameList is indexed by
	/// LightStatus: ON is 0 and OFF is 1.
	/// </summary>
	private int bannerCount = 0;
	private int nowBanner = 0;
	private float nowChangeBannerTime = 0f;
	private float changeBannerTime = 3f;
	private List<Transform> bannerList = null;
	private List<UISprite> lightList = null;
	private UICenterOnChild center = null;
	private int nowMax = 0;
	private int nowMin = 0;
	private bool isPress = false;
	private string[] bannerNameList = null;
	private string[] lightNameList = new string[2]{"unitmake_pageposion_2","unitmake_pageposion_white"};	

	/// <summary>
	/// Resets every carousel counter and removes the old banners and page lights, so SetBannersBG
	/// can rebuild from an empty state.
	/// </summary>
	private void initBanner(){
		bannerCount = 0;
		nowBanner = 0;
		changeBannerTime = 3f;
		nowChangeBannerTime = 0f;
		bannerList = null;
		lightList = null;
		center = null;
		nowMax = 0;
		nowMin = 0; 
		isPress = false;
		
		Utility.DestroyChildlen(m_ScrollView, "not_delete");
		Utility.DestroyChildlen(m_ScrollView.transform.parent.FindChild("Lights").gameObject);
	}

	/// <summary>
	/// Builds one banner and one page light for each campaign whose start is before now and end is
	/// after now, in the order getAllDataSort returns. Campaigns with build_version "3.3.1" are
	/// skipped. DateTime.Parse uses the current culture and throws on malformed dates.
	/// </summary>
	private void SetBannersBG()
	{
		this.initBanner();
		
    	nowChangeBannerTime = 0;
		bannerList = new List<Transform>();
		lightList = new List<UISprite>();
		
    	center = m_ScrollView.GetComponent<UICenterOnChild>();
    	
    	Dictionary<int, m_campaigns> mCampaignData = new MCampaign().getAllDataSort();
    	
    	int index = 0;
		foreach (int id in mCampaignData.Keys) {
			
		    System.DateTime today = System.DateTime.Now;
	        System.DateTime startDate = System.DateTime.Parse(mCampaignData[id].start_date);
	        System.DateTime endDate = System.DateTime.Parse(mCampaignData[id].end_date);
			
			if(mCampaignData[id].build_version == "3.3.1"){
			   	continue;
			}else if(startDate < today && endDate > today){
				
				GameObject banners = (GameObject)Instantiate(BannerPrefab, Vector3.zero, Quaternion.identity);
				// The "Banner" + index name is what DragBanner parses back into a page number, so
				// this name format and that parser must stay in step.
				banners.name = "Banner"+index;
				banners.transform.parent = this.m_ScrollView.transform;
				banners.transform.localPosition = new Vector3(0, 0);
				banners.transform.localScale = Vector3.one;
		        UISprite bannerSprite = banners.transform.FindChild("SpriteBanner").GetComponent<UISprite>();

		        UIGrid grid = m_ScrollView.GetComponent<UIGrid>();
		        grid.repositionNow = true;
			
	    		//バナーの画像を設定
	    		StartCoroutine(atlasManager.SetCampaignBannerAtlas( banners, mCampaignData[id].id ) );

		        
		        // Click triggers are sent to InterfaceMenusHome; every other trigger targets this
		        // component.
		        UIButtonMessage[] triggers = banners.transform.FindChild("SpriteBanner").GetComponents<UIButtonMessage>();
		        foreach (UIButtonMessage trigger in triggers)
				{
				    if(trigger.trigger == UIButtonMessage.Trigger.OnClick)
				    {
		        	    trigger.target = InterfaceMenusHome;
				    }
				    else
				    {
        			    trigger.target = this.gameObject;
				    }
				}

		        
		        bannerList.Add(banners.transform);
		        
		        //光物の作成
		        GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/Home/Light")) as GameObject;
		        obj.transform.parent = m_ScrollView.transform.parent.FindChild("Lights");
		        obj.transform.localScale = Vector3.one;
		        UISprite sprite = obj.GetComponent<UISprite>();
		        
		        UIGrid grid2 = m_ScrollView.transform.parent.FindChild("Lights").GetComponent<UIGrid>();
		        
		        //一枚目だけアクティブに
		        if(index == 0){
		        	sprite.spriteName = lightNameList[(int)LightStatus.ON];
		        	sprite.color = new Color(1f, 1f, 1f);
		        }else{
		        	sprite.spriteName = lightNameList[(int)LightStatus.OFF];
		        	sprite.color = new Color(.5f, .5f, .5f);
		        }

		        lightList.Add(sprite);
		        
		        grid2.repositionNow = true;

				index++;
			}
	        
	    }
		// bannerCount is the number of banners actually created. With 0 banners nowMax becomes -1,
		// but SetPage guards every list access by bannerCount.
		bannerCount = index;
		nowMax = bannerCount -1;
		nowMin = 0;

		// From here on, centring a banner by dragging calls DragBanner.
		center.onCenter = DragBanner;
	}
	
    private enum LightStatus{
    	ON,
    	OFF
    }

	/// <summary>
	/// A manual step also resets the auto-advance timer, so the next automatic step comes a full
	/// interval later.
	/// </summary>
	public void OnClickNext()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		nowChangeBannerTime = 0;
		SetPage(nowBanner+1);
	}

	public void OnClickPrev()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
		nowChangeBannerTime = 0;
		SetPage(nowBanner-1);
	}

	/// <summary>
	/// Example: a banner named "Banner2" gives no = 2. A name that does not parse is ignored, and
	/// the early return stops the already shown page from being set again.
	/// </summary>
	public void DragBanner(GameObject obj){
		int no = 0;
		if(int.TryParse(obj.name.Replace("Banner", string.Empty),out no)){
			if(no == nowBanner){return;}
			SetPage(no);
		}
	}


	/// <summary>
	/// Wraps out-of-range pages: no &gt;= bannerCount gives 0, and a negative no gives the last
	/// page. Example: with 4 banners, SetPage(4) goes to 0 and SetPage(-1) goes to 3.
	/// </summary>
	public void SetPage(int no){
		
		if(no >= bannerCount){
			nowBanner = 0;
		}else if(no < 0){
			nowBanner = bannerCount-1;
		}else{
			nowBanner = no;
		}
		
		// With at least 3 banners, reaching the rightmost one moves the leftmost 600 * bannerCount
		// to the right and rotates nowMin/nowMax. Example: with 4 banners, moving to page 3 shifts
		// banner 0 by +2400, after which nowMax = 0 and nowMin = 1. The next step to page 0 then
		// shifts banner 1 in the same way. With fewer than 3 banners nothing moves, and a wrap
		// scrolls back across.
		if(nowBanner == nowMax && bannerCount >= 3){
			bannerList[nowMin].transform.localPosition = new Vector3(bannerList[nowMin].transform.localPosition.x + 600*bannerCount, 0f, 0f);
			nowMax = nowMin;
			nowMin++;
			if(nowMin >= bannerCount){
				nowMin = 0;
			}
		}
		// This is the mirror case: reaching the leftmost banner moves the rightmost one 600 *
		// bannerCount to the left, and nowMax steps back, wrapping to bannerCount - 1.
		if(nowBanner == nowMin && bannerCount >= 3){
			bannerList[nowMax].transform.localPosition = new Vector3(bannerList[nowMax].transform.localPosition.x - 600*bannerCount, 0f, 0f);
			nowMin = nowMax;
			nowMax--;
			if(nowMax < 0){
				nowMax = bannerCount-1;
			}
		}
		
		if(bannerCount > 0){
			center.CenterOn(bannerList[nowBanner].transform);
		}
		// Re-lights only the current page and dims all the others.
		for(int i=0;i<bannerCount;i++){
			if(i == nowBanner){
		        lightList[i].spriteName = lightNameList[(int)LightStatus.ON];
		        lightList[i].color = new Color(1f, 1f, 1f);
		    }else{
		        lightList[i].spriteName = lightNameList[(int)LightStatus.OFF];
		        lightList[i].color = new Color(.5f, .5f, .5f);
		    }
		}	
	}
	
	/// <summary>
	/// Press and release toggle isPress, which pauses the auto-advance timer in Update.
	/// </summary>
	private void onPressBanner(){
		this.isPress = true;
	}
	
	private void onReleaseBanner(){
		this.isPress = false;
	}

	#endregion

	/// <summary>
	/// Follows the same pattern as the ranking part of CallBackMypageIndex: it rewrites the eight
	/// ranking labels, reloads the leader portrait from the first member row and rebuilds the
	/// banners. Any result other than "0200" returns immediately.
	/// </summary>
	private void CallBackGetUserRank(string json, string resultCode)
	{
		if (resultCode != "0200") {
			return;
		}
		UILabel	labelMaxCombo = this.m_MaxCombo.transform.FindChild("Label_MaxCombo").transform.GetComponent<UILabel>();
		UILabel	labelMaxComboRanking = this.m_MaxCombo.transform.FindChild("Label_MaxCombo_Ranking").transform.GetComponent<UILabel>();
		UILabel	labelTotalCombo = this.m_TotalCombo.transform.FindChild("Label_TotalCombo").transform.GetComponent<UILabel>();
		UILabel	labelTotalComboRanking = this.m_TotalCombo.transform.FindChild("Label_TotalCombo_Ranking").transform.GetComponent<UILabel>();
		UILabel	labelMaxAttack = this.m_MaxAttack.transform.FindChild("Label_MaxAttack").transform.GetComponent<UILabel>();
		UILabel	labelMaxAttackRanking = this.m_MaxAttack.transform.FindChild("Label_MaxAttack_Ranking").transform.GetComponent<UILabel>();
		UILabel	labelTotalOverkill = this.m_TotalOverkill.transform.FindChild("Label_TotalOverkill").transform.GetComponent<UILabel>();
		UILabel	labelTotalOverkillRanking = this.m_TotalOverkill.transform.FindChild("Label_TotalOverkill_Ranking").transform.GetComponent<UILabel>();
		
		
		if(resultCode != "0200")
		{
			this.errortext2 = "通信失敗";
			labelMaxCombo.text = this.errortext2;
			labelMaxComboRanking.text = String.Empty;
			labelTotalCombo.text = this.errortext2;
			labelTotalComboRanking.text = String.Empty;
			labelMaxAttack.text = this.errortext2;
			labelMaxAttackRanking.text = String.Empty;
			labelTotalOverkill.text = this.errortext2;
			labelTotalOverkillRanking.text = String.Empty;
		}
		else
		{
			IDictionary jsonRoot = (IDictionary)Json.Deserialize(json);
			
			this.max_combo = jsonRoot["max_combo"].ToString();
			this.max_combo_ranking = jsonRoot["max_combo_ranking"].ToString();
			this.total_combo = jsonRoot["total_combo"].ToString();
			this.total_combo_ranking = jsonRoot["total_combo_ranking"].ToString();
			this.max_attack = jsonRoot["max_attack"].ToString();
			this.max_attack_ranking = jsonRoot["max_attack_ranking"].ToString();
			this.total_overkill = jsonRoot["total_overkill"].ToString();
			this.total_overkill_ranking = jsonRoot["total_overkill_ranking"].ToString();
			
	        // BTN_COMBO		
	    	labelMaxCombo.text = this.max_combo ;
			labelMaxComboRanking.text = this.max_combo_ranking + "位";
			
	        // BTN_CONTINUE		
	   		labelTotalCombo.text = this.total_combo ;
			labelTotalComboRanking.text = this.total_combo_ranking + "位";

	        // BTN_DAMAGE		
	    	labelMaxAttack.text = this.max_attack ;
			labelMaxAttackRanking.text = this.max_attack_ranking + "位";
			
			// BTN_DESTRUCTION				
			labelTotalOverkill.text = this.total_overkill ;
			labelTotalOverkillRanking.text = this.total_overkill_ranking + "位";
		}

		//代表キャラを取得
		TMemberDecks tMemberDecks = new TMemberDecks();
		int deckId = new TMember().getAllData()[0].main_t_member_deck_second_id;
		int leaderId = tMemberDecks.getLeaderUnitIdByDeckId(deckId);
		
		if(leaderId != 0)
		{
			t_member_units_with_master data = new TMemberUnit().getForId(leaderId);
			StartCoroutine(SetDetailSprite(data.m_unit_id));
		}

		SetBannersBG();
	}

 	// 詳細画像差し替え
	private IEnumerator SetDetailSprite(int unitId) 
	{
		UISprite	sprite		= this.m_LeaderUnitSprite.GetComponent<UISprite>();
		this.m_LeaderUnitSprite.transform.FindChild("Indicator").gameObject.SetActive(true) ;
		string		atlasName	= SUJAtlasCacheManager.GetUnitAtlasName( unitId ) ;			//[NGUI]

		string		bundleName	= SUJAtlasCacheManager.GetUnitAssetBundleName( unitId ) ;	//[AB]

		GameObject	ACMobj	= GameObject.Find("SUJAtlasCacheManager") ;
		if( ACMobj != null )
		{
			if( !this.AtlasListEquip.Contains(unitId) )
			{
				this.AtlasListUnit[unitId]	= ACMobj.GetComponent<SUJAtlasCacheManager>().GetAtlas(atlasName, bundleName)  ;
			}
			yield return null;

			sprite.atlas	= (UIAtlas)this.AtlasListUnit[unitId] ; // [NGUI][AB]
			Debug.Log(sprite.atlas);
			sprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(unitId);
			this.m_LeaderUnitSprite.transform.FindChild("Indicator").gameObject.SetActive(false) ;
		}
		yield return null;
	}
    
    
    
	/// <summary>
	/// Opens the news web view only after a reply has stored popupList, loading lunaisle_url from
	/// that reply; the url is empty when the reply had none.
	/// </summary>
	private void onPressNews(){
		if(this.popupList != null){
			
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );
			Debug.Log("this.popupList.count:"+this.popupList.Count);
			webView.start_popup_open(this.lunaisle_url, 0);
		}
	}

	//Quest表示ローテーション
	private void QuestCampaignRotaitionStart()
	{
		this.bQuestChange = false;
		TweenRotation tt = this.QuestSpriteCampaign.GetComponent<TweenRotation>();
		tt.enabled = true;
		tt.PlayForward();
	}

	bool bQuestChange = false ;

	/// <summary>
	/// Advances to the next sprite name and wraps to 0. Example: with 2 entries the index goes 0,
	/// 1, then 2 &gt;= 2, so back to 0. It then plays the tween in reverse and sets the flag, so
	/// repeated calls before the next rotation do nothing.
	/// </summary>
	public void ChangeViewQuestCampaign()
	{
		//chnageViewの間は処理をしない
		if(!this.bQuestChange){
			
			this.questCampaignCount++;
			
			if(this.arrayQuestCampaign.Count <= this.questCampaignCount){
				this.questCampaignCount = 0;
			}
			
			TweenRotation tt = this.QuestSpriteCampaign.GetComponent<TweenRotation>();
			tt.enabled = true;
			tt.PlayReverse();
			
			
			UISprite sprite = QuestSpriteCampaign.GetComponent<UISprite>();
			sprite.spriteName = this.arrayQuestCampaign[this.questCampaignCount].ToString();
			
			this.bQuestChange = true;
			
		}
		
	}

	//Dungeon表示ローテーション
	private void DungeonCampaignRotaitionStart()
	{
		this.bDungeonChange = false;
		TweenRotation tt = this.DungeonSpriteCampaign.GetComponent<TweenRotation>();
		tt.enabled = true;
		tt.PlayForward();
	}

	bool bDungeonChange = false ;

	/// <summary>
	/// Dungeon counterpart of ChangeViewQuestCampaign, cycling arrayDungeonCampaign with the same
	/// wrap to 0.
	/// </summary>
	public void ChangeViewDungeonCampaign()
	{
		//chnageViewの間は処理をしない
		if(!this.bDungeonChange){
			
			this.dungeonCampaignCount++;
			
			if(this.arrayDungeonCampaign.Count <= this.dungeonCampaignCount){
				this.dungeonCampaignCount = 0;
			}
			
			TweenRotation tt = this.DungeonSpriteCampaign.GetComponent<TweenRotation>();
			tt.enabled = true;
			tt.PlayReverse();
			
			
			UISprite sprite = DungeonSpriteCampaign.GetComponent<UISprite>();
			sprite.spriteName = this.arrayDungeonCampaign[this.dungeonCampaignCount].ToString();
			
			this.bDungeonChange = true;
			
		}
		
	}

	//キャンペーン画像配列に貯める
	private void ArrayCampaign(){
		this.arrayQuestCampaign.Clear();
		this.arrayDungeonCampaign.Clear();
		Dictionary<int, m_campaigns> mCampaignData = DataManager.Instance.GetMCampaign();
		// Types 10 to 14 all map to "cpn_reward-up", and this flag adds that name only once. Type
		// 9 adds "cpn_exp-up" for every matching campaign, so it can appear more than once.
		// Example: active types 13, 11 and 9 give the quest list reward-up, exp-up.
		bool q_SunFlag = false ;
		UISprite questSprite = QuestSpriteCampaign.GetComponent<UISprite>();
		UISprite dungeonSprite = DungeonSpriteCampaign.GetComponent<UISprite>();
		
		//現在有効なキャンペーンを配列に収める
		foreach (int id in mCampaignData.Keys) {
			System.DateTime today = System.DateTime.Now;
			System.DateTime startDate = System.DateTime.Parse(mCampaignData[id].start_date);		
			System.DateTime endDate = System.DateTime.Parse(mCampaignData[id].end_date);

			if(startDate > today || endDate < today || mCampaignData[id].build_version == "3.3.1"){
				continue;
			}
				
			switch (mCampaignData[id].type) {
			case 13 :
				//ドロップ率						
				if(q_SunFlag==false)
				{
					this.arrayQuestCampaign.Add("cpn_reward-up");
					q_SunFlag=true;
					questSprite.spriteName = "cpn_reward-up";
				}
				break;
			case 9 :
				//獲得経験値
				this.arrayQuestCampaign.Add("cpn_exp-up");
				questSprite.spriteName = "cpn_exp-up";
				break;
				
			case 11 :
				//分解時経験値						
				if(q_SunFlag==false)
				{
					this.arrayQuestCampaign.Add("cpn_reward-up");
					q_SunFlag=true;
					questSprite.spriteName = "cpn_reward-up";
				}
				break;
			case 12://分解時ロイヤリティー
				if(q_SunFlag==false)
				{
					this.arrayQuestCampaign.Add("cpn_reward-up");
					q_SunFlag=true;
					questSprite.spriteName = "cpn_reward-up";
				}
				break;
			case 10 ://売却時お金
				if(q_SunFlag==false)
				{
					this.arrayQuestCampaign.Add("cpn_reward-up");
					q_SunFlag=true;
					questSprite.spriteName = "cpn_reward-up";
				}
				break;
			case 14:
				if(q_SunFlag==false)
				{
					this.arrayQuestCampaign.Add("cpn_reward-up");
					q_SunFlag=true;
					questSprite.spriteName = "cpn_reward-up";
				}
				break;
			case 7 :
				//獲得BP
				this.arrayDungeonCampaign.Add("cpn_exp-up");
				dungeonSprite.spriteName = "cpn_exp-up";
				break;
			}
		}
		Debug.Log("this.arrayQuestCampaign.count:"+this.arrayQuestCampaign.Count);

		// With one entry or none the rotation is cancelled, and with none the icon is hidden. With
		// two or more the icon stays visible and the repeating rotation keeps cycling.
		if(this.arrayQuestCampaign.Count <= 1){
			QuestSpriteCampaign.SetActive(true);
			CancelInvoke("QuestCampaignRotaitionStart");
			if(this.arrayQuestCampaign.Count == 0){
				QuestSpriteCampaign.SetActive(false);
			}
		}else{
			QuestSpriteCampaign.SetActive(true);
		}
		
		if(this.arrayDungeonCampaign.Count <= 1){
			DungeonSpriteCampaign.SetActive(true);
			CancelInvoke("DungeonCampaignRotaitionStart");
			if(this.arrayDungeonCampaign.Count == 0){
				DungeonSpriteCampaign.SetActive(false);
			}
		}else{
			DungeonSpriteCampaign.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Shows or hides the two event-open markers, then rebuilds the campaign icon lists;
	/// ArrayCampaign can cancel the rotations that Start or the callbacks scheduled.
	/// </summary>
	private void SetEventCampaign(){

		if(Utility.isOpenDungeonEvent()){
			this.DungeonEventOpen.SetActive(true);
		}else{
			this.DungeonEventOpen.SetActive(false);
		}
		
		if(Utility.isOpenQuestEvent()){
			this.QuestEventOpen.SetActive(true);
		}else{
			this.QuestEventOpen.SetActive(false);
		}
		
		Debug.Log("hogehogehogehoegheghoeg");
	    ArrayCampaign();
	}
	
	/// <summary>
	/// Finds the countdown label once, then shows the boost panel only while time remains; Update
	/// hides it again when the count reaches 0.
	/// </summary>
	private void CheckBoost(){
		
		if(this.labelBoostTime == null){
			this.labelBoostTime = this.boost.transform.FindChild("LabelTime").GetComponent<UILabel>();
		}
		
		if(this.boostTimeSeconds > 0f){
			boost.SetActive(true);
		}else{
			boost.SetActive(false);
		}
		
	}
}
