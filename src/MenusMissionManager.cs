/*
 * Drives a mission list screen with three categories, a paged list of reward rows and a reward
 * popup. Start fetches the daily list from the server and takes the other two categories from
 * DataManager, storing each in m_mission_with_w_member under its category number; getInitCategory
 * then picks the first category to show. Every category switch, page press and refresh runs the
 * same chain: SetMissionData fills the ten scene rows for m_page, ChangePager and then
 * SetPagerNumber relabel the five page buttons, and setScrollTop springs the list back. Receiving
 * a reward posts to the server, opens the popup through OnClickOtherMenu and re-renders the
 * category from page 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MenusMissionManager : MonoBehaviour
{
	/// <summary>
	/// Found by scene name in Start; supplies the coroutines that load unit face and equip sprites
	/// for reward types 1 and 2.
	/// </summary>
	private SUJAtlasCacheManager atlasManager;
	/// <summary>
	/// The numeric values 1–3 double as indexes into m_mission_with_w_member and as the category
	/// argument passed to DataManager and TMemberMissions.
	/// </summary>
	private enum MISSION_CATEGORY
	{
		MISSION_CATEGORY_DAILY = 1,
		MISSION_CATEGORY_EXPERT,
		MISSION_CATEGORY_BOSS,
	}
	/// <summary>
	/// Row display state chosen in SetMissionData from the clear flag and the receive flag (0 or
	/// 1).
	/// </summary>
	private enum MISSION_STATUS
	{
		MISSION_STATUS_NORMAL = 1,
		MISSION_STATUS_NOT_RECEIVE,
		MISSION_STATUS_RECEIVED,
	}
	[SerializeField] private UISprite spriteBeginnerButton;
	[SerializeField] private UISprite spriteExpertButton;
	[SerializeField] private UISprite spriteBossButton;
	[SerializeField] private GameObject prefabMission;
	[SerializeField] private GameObject scrollView;
	[SerializeField] private UIAtlas itemAtlas;
	[SerializeField] private GameObject m_SortButton;
	[SerializeField] private GameObject mBlackBG = null;	// ポップアップ暗転用
	[SerializeField] private GameObject mMenuPopUP = null;	// ポップアップ本体
	[SerializeField] private GameObject LabelUnitName = null;
	[SerializeField] private GameObject LabelUnitDetailLevel = null;
	[SerializeField] private GameObject LabelUnitDetailCost = null;
	[SerializeField] private GameObject LabelUnitDetailHp = null;
	[SerializeField] private GameObject LabelUnitDetailGenkaiToppa = null;
	[SerializeField] private GameObject LabelUnitDetailAtk = null;
	[SerializeField] private GameObject LabelUnitDetailSkillName = null;
	[SerializeField] private GameObject LabelUnitDetailSkillTurn = null;
	[SerializeField] private GameObject LabelUnitDetailSkillExplain = null;
	[SerializeField] private GameObject LabelUnitDetailExplain = null;
	[SerializeField] private GameObject SpriteUnitExplain = null;
	[SerializeField] private GameObject LabelEquipCost = null;
	[SerializeField] private GameObject LabelEquipGenkaiToppa = null;
	[SerializeField] private GameObject LabelEquipSkillExplain = null;
	[SerializeField] private GameObject LabelEquipSkillName = null;
	[SerializeField] private GameObject LabelEquipLevel = null;
	[SerializeField] private GameObject LabelEquipDetailExplain = null;
	[SerializeField] private GameObject SpriteEquipExplain = null;
	[SerializeField] private GameObject DetailLargeSprite = null;
	[SerializeField] private GameObject SpriteUnitDetailElement = null;
	[SerializeField] private GameObject SpriteButtonDetailExplain = null;
	[SerializeField] private GameObject LabelTitleBar = null;
	[SerializeField] private GameObject Unit = null;
	[SerializeField] private GameObject Equip = null;
	[SerializeField] private GameObject mPanelUnitDetail = null;
	[SerializeField] private GameObject Top = null;
	[SerializeField] private GameObject Bottom = null;
	[SerializeField] private GameObject TitleBar = null;
	[SerializeField] private GameObject PanelUnitEquipDetail;

	/// <summary>
	/// Member mission records reloaded from TMemberMissions after each receive; for expert and boss
	/// missions, a record whose m_mission_id matches a mission id means that mission is cleared,
	/// and its receive_flg gives the receive state.
	/// </summary>
	private Dictionary<int, t_member_missions> t_member_missions;

	private m_units[] units;
	private m_equips[] equips;
	private m_items[] items;
	private t_members member;

	/// <summary>
	/// Master lookups filled once in Start; SetPrefabData and OnClickOtherMenu index them with the
	/// reward's m_item_id, so a missing id throws KeyNotFoundException.
	/// </summary>
	private Dictionary<int, m_items> AllItemList;
	private Dictionary<int, m_units> AllUnitList;
	private Dictionary<int, m_equips> AllEquipList;
	private Dictionary<int, m_skills> AllSkillData;
	private Dictionary<int , m_equip_skills> AllEquipSkillData ;

	/// <summary>
	/// The Get button pressed last; its parent's name gives the row slot that OnClickOtherMenu and
	/// onPressPopupReward use after the server reply.
	/// </summary>
	private GameObject receiveGameObject;
	private Color COLOR_NORMAL = new Color(1,1,1);
	private Color COLOR_RECEIVE = new Color(154.0f/255.0f, 176.0f/255.0f, 232.0f/255.0f);
	/// <summary>
	/// True while the reward popup is shown; SetDetailInfo then reads rewardType and PopupId
	/// instead of the row under the pressed button.
	/// </summary>
	private bool bPopupOpen = false;
	private int m_CategoryType = (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY;
	/// <summary>
	/// The ten row objects of the current page, looked up fresh in SetMissionData; slot k is the
	/// scroll view child named by k.
	/// </summary>
	private GameObject[] prefabs = new GameObject[MAX_VIEW];//１ページに表示するプレハブの数

	/// <summary>
	/// rewardType and PopupId hold the popup's reward type and item id so SetDetailInfo can open
	/// its details after the list has been re-rendered.
	/// </summary>
	private int rewardType;
	private int PopupId;
	private int m_page = 1;
	private int m_maxPage = 5;
	/// <summary>
	/// Indexed directly by category number 1–3; each entry is the full mission list of that
	/// category, and a page shows entries (page-1)*10 through page*10-1.
	/// </summary>
	private m_missions_with_t_member[][] m_mission_with_w_member = new m_missions_with_t_member[4][];//ミッションを保持
	private Hashtable AtlasListUnit = new Hashtable();
	private Hashtable AtlasListEquip = new Hashtable();
	private m_units m_unitData;
	private m_equips m_equipData;
	/// <summary>
	/// False until a category button has been applied once, and reset to false by both receive
	/// handlers, so the first selection and the automatic re-selection after a receive play no
	/// click sound.
	/// </summary>
	private bool bFirstSE = false;
	/// <summary>
	/// Daily missions with clear_flg 1 and receive_flg 0, counted in SetDailyMissionList and
	/// decreased after each successful daily receive.
	/// </summary>
	private int dailyClearCount;	// デイリーミッションのクリア可能回数
	private const int MAX_VIEW = 10;
	private const int TOP_POS_Y = 30;
	private const int INTERVAL = 180; // プレハブ間の間隔
	/// <summary>
	/// SpringPanel target y used by setScrollTop to bring the list back to its top.
	/// </summary>
	private const float TOP_SPRING_TARGET_Y = 82;	// スプリングパネルで戻される位置

	int getInitCategory()
	{
		// Writes the unreceived count of each category into its button badge, then chooses the
		// start category: boss only when daily and expert both have nothing to receive, expert
		// when daily has nothing but expert does, otherwise daily. Example: daily 0, expert 3,
		// boss 5 picks expert; daily 0, expert 0, boss 2 picks boss. The chosen ChangeButton
		// method also renders page 1.
		int nDailyUnreceiveCount = dailyClearCount;
		int unreceive_expert_count = (new TMemberMissions()).getUnReceiveCountByCategory((int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT);
		int unreceive_boss_count = (new TMemberMissions()).getUnReceiveCountByCategory((int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS);

		spriteBeginnerButton.gameObject.transform.FindChild("UnreceiveCount/LabelUnreceiveCount").GetComponent<UILabel>().text = nDailyUnreceiveCount.ToString();
		spriteExpertButton.gameObject.transform.FindChild("UnreceiveCount/LabelUnreceiveCount").GetComponent<UILabel>().text = unreceive_expert_count.ToString();
		spriteBossButton.gameObject.transform.FindChild("UnreceiveCount/LabelUnreceiveCount").GetComponent<UILabel>().text = unreceive_boss_count.ToString();

		int Category = (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY;
		if ((nDailyUnreceiveCount <= 0) && (unreceive_expert_count <= 0) &&(0 < unreceive_boss_count )) {
			Category = (int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS;
			ChangeButtonBoss();
			return Category;
		}else if ((nDailyUnreceiveCount <= 0) &&(0 < unreceive_expert_count )){
			Category = (int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT;
			ChangeButtonExpert();
			return Category;
		}
		ChangeButtonBeginner();
		return Category;
	}

	public void ChangeButtonBeginner()
	{
		// The click sound plays only when bFirstSE is already true, so the call from
		// getInitCategory or after a receive stays silent; the flag is then set for later presses.
		if(bFirstSE){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		}
		bFirstSE = true;
		spriteBeginnerButton.spriteName = "beginner_gray";
		spriteExpertButton.spriteName = "expert";
		spriteBossButton.spriteName = "boss";
		m_CategoryType = (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY;
		m_page = 1;
		// The daily list is always shown as a single page, so rows past the tenth daily mission
		// are never reached.
		m_maxPage = 1;
		SetMissionData(m_page);
		ChangePager();
		SetPagerNumber();
		setScrollTop();
	}

	public void ChangeButtonExpert()
	{
		if(bFirstSE){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		}
		bFirstSE = true;
		spriteBeginnerButton.spriteName = "beginner";
		spriteExpertButton.spriteName = "expert_gray";
		spriteBossButton.spriteName = "boss";
		m_CategoryType = (int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT;
		
		// Reloads the expert list from DataManager so the page count and rows reflect the latest
		// state.
		m_mission_with_w_member[m_CategoryType] = DataManager.Instance.GetMMissionList(m_CategoryType);
		m_page = 1;
		
		// Ceiling division by ten rows per page. Example: 23 missions gives 23/10 = 2, remainder 3
		// adds one, so 3 pages; 20 missions gives exactly 2; an empty list gives 0.
		m_maxPage = m_mission_with_w_member[m_CategoryType].Length / MAX_VIEW;
		if ((m_mission_with_w_member[m_CategoryType].Length % MAX_VIEW) != 0)
		{
			m_maxPage += 1;
		}
        Debug.Log("m_maxPage" + m_maxPage);

		SetMissionData(m_page);
		ChangePager();
		SetPagerNumber();
		setScrollTop();
	}

	public void ChangeButtonBoss()
	{
		if(bFirstSE){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		}
		bFirstSE = true;
		spriteBeginnerButton.spriteName = "beginner";
		spriteExpertButton.spriteName = "expert";
		spriteBossButton.spriteName = "boss_gray";
		m_CategoryType = (int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS;
		// Same reload and ceiling page count as ChangeButtonExpert, for the boss list.
		m_mission_with_w_member[m_CategoryType] = DataManager.Instance.GetMMissionList(m_CategoryType);
		m_page = 1;
		m_maxPage = m_mission_with_w_member[m_CategoryType].Length / MAX_VIEW;
		if ((m_mission_with_w_member[m_CategoryType].Length % MAX_VIEW) != 0)
		{
			m_maxPage += 1;
		}
        Debug.Log("m_maxPage" + m_maxPage);
		SetMissionData(m_page);
		ChangePager();
		SetPagerNumber();
		setScrollTop();
	}

	GameObject CreatePrefab(int i){
		// Rows are prebuilt children of the scroll view named "0" to "9"; this only finds one, and
		// FindChild returning null here would throw on .gameObject.
		return scrollView.transform.FindChild(i.ToString()).gameObject;
	}
	

	// スクロール位置を上の方にもっていく
	void setScrollTop(){
		// Enabling the SpringPanel with a new target animates the scroll view back to the top
		// position.
		SpringPanel sp = scrollView.transform.GetComponent<SpringPanel>();
		sp.target.y = TOP_SPRING_TARGET_Y;
		sp.enabled = true;
	}

	void SetPrefabData(GameObject prefab,m_missions_with_t_member mission_with_w_member,MISSION_STATUS status){
		UILabel label = null;
		UILabel rewardLabel = null;
		UILabel descriptionLabel = null;
		UILabel missionStatusLabel = null;
		GameObject rewardSprite = null;
		UISprite rewardSpriteUI = null;
		GameObject sprite_stamp = null;
		GameObject sprite_get = null;
		UISprite bgUI = null;
		string rewardDescription = null;
		
		//ミッションNo
		label = prefab.transform.FindChild("Label_Number").GetComponent<UILabel>();
		// Label_Number shows the mission's no field; for daily missions this is the server mission
		// id, which OnClickDailyReceiveButton reads back from this label.
		Debug.Log("mission_with_w_member.id:" + mission_with_w_member.id);

		label.text = mission_with_w_member.no.ToString();

		//ミッションタイトル
		label = prefab.transform.FindChild("Label_Title").GetComponent<UILabel>();
		// Only daily titles are forced to white; the title text carries an NGUI color tag that
		// sets its shown color.
		if (m_CategoryType == (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY)
		{
			label.color = Color.white;
		}
		label.text = "[241200]" + mission_with_w_member.name.ToString();

		//報酬表示処理
		rewardSprite = prefab.transform.FindChild("Sprite_Reward").gameObject;
		rewardSpriteUI = rewardSprite.transform.GetComponent<UISprite>();
		//報酬表示テキスト
		string missionReward = string.Empty;
		// Builds the reward text and icon by reward type. Units (1) and equipment (2) look up the
		// master name and load the icon through an atlas coroutine; types 3–6 use itemAtlas with a
		// sprite named by m_item_id; crystals (7) use a sprite named by the type number itself.
		// Any other type leaves the text empty and the icon unchanged.
		switch(mission_with_w_member.item_type )
		{
		case 1://お武家様
			m_units unit = AllUnitList[mission_with_w_member.m_item_id];
			missionReward = unit.name + "×" + mission_with_w_member.item_num.ToString();
			StartCoroutine(atlasManager.SetUnitFaceAtlas(rewardSprite, mission_with_w_member.m_item_id));
			break;
		case 2://お宝
			m_equips equip = AllEquipList[mission_with_w_member.m_item_id];
			missionReward = equip.name + "×" + mission_with_w_member.item_num.ToString();
			StartCoroutine(atlasManager.SetEquipListAtlas(rewardSprite, mission_with_w_member.m_item_id));
			break;
		case 3://お名声
			missionReward = mission_with_w_member.item_num.ToString() + "名声";
			rewardSpriteUI.atlas = itemAtlas;
			rewardSpriteUI.spriteName = mission_with_w_member.m_item_id.ToString();
			break;
		case 4://小判
			missionReward = mission_with_w_member.item_num.ToString() + "G";
			rewardSpriteUI.atlas = itemAtlas;
			rewardSpriteUI.spriteName = mission_with_w_member.m_item_id.ToString();
			break;
		case 5://ガチャP
			missionReward = mission_with_w_member.item_num.ToString() + "ガチャP";
			rewardSpriteUI.atlas = itemAtlas;
			rewardSpriteUI.spriteName = mission_with_w_member.m_item_id.ToString();
			break;
		case 6://アイテム
			m_items item = AllItemList[mission_with_w_member.m_item_id];
			missionReward = item.name + "×" + mission_with_w_member.item_num.ToString() + "個" ;
			rewardSpriteUI.atlas = itemAtlas;
			rewardSpriteUI.spriteName = mission_with_w_member.m_item_id.ToString();
			break;
		case 7://クリスタル
			missionReward = "クリスタル×" + mission_with_w_member.item_num.ToString() +"個";
			rewardSpriteUI.atlas = itemAtlas;
			rewardSpriteUI.spriteName = mission_with_w_member.item_type.ToString();
			break;
		default:
			break;
		}
		//ミッション報酬
		rewardLabel = prefab.transform.FindChild("Label_Reward").GetComponent<UILabel>();
		// Written after the switch, so an unknown reward type clears the label rather than keeping
		// the previous page's text.
		rewardLabel.text = missionReward;

		//ミッション説明
		descriptionLabel = prefab.transform.FindChild("Label_Description").GetComponent<UILabel>();

		// Each status sets every row element explicitly because the ten row objects are reused
		// across pages and categories and would otherwise keep the previous state.
		Vector3 pos = Vector3.zero;

		//ステータスで切り分け
		switch (status)
		{
			//未クリア
			case MISSION_STATUS.MISSION_STATUS_NORMAL:
				// Not cleared: description shown in dark text, no Get button, no stamp, normal
				// background, icon at x 535.
				descriptionLabel.text = mission_with_w_member.description.ToString();
				descriptionLabel.color = new Color32(36, 18, 0, 255);
				sprite_get = prefab.transform.FindChild("Sprite_Get").gameObject;
				sprite_get.SetActive(false);
				sprite_stamp = prefab.transform.FindChild("Sprite_Stamp").gameObject;
				sprite_stamp.SetActive(false);
				bgUI = prefab.transform.GetComponent<UISprite>();
				bgUI.color = COLOR_NORMAL;
				pos = rewardSprite.transform.localPosition;
				pos.x = 535;
				rewardSprite.transform.localPosition = pos;
				break;
			//未受け取り
			case MISSION_STATUS.MISSION_STATUS_NOT_RECEIVE:
				// Cleared but not received: red text and an active Get button whose
				// UIButtonMessage calls the daily or the regular receive handler, depending on the
				// category shown.
				descriptionLabel.text = "達成済み";
				descriptionLabel.color = new UnityEngine.Color(1,0,0,1);
				sprite_get = prefab.transform.FindChild("Sprite_Get").gameObject;
				sprite_get.SetActive(true);
				if( m_CategoryType != (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY ){
					sprite_get.GetComponent<UIButtonMessage>().functionName = "OnClickReceiveButton";
				}else{
					sprite_get.GetComponent<UIButtonMessage>().functionName = "OnClickDailyReceiveButton";
				}
				sprite_stamp = prefab.transform.FindChild("Sprite_Stamp").gameObject;
				sprite_stamp.SetActive(false);
				bgUI = prefab.transform.GetComponent<UISprite>();
				bgUI.color = COLOR_NORMAL;
				pos = rewardSprite.transform.localPosition;
				pos.x = 535;
				rewardSprite.transform.localPosition = pos;
				break;
			//受け取り済み
			case MISSION_STATUS.MISSION_STATUS_RECEIVED:
				// Received: empty description, stamp shown, row tinted with COLOR_RECEIVE and the
				// icon moved to x 515.
				descriptionLabel.text = string.Empty;
				descriptionLabel.color = new Color32(36, 18, 0, 255);
				sprite_get = prefab.transform.FindChild("Sprite_Get").gameObject;
				sprite_get.SetActive(false);
				sprite_stamp = prefab.transform.FindChild("Sprite_Stamp").gameObject;
				sprite_stamp.SetActive(true);
						
						bgUI = prefab.transform.GetComponent<UISprite>();
				bgUI.color  = COLOR_RECEIVE;

				pos = rewardSprite.transform.localPosition;
				pos.x = 515;
				rewardSprite.transform.localPosition = pos;
				break;
			default:
				break;
		}
	}

	void SetMissionData(int page)
	{
		// maxViewNum caps the loop at the list length; the loop still visits all ten slots so
		// surplus rows get hidden. Example: 23 missions, page 3 gives maxViewNum 23, indexes 20–29
		// map to slots 0–9, slots 0–2 show missions 20–22 and slots 3–9 are deactivated.
		int maxViewNum = MAX_VIEW * page;
		if (m_mission_with_w_member[m_CategoryType].Length < (MAX_VIEW * page))
		{
			maxViewNum = m_mission_with_w_member[m_CategoryType].Length;
		}

		for (int i = (page - 1) * MAX_VIEW; i < (MAX_VIEW * page); i++)
		{
			prefabs[i - ((page - 1) * MAX_VIEW)] = CreatePrefab(i - ((page - 1) * MAX_VIEW));
			if ( i < maxViewNum ){

				prefabs[i - ((page - 1) * MAX_VIEW)].SetActive(true);
				Debug.Log("this.m_mission_with_w_member[m_CategoryType][i].clear_flg:" + m_mission_with_w_member[m_CategoryType][i].clear_flg);

				// Daily rows take cleared and received state from their own fields (any non-zero
				// clear_flg counts as cleared); other categories look them up in t_member_missions
				// by mission id.
				bool flagMissionId = m_CategoryType == (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY ? System.Convert.ToBoolean(m_mission_with_w_member[m_CategoryType][i].clear_flg) : checkMissionId(m_mission_with_w_member[m_CategoryType][i].id);
				
				double receivId = m_CategoryType == (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY ? m_mission_with_w_member[m_CategoryType][i].receive_flg :  checkReceiveFlgByMissionId(m_mission_with_w_member[m_CategoryType][i].id);
				
				Debug.Log("flagMissionId:" + flagMissionId);
				Debug.Log("receivId:" + receivId);
				
				if( !flagMissionId ){
					SetPrefabData(prefabs[i - ((page - 1) * MAX_VIEW)],m_mission_with_w_member[m_CategoryType][i],MISSION_STATUS.MISSION_STATUS_NORMAL);
				}else{
					// Only receive flags 0 and 1 are shown; any other value, including -1 from
					// checkReceiveFlgByMissionId when no record is found, just logs and leaves the
					// row as it was.
					if( receivId == 0 ){
						SetPrefabData(prefabs[i - ((page - 1) * MAX_VIEW)],m_mission_with_w_member[m_CategoryType][i],MISSION_STATUS.MISSION_STATUS_NOT_RECEIVE);
					}else if( receivId == 1 ){
						SetPrefabData(prefabs[i - ((page - 1) * MAX_VIEW)],m_mission_with_w_member[m_CategoryType][i],MISSION_STATUS.MISSION_STATUS_RECEIVED);
					}else{
						
						Debug.Log("エラー");
					}
				}
			}else{
				prefabs[i - ((page - 1) * MAX_VIEW)].SetActive(false);
			}
		}
		

	}



	

	/// <summary>
	/// Linear scan of the member records; true when any record refers to this mission id, which
	/// SetMissionData treats as cleared.
	/// </summary>
	private bool checkMissionId(int id){
		foreach (int i in this.t_member_missions.Keys) {
			if( id == this.t_member_missions[i].m_mission_id){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the receive flag of the first record for this mission id, or -1 with a log when
	/// there is none.
	/// </summary>
	private double checkReceiveFlgByMissionId(int id){
		foreach (int i in this.t_member_missions.Keys) {
			if( id == this.t_member_missions[i].m_mission_id){
				return this.t_member_missions[i].receive_flg;
			}
		}
		Debug.Log("エラー");
		return -1;
		
	}


	/// <summary>
	/// These three helpers do linear searches over the units, equips and items arrays and return
	/// null with a log when the id is not present.
	/// </summary>
	private string getUnitNameByUnitId(int id)
	{
		for(int i=0;i < units.Length;i++ ){
			if(id == units[i].id){
				return units[i].name;
			}
		}
		Debug.Log("getUnitNameByUnitId:error");
		return null;
	}
	private string getEquipNameByEquipId(int id)
	{
		for(int i=0;i < equips.Length;i++ ){
			if(id == equips[i].id){
				return equips[i].name;
			}
		}
		Debug.Log("getEquipNameByUnitId:error");
		return null;
	}
	private string getItemNameByItemId(int id)
	{
		for(int i=0;i < items.Length;i++ ){
			if(id == items[i].id){
				return items[i].name;
			}
		}
		Debug.Log("getItemNameByItemId:error");
		return null;
	}

	void onPressPage(GameObject go)
	{
		// The target page is the number shown on the pressed button; blank buttons fail TryParse
		// and pressing the current page does nothing, so neither reloads the list.
		string strPageNum = go.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>().text;
		int nPage = 1;
		if ((int.TryParse(strPageNum, out nPage)) && (m_page != nPage))
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			setScrollTop();
			m_page = nPage;
			SetMissionData(m_page);
			ChangePager();
			SetPagerNumber();
		}
	}

	void onPressFirstPage()
	{
		if ( m_page != 1 )
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			setScrollTop();
			m_page = 1;
			SetMissionData(m_page);
			ChangePager();
			SetPagerNumber();
		}
	}

	void onPressLastPage()
	{
		// Jumps to m_maxPage; with an empty category m_maxPage is 0, so SetMissionData(0) runs
		// over indexes -10 to -1 and hides all ten rows.
		if ( m_page != m_maxPage )
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			setScrollTop();
			m_page = m_maxPage;
			SetMissionData(m_page);
			ChangePager();
			SetPagerNumber();
		}
	}
	
	/// <summary>
	/// Relabels the five numbered page buttons and styles them plus the first and last buttons.
	/// From the code, the "02" sprite variant marks the current page, blank slots, the first button
	/// on page 1 and the last button on the final page; "01" marks other reachable pages. Branches
	/// are tested in order, so pages 1–3 always show labels starting at 1.
	/// </summary>
	void ChangePager()
	{
		GameObject button1 = m_SortButton.transform.FindChild("1").gameObject;
		UILabel label1 = button1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite ui1 = button1.transform.GetComponent<UISprite>();
		
		GameObject button2 = m_SortButton.transform.FindChild("2").gameObject;
		UILabel label2 = button2.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite ui2 = button2.transform.GetComponent<UISprite>();
		
		GameObject button3 = m_SortButton.transform.FindChild("3").gameObject;
		UILabel label3 = button3.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite ui3 = button3.transform.GetComponent<UISprite>();
		
		GameObject button4 = m_SortButton.transform.FindChild("4").gameObject;
		UILabel label4 = button4.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite ui4 = button4.transform.GetComponent<UISprite>();
		
		GameObject button5 = m_SortButton.transform.FindChild("5").gameObject;
		UILabel label5 = button5.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite ui5 = button5.transform.GetComponent<UISprite>();
		
		GameObject button6 = m_SortButton.transform.FindChild("FirstSortButton").gameObject;
		UISprite ui6 = button6.GetComponent<UISprite>();
		
		GameObject button7 = m_SortButton.transform.FindChild("LastSortButton").gameObject;
		UISprite ui7 = button7.GetComponent<UISprite>();
		
		// A single page shows only "1"; every other button is blank and both end buttons use their
		// 02 sprite.
		if (m_maxPage == 1)
		{
			ui1.spriteName = "list_btn02-hd";
			ui2.spriteName = "list_btn02-hd";
			ui3.spriteName = "list_btn02-hd";
			ui4.spriteName = "list_btn02-hd";
			ui5.spriteName = "list_btn02-hd";
			ui6.spriteName = "list_first_btn02-hd";
			ui7.spriteName = "list_last_btn02-hd";
			label1.text = "1";
			label2.text = string.Empty;
			label3.text = string.Empty;
			label4.text = string.Empty;
			label5.text = string.Empty;
		}
		else if (m_page == 1)
		{
			ui1.spriteName = "list_btn02-hd";
			label1.text = "1";
			ui6.spriteName = "list_first_btn02-hd";
			ui7.spriteName = "list_last_btn-hd";
			//6項目は表示しない
			if (m_maxPage < 5)
			{
				ui5.spriteName = "list_btn02-hd";
				label5.text = string.Empty;
				ui2.spriteName = "list_btn01-hd";
				label2.text = "2";
				ui3.spriteName = "list_btn01-hd";
				label3.text = "3";
				ui4.spriteName = "list_btn01-hd";
				label4.text = "4";
				
				if (m_maxPage < 4)
				{
					ui4.spriteName = "list_btn02-hd";
					label4.text = string.Empty;
					ui2.spriteName = "list_btn01-hd";
					label2.text = "2";
					ui3.spriteName = "list_btn01-hd";
					label3.text = "3";
					
					if (m_maxPage < 3)
					{
						ui3.spriteName = "list_btn02-hd";
						label3.text = string.Empty;
						ui2.spriteName = "list_btn01-hd";
						label2.text = "2";
					}
				}
			}
			else
			{
				ui2.spriteName = "list_btn01-hd";
				label2.text = "2";
				ui3.spriteName = "list_btn01-hd";
				label3.text = "3";
				ui4.spriteName = "list_btn01-hd";
				label4.text = "4";
				ui5.spriteName = "list_btn01-hd";
				label5.text = "5";
			}
		}
		else if (m_page == 2)
		{
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			label1.text = "1";
			ui2.spriteName = "list_btn02-hd";
			label2.text = "2";
			ui7.spriteName = "list_last_btn-hd";

			//6項目は表示しない
			if (m_maxPage < 5)
			{
				ui5.spriteName = "list_btn02-hd";
				label5.text = string.Empty;
				ui3.spriteName = "list_btn01-hd";
				label3.text = "3";
				ui4.spriteName = "list_btn01-hd";
				label4.text = "4";
				
				if (m_maxPage < 4)
				{
					ui4.spriteName = "list_btn02-hd";
					label4.text = string.Empty;
					label5.text = string.Empty;
					ui3.spriteName = "list_btn01-hd";
					label3.text = "3";
					
					// With exactly two pages, page 2 is also the last page, so the last button
					// takes its 02 sprite.
					if (m_maxPage < 3)
					{
						ui3.spriteName = "list_btn02-hd";
						label3.text = string.Empty;
						ui7.spriteName = "list_last_btn02-hd";
					}
				}
			}
			else
			{
				ui3.spriteName = "list_btn01-hd";
				label3.text = "3";
				ui4.spriteName = "list_btn01-hd";
				label4.text = "4";
				ui5.spriteName = "list_btn01-hd";
				label5.text = "5";
			}
			//ここまで
		}
		else if (m_page == 3)
		{
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			label1.text = "1";
			ui2.spriteName = "list_btn01-hd";
			label2.text = "2";
			ui3.spriteName = "list_btn02-hd";
			label3.text = "3";
			ui7.spriteName = "list_last_btn-hd";
			
			//6項目は表示しない
			if (m_maxPage < 5)
			{
				ui5.spriteName = "list_btn02-hd";
				label5.text = string.Empty;
				ui4.spriteName = "list_btn01-hd";
				label4.text = "4";
				
				if (m_maxPage < 4)
				{
					ui4.spriteName = "list_btn02-hd";
					label4.text = string.Empty;
					ui7.spriteName = "list_last_btn02-hd";
				}
			}
			else
			{
				ui4.spriteName = "list_btn01-hd";
				label4.text = "4";
				ui5.spriteName = "list_btn01-hd";
				label5.text = "5";
				
			}
			//ここまで
		}
		else if (m_page == 4 && m_maxPage == m_page)
		{
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			label1.text = "1";
			ui2.spriteName = "list_btn01-hd";
			label2.text = "2";
			ui3.spriteName = "list_btn01-hd";
			label3.text = "3";
			ui4.spriteName = "list_btn02-hd";
			label4.text = "4";
			ui7.spriteName = "list_last_btn-hd";
			
			//6項目は表示しない
			if (m_maxPage < 5)
			{
				ui5.spriteName = "list_btn02-hd";
				label5.text = string.Empty;
				ui7.spriteName = "list_last_btn02-hd";
			}
			else
			{
				ui5.spriteName = "list_btn01-hd";
				label5.text = "5";
			}
			//ここまで
		}
		else if (m_page == m_maxPage)
		{
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			ui2.spriteName = "list_btn01-hd";
			ui3.spriteName = "list_btn01-hd";
			ui4.spriteName = "list_btn01-hd";
			ui5.spriteName = "list_btn02-hd";
			label1.text = (m_maxPage - 4).ToString();
			label2.text = (m_maxPage - 3).ToString();
			label3.text = (m_maxPage - 2).ToString();
			label4.text = (m_maxPage - 1).ToString();
			label5.text = m_maxPage.ToString();
			ui7.spriteName = "list_last_btn02-hd";
			
		}
		else if (m_page == m_maxPage-1)
		{
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			ui2.spriteName = "list_btn01-hd";
			ui3.spriteName = "list_btn01-hd";
			ui4.spriteName = "list_btn02-hd";
			ui5.spriteName = "list_btn01-hd";
			label1.text = (m_maxPage - 4).ToString();
			label2.text = (m_maxPage - 3).ToString();
			label3.text = (m_maxPage - 2).ToString();
			label4.text = (m_maxPage - 1).ToString();
			label5.text = m_maxPage.ToString();
		}
		else if (m_page == m_maxPage-2)
		{
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			ui2.spriteName = "list_btn01-hd";
			ui3.spriteName = "list_btn02-hd";
			ui4.spriteName = "list_btn01-hd";
			ui5.spriteName = "list_btn01-hd";
			label1.text = (m_maxPage - 4).ToString();
			label2.text = (m_maxPage - 3).ToString();
			label3.text = (m_maxPage - 2).ToString();
			label4.text = (m_maxPage - 1).ToString();
			label5.text = m_maxPage.ToString();
		}
		else
		{
			// Middle pages centre the current page in slot 3. Example: page 5 of 8 shows 3, 4, 5,
			// 6, 7.
			ui6.spriteName = "list_first_btn-hd";
			ui1.spriteName = "list_btn01-hd";
			ui2.spriteName = "list_btn01-hd";
			ui3.spriteName = "list_btn02-hd";
			ui4.spriteName = "list_btn01-hd";
			ui5.spriteName = "list_btn01-hd";
			label1.text = (m_page - 2).ToString();
			label2.text = (m_page - 1).ToString();
			label3.text = m_page.ToString();
			label4.text = (m_page + 1).ToString();
			label5.text = (m_page + 2).ToString();
		}
	}

	/// <summary>
	/// Runs after ChangePager in every caller and blanks the labels of buttons past m_maxPage, so
	/// those buttons cannot be pressed to a page that does not exist.
	/// </summary>
	void SetPagerNumber()
	{
		GameObject button1 = m_SortButton.transform.FindChild("1").gameObject;
		UILabel label1 = button1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		
		GameObject button2 = m_SortButton.transform.FindChild("2").gameObject;
		UILabel label2 = button2.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		
		GameObject button3 = m_SortButton.transform.FindChild("3").gameObject;
		UILabel label3 = button3.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		
		GameObject button4 = m_SortButton.transform.FindChild("4").gameObject;
		UILabel label4 = button4.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		
		GameObject button5 = m_SortButton.transform.FindChild("5").gameObject;
		UILabel label5 = button5.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
				
		
		//ページ数分の表示設定
		if (m_maxPage <= 1)
		{
			label2.text = string.Empty;
			label3.text = string.Empty;
			label4.text = string.Empty;
			label5.text = string.Empty;
		}
		else if (m_maxPage <= 2)
		{
			label3.text = string.Empty;
			label4.text = string.Empty;
			label5.text = string.Empty;
		}
		else if (m_maxPage <= 3)
		{
			label4.text = string.Empty;
			label5.text = string.Empty;
		}
		else if (m_maxPage <= 4)
		{
			label5.text = string.Empty;
		}
	}

	void OnClickReceiveButton(GameObject go){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		bFirstSE = false;
		Hashtable postKeys = new Hashtable();

		// The Get button's parent is the row named by its slot, so adding (page-1)*10 gives the
		// list index. Example: slot 4 on page 2 is mission 14.
		int nObjectNo = int.Parse(go.transform.parent.name);
		nObjectNo = (int)((m_page - 1) * MAX_VIEW) + nObjectNo;
		int missionId = m_mission_with_w_member[m_CategoryType][nObjectNo].id;
		// The regular receive request sends the member id and the master mission id as strings.
		postKeys.Add("person_id",member.id.ToString());
		postKeys.Add("m_mission_id",missionId.ToString());
		receiveGameObject = go;
		StartCoroutine((new WwwUtility()).PostRequest("http://game.example/public_html/ArcanaFiling/index.php/mission/receive",postKeys,CallBackMissionReceive,false,false,false));
	}

	void OnClickDailyReceiveButton(GameObject go)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		bFirstSE = false;
		Hashtable postKeys = new Hashtable();

		// Daily receive sends the server mission id shown in the row's number label, not the local
		// list index that SetDailyMissionList stores in id.
		int missionId = int.Parse(go.transform.parent.FindChild("Label_Number").GetComponent<UILabel>().text);
		postKeys.Add("t_mission_id",missionId);
		receiveGameObject = go;
		StartCoroutine((new WwwUtility()).PostRequest("http://game.example/public_html/ArcanaFiling/index.php/daily_mission/receive",postKeys,CallBackDailyMissionReceive,false,false,false));
	}

	void CallBackMissionReceive(string json, string resultCode){
		// Only "0200" counts as success; any other code returns without feedback and leaves the
		// list unchanged.
		if (resultCode != "0200"){
		// エラー
			return;
		} 
		// 正常、ミッションリストを更新
		DataManager.Instance.SetMMissionList(m_CategoryType);
		OnClickOtherMenu();
	}

	void CallBackDailyMissionReceive(string json, string resultCode){
		if (resultCode != "0200"){
		// エラー
			return;
		} 
		// Decreases the daily badge count without going below zero, before OnClickOtherMenu writes
		// it to the button.
		dailyClearCount = dailyClearCount > 0 ? dailyClearCount - 1 : 0;
		OnClickOtherMenu();
	}

	void OnClickOtherMenu()
	{
		// Marks the popup open so SetDetailInfo uses the stored reward, then shows the dark
		// background and scales the popup in over 0.5 seconds.
		bPopupOpen = true;
		
		int objectid = int.Parse(receiveGameObject.transform.parent.name);
		mBlackBG.SetActive(true);
		
		TweenScale tween = mMenuPopUP.transform.GetComponent<TweenScale>();
		tween.duration = 0.5f;
		tween.PlayForward();
		tween.enabled = true;
		
		UISprite missionSprite = mMenuPopUP.transform.FindChild("Sprite_Reward").transform.GetComponent<UISprite>();
		UILabel missionLabel = mMenuPopUP.transform.FindChild("Label_Reward").transform.GetComponent<UILabel>();

		// 各ボタンと個数を更新
		int nDailyUnreceiveCount = dailyClearCount;
		int expertUnreceiveCount = (new TMemberMissions()).getUnReceiveCountByCategory((int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT);
		int bossUnreceiveCount = (new TMemberMissions()).getUnReceiveCountByCategory((int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS);
		
		spriteBeginnerButton.gameObject.transform.FindChild("UnreceiveCount/LabelUnreceiveCount").GetComponent<UILabel>().text = nDailyUnreceiveCount.ToString();
		spriteExpertButton.gameObject.transform.FindChild("UnreceiveCount/LabelUnreceiveCount").GetComponent<UILabel>().text = expertUnreceiveCount.ToString();
		spriteBossButton.gameObject.transform.FindChild("UnreceiveCount/LabelUnreceiveCount").GetComponent<UILabel>().text = bossUnreceiveCount.ToString();
		
		// Converts the slot to a list index using m_page before the ChangeButton calls below reset
		// the page to 1; moving those calls earlier would point at a different mission.
		objectid = (int)((m_page - 1) * MAX_VIEW) + objectid;

		// Stored for SetDetailInfo, since the list is re-rendered below and the row under
		// receiveGameObject may then show another mission.
		rewardType = m_mission_with_w_member[m_CategoryType][objectid].item_type;
		PopupId = m_mission_with_w_member[m_CategoryType][objectid].m_item_id;

		// Same reward text and icon rules as SetPrefabData, written into the popup; unit and equip
		// cases also keep the master record in m_unitData or m_equipData.
		switch(m_mission_with_w_member[m_CategoryType][objectid].item_type)
		{
		case 1://お武家様
		m_unitData = AllUnitList[ m_mission_with_w_member[m_CategoryType][objectid].m_item_id ];
			missionLabel.text = m_unitData.name + "×" + m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString();
			StartCoroutine(atlasManager.SetUnitFaceAtlas(mMenuPopUP.transform.FindChild("Sprite_Reward").gameObject, m_mission_with_w_member[m_CategoryType][objectid].m_item_id));
			break;
		case 2://お宝
			m_equipData = AllEquipList[m_mission_with_w_member[m_CategoryType][objectid].m_item_id];
			missionLabel.text = m_equipData.name + "×" + m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString();
			StartCoroutine(atlasManager.SetEquipListAtlas(mMenuPopUP.transform.FindChild("Sprite_Reward").gameObject, m_mission_with_w_member[m_CategoryType][objectid].m_item_id));
			break;
		case 3://お名声
		    missionLabel.text = m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString() + "名声";
			missionSprite.atlas = itemAtlas;
			missionSprite.spriteName = m_mission_with_w_member[m_CategoryType][objectid].m_item_id.ToString();
			break;
		case 4://小判
			missionLabel.text = m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString() + "G";
			missionSprite.atlas = itemAtlas;
			missionSprite.spriteName = m_mission_with_w_member[m_CategoryType][objectid].m_item_id.ToString();
			break;
		case 5://ガチャP
			missionLabel.text = m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString() + "ガチャP";
			missionSprite.atlas = itemAtlas;
			missionSprite.spriteName = m_mission_with_w_member[m_CategoryType][objectid].m_item_id.ToString();
			break;
		case 6://アイテム
			m_items item = AllItemList[m_mission_with_w_member[m_CategoryType][objectid].m_item_id];
			missionLabel.text = item.name + "×" + m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString() + "個" ;
			missionSprite.atlas = itemAtlas;
			missionSprite.spriteName = m_mission_with_w_member[m_CategoryType][objectid].m_item_id.ToString();
			break;
		case 7://クリスタル
				missionLabel.text = "クリスタル×" + m_mission_with_w_member[m_CategoryType][objectid].item_num.ToString() +"個";
			missionSprite.atlas = itemAtlas;
			missionSprite.spriteName = m_mission_with_w_member[m_CategoryType][objectid].item_type.ToString();
			break;
		default:
			break;
		}

		// The && skips setting the local receive flag for daily missions, whose state lives on the
		// server; res itself is not read. The member records are then reloaded so the redraw below
		// sees the new flag.
		bool res = m_CategoryType != (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY && (new TMemberMissions()).setReceiveFlagByMissionId(m_mission_with_w_member[m_CategoryType][objectid].id);
		this.t_member_missions = (new TMemberMissions()).getAllData();
		//再度ミッションデータセットいたします。

		
		switch(m_CategoryType)
		{
			case (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY:
		ChangeButtonBeginner();
				break;
			case (int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT:
				m_mission_with_w_member[2] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT);		
				ChangeButtonExpert();
				break;
			case (int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS:
				m_mission_with_w_member[3] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS);
		ChangeButtonBoss();
				break;
			default:
				
				break;
		}


	}

	void OnClickBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Hides the background and scales the popup out over 0.25 seconds before clearing the
		// popup flag.
		mBlackBG.SetActive(false);
		
		TweenScale tween = mMenuPopUP.transform.GetComponent<TweenScale>();
		tween.duration = 0.25f;
		tween.PlayReverse();
		tween.enabled = true;
		
		bPopupOpen = false;
		// Daily state is held on the server, so closing the popup on the daily tab fetches the
		// list again and redraws page 1 when the reply is "0200".
		if(m_CategoryType == (int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY){
			Hashtable postKeys = new Hashtable();
			postKeys.Add("person_id",DataManager.Instance.GetTMember().id);
			StartCoroutine((new WwwUtility()).PostRequest("http://game.example/public_html/ArcanaFiling/index.php/daily_mission/get_mission_list",postKeys,(json,result)=>{
				if(result == "0200"){
					SetDailyMissionList(json);
					SetMissionData(1);
				}
			},false,false,false));
		}
    }

	void SetDetailInfo(GameObject go)
	{
		Debug.Log("hoge");
		// Finds the mission behind the pressed row; when the popup is open the stored popup reward
		// replaces it. Only units (1) and equipment (2) open the panel named "PanelDetail", by
		// master id; other reward types do nothing.
		int nObjectNo = int.Parse(go.transform.parent.name);
		
		int _nObjectNo = (int)((m_page - 1) * MAX_VIEW) + nObjectNo;

		int dataItemId = m_mission_with_w_member[m_CategoryType][_nObjectNo].m_item_id;
		int dataItemType = m_mission_with_w_member[m_CategoryType][_nObjectNo].item_type;
		if (bPopupOpen)
		{
			dataItemType = rewardType;
			dataItemId = PopupId;
		}
		switch(dataItemType)
		{
		case 1://お武家様
		if (!bPopupOpen)
		{
				m_unitData = AllUnitList[ m_mission_with_w_member[m_CategoryType][_nObjectNo].m_item_id ];
		}
		Detail detail1 = GameObject.Find("PanelDetail").GetComponent<Detail>();
		Debug.Log("m_unit_id:" + m_mission_with_w_member[m_CategoryType][_nObjectNo].m_item_id);
		detail1.UnitMasterDetail( dataItemId );
		    break;
		case 2://お宝
		if (!bPopupOpen)
		{
				m_equipData = AllEquipList[m_mission_with_w_member[m_CategoryType][_nObjectNo].m_item_id];
		}
		
		Detail detail2 = GameObject.Find("PanelDetail").GetComponent<Detail>();
		detail2.EquipMasterDetail( dataItemId );
		break;
		default:
			break;
		}
		
		
	}


	void SetUnitDetailRare(int rare)
	{
		// Shows star sprites SpriteRare1 up to the given rarity and hides the rest of the six.
		// Example: rare 3 shows 1–3 and hides 4–6; 0 hides all, and values above 6 show all six.
		for (int i = 1; i <= 6; i++)
		{
			if (i <= rare)
			{
				mPanelUnitDetail.transform.FindChild(string.Format("Header/SpriteRare{0}", i)).gameObject.SetActive(true);
			}
			else
			{
				mPanelUnitDetail.transform.FindChild(string.Format("Header/SpriteRare{0}", i)).gameObject.SetActive(false);
			}
		}
	}

	public void HideUnitDetailExplain()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// The Show and Hide methods swap the same button's sprite and its UIButtonMessage target,
		// so one button toggles the explanation on each press.
		SpriteUnitExplain.SetActive(false);
		LabelUnitDetailExplain.SetActive(false);
		
		SpriteButtonDetailExplain.GetComponent<UISprite>().spriteName = "info_btn-hd";
		SpriteButtonDetailExplain.GetComponent<UIButtonMessage>().functionName = "ShowUnitDetailExplain";
	}

	public void HideEquipDetailExplain()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		SpriteEquipExplain.SetActive(false);
		LabelEquipDetailExplain.SetActive(false);
		
		SpriteButtonDetailExplain.GetComponent<UISprite>().spriteName = "info_btn-hd";
		SpriteButtonDetailExplain.GetComponent<UIButtonMessage>().functionName = "ShowEquipDetailExplain";
	}

	public void ShowUnitDetailExplain()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		SpriteUnitExplain.SetActive(true);
		LabelUnitDetailExplain.SetActive(true);
		
		SpriteButtonDetailExplain.GetComponent<UISprite>().spriteName = "st_btn-hd";
		SpriteButtonDetailExplain.GetComponent<UIButtonMessage>().functionName = "HideUnitDetailExplain";
	}

	public void ShowEquipDetailExplain()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		SpriteEquipExplain.SetActive(true);
		LabelEquipDetailExplain.SetActive(true);

		SpriteButtonDetailExplain.GetComponent<UISprite>().spriteName = "st_btn-hd";
		SpriteButtonDetailExplain.GetComponent<UIButtonMessage>().functionName = "HideEquipDetailExplain";
	}

	void onPressPopupReward()
	{
		// Does nothing until a reward has been received on this screen, because receiveGameObject
		// is only set by the receive handlers.
		if (receiveGameObject != null)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			SetDetailInfo(receiveGameObject);
		}
		
	}

	void onPressBack(){
		// Ignores the press while a scene switch is already running, so the switch is not
		// requested twice.
		if(!SceneLoader.instance.sceanLoaderStart){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
			SceneLoader.instance.SendMessage("SwitchSubScene","HomeMenu");
		}
	}

	void CallBackMissionClear(string json, string resultCode){

		if (resultCode != "0200"){
		// エラー
			return;
		} 
		// Reloads all three lists from DataManager, including the daily slot, then picks the start
		// category and redraws page 1.
		m_mission_with_w_member[1] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY);
		m_mission_with_w_member[2] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT);
		m_mission_with_w_member[3] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS);
		
		this.t_member_missions = (new TMemberMissions()).getAllData();
		m_CategoryType = getInitCategory();
		m_page = 1;

		//広さ調整
		UIRoot uIRoot = (GameObject.Find("UI Root") ?? gameObject).transform.GetComponent<UIRoot>();
		int height = uIRoot.manualHeight;
		Vector3 pos = Top.transform.localPosition;
		// Spreads Top and TitleBar up and Bottom down by half the height over 960 (integer
		// division). Example: manualHeight 1136 gives 88, so Top moves up 88 and Bottom down 88.
		// The offsets add to the current positions, so each call shifts them again.
		pos.y += (height - 960) / 2;
		Top.transform.localPosition = pos;

		pos = Bottom.transform.localPosition;
		pos.y -= (height - 960) / 2;
		Bottom.transform.localPosition = pos;

		pos = TitleBar.transform.localPosition;
		pos.y += (height - 960) / 2;
		TitleBar.transform.localPosition = pos;
		// --
		
		SetMissionData(m_page);
	}

    /// <summary>
    /// Unlike onPressBack, the click sound plays even when a scene switch is already running; only
    /// the switch request is guarded.
    /// </summary>
    void onPressPresent() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if(!SceneLoader.instance.sceanLoaderStart){
            SceneLoader.instance.SendMessage("SwitchSubScene", "Present");
        }
    }

	void SetDailyMissionList(string json){
		// Parses the server reply's mission_list into a fresh array for slot 1 and recounts
		// dailyClearCount. A missing key or a non-numeric value throws in int.Parse.
		var customDict = (IDictionary)MiniJSON.Json.Deserialize(json);
		IList mission_list = (IList)customDict["mission_list"];
		m_missions_with_t_member[] missions = new m_missions_with_t_member[mission_list.Count];
		int i = 0;
		dailyClearCount = 0;
		foreach (IDictionary item in mission_list)
		{
			missions[i] = new m_missions_with_t_member();
			Debug.Log(item["id"]);
			Debug.Log(item["name"]);
			Debug.Log(item["description"]);
			Debug.Log(item["item_type"]);
			Debug.Log(item["m_item_id"]);
			Debug.Log(item["item_num"]);
			Debug.Log(item["received_flg"]);

			// id holds the position in the list, so the daily category's id matches its list
			// index, while no keeps the server mission id shown on the row.
			missions[i].id = i;
			missions[i].no = int.Parse(item["id"].ToString());
			missions[i].name = item["name"].ToString();
			missions[i].description = item["description"].ToString();
			missions[i].item_type = int.Parse(item["item_type"].ToString());
			missions[i].m_item_id = int.Parse(item["m_item_id"].ToString());
			missions[i].item_num = int.Parse(item["item_num"].ToString());
			missions[i].receive_flg = int.Parse(item["received_flg"].ToString());
			missions[i].clear_flg = int.Parse(item["clear_flg"].ToString());
			// Counts missions cleared but not yet received; this count is the daily badge value
			// and decides whether getInitCategory starts on daily.
			if(missions[i].clear_flg == 1 && missions[i].receive_flg == 0){
				dailyClearCount++;
			}
			i++;
		}
		m_mission_with_w_member[1] = missions;
	}
	
	void Start () {
    	// ミッションリストの更新
		DataManager.Instance.SetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_DAILY);
		DataManager.Instance.SetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT);
		DataManager.Instance.SetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS);

		bPopupOpen	= false;

		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

		// Master lists are only fetched when still null, so they are loaded once per instance.
		if (AllUnitList == null)
		{
			AllUnitList = DataManager.Instance.GetMUnitList();
		}

		if (AllEquipList == null)
		{
			AllEquipList = DataManager.Instance.GetMEquipsList();		
		}
		
		if (AllItemList == null)
		{
			AllItemList = DataManager.Instance.GetMItemList();
		}

		member = DataManager.Instance.GetTMember();

		Hashtable postKeys = new Hashtable();
		postKeys.Add("person_id",DataManager.Instance.GetTMember().id);
		// The screen is only filled after the daily list arrives with "0200"; on any other code
		// the rows keep their scene state and the intro timer is never started.
		StartCoroutine((new WwwUtility()).PostRequest("http://game.example/public_html/ArcanaFiling/index.php/daily_mission/get_mission_list",postKeys,(json,result)=>{
			if(result == "0200"){
				SetDailyMissionList(json);
				m_mission_with_w_member[2] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_EXPERT);
				m_mission_with_w_member[3] =  DataManager.Instance.GetMMissionList((int)MISSION_CATEGORY.MISSION_CATEGORY_BOSS);
				this.t_member_missions = (new TMemberMissions()).getAllData();
				// getInitCategory already renders through a ChangeButton method; the
				// SetMissionData call below renders page 1 again after the layout offsets.
				m_CategoryType = getInitCategory();
				m_page = 1;

				//広さ調整
				UIRoot uIRoot = (GameObject.Find("UI Root") ?? gameObject).transform.GetComponent<UIRoot>();
				int height = uIRoot.manualHeight;
				Vector3 pos = Top.transform.localPosition;
				pos.y += (height - 960) / 2;
				Top.transform.localPosition = pos;

				pos = Bottom.transform.localPosition;
				pos.y -= (height - 960) / 2;
				Bottom.transform.localPosition = pos;

				pos = TitleBar.transform.localPosition;
				pos.y += (height - 960) / 2;
				TitleBar.transform.localPosition = pos;
				// --
				SetMissionData(m_page);
				// Starts a one-second countdown that Update turns into the loading screen's outro.
				fWait	= 1.0f;
			}
		},false,false,false));
	}
	
	//宿「開け」演出待ち用
	private float fWait		= 0.0f;
	// Update is called once per frame
	void Update () {
		// --宿「開け」演出
		if( fWait > 0.0f )
		{
			// Counts down the delay set after the list loads; when it crosses zero, PlayOutro on
			// the SceneLoader's LoadingCardManager runs once, and the timer is reset to zero so it
			// does not repeat.
			fWait	-= Time.deltaTime;
			if( fWait <= 0.0f )
			{
				// LoadingCardManagerの関数を呼んで「開け」演出
				GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
				fWait	= 0.0f;
			}
		}
		// --
	}
}
