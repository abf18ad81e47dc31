/*
 * Drives the main menu's first screen and its header and footer navigation. Start finds the header
 * and footer by path and flags SceneLoader as started. When SceneCache is empty, it opens a first
 * sub-scene through SceneLoader, chosen by the tutorial step or by a scene name saved in
 * PlayerPrefs, and enables footer collision walls during the tutorial. It then fills the
 * navigation labels in one of two ways. UpdateTutorialGlobalNaviInformation writes fixed starter
 * values. UpdateGlobalNaviInformation reads member, rank, level, crystal and request data through
 * DataManager and related table classes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MainMenuManager : MonoBehaviour {

	/// <summary>
	/// Menu mode ids; Start sets activeMenuId to MenuModeDungeon when the scene cache is empty.
	/// </summary>
	public const int MenuModeDungeon = 0;
	public const int MenuModeQuest = 1;
	public const int MenuModeTraining = 2;
	public const int MenuModeUnit = 3;
	public const int MenuModeGacha = 4;
	public const int MenuModeShop = 5;

	[SerializeField]
	GameObject mBlackBG;

	// インターフェイスメニューへのポインタ
	[SerializeField]
	GameObject InterFaceMainMenu;

	// 読み込むシーンのID
	public int activeMenuId { get { return mActiveMenuId; } set { mActiveMenuId = value; } }
	int mActiveMenuId;

	t_members memberList;
	m_ranks rank;
	m_levels[] levelList;

	#region global navi ui objects
	[SerializeField] GameObject m_Act;
	[SerializeField] GameObject m_Fame;
	[SerializeField] GameObject m_Lv;

	[SerializeField] GameObject m_SpriteRank;
	[SerializeField] GameObject m_LabelMoney;
	[SerializeField] GameObject m_LabelCrystal;
	[SerializeField] GameObject m_LabelName;
	[SerializeField] GameObject m_LabelLevel;
	[SerializeField] GameObject GachaCount;
	[SerializeField] GameObject m_LabelQuest;
	[SerializeField] GameObject m_LabelQuestTime;
	[SerializeField] GameObject m_LabelUnit;
	[SerializeField] GameObject m_LabelEquip;
	
	public GameObject HeaderObject = null;
	public GameObject FooterObject = null;
	[SerializeField] GameObject CollisionPopup;

	#endregion

	float time;

	public void VisibleHeaderFooter( bool visible )
	{
		HeaderObject.SetActive( visible );
		FooterObject.SetActive( visible );
	}
	
	void Start()
	{
		time = 0.0f;
		
		// Both are found by absolute hierarchy path, which replaces any inspector value;
		// VisibleHeaderFooter needs them to be found first.
		HeaderObject	= GameObject.Find( "/UI Root/GUIPanel/Header" );
		FooterObject	= GameObject.Find( "/UI Root/GUIPanel/Footer" );

		#region loading
		SceneLoader.instance.sceanLoaderStart = true;

		// Only an empty scene cache (count 0) leads Start to pick a sub-scene and fill the
		// navigation; with a nonzero count nothing after this check runs.
		SceneCache cache = SceneCache.instance;

		// カウントが0の場合、初期なので初期ページに飛ばす
		if (cache.count == 0)
		{
			mActiveMenuId = MenuModeDungeon; // ダンジョンメニュー
			
			// Tutorial type 1 picks the branch. If it is missing or at step 0 or 1, DungeonSelect
			// opens with the partial collision wall and the tutorial navigation. Step 2 opens
			// HomeMenu with the full wall. Any other step uses the saved next scene.
			GameObject sceneLoaderObj = GameObject.Find ("SceneLoader");


			// チュートリアル途中であれば、チュートリアル用メニューを強制的に開く
			if( new TTutorial().getDataByType( 1 ) == null || new TTutorial().getDataByType( 1 ).step == 1 || new TTutorial().getDataByType( 1 ).step == 0 ){

				sceneLoaderObj.GetComponent<SceneLoader>().SwitchSubSceneFirst( "DungeonSelect" );
				FooterObject.transform.FindChild("Panel/SpriteCollisionWall").gameObject.SetActive( true );
				CollisionPopup.SetActive(false);
				UpdateTutorialGlobalNaviInformation();
			}
			else if( new TTutorial().getDataByType( 1 ).step == 2){
				FooterObject.transform.FindChild("Panel/SpriteAllCollisionWall").gameObject.SetActive( true );
				CollisionPopup.SetActive(false);
				sceneLoaderObj.GetComponent<SceneLoader>().SwitchSubSceneFirst( "HomeMenu" );
				UpdateGlobalNaviInformation();
			}
			else{
				// PlayerPrefs.GetString returns an empty string for a missing key, so HomeMenu is
				// the fallback; the stored scene name is deleted after use, so it is consumed
				// once.
				if( PlayerPrefs.GetString( 
				"MainMenu.NextScene" ) != string.Empty ) {
					sceneLoaderObj.GetComponent<SceneLoader>().SwitchSubSceneFirst( PlayerPrefs.GetString("MainMenu.NextScene") );
					PlayerPrefs.DeleteKey("MainMenu.NextScene");
				}
				else {
					sceneLoaderObj.GetComponent<SceneLoader>().SwitchSubSceneFirst( "HomeMenu" );
				}

				UpdateGlobalNaviInformation();
				// The popup is enabled only outside the tutorial branches.
				CollisionPopup.SetActive(true);
			}
		
		}
		#endregion	

	}

	/// <summary>
	/// Fills the navigation with fixed starter values: level 1, rank 1, empty gauges, zero money
	/// and zero crystal. Only the name and the unit and equipment counts come from DataManager.
	/// </summary>
	public void UpdateTutorialGlobalNaviInformation(){
		// get member account data from database
		memberList		= DataManager.Instance.GetTMember();

		// update global navi
		// ========================================================

		// player name
		UILabel playerLevel = m_LabelName.transform.GetComponent<UILabel>();
		playerLevel.text	= memberList.name;
				
		// player level
		UILabel playerName = m_LabelLevel.transform.GetComponent<UILabel>();
		playerName.text	= "1";

		//playerRank
		UISprite PlayerRank = m_SpriteRank.transform.GetComponent<UISprite>();
		PlayerRank.spriteName = Utility.getRank(1);

		// fame guage
		UISprite Fame = m_Fame.transform.FindChild("Fame_Gage_On").transform.GetComponent<UISprite>();
		Fame.fillAmount	= 0;

		// act guage
		UISprite Act = m_Lv.transform.FindChild("Lv_Gage_On").transform.GetComponent<UISprite>();
		Act.fillAmount	= 0;

		// player money
		UILabel playerMoney = m_LabelMoney.transform.GetComponent<UILabel>();
		playerMoney.text = "0";

		// player have numbers
		UILabel playerUnitNums = m_LabelUnit.transform.GetComponent<UILabel>();
		playerUnitNums.text = string.Format( "{0}/{1}", DataManager.Instance.GetTMemberUnitList().Count, memberList.unit_max );

		// player have numbers
		UILabel playerEquipNums = m_LabelEquip.transform.GetComponent<UILabel>();
		playerEquipNums.text = string.Format( "{0}/{1}", DataManager.Instance.GetTMemberEquipList().Count, memberList.equip_max );

		// player crystal
		UILabel playerCrystal = m_LabelCrystal.transform.GetComponent<UILabel>();
		playerCrystal.text = "0";

		// player gacha remain
		GachaCount.SetActive( false );

		// player quest count
		t_member_requests data = new TMemberRequest( (Dungeon.EVENT)PlayerPrefs.GetInt( "Dungeon.EventId" ) ).getData();
		UILabel quest = m_LabelQuest.GetComponent<UILabel>();
		// In this tutorial view the quest label always shows the open status, whatever request
		// data exists.
		quest.text = "受付中";

		UILabel questTime = m_LabelQuestTime.GetComponent<UILabel>();
		questTime.text = "00:00";

	}


	/// <summary>
	/// Fills the navigation from the member record, the master rank and level tables, crystal data,
	/// and the active request for the event id saved in PlayerPrefs.
	/// </summary>
	public void UpdateGlobalNaviInformation(){
		// get member account data from database
		memberList		= DataManager.Instance.GetTMember();

		// rank
		Dictionary<int, m_ranks> ranks		= DataManager.Instance.GetMRankList();
		int ranked		= memberList.rank;
		// Below the top rank, score is the fame earned past the current rank threshold and diff is
		// the width to the next threshold. For example, thresholds 100 and 250 with fair_name 160
		// give 60/150 = 0.4. At the top rank (rank equals the table size), both take the last gap,
		// so the gauge is full.
		int score		= memberList.rank == ranks.Count ? ranks[ranked].fair_name - ranks[ranked-1].fair_name : memberList.fair_name - ranks[ranked].fair_name;
		int diff		= memberList.rank == ranks.Count ? ranks[ranked].fair_name - ranks[ranked-1].fair_name : ranks[ranked+1].fair_name - ranks[ranked].fair_name;

		// level
		Dictionary<int, m_levels> levels	= DataManager.Instance.GetMLevelList();
		// The experience gauge works the same way: level 5 at 1000 exp, level 6 at 1500 and exp
		// 1200 give 200/500 = 0.4, and the highest level shows a full gauge.
		int action		= memberList.lv == levels.Count ? levels[memberList.lv].exp - levels[memberList.lv-1].exp : memberList.exp - levels[memberList.lv].exp;
		int diffAction	= memberList.lv == levels.Count ? levels[memberList.lv].exp - levels[memberList.lv-1].exp : levels[memberList.lv +1].exp - levels[memberList.lv].exp;


		// update global navi
		// ========================================================

		// player rank
		UISprite rankSprite		= m_SpriteRank.transform.GetComponent<UISprite>();
		rankSprite.spriteName	= Utility.getRank( memberList.rank );

		// fame gauge
		UISprite Fame	= m_Fame.transform.FindChild("Fame_Gage_On").transform.GetComponent<UISprite>();
		Fame.fillAmount	= (float)score / (float)diff;

		// act gauge
		UISprite Act	= m_Lv.transform.FindChild("Lv_Gage_On").transform.GetComponent<UISprite>();
		Act.fillAmount	= (float)action / (float)diffAction;

		// player money
		UILabel playerMoney	= m_LabelMoney.transform.GetComponent<UILabel>();
		// The format "#,0" groups thousands, so 1234567 becomes 1,234,567.
		playerMoney.text	= memberList.money.ToString("#,0");

		// update unit
		UILabel PlayerUnit	= m_LabelUnit.transform.GetComponent<UILabel>();
		int unitMax			= DataManager.Instance.GetTMember().unit_max;
		int unitNums		= DataManager.Instance.GetTMemberUnitList().Count;
		PlayerUnit.text		= string.Format( "{0}/{1}", unitNums, unitMax);
		// Red marks a unit box that is full or over its limit.
		if( unitNums >= unitMax ){
			PlayerUnit.color = Color.red;
		}
		else{
			PlayerUnit.color = Color.white;
		}

		// update equip
		UILabel PlayerEquip	= m_LabelEquip.transform.GetComponent<UILabel>();
		int equipMax		= DataManager.Instance.GetTMember().equip_max;
		int equipNums		= DataManager.Instance.GetTMemberEquipList().Count;
		PlayerEquip.text	= string.Format( "{0}/{1}", equipNums,equipMax );
		if( equipNums >= equipMax ){
			PlayerEquip.color = Color.red;
		}
		else{
			PlayerEquip.color = Color.white;
		}

		// player crystal
		UILabel playerCrystal	= m_LabelCrystal.transform.GetComponent<UILabel>();
		playerCrystal.text		= new TMemberCrystal().getData().num.ToString("#,0");


		// player gacha remain
		if (memberList.gacha_point >= 200) {
			GachaCount.SetActive( true );
			// Every 200 points count as one, capped at 999 for display; 650 points show 3.
			int num = memberList.gacha_point / 200;
			if(num > 999){
				num =  999;
			}
			GachaCount.transform.FindChild( "LabelGachaCount" ).GetComponent<UILabel>().text = num.ToString();
		}
		else {
			GachaCount.SetActive( false );
		}

		// player name
		UILabel playerName	= m_LabelName.transform.GetComponent<UILabel>();
		playerName.text		= memberList.name;

		// player level
		UILabel playerLevel	= m_LabelLevel.transform.GetComponent<UILabel>();
		playerLevel.text	= memberList.lv.ToString();


		// player quest count
		t_member_requests data = new TMemberRequest( (Dungeon.EVENT)PlayerPrefs.GetInt( "Dungeon.EventId" ) ).getData();
		UILabel quest = m_LabelQuest.GetComponent<UILabel>();
		// A null request means none is active for this event.
		quest.text = data == null? "受付中" : "参戦中";

		UILabel questTime = m_LabelQuestTime.GetComponent<UILabel>();
		if( data != null ){
			int time		= data.request_end_time;
			// request_end_time is read as Unix seconds. The epoch DateTime has unspecified kind,
			// which ToLocalTime treats as UTC, so the deadline can be compared with the local
			// DateTime.Now.
			DateTime dtlocal	= new DateTime(1970, 1, 1).AddSeconds( time ).ToLocalTime();
			DateTime dt			= DateTime.Now;
			TimeSpan ts			= dtlocal - dt;
			float ss			= (float)ts.TotalSeconds;

			// A passed deadline shows the ended text. Otherwise the label gets the raw remaining
			// seconds, and CountDown is told the deadline is still ahead.
			if( ss < 0 )
			{
				questTime.text = "終了";
				m_LabelQuestTime.GetComponent<CountDown>().SetDate( false );
			}
			else
			{
				questTime.text = ss.ToString();
				m_LabelQuestTime.GetComponent<CountDown>().SetDate( true );
			}
		}
		else{
			// With no request, the countdown is switched off and a zero time is shown.
			m_LabelQuestTime.GetComponent<CountDown>().SetDate( false );
			questTime.text = "00:00";
		}
	}

	void Update()
	{ 
	}


}
