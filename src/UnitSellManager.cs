/*
 * Drives a screen where the player picks up to ten owned units or equipment items and sells them
 * to the server for gold. Start loads decks, units and equipment from DataManager, restores sort
 * settings from PlayerPrefs, builds both scrollable grids of frames and shows the sell page.
 * Update then runs a short opening sequence and routes taps and tap-and-holds on CurrentButton.
 * Tapping grid frames toggles them in SellSozaiList, which SetSellMoney prices and
 * SetUnitByListToSell copies into ten slot frames before a fade returns to the sell page.
 * SellUnitOrEquip posts the chosen ids, and the success callbacks show a result popup, reload the
 * data and rebuild the grids, with CurrentSellType choosing the unit or equipment branch
 * throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitSellManager : MonoBehaviour
{
	/// <summary>
	/// Upper bound on held gold; SetSellMoney only shows the max alert label when current money
	/// plus the pending sale would exceed it, and the sale itself is not changed.
	/// </summary>
	private const int MAX_GOLD_NUM = 999999999;
	/// <summary>
	/// Noun inserted into the explain label and result popup when CurrentSellType is Unit;
	/// TextEquip below plays the same role for equipment.
	/// </summary>
	private const string TextUnit = "ユニット";
	private const string TextEquip = "装備";
	/// <summary>
	/// Scratch values passed by ref to InputManager's Tap and TapAndHold in Update; this class only
	/// passes them on.
	/// </summary>
	private Vector3 pos = Vector3.zero;
	private float param;

	[SerializeField]
	private GameObject mPanelFade;
	[SerializeField]
	private GameObject mPanelUnitList;
	[SerializeField]
	private GameObject mPanelEquipList;
	[SerializeField]
	private GameObject mPanelSell;
	[SerializeField]
	private GameObject GUIPanelTop;
	[SerializeField]
	private GameObject GUIPanelBottom;
	[SerializeField]
	private GameObject mSpriteButtonSell;
	/// <summary>
	/// Chooses between the unit and equipment branch in pricing, selection, sorting, labels and the
	/// sell request; InitPanelUnitSell should follow a change so the buttons and explain label
	/// match it.
	/// </summary>
	public eUnitSellType	CurrentSellType;

	/// <summary>
	/// Which list page the next fade from the sell page opens; Start sets it from the saved sell
	/// type and OnFinishTweenBlind reads it.
	/// </summary>
	public eUnitSellStatus NextPageStatus;
	/// <summary>
	/// Page shown now; OnFinishTweenBlind toggles it between Sell and one of the list pages, and
	/// TapObject and TapAndHoldObject branch on it.
	/// </summary>
	private eUnitSellStatus CurrentPageStatus;
	private eUnitSellStatus CurrentPageStatusPre;
	public enum eUnitSellStatus
	{
		Sell,	
		UnitList,
		EquipList,
		Result,
		Effect,
	};
	public enum eUnitSellType
	{
		Unit,
		Equip,
	}
	/// <summary>
	/// Frame last pressed, handed in through SetCurrentButton; Update only dispatches input while
	/// it is set, and the handlers clear it after use.
	/// </summary>
	private GameObject CurrentButton;
	/// <summary>
	/// True while the fade panel is animating; Update ignores input until OnFinishTweenBlind resets
	/// it.
	/// </summary>
	private bool isMovingDisplay;

	/// <summary>
	/// Decks cached in Start and used by isUsedDeck to refuse selecting anything placed in a deck.
	/// </summary>
	private Dictionary<int, t_member_deck_seconds>	AllPartyDataList;
	/// <summary>
	/// Owned units keyed by instance id; every frame's LabelUnitId is looked up here, so it must be
	/// reloaded before the grid is rebuilt after a sale.
	/// </summary>
	private Dictionary<int, t_member_units_with_master> AllMemberUnitList;
	private Dictionary<int, t_member_equips_with_master> AllMemberEquipList;
	/// <summary>
	/// Grid frames created by SetListedUnitInfo in display order; they are destroyed and replaced
	/// on every re-sort.
	/// </summary>
	private GameObject[] MemberUnitFrameList;
	private GameObject[] MemberEquipFrameList;
	[SerializeField]
	private GameObject UnitFramePrefab;
	[SerializeField]
	private GameObject UnitListScrollView;
	[SerializeField]
	private GameObject EquipFramePrefab;
	[SerializeField]
	private GameObject EquipListScrollView;
	[SerializeField]
	private GameObject mInterfaceMenusUnitSell;


	enum eSortAttribute
	{
		ALL,
		FIRE,
		WATER,
		EARTH,
		WIND,
	};
	/// <summary>
	/// Filter applied by SortUnitList; ALL keeps every unit, the others keep only units whose
	/// nature_type maps to that value.
	/// </summary>
	private eSortAttribute sortAttribute;
	enum eSortHighRow
	{
		HIGH,
		ROW,
	}; 
	/// <summary>
	/// HIGH reverses the ascending key order of the SortedList to give a descending grid; ROW keeps
	/// ascending order.
	/// </summary>
	private eSortHighRow sortHighRow;
	enum eSortType
	{
		ATK,
		COST,
		GET,
		HP,
		LV,
		RARE,
	}
	/// <summary>
	/// Key used to order units; ATK, COST and HP also decide which stat each frame's LabelParam
	/// shows.
	/// </summary>
	private eSortType sortType = eSortType.GET;
	enum eSortHighRowEquip
	{
		HIGH,
		ROW,
	}; 
	/// <summary>
	/// Equipment sort direction, with the same meaning as sortHighRow.
	/// </summary>
	private eSortHighRowEquip sortHighRowEquip = eSortHighRowEquip.ROW;
	
	enum eSortTypeEquip
	{
		COST,
		GET,
		LV,
		RARE,
	}
	
	private eSortTypeEquip sortTypeEquip;
	/// <summary>
	/// Selected grid frames in tap order, at most ten, matching the ten slot frames; null means no
	/// selection, and it is set back to null whenever the frames it holds are destroyed or a sale
	/// completes.
	/// </summary>
	ArrayList SellSozaiList;
	
	[SerializeField]
	private GameObject mSpriteUnitHighRow;
	[SerializeField]
	private GameObject mSpriteUnitSortOption;
	[SerializeField]					
	private GameObject mSpriteUnitAttributeAll;	
	[SerializeField]					
	private GameObject mSpriteUnitAttributeFire;
	[SerializeField]					
	private GameObject	mSpriteUnitAttributeWater;
	[SerializeField]					
	private GameObject	mSpriteUnitAttributeWind;
	[SerializeField]					
	private GameObject	mSpriteUnitAttributeEarth;
	[SerializeField]
	private GameObject mSpriteEquipHighRow;
	[SerializeField]
	private GameObject mSpriteEquipSortOption;
	[SerializeField]					
	private GameObject	mSpriteEquipAttributeAll;
	[SerializeField]					
	private GameObject	mSpriteEquipAttributeDef;
	[SerializeField]					
	private GameObject	mSpriteEquipAttributeAtk;
	[SerializeField]					
	private GameObject	mSpriteEquipAttributeHeal;
	[SerializeField]					
	private GameObject	mSpriteEquipAttributeHelp;
	[SerializeField]
	private GameObject	mLabelUnitHavingText;
	[SerializeField]
	private GameObject mLabelEquipHavingText;
	enum eSortAttributeEquip
	{
		ALL,
		ATK,
		HEAL,
		DEF,
		HELP,
	};
	/// <summary>
	/// Filter applied by SortEquipList; ALL keeps every item, the others keep only items whose type
	/// maps to that value.
	/// </summary>
	private eSortAttributeEquip sortAttributeEquip;	
	[SerializeField]
	private GameObject panelLocalUserDetail;

	private SUJAtlasCacheManager 	atlasManager;
	[SerializeField]
	private GameObject	mLabelPreResultParams;
	[SerializeField]
	private GameObject mSpriteButtonUnit;
	[SerializeField]
	private GameObject mSpriteButtonEquip;

	[SerializeField]
	private GameObject mObjectSozaiFrame01;
	[SerializeField]
	private GameObject mObjectSozaiFrame02;
	[SerializeField]
	private GameObject mObjectSozaiFrame03;
	[SerializeField]
	private GameObject mObjectSozaiFrame04;
	[SerializeField]
	private GameObject mObjectSozaiFrame05;
	[SerializeField]
	private GameObject mObjectSozaiFrame06;
	[SerializeField]
	private GameObject mObjectSozaiFrame07;
	[SerializeField]
	private GameObject mObjectSozaiFrame08;
	[SerializeField]
	private GameObject mObjectSozaiFrame09;
	[SerializeField]
	private GameObject mObjectSozaiFrame10;
	/// <summary>
	/// The ten slot frames on the sell page, filled by index from SellSozaiList in
	/// SetUnitByListToSell.
	/// </summary>
	GameObject[] SozaiFrameList;

	[SerializeField]
	private GameObject	mLabelSellExplain;

	private enum ManagerStatus
	{
		Init,
		Open,
		Play,
	}
	/// <summary>
	/// Opening sequence state stepped by Update: Init, then Open, then Play, one frame each once
	/// wait has run out.
	/// </summary>
	private ManagerStatus myStatus;
	/// <summary>
	/// Frames Update skips before doing anything else; Start sets it to zero.
	/// </summary>
	private int wait;

	/// <summary>
	/// Grid columns are 154 apart and rows 150 apart; SetListedUnitInfo and SetListedEquipInfo pick
	/// these by frame index.
	/// </summary>
	private const int columnAX = -254; // 列Aのx座標
	private const int columnBX = -100; // 列Bのx座標
	private const int columnCX = 54;   // 列Cのx座標
	private const int columnDX = 208;  // 列Dのx座標
	private const int row0Y = 154;     // 行0のy座標
	private const int row1Y = 4;       // 行1のy座標
	private const int row2Y = -146;    // 行2のy座標
	/// <summary>
	/// Extra y step for every row after the third, continuing the 150 spacing downward.
	/// </summary>
	private const int rowBehind = -150;// 後列のy座標

	/// <summary>
	/// Closes the result popup and resets the sell page by reusing the full InitPanelUnitSell
	/// reset.
	/// </summary>
	public void OnClickPopUpOK()
	{
		InitPanelUnitSell();
	}

	/// <summary>
	/// Sends the current selection to the server as form fields numbered from 1 in selection order,
	/// for example three units give t_unit_id_1, t_unit_id_2 and t_unit_id_3; nothing is sent for a
	/// null or empty selection.
	/// </summary>
	public void SellUnitOrEquip()
	{
		if(SellSozaiList == null) { return; }
		if(SellSozaiList.Count == 0) { return; }
		if(CurrentSellType == eUnitSellType.Unit)
		{
			Hashtable Param1 = new Hashtable();
			int count = 1;
			foreach(GameObject card in SellSozaiList)
			{
				Param1.Add("t_unit_id_" + count, UnitUtil.GetUnitId(card));
				count++;
			}
			// The response is handed to CallBackSellExec, passed here as the callback.
			StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/sell/exec",Param1,
				CallBackSellExec, false, false, false));
		}
		else
		{
			Hashtable Param1 = new Hashtable();
			int count = 1;
			foreach(GameObject card in SellSozaiList)
			{
				// Equipment frames carry their id in the same LabelUnitId child, so the same
				// UnitUtil reader serves both types.
				Param1.Add("t_equip_id_" + count, UnitUtil.GetUnitId(card));
				count++;
			}
			StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/equip_sell/exec",Param1,
				CallBackEquipSellExec, false, false, false));
		}
	}
	/// <summary>
	/// Runs when the unit sale request returns; any result code other than "0200" leaves the
	/// selection and screen untouched.
	/// </summary>
	private void CallBackSellExec(string json, string resultCode)
	{
		Debug.Log(json);
		if(resultCode == "0200")
		{
			// SetSellResult reads SellSozaiList.Count and InitSozaiFrame only clears the slots
			// while the list is non-null, so both must run before the list is set to null.
			SetSellResult(json);
			InitSozaiFrame();
			SellSozaiList = null;
			foreach (GameObject temp in MemberUnitFrameList) {
				Destroy(temp);
			}
			// DataManager is refreshed first so the reloaded AllMemberUnitList and SortUnitList,
			// which reads DataManager directly, both see only the units left after the sale.
			SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
			AllMemberUnitList = (new TMemberUnit()).getAllData();
			SortUnitList();
			// With SellSozaiList now null, this resets the price labels to zero and disables the
			// sell buttons.
			SetSellMoney();
			SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
			RefleshGlobalMenu();
		}
	}

	/// <summary>
	/// Equipment counterpart of CallBackSellExec with the same order: popup, slot reset, clearing
	/// the selection, reloading data, then rebuilding the grid.
	/// </summary>
	private void CallBackEquipSellExec(string json, string resultCode)
	{
		Debug.Log(json);
		if(resultCode == "0200")
		{
			SetSellResult(json);
			InitSozaiFrame();
			SellSozaiList = null;

			SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
			foreach (GameObject temp in MemberEquipFrameList) {
				Destroy(temp);
			}
			AllMemberEquipList = (new TMemberEquip()).getAllData();
			SortEquipList();
			SetSellMoney();
			SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
			RefleshGlobalMenu();
		}
	}

	/// <summary>
	/// Updates the shared navigation bar after gold or counts change; it relies on an object named
	/// "MenuManager" being in the scene.
	/// </summary>
	private void RefleshGlobalMenu()
	{
		var menuManager = GameObject.Find("MenuManager").GetComponent<MainMenuManager>();
		menuManager.UpdateGlobalNaviInformation();
	}
	
	/// <summary>
	/// Shows the result popup with the number of sold items and the sell_point value from the
	/// response; a null body, unparsable JSON or missing sell_point returns without showing
	/// anything.
	/// </summary>
	private void SetSellResult(string json)
	{
		if(json == null) { return; }

		string getMoney = "0";
		var result = (IDictionary)MiniJSON.Json.Deserialize(json);
		if(result == null) { return; }
		// The non-generic IDictionary indexer yields null for a missing key, so this covers both
		// an absent and a null sell_point.
		if(result["sell_point"] == null) { return; }
		getMoney = result["sell_point"].ToString();

		GameObject resultPanel = mPanelSell.transform.FindChild("PopUp").gameObject;

		string sellText = string.Empty;
		if(CurrentSellType == eUnitSellType.Unit)
		{
			sellText = TextUnit;
			resultPanel.transform.FindChild("LabelText1").GetComponent<UILabel>().text = string.Format("{0}体の{1}を", SellSozaiList.Count, sellText);
			resultPanel.transform.FindChild("LabelText2").GetComponent<UILabel>().text = string.Format("{0}Gで売却しました", getMoney);
		}
		else
		{
			sellText = TextEquip;
			resultPanel.transform.FindChild("LabelText1").GetComponent<UILabel>().text = string.Format("{0}個の{1}を", SellSozaiList.Count, sellText);
			resultPanel.transform.FindChild("LabelText2").GetComponent<UILabel>().text = string.Format("{0}Gで売却しました", getMoney);
		}

		resultPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Resets the sell page for the current sell type: hides the popup, greys the button of the
	/// active type, rewrites the explain label, clears slots and selection, and refreshes prices.
	/// </summary>
	public void InitPanelUnitSell()
	{
		CurrentButton = null;
		mPanelSell.transform.FindChild("PopUp").gameObject.SetActive(false);

		if(CurrentSellType == eUnitSellType.Unit)
		{
			// The grey sprite marks the active type; TapAndHoldObject later compares this sprite
			// name to decide whether a held slot shows unit or equipment details.
			mSpriteButtonUnit.GetComponent<UISprite>().spriteName = "unit_gray_btn";
			mSpriteButtonEquip.GetComponent<UISprite>().spriteName = "equip_btn";
			mLabelSellExplain.GetComponent<UILabel>().text = string.Format("売却する{0}を選択してください", TextUnit);
		}
		else
		{
			mSpriteButtonUnit.GetComponent<UISprite>().spriteName = "unit_btn";
			mSpriteButtonEquip.GetComponent<UISprite>().spriteName = "equip_gray_btn";
			mLabelSellExplain.GetComponent<UILabel>().text = string.Format("売却する{0}を選択してください", TextEquip);
		}
		
		// Must come before InitSelectedSozaiList, which nulls the list, because InitSozaiFrame
		// skips the slots when the list is null.
		InitSozaiFrame();
		InitSelectedSozaiList();
		SellSozaiList = null;
		mLabelSellExplain.SetActive(true);
		SetSellMoney();
	}
	
	/// <summary>
	/// Hides the order numbers on every selected frame, then drops the selection.
	/// </summary>
	private void InitSelectedSozaiList()
	{
		if ( SellSozaiList != null ) {
			foreach( GameObject temp in SellSozaiList) {
				RemoveSelectedSozaiNumber(temp);
			}
			SellSozaiList = null;
		}
	}
	
	/// <summary>
	/// Blanks all ten slot frames (empty level and id text, no rarity stars, blank face), but only
	/// while a selection list exists.
	/// </summary>
	private void InitSozaiFrame()
	{
		if ( SellSozaiList != null ) {
			foreach ( GameObject temp in SozaiFrameList ) {
				SetUnitLv( temp, 0 );
				SetUnitId( temp, 0 );
				SetUnitRare( temp, 0 );
				SetUnitFace( temp, 0 );
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the equipment grid from ids in the given order, destroying the previous frames
	/// first; every id must exist in AllMemberEquipList.
	/// </summary>
	private void SetListedEquipInfo(ArrayList list)
	{
		if (MemberEquipFrameList != null) {
			foreach (GameObject temp in MemberEquipFrameList) {
				Destroy(temp);
			}
		}
		
		MemberEquipFrameList = new GameObject[list.Count];
		
		int totalCount = 0;
		foreach (int id in list)
		{
			GameObject temp = (GameObject)Instantiate(EquipFramePrefab);
			temp.transform.parent = EquipListScrollView.transform;
			temp.transform.localScale = new Vector3(1, 1, 1);
			
			// Four frames per row; for example index 13 gives column 1 at x -100 and row 3 at y
			// -146 + (-150 × 1) = -296.
			int column = totalCount % 4;
			int stage = totalCount / 4;

			int posX = 0;
			int posY = 0;
			if(column == 0){
				posX = columnAX;
			}else if(column == 1){
				posX = columnBX;
			}else if(column == 2){
				posX = columnCX;
			}else if(column == 3){
				posX = columnDX;
			}
			if(stage == 0){
				posY = row0Y;
			}else if(stage == 1){
				posY = row1Y;
			}else if(stage == 2){
				posY = row2Y;
			}else{
				posY = row2Y + rowBehind * (stage - 2);
			}

			temp.transform.localPosition = new Vector3(posX, posY, 0);
			// Taps on the frame are forwarded as a message to the interface object, which is how a
			// frame reaches CurrentButton.
			temp.AddComponent<UIButtonMessage>();
			var uiButton = temp.GetComponent<UIButtonMessage>();
			uiButton.target = mInterfaceMenusUnitSell;
			uiButton.functionName = "OnClickTapOrTapAndHoldButton";
			MemberEquipFrameList[totalCount] = temp;
			
			totalCount++;
			
			t_member_equips_with_master equip = AllMemberEquipList[id];
			UnitUtil.SetUnitLv(temp, equip.lv);
			UnitUtil.SetUnitRare(temp, equip.rare);
			UnitUtil.SetUnitLock(temp, equip.lock_flg);
			UnitUtil.SetUnitCost(temp, equip.cost);
			StartCoroutine(atlasManager.SetEquipListAtlas(temp, equip.m_equip_id));
			// The id label is what selection, pricing and the detail views read back later, so
			// every frame needs it.
			UnitUtil.SetUnitId(temp, equip.id);
			SetEquipListOption( temp );
			
		}//end of foreach

		SpringPanel	springPanel = EquipListScrollView.GetComponent<SpringPanel>();
		if (springPanel != null) {
			springPanel.enabled = true;
		}
		EquipListScrollView.GetComponent<UIScrollView>().ResetPosition();
		SetSortOptionSprite();
		// The frames the selection held were destroyed above, so the selection is dropped and the
		// prices reset.
		SellSozaiList = null;
		SetSellMoney();
		
	}

	/// <summary>
	/// Unit counterpart of SetListedEquipInfo; it also writes the stat matching sortType into
	/// LabelParam, blanking it for GET, LV and RARE.
	/// </summary>
	private void SetListedUnitInfo(ArrayList list)
	{
		if (MemberUnitFrameList != null) {
			foreach (GameObject temp in MemberUnitFrameList) {
				Destroy(temp);
			}
		}

		MemberUnitFrameList = new GameObject[list.Count];

		int totalCount = 0;
		foreach (int id in list)
		{
			GameObject temp = (GameObject)Instantiate(UnitFramePrefab);
			temp.transform.parent = UnitListScrollView.transform;
			temp.transform.localScale = new Vector3(1, 1, 1);
			
			int column = totalCount % 4;
			int stage = totalCount / 4;

			int posX = 0;
			int posY = 0;
			if(column == 0){
				posX = columnAX;
			}else if(column == 1){
				posX = columnBX;
			}else if(column == 2){
				posX = columnCX;
			}else if(column == 3){
				posX = columnDX;
			}
			if(stage == 0){
				posY = row0Y;
			}else if(stage == 1){
				posY = row1Y;
			}else if(stage == 2){
				posY = row2Y;
			}else{
				posY = row2Y + rowBehind * (stage - 2);
			}
			temp.transform.localPosition = new Vector3(posX, posY, 0);
			temp.AddComponent<UIButtonMessage>();
			var uiButton = temp.GetComponent<UIButtonMessage>();
			uiButton.target = mInterfaceMenusUnitSell;
			uiButton.functionName = "OnClickTapOrTapAndHoldButton";
			MemberUnitFrameList[totalCount] = temp;
			
			totalCount++;
			
			t_member_units_with_master unit = AllMemberUnitList[id];
			UnitUtil.SetUnitLv(temp, unit.lv);
			UnitUtil.SetUnitRare(temp, unit.rare);
			UnitUtil.SetUnitLock(temp, unit.lock_flg);
			if( sortType == eSortType.ATK ) {
				SetUnitAtk(temp, unit.atk );
			} else if( sortType == eSortType.COST ) {
				SetUnitCost(temp, unit.cost );
			} else if( sortType == eSortType.GET ) {
				SetUnitParam(temp, -1 );
			} else if( sortType == eSortType.HP ) {
				SetUnitHp(temp, unit.hp );
			} else if( sortType == eSortType.LV ) {
				SetUnitParam(temp, -1 );
			} else if( sortType == eSortType.RARE ) {
				SetUnitParam(temp, -1 );
			}
			StartCoroutine(atlasManager.SetUnitFaceAtlas(temp, unit.m_unit_id));
			UnitUtil.SetUnitId(temp, unit.id);
			SetUnitFaceOption(temp);
			
		}//end of foreach

		SpringPanel	springPanel = UnitListScrollView.GetComponent<SpringPanel>();
		if (springPanel != null) {
			springPanel.enabled = true;
		}
		UnitListScrollView.GetComponent<UIScrollView>().ResetPosition();
		SetSortOptionSprite();
		SellSozaiList = null;
		SetSellMoney();
		
	}
	
	/// <summary>
	/// Level 0 blanks the label, which InitSozaiFrame uses to empty a slot.
	/// </summary>
	private void SetUnitLv( GameObject unit, int lv)
	{
		GameObject labelLv =unit.transform.FindChild("LabelLv").gameObject;
		if( lv == 0 ) {
			labelLv.GetComponent<UILabel>().text = string.Empty;
		} else {
			labelLv.GetComponent<UILabel>().text = string.Format("Lv{0}", lv);
		}
		labelLv.SetActive(true );		
	}
	
	/// <summary>
	/// Hides all six stars SpriteRare1 to SpriteRare6, then shows the first rare of them; for
	/// example rare 3 turns on SpriteRare1 to SpriteRare3, and 0 leaves none.
	/// </summary>
	private void SetUnitRare( GameObject unit, int rare)
	{
		for(int i = 1 ; i < 7 ; i++)
		{
			unit.transform.FindChild("SpriteRare" + i).gameObject.SetActive(false);
		}
		if( rare == 0 ) {
			return;
		}
		for(int i = 1 ; i < rare + 1 ; i++)
		{
			unit.transform.FindChild("SpriteRare" + i).gameObject.SetActive(true);
		}
	}
	
	private void SetUnitLock( GameObject unit,int lock_flg)
	{
		if(  lock_flg != 0) {
			unit.transform.FindChild("SpriteLock").gameObject.SetActive(true );
		} else {
			unit.transform.FindChild("SpriteLock").gameObject.SetActive(false );
		}
	}
	
	private void SetUnitAtk( GameObject unit, int atk)
	{
		GameObject label = unit.transform.FindChild("LabelParam").gameObject;
		label.GetComponent<UILabel>().text = string.Format("ATK:{0}", atk);
	}
	
	private void SetUnitCost( GameObject unit, int cost)
	{
		GameObject label = unit.transform.FindChild("LabelParam").gameObject;
		label.GetComponent<UILabel>().text = string.Format("Cost:{0}", cost);
	}
	
	private void SetUnitHp( GameObject unit, int hp)
	{
		GameObject label = unit.transform.FindChild("LabelParam").gameObject;
		label.GetComponent<UILabel>().text = string.Format("Hp:{0}", hp);
	}

	private void SetEquipSkillName( GameObject equip, string name)
	{
		GameObject label = equip.transform.FindChild("Label_SkillName1").gameObject;
		label.GetComponent<UILabel>().text = name;
	}

	private void SetEquipSkillDescription( GameObject equip, string description)
	{
		GameObject label = equip.transform.FindChild("Label_SkillExplain1").gameObject;
		label.GetComponent<UILabel>().text = description;
	}
	
	/// <summary>
	/// -1 means show nothing; any other value is printed as a bare number.
	/// </summary>
	private void SetUnitParam( GameObject unit, int param)
	{
		GameObject label = unit.transform.FindChild("LabelParam").gameObject;
		
		if( param == -1 ) {
			label.GetComponent<UILabel>().text = string.Empty;
		} else {
			label.GetComponent<UILabel>().text = string.Format("{0}", param);
		}
	}
	
	/// <summary>
	/// Id 0 writes empty text, and parsing that text later gives 0, which CopyObjectListToSell and
	/// TapAndHoldObject treat as an empty frame.
	/// </summary>
	private void SetUnitId( GameObject unit, int unitId)
	{
		GameObject label = unit.transform.FindChild("LabelUnitId").gameObject;
		
		if( unitId == 0 ) {
			label.GetComponent<UILabel>().text = string.Empty;
		} else {
			label.GetComponent<UILabel>().text = unitId.ToString();
		}
	}
	
	/// <summary>
	/// Id 0 puts the blank sprite from the common atlas on the frame; other ids need the cached
	/// atlas manager, and without it the sprite is left as it was.
	/// </summary>
	private void SetUnitFace( GameObject go, int unitId)
	{
		if( unitId == 0 ) {
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			sprite.spriteName = "blank-hd";
		} else {
			if( atlasManager != null ) {
				UISprite sprite = go.GetComponent<UISprite>();
				sprite.atlas = atlasManager.GetUnitFaceAtlas(unitId);
				sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(unitId);
			}
		}
	}

	private void SetEquipFace( GameObject go, int equipId)
	{
		if( equipId == 0 ) {
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			sprite.spriteName = "blank-hd";
		} else {
			if( atlasManager != null ) {
				UISprite sprite = go.GetComponent<UISprite>();
				sprite.atlas = atlasManager.GetEquipListAtlas(equipId);
				sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
			}
		}
	}
	
	private void DispListPanel()
	{
		DispListWindowBegin();
	}

	/// <summary>
	/// Starts the fade panel's alpha tween from 0 to 1 and blocks input; OnFinishTweenBlind swaps
	/// the page and hides the panel.
	/// </summary>
	private void DispListWindowBegin()
	{
		TweenAlpha tweenAlpha = mPanelFade.GetComponent<TweenAlpha>();
		
		tweenAlpha.from = 0.0f;
		tweenAlpha.to = 1.0f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		mPanelFade.SetActive(true);
		isMovingDisplay = true;
	}
	
	/// <summary>
	/// Same fade as DispListWindowBegin; the page that follows is chosen in OnFinishTweenBlind from
	/// the current page, not from which starter was called.
	/// </summary>
	private void UnDispListWindowBegin()
	{
		TweenAlpha tweenAlpha = mPanelFade.GetComponent<TweenAlpha>();
		
		tweenAlpha.from = 0.0f;
		tweenAlpha.to = 1.0f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		mPanelFade.SetActive(true);
		isMovingDisplay = true;
	}
	
	/// <summary>
	/// Completes a fade: from the sell page it opens the list named by NextPageStatus, and from
	/// either list page it returns to the sell page; both paths hide the fade panel and re-enable
	/// input.
	/// </summary>
	public void OnFinishTweenBlind()
	{
		// ListPanelの表示
		if ( CurrentPageStatus == eUnitSellStatus.Sell) {
			if ( NextPageStatus == eUnitSellStatus.UnitList ) {
				CurrentPageStatus = eUnitSellStatus.UnitList;
				CurrentPageStatusPre = eUnitSellStatus.Sell;
				DispPanel (eUnitSellStatus.UnitList);
			} else {
				CurrentPageStatus = eUnitSellStatus.EquipList;
				CurrentPageStatusPre = eUnitSellStatus.Sell;
				DispPanel (eUnitSellStatus.EquipList);
			}
			mPanelFade.SetActive(false);
			isMovingDisplay = false;

		} else if ( CurrentPageStatus == eUnitSellStatus.UnitList || CurrentPageStatus == eUnitSellStatus.EquipList ) {
			if ( CurrentPageStatus == eUnitSellStatus.UnitList ) {
				CurrentPageStatusPre = eUnitSellStatus.UnitList;
			} else {
				CurrentPageStatusPre = eUnitSellStatus.EquipList;
			}
			CurrentPageStatus = eUnitSellStatus.Sell;
			DispPanel (eUnitSellStatus.Sell);
			mPanelFade.SetActive(false);
			isMovingDisplay = false;
		} else {
			Debug.Log ("ここにきてはいけない");
		}

	}
	
	/// <summary>
	/// True when the id appears in a cached deck: any of the seven unit slots for units, or only
	/// t_equip_id_1_1 for equipment.
	/// </summary>
	private bool isUsedDeck(int unitId)
	{
		bool existUsedDeck = false;
		if( CurrentSellType == eUnitSellType.Unit ) {
			foreach (int key in AllPartyDataList.Keys)
			{
				t_member_deck_seconds deck = AllPartyDataList[key];
				if(unitId == deck.t_unit_id_1
				   || unitId == deck.t_unit_id_2
				   || unitId == deck.t_unit_id_3
				   || unitId == deck.t_unit_id_4
				   || unitId == deck.t_unit_id_5
				   || unitId == deck.t_unit_id_6
				   || unitId == deck.t_unit_id_7) 
				{
					existUsedDeck = true;
					break;
				}		
			}
		} else {
			foreach (int key in AllPartyDataList.Keys)
			{
				t_member_deck_seconds deck = AllPartyDataList[key];
				if(unitId == deck.t_equip_id_1_1) 
				{
					existUsedDeck = true;
					break;
				}		
			}
		}
		return existUsedDeck;
	}
	
	/// <summary>
	/// Toggles CurrentButton in the selection unless it sits in a deck or is locked; with ten
	/// already chosen only removal is allowed, so the list never exceeds the ten slots.
	/// </summary>
	private void AddSellSozaiList()
	{
		if ( CurrentButton == null ) {
			return;
		}
		// The list is created before the deck and lock checks, so a refused tap still leaves an
		// empty non-null list.
		if ( SellSozaiList == null ) {
			SellSozaiList = new ArrayList ();
		}
		if ( isUsedDeck(UnitUtil.GetUnitId(CurrentButton))  ) {
			return;
		}
		if( CurrentSellType == eUnitSellType.Unit ) {
			t_member_units_with_master unit = AllMemberUnitList[UnitUtil.GetUnitId(CurrentButton)];
			if( unit.lock_flg != 0 ) {
				return;
			}
		
		} else {
			t_member_equips_with_master equip = AllMemberEquipList[UnitUtil.GetUnitId(CurrentButton)];
			if( equip.lock_flg != 0 ) {
				return;
			}
		}
		if ( SellSozaiList.Count == 10 ) {
			if ( SellSozaiList.Contains(CurrentButton) ) {
				RemoveSelectedSozaiNumber( CurrentButton );
				SellSozaiList.Remove(CurrentButton);
			}
		} else {
			if ( SellSozaiList.Contains(CurrentButton) ) {
				RemoveSelectedSozaiNumber( CurrentButton );
				SellSozaiList.Remove(CurrentButton);
			} else {
				SellSozaiList.Add(CurrentButton);
			}
		}
		// Renumbers after every change, so removing the second of three selections makes the third
		// show 2.
		SetSelectedSozaiNumber();
		SetSellMoney();
		
		CurrentButton = null;
	}
	/// <summary>
	/// Writes order numbers 1 to n on the selected frames in list order and shows their number
	/// sprites.
	/// </summary>
	private void SetSelectedSozaiNumber()
	{
		int count = 0;
		foreach( GameObject temp in SellSozaiList ) {
			GameObject labelNumber = temp.transform.FindChild("LabelNumber").gameObject;
			labelNumber.GetComponent<UILabel>().text = (count+1).ToString();
			labelNumber.SetActive( true );
			
			temp.transform.FindChild("SpriteNumber").gameObject.SetActive( true );
			
			count++;
		}
	}

	private void RemoveSelectedSozaiNumber(GameObject obj)
	{
		obj.transform.FindChild("LabelNumber").gameObject.SetActive(false);
		obj.transform.FindChild("SpriteNumber").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Dims frames found in any deck and marks them with SpriteParty; locked frames are dimmed
	/// without the mark, the rest stay white.
	/// </summary>
	private void SetUnitFaceOption(GameObject unitObj)
	{
		int unitId = UnitUtil.GetUnitId(unitObj);
		t_member_units_with_master unit = AllMemberUnitList[unitId];
		
		if ( isExistUnitInCurrentParty( unitId ) ) {
			unitObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f); // Grey
			unitObj.transform.FindChild("SpriteParty").gameObject.SetActive(true);
		} else if ( unit.lock_flg != 0 ) {
			unitObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f); // Grey
		} else {
			unitObj.GetComponent<UIWidget>().color = new Color(1.0f, 1.0f, 1.0f);
		}
		
	}

	private void SetEquipListOption(GameObject equipObj)
	{
		Debug.Log("SetEquipListOption");
		int equipId = UnitUtil.GetUnitId(equipObj);
		t_member_equips_with_master unit = AllMemberEquipList[equipId];
		
		if ( isExistUnitInCurrentPartyEquip( equipId ) ) {
			equipObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f); // Grey
			equipObj.transform.FindChild("SpriteParty").gameObject.SetActive(true);
		} else if ( unit.lock_flg != 0 ) {
			equipObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f); // Grey
		} else {
			equipObj.GetComponent<UIWidget>().color = new Color(1.0f, 1.0f, 1.0f);
		}
	}

	/// <summary>
	/// Reads the deck list from DataManager on each call and checks only t_equip_id_1_1 of every
	/// deck.
	/// </summary>
	private bool isExistUnitInCurrentPartyEquip(int checkEquipId)
	{
		Dictionary<int, t_member_deck_seconds> AllDataList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		foreach (int key in AllDataList.Keys)
		{
			t_member_deck_seconds deck = AllDataList[key];
			if(deck.t_equip_id_1_1 == checkEquipId) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks all seven unit slots of every deck read fresh from DataManager; the loop maps index 0
	/// to t_unit_id_1 through 6 to t_unit_id_7.
	/// </summary>
	private bool isExistUnitInCurrentParty( int checkUnitId )
	{
		Dictionary<int, t_member_deck_seconds> AllDataList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		foreach (int key in AllDataList.Keys)
		{
			t_member_deck_seconds deck = AllDataList[key];
			for(int i = 0 ; i < 7 ; i++) {
				int unitId = 0;
				if ( i == 0 ) {
					unitId = deck.t_unit_id_1;
				} else if ( i == 1 ) {
					unitId = deck.t_unit_id_2;
				} else if ( i == 2 ) {
					unitId = deck.t_unit_id_3;
				} else if ( i == 3 ) {
					unitId = deck.t_unit_id_4;
				} else if ( i == 4 ) {
					unitId = deck.t_unit_id_5;
				} else if ( i == 5 ) {
					unitId = deck.t_unit_id_6;
				} else if ( i == 6 ) {
					unitId = deck.t_unit_id_7;
				}
				if ( unitId == checkUnitId ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Copies the selection into the slot frames, the i-th selected frame into SozaiFrameList[i],
	/// then fades back to the sell page; nothing happens for an empty selection.
	/// </summary>
	public void SetUnitByListToSell()
	{
		if ( SellSozaiList == null ) {
			return;
		}
		if ( SellSozaiList.Count == 0 ) {
			return;
		}
		mLabelSellExplain.SetActive(false);
		InitSozaiFrame();
		for ( int i = 0; i < SellSozaiList.Count; i++ ) {
			GameObject temp = (GameObject)SellSozaiList[i];
			CopyObjectListToSell( temp, SozaiFrameList[i] );
		}
		UnDispListWindowBegin();
	}

	/// <summary>
	/// Reads the id from the grid frame's label and fills the slot with its level, id, rarity and
	/// face; a frame with no id leaves the slot as InitSozaiFrame left it.
	/// </summary>
	private void CopyObjectListToSell( GameObject from, GameObject to )
	{
		int unitId = 0;
		int.TryParse(from.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out unitId);
		if ( unitId == 0 ) {
			return;
		}
		
		if( CurrentSellType == eUnitSellType.Unit ) {
			t_member_units_with_master unit = AllMemberUnitList[unitId];
			SetUnitLv( to, unit.lv);
			to.SetActive(true );
			SetUnitId( to, unitId );
			SetUnitRare( to, unit.rare);
			SetUnitFace( to, unit.m_unit_id);
		} else {
			t_member_equips_with_master equip = AllMemberEquipList[unitId];
			SetUnitLv( to, equip.lv);
			to.SetActive(true );
			SetUnitId( to, unitId );
			SetUnitRare( to, equip.rare);
			SetEquipFace( to, equip.m_equip_id);
		}
	}

	/// <summary>
	/// Every sort or filter button clears CurrentButton first so a pending frame tap is not
	/// processed after the grid is rebuilt.
	/// </summary>
	private void OnClickGui()
	{
		CurrentButton = null;
	}
	/// <summary>
	/// ユニットの属性でソートする
	/// </summary>
	public void OnClickAttributeAll()
	{
		OnClickGui();
		sortAttribute = eSortAttribute.ALL;
		SortUnitList();
		SaveSortOption();
	}

	public void OnClickAttributeFire()
	{
		OnClickGui();
		sortAttribute = eSortAttribute.FIRE;
		SortUnitList();
		SaveSortOption();
	}
	
	public void OnClickAttributeEarth()
	{
		OnClickGui();
		sortAttribute = eSortAttribute.EARTH;
		SortUnitList();
		SaveSortOption();
	}
	
	public void OnClickAttributeWater()
	{
		OnClickGui();
		sortAttribute = eSortAttribute.WATER;
		SortUnitList();
		SaveSortOption();
	}

	public void OnClickAttributeWind()
	{
		OnClickGui();
		sortAttribute = eSortAttribute.WIND;
		SortUnitList();
		SaveSortOption();
	}

	/// <summary>
	/// Flips between HIGH and ROW, rebuilds the grid and stores the setting.
	/// </summary>
	public void OnClickHighRow()
	{
		OnClickGui();
		if ( sortHighRow == eSortHighRow.HIGH ) {
			sortHighRow = eSortHighRow.ROW;
		} else {
			sortHighRow = eSortHighRow.HIGH;
		}
		SortUnitList();
		SaveSortOption();
	}

	/// <summary>
	/// Steps sortType through ATK, COST, GET, HP, LV, RARE and back to ATK, then updates the sort
	/// sprite, rebuilds the grid and saves.
	/// </summary>
	public void OnClickSortOption()
	{
		OnClickGui();
		if ( sortType == eSortType.ATK ) {
			sortType = eSortType.COST;
		} else if ( sortType == eSortType.COST ) {
			sortType = eSortType.GET;
		} else if ( sortType == eSortType.GET ) {
			sortType = eSortType.HP;
		} else if ( sortType == eSortType.HP ) {
			sortType = eSortType.LV;
		} else if ( sortType == eSortType.LV ) {
			sortType = eSortType.RARE;
		} else if ( sortType == eSortType.RARE ) {
			sortType = eSortType.ATK;
		} 
		SetSortOptionSprite();
		SortUnitList();
		SaveSortOption();
	}
	
	/// <summary>
	/// Sets the sort key and direction sprites on the top bar of whichever list matches
	/// CurrentSellType; the other list's sprites keep their names.
	/// </summary>
	private void SetSortOptionSprite()
	{
		string sprite = string.Empty;
		if ( CurrentSellType == eUnitSellType.Unit ) {
			if ( sortType == eSortType.ATK ) {
				sprite = "selection_atk_btn";
			} else if ( sortType == eSortType.COST ) {
				sprite = "selection_cost_btn";
			} else if ( sortType == eSortType.GET ) {
				sprite = "selection_get_btn";
			} else if ( sortType == eSortType.HP ) {
				sprite = "selection_hp_btn";
			} else if ( sortType == eSortType.LV ) {
				sprite = "selection_lv_btn";
			} else if ( sortType == eSortType.RARE ) {
				sprite = "selection_rare_btn";
			}
			GUIPanelTop.transform.FindChild("GUIUnitList").FindChild("SpriteSortOprion").GetComponent<UISprite>().spriteName = sprite;
			if ( sortHighRow == eSortHighRow.HIGH ) {
				sprite = "selection_up_btn";
			} else {
				sprite = "selection_down_btn";
			}
			GUIPanelTop.transform.FindChild("GUIUnitList").FindChild("SpriteHightRow").GetComponent<UISprite>().spriteName = sprite;
		} else {
			if ( sortTypeEquip == eSortTypeEquip.COST ) {
				sprite = "selection_cost_btn";
			} else if ( sortTypeEquip == eSortTypeEquip.GET ) {
				sprite = "selection_get_btn";
			} else if ( sortTypeEquip == eSortTypeEquip.LV ) {
				sprite = "selection_lv_btn";
			} else if ( sortTypeEquip == eSortTypeEquip.RARE ) {
				sprite = "selection_rare_btn";
			} 
			GUIPanelTop.transform.FindChild("GUIEquipList").FindChild("SpriteSortOprion").GetComponent<UISprite>().spriteName = sprite;
			if ( sortHighRowEquip == eSortHighRowEquip.HIGH ) {
				sprite = "selection_up_btn";
			} else {
				sprite = "selection_down_btn";
			}
			GUIPanelTop.transform.FindChild("GUIEquipList").FindChild("SpriteHightRow").GetComponent<UISprite>().spriteName = sprite;

		}
	}

	/// <summary>
	/// Builds the unit order from DataManager: filter by attribute, key each unit by a composite
	/// number in a SortedList, then hand the ids to SetListedUnitInfo.
	/// </summary>
	private void SortUnitList()
	{
		SortedList list = new SortedList();
		
		bool isAddItem = false;
		
		foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Keys)
		{
			t_member_units_with_master unit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
			
			if(sortAttribute == eSortAttribute.ALL){
				isAddItem = true;
			} else {
				eSortAttribute checkAttribute = eSortAttribute.ALL;
				// nature_type 1 to 4 maps to FIRE, WATER, EARTH and WIND; any other value stays
				// ALL, which never equals a non-ALL filter, so such units appear only under ALL.
				if( unit.nature_type == 1 ) {
					checkAttribute = eSortAttribute.FIRE;
				} else if ( unit.nature_type == 2 ) {
					checkAttribute = eSortAttribute.WATER;
				} else if ( unit.nature_type == 3 ) {
					checkAttribute = eSortAttribute.EARTH;
				} else if ( unit.nature_type == 4 ) {
					checkAttribute = eSortAttribute.WIND;
				}
				if ( sortAttribute == checkAttribute ) {
					isAddItem = true;
				}
			}
			if ( isAddItem ) {
				if ( sortType == eSortType.ATK ) {
					// Fixed-width fields make numeric order follow the stat first, then m_unit_id,
					// then id; for atk 1234, m_unit_id 56 and id 789 the key is
					// 123400560000000789. The trailing id keeps keys distinct, which
					// SortedList.Add requires.
					list.Add(long.Parse(string.Format("{0:D4}{1:D4}{2:D10}", unit.atk, unit.m_unit_id, unit.id)), unit.id);
				} else if ( sortType == eSortType.COST ) {
					list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", unit.cost, unit.m_unit_id, unit.id)), unit.id);
				} else if ( sortType == eSortType.GET ) {
					// GET orders by instance id alone.
					list.Add(long.Parse(string.Format("{0}", unit.id)), unit.id);
				} else if ( sortType == eSortType.HP ) {
					list.Add(long.Parse(string.Format("{0:D4}{1:D4}{2:D10}", unit.hp, unit.m_unit_id, unit.id)), unit.id);
				} else if ( sortType == eSortType.LV ) {
					list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", unit.lv, unit.m_unit_id, unit.id)), unit.id);
				} else if ( sortType == eSortType.RARE ) {
					list.Add(long.Parse(string.Format("{0:D2}{1:D4}{2:D10}", unit.rare, unit.m_unit_id, unit.id)), unit.id);
				}
			}
			// Reset per unit because the flag is only ever set to true inside the loop.
			isAddItem = false;
		}//end of foreach
		
		ArrayList ItemListAll = new ArrayList();
		ItemListAll.Reverse();
		
		foreach (long key in list.Keys)
		{
			ItemListAll.Add(list[key]);
		}
		// The SortedList yields ascending keys, so HIGH reverses them to descending.
		if (  sortHighRow == eSortHighRow.HIGH ) {
			ItemListAll.Reverse();
		}
		SetListedUnitInfo(ItemListAll);
		// Also refreshes the owned count over the unit cap on the unit list.
		SetHavingText( true );
	}

	/// <summary>
	/// Equipment counterpart of SortUnitList, filtering by type and keying by COST, GET, LV or RARE
	/// in the same fixed-width scheme.
	/// </summary>
	private void SortEquipList()
	{
		SortedList list = new SortedList();
		
		bool isAddItem = false;
		
		foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Keys)
		{
			t_member_equips_with_master equip = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[id];
			
			if(sortAttributeEquip == eSortAttributeEquip.ALL){
				isAddItem = true;
			} else {
				eSortAttributeEquip checkAttribute = eSortAttributeEquip.ALL;
				// type 1 is ATK, 2 DEF, 3 HEAL, 4 HELP; other types appear only under ALL.
				if( equip.type == 1 ) {
					checkAttribute = eSortAttributeEquip.ATK;
				} else if ( equip.type == 2 ) {
					checkAttribute = eSortAttributeEquip.DEF;
				} else if ( equip.type == 3 ) {
					checkAttribute = eSortAttributeEquip.HEAL;
				} else if ( equip.type == 4 ) {
					checkAttribute = eSortAttributeEquip.HELP;
				}
				if ( sortAttributeEquip == checkAttribute ) {
					isAddItem = true;
				}
			}
			if ( isAddItem ) {
				if ( sortTypeEquip == eSortTypeEquip.COST ) {
					list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", equip.cost, equip.m_equip_id, equip.id)), equip.id);
				} else if ( sortTypeEquip == eSortTypeEquip.GET ) {
					list.Add(long.Parse(string.Format("{0}", equip.id, equip.m_equip_id, equip.id)), equip.id);
				} else if ( sortTypeEquip == eSortTypeEquip.LV ) {
					list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", equip.lv, equip.m_equip_id, equip.id)), equip.id);
				} else if ( sortTypeEquip == eSortTypeEquip.RARE ) {
					list.Add(long.Parse(string.Format("{0:D2}{1:D4}{2:D10}", equip.rare, equip.m_equip_id, equip.id)), equip.id);
				}
			}
			isAddItem = false;

		}//end of foreach
		
		ArrayList ItemListAll = new ArrayList();
		ItemListAll.Reverse();
		
		foreach (long key in list.Keys)
		{
			ItemListAll.Add(list[key]);
		}
		
		if ( sortHighRowEquip == eSortHighRowEquip.HIGH ) {
			ItemListAll.Reverse();
		}
		
		SetListedEquipInfo(ItemListAll);
		SetHavingText( false );
	}

	/// <summary>
	/// Shows owned count over unit_max or equip_max on the list's having label; SetUnitCount writes
	/// the same figures to the bottom bar.
	/// </summary>
	private void SetHavingText(bool isUnit)
	{
		if( isUnit ) {
			int maxHave = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
			int currentHave = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
			mLabelUnitHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", currentHave, maxHave);
		}else {
			int maxHave = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
			int currentHave = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
			mLabelEquipHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", currentHave, maxHave);
		}
	}

	public void OnClickHighRowEquip()
	{
		OnClickGui();
		if ( sortHighRowEquip == eSortHighRowEquip.HIGH ) {
			sortHighRowEquip = eSortHighRowEquip.ROW;
		} else {
			sortHighRowEquip = eSortHighRowEquip.HIGH;
		}
		SortEquipList();
		SaveSortOption();
	}
	
	/// <summary>
	/// Steps sortTypeEquip through COST, GET, LV, RARE and back to COST.
	/// </summary>
	public void OnClickSortOptionEquip()
	{
		OnClickGui();
		if ( sortTypeEquip == eSortTypeEquip.COST ) {
			sortTypeEquip = eSortTypeEquip.GET;
		} else if ( sortTypeEquip == eSortTypeEquip.GET ) {
			sortTypeEquip = eSortTypeEquip.LV;
		} else if ( sortTypeEquip == eSortTypeEquip.LV ) {
			sortTypeEquip = eSortTypeEquip.RARE;
		} else if ( sortTypeEquip == eSortTypeEquip.RARE ) {
			sortTypeEquip = eSortTypeEquip.COST;
		} 
		SetSortOptionSprite();
		SortEquipList();
		SaveSortOption();
	}

	/// <summary>
	/// Each skill button sets the equipment type filter, rebuilds the equipment grid and saves the
	/// settings.
	/// </summary>
	public void OnClickSkillAll()
	{
		OnClickGui();
		sortAttributeEquip = eSortAttributeEquip.ALL;
		SortEquipList();
		SaveSortOption();
	}
	
	public void OnClickSkillDef()
	{
		OnClickGui();
		sortAttributeEquip = eSortAttributeEquip.DEF;
		SortEquipList();
		SaveSortOption();
	}
	public void OnClickSkillAtk()
	{
		OnClickGui();
		sortAttributeEquip = eSortAttributeEquip.ATK;
		SortEquipList();
		SaveSortOption();
	}
	public void OnClickSkillHeal()
	{
		OnClickGui();
		sortAttributeEquip = eSortAttributeEquip.HEAL;
		SortEquipList();
		SaveSortOption();
	}

	public void OnClickSkillHelp()
	{
		OnClickGui();
		sortAttributeEquip = eSortAttributeEquip.HELP;
		SortEquipList();
		SaveSortOption();
	}

	/// <summary>
	/// Persists the current type's filter, key and direction as ints; for these int-backed enums
	/// GetHashCode returns the underlying value, for example eSortType.HP gives 3, the same
	/// numbering InitSortParam maps back.
	/// </summary>
	private void SaveSortOption()
	{
		UnitSellManager manager = gameObject.GetComponent<UnitSellManager>();
		if ( manager.CurrentSellType == eUnitSellType.Unit ) {
			UnitUtil.SaveUnitSort( manager.sortAttribute.GetHashCode(), manager.sortType.GetHashCode(), manager.sortHighRow.GetHashCode() );
		} else {
			UnitUtil.SaveEquipSort( manager.sortAttributeEquip.GetHashCode(), manager.sortTypeEquip.GetHashCode(), manager.sortHighRowEquip.GetHashCode() );
		}
	}
	
	/// <summary>
	/// Restores sort settings from PlayerPrefs, where a missing key reads as 0, so the defaults are
	/// ALL, ATK, HIGH for units and ALL, COST, HIGH for equipment; values outside the listed ranges
	/// keep the field initial values, and only the chosen attribute button gets its highlighted
	/// sprite.
	/// </summary>
	private void InitSortParam()
	{
		int unitSortAttribute = PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute");
		int unitSortType = PlayerPrefs.GetInt("UnitEdit.UnitSortType");
		int unitSortHighRow = PlayerPrefs.GetInt("UnitEdit.UnitSortHighRow");
		
		if(unitSortAttribute == 0)
		{
			sortAttribute = eSortAttribute.ALL;
			mSpriteUnitAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
		}
		else if(unitSortAttribute == 1)
		{
			sortAttribute = eSortAttribute.FIRE;
			mSpriteUnitAttributeFire.GetComponent<UISprite>().spriteName = "atr_01_btn02-hd";
		}
		else if(unitSortAttribute == 2)
		{
			sortAttribute = eSortAttribute.WATER;
			mSpriteUnitAttributeWater.GetComponent<UISprite>().spriteName = "atr_02_btn02-hd";
		}
		else if(unitSortAttribute == 3)
		{
			sortAttribute = eSortAttribute.EARTH;
			mSpriteUnitAttributeEarth.GetComponent<UISprite>().spriteName = "atr_03_btn02-hd";
		}
		else if(unitSortAttribute == 4)
		{
			sortAttribute = eSortAttribute.WIND;
			mSpriteUnitAttributeWind.GetComponent<UISprite>().spriteName = "atr_04_btn02-hd";
		}
		
		if(unitSortType == 0)
		{
			sortType = eSortType.ATK;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_atk_btn";
		}
		else if(unitSortType == 1)
		{
			sortType = eSortType.COST;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
		}
		else if(unitSortType == 2)
		{
			sortType = eSortType.GET;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
		}
		else if(unitSortType == 3)
		{
			sortType = eSortType.HP;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_hp_btn";
		}
		else if(unitSortType == 4)
		{
			sortType = eSortType.LV;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
		}
		else if(unitSortType == 5)
		{
			sortType = eSortType.RARE;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
		}
		
		if(unitSortHighRow == 0)
		{
			sortHighRow = eSortHighRow.HIGH;
			mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
		}
		else if(unitSortHighRow == 1)
		{
			sortHighRow = eSortHighRow.ROW;
			mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
		}
		int equipSortAttribute = PlayerPrefs.GetInt("UnitEdit.EquipSortAttribute");
		int equipSortType = PlayerPrefs.GetInt("UnitEdit.EquipSortType");
		int equipSortHighRow = PlayerPrefs.GetInt("UnitEdit.EquipSortHighRow");
		
		if(equipSortAttribute == 0)
		{
			sortAttributeEquip = eSortAttributeEquip.ALL;
			mSpriteEquipAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
		}
		else if(equipSortAttribute == 1)
		{
			// Stored equipment attribute numbers follow eSortAttributeEquip order: 1 ATK, 2 HEAL,
			// 3 DEF, 4 HELP.
			sortAttributeEquip = eSortAttributeEquip.ATK;
			mSpriteEquipAttributeAtk.GetComponent<UISprite>().spriteName = "attack_btn02";
		}
		else if(equipSortAttribute == 2)
		{
			sortAttributeEquip = eSortAttributeEquip.HEAL;
			mSpriteEquipAttributeHeal.GetComponent<UISprite>().spriteName = "recovery_btn02";
		}
		else if(equipSortAttribute == 3)
		{
			sortAttributeEquip = eSortAttributeEquip.DEF;
			mSpriteEquipAttributeDef.GetComponent<UISprite>().spriteName = "defense_btn02";
		}
		else if(equipSortAttribute == 4)
		{
			sortAttributeEquip = eSortAttributeEquip.HELP;
			mSpriteEquipAttributeHelp.GetComponent<UISprite>().spriteName = "support_btn02";
		}
		
		if(equipSortType == 0)
		{
			sortTypeEquip = eSortTypeEquip.COST;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
		}
		else if(equipSortType == 1)
		{
			sortTypeEquip = eSortTypeEquip.GET;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
		}
		else if(equipSortType == 2)
		{
			sortTypeEquip = eSortTypeEquip.LV;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
		}
		else if(equipSortType == 3)
		{
			sortTypeEquip = eSortTypeEquip.RARE;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
		}
		if(equipSortHighRow == 0)
		{
			sortHighRowEquip = eSortHighRowEquip.HIGH;
			mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
		}
		else if(equipSortHighRow == 1)
		{
			sortHighRowEquip = eSortHighRowEquip.ROW;
			mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
		}
	}
	/// <summary>
	/// Prices the selection and updates every gold label, warning and sell button state for the
	/// current type.
	/// </summary>
	void SetSellMoney()
	{
		int cost = 0;
		bool isRareOver = false;
		// All three buttons start disabled; the sell button is enabled once a selection list
		// exists and the matching OK button only when it holds at least one item.
		SetButtonSell( false );
		SetButtonSellOk(false, true);
		SetButtonSellOk(false, false);
		if ( CurrentSellType == eUnitSellType.Unit ) {
			if ( SellSozaiList != null ) {
				foreach( GameObject sozai in SellSozaiList ) {
					int unitId = UnitUtil.GetUnitId( sozai );
					t_member_units_with_master unit = AllMemberUnitList[unitId];
					// Price per item is its sell_point plus rare × lv × 100; for example
					// sell_point 500, rare 3 and lv 10 give 500 + 3000 = 3500.
					cost += unit.sell_point + unit.rare * unit.lv * 100;
					// Any item of rare 3 or above turns on the attention labels below.
					if ( unit.rare >= 3 ) {
						isRareOver = true;
					}
				}
				SetButtonSell(true);
				if ( SellSozaiList.Count > 0 ) {
					SetButtonSellOk(true, true);
				} else {
					SetButtonSellOk(false, true);
				}
			}
		} else {
			if ( SellSozaiList != null ) {
				foreach( GameObject sozai in SellSozaiList ) {
					int unitId = UnitUtil.GetUnitId( sozai );
					t_member_equips_with_master equip = AllMemberEquipList[unitId];
					cost += equip.sell_point + equip.rare * equip.lv * 100;
					if ( equip.rare >= 3 ) {
						isRareOver = true;
					}
				}
				SetButtonSell(true);
				if ( SellSozaiList.Count > 0 ) {
					SetButtonSellOk(true, false);
				} else {
					SetButtonSellOk(false, false);
				}
			}
		}
		
		if ( CurrentSellType == eUnitSellType.Unit ) {
			GUIPanelBottom.transform.FindChild("GUIUnitList/LabelCost").GetComponent<UILabel>().text = cost.ToString();
			GUIPanelBottom.transform.FindChild("GUIUnitList/LabelSellAttension").gameObject.SetActive(isRareOver);
		} else {
			GUIPanelBottom.transform.FindChild("GUIEquipList/LabelCost").GetComponent<UILabel>().text = cost.ToString();
			GUIPanelBottom.transform.FindChild("GUIEquipList/LabelSellAttension").gameObject.SetActive(isRareOver);
		}
		
		mPanelSell.transform.FindChild("PageText/Result/LabelSellGold").GetComponent<UILabel>().text = cost.ToString();
		mPanelSell.transform.FindChild("PageText/Result/LabelTrainingAttension").gameObject.SetActive(isRareOver);
		bool isMaxAlert = false;
		// Only shows a warning; the price and buttons stay as set above.
		if ( SingletonMonoBehaviour<DataManager>.Instance.GetTMember().money + cost >  MAX_GOLD_NUM ) {
			isMaxAlert = true;
		}
		mPanelSell.transform.FindChild("PageText/Result/LabelMaxAlert").gameObject.SetActive(isMaxAlert);		
		
		SetUnitCount();
	}

	/// <summary>
	/// Shows owned count over the cap for the current type in the bottom bar.
	/// </summary>
	void SetUnitCount()
	{
		if ( CurrentSellType == eUnitSellType.Unit ) {
			int count = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
			int max = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
			GUIPanelBottom.transform.FindChild("GUIUnitList/LabelUnitCountText").GetComponent<UILabel>().text = string.Format("{0}/{1}", count, max);
		} else {
			// For Equip
			int count = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
			int max = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
			GUIPanelBottom.transform.FindChild("GUIEquipList/LabelUnitCountText").GetComponent<UILabel>().text = string.Format("{0}/{1}", count, max);
		}
	}
	
	/// <summary>
	/// Resets the sell page and selection, then fades; coming from a list page, OnFinishTweenBlind
	/// returns to the sell page.
	/// </summary>
	public void GoToSellPanel()
	{
		InitPanelUnitSell();
		UnDispListWindowBegin();
	}
	
	public void SetCurrentButton( GameObject obj )
	{
		CurrentButton = obj;
	}

	public eUnitSellStatus GetCurrentPageStatus()
	{
		return CurrentPageStatus;
	}
	private void TapObject()
	{
		// On the sell page only frames whose name starts with the slot prefix open the list; on a
		// list page only grid frames with the list prefix are toggled. CurrentButton must be
		// non-null, which Update checks before calling.
		if ( CurrentPageStatus == eUnitSellStatus.Sell ) {
			// どのパネルからリストへ移行するか
			if ( CurrentButton.name.StartsWith ("DungeonSelect_UnitInfo") ) {
				SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
				DispListPanel();
			}
		} else if ( CurrentPageStatus == eUnitSellStatus.UnitList || CurrentPageStatus == eUnitSellStatus.EquipList) {
			// どのユニットを選んだか
			if ( CurrentButton.name.StartsWith ("Training_ListedUnitInfo") ) {
				SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
				AddSellSozaiList();
			}
		}
	}

	/// <summary>
	/// Opens a detail view for the held frame; which view depends on the page and, on the sell
	/// page, on the active type.
	/// </summary>
	private void TapAndHoldObject()
	{
		if( CurrentButton == null ) { return; }

		// ボタンにLabelUnitIdのオブジェクトがなければここから先は処理しない
		if( CurrentButton.transform.FindChild("LabelUnitId") == null ) { return; }
		
		// Id label text that does not parse, including empty slots, gives 0 and stops here.
		int unitId = 0;
		string strLabelId = CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
		int.TryParse(strLabelId, out unitId);
		// IDのラベルテキストが空であれば処理しない
		if ( unitId == 0 ) {
			return;
		}
		
		if ( CurrentPageStatus == eUnitSellStatus.Sell ) {
			Debug.Log("hogehogehoeghoeghogehoeg");
			GameObject spriteButtonUnit = GameObject.Find("UnitSell/ContentsLeft/GUIPanel/Top/GUISell/SpriteButtonUnit");
			UISprite sprite = spriteButtonUnit.GetComponent<UISprite>(); 
			// "unit_gray_btn" is the sprite InitPanelUnitSell sets when units are the active type.
			if(sprite.spriteName == "unit_gray_btn")
			{
				Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
				detailScript.UnitLocalDetail(unitId, false, null, string.Empty);
				CurrentButton = null;
			}else{
				Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
				detailScript.EquipLocalDetail(unitId, false, null, string.Empty);
				CurrentButton = null;
			}
		} else if ( CurrentPageStatus == eUnitSellStatus.UnitList ) {
			// List pages open a new detail panel under this object's parent instead of the shared
			// PanelDetail.
			GameObject LocalUserDetail = (GameObject)Instantiate(panelLocalUserDetail) as GameObject;
			LocalUserDetail.transform.parent = transform.parent.transform;
			LocalUserDetail.transform.FindChild("PanelLocalDetailManager").GetComponent<PanelLocalDetailManager>().setUnitData(unitId,false, null, string.Empty);
			CurrentButton =null;
		} else if ( CurrentPageStatus == eUnitSellStatus.EquipList ) {
			GameObject LocalUserDetail = (GameObject)Instantiate(panelLocalUserDetail) as GameObject;
			LocalUserDetail.transform.parent = transform.parent.transform;
			LocalUserDetail.transform.FindChild("PanelLocalDetailManager").GetComponent<PanelLocalDetailManager>().setEquipData(unitId,false, null, string.Empty);
			CurrentButton =null;
		}
	}
	
	/// <summary>
	/// Hides every panel and top and bottom bar, then shows those of the given page; the sell page
	/// has no bottom bar.
	/// </summary>
	public void DispPanel( eUnitSellStatus status )
	{
		mPanelEquipList.SetActive(false);
		mPanelSell.SetActive(false);
		mPanelUnitList.SetActive(false);
		GUIPanelTop.transform.FindChild("GUISell").gameObject.SetActive(false);
		GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
		GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
		GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
		GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
		
		switch ( status ) {
		case eUnitSellStatus.Sell:
			mPanelSell.SetActive(true);
			//-------------------上にバーを表示
			GUIPanelTop.transform.FindChild("GUISell").gameObject.SetActive(true);
			break;
		case eUnitSellStatus.EquipList:
			mPanelEquipList.SetActive(true);
			GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
			GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
			break;	
		case eUnitSellStatus.UnitList:
			mPanelUnitList.SetActive(true);
			GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
			GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Builds the unit grid in the dictionary's key order without sorting; does nothing when no
	/// units are owned.
	/// </summary>
	private void CreateListUnitFrame()
	{
		if (AllMemberUnitList.Count <= 0) return;
		
		ArrayList ids = new ArrayList();
		
		foreach (int id in AllMemberUnitList.Keys)
		{
			ids.Add(id);
		}
		
		MemberUnitFrameList = new GameObject[AllMemberUnitList.Count];
		
		SetListedUnitInfo(ids);

	}

	/// <summary>
	/// Equipment counterpart of CreateListUnitFrame.
	/// </summary>
	private void CreateListEquipFrame()
	{
		if (AllMemberEquipList.Count <= 0) return;
		
		ArrayList ids = new ArrayList();
		
		foreach (int id in AllMemberEquipList.Keys)
		{
			ids.Add(id);
		}
		
		MemberEquipFrameList = new GameObject[AllMemberEquipList.Count];
		SetListedEquipInfo(ids);
		
	}

	/// <summary>
	/// isUnit picks the OK button of the unit or equipment bottom bar; disabled means grey with its
	/// collider off so it cannot be tapped.
	/// </summary>
	private void SetButtonSellOk( bool isSell, bool isUnit )
	{
		if ( isUnit ) {
			GameObject buttonButtonSellOk = GUIPanelBottom.transform.FindChild("GUIUnitList/SpriteButtonOK").gameObject;
			if ( buttonButtonSellOk != null ) {
				if( isSell ) {
					buttonButtonSellOk.GetComponent<UISprite>().color = Color.white;
					buttonButtonSellOk.GetComponent<BoxCollider>().enabled = true;
				} else {
					buttonButtonSellOk.GetComponent<UISprite>().color = Color.grey;
					buttonButtonSellOk.GetComponent<BoxCollider>().enabled = false;
				}
			}
		} else {
			GameObject buttonButtonSellOk = GUIPanelBottom.transform.FindChild("GUIEquipList/SpriteButtonOK").gameObject;
			if ( buttonButtonSellOk != null ) {
				if( isSell ) {
					buttonButtonSellOk.GetComponent<UISprite>().color = Color.white;
					buttonButtonSellOk.GetComponent<BoxCollider>().enabled = true;
				} else {
					buttonButtonSellOk.GetComponent<UISprite>().color = Color.grey;
					buttonButtonSellOk.GetComponent<BoxCollider>().enabled = false;
				}
			}
		}
	}
	/// <summary>
	/// Same enabled or greyed state for the sell page's sell button.
	/// </summary>
	private void SetButtonSell( bool isSell )
	{
		if( isSell ) {
			mSpriteButtonSell.GetComponent<UISprite>().color = Color.white;
			mSpriteButtonSell.GetComponent<BoxCollider>().enabled = true;
		} else {
			mSpriteButtonSell.GetComponent<UISprite>().color = Color.grey;
			mSpriteButtonSell.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Sort settings are restored before both grids are built because their order and labels depend
	/// on them, and the data caches are filled first since every frame looks its item up in them.
	/// </summary>
	void Start()
	{	
		// 解像度調整
		int screenHeight = ( GameObject.Find("UI Root") ?? gameObject).transform.GetComponent<UIRoot>().manualHeight;
		// 960基準で比率計算
		GUIPanelTop.transform.localPosition += new Vector3(0, (screenHeight - 960) /2);
		// Shifts the top bar up and the bottom bar down by half the height above 960; for a manual
		// height of 1136 each moves by (1136 - 960) / 2 = 88.
		GUIPanelBottom.transform.localPosition -= new Vector3(0, (screenHeight - 960) /2);

		Utility.SetLabelText(GUIPanelTop, "Titlebar/Label", "売却");

		if ( GameObject.Find("SUJAtlasCacheManager") != null ) {
			atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}

		// The order here is the index SetUnitByListToSell uses for the n-th selection.
		SozaiFrameList = new GameObject [] { 
			mObjectSozaiFrame01,
			mObjectSozaiFrame02,
			mObjectSozaiFrame03,
			mObjectSozaiFrame04,
			mObjectSozaiFrame05,
			mObjectSozaiFrame06,
			mObjectSozaiFrame07,
			mObjectSozaiFrame08,
			mObjectSozaiFrame09,
			mObjectSozaiFrame10,
		};
		
		AllPartyDataList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		AllMemberUnitList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
		AllMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();

		InitSortParam();
		SortUnitList();
		SortEquipList();
		InitPanelUnitSell();

		// A missing key reads 0, which is Unit, so the unit list is the default.
		int sellType = PlayerPrefs.GetInt("DungeonSelect.SellType");
		if(sellType == (int)eUnitSellType.Unit)
		{
			mInterfaceMenusUnitSell.GetComponent<InterfaceMenusUnitSell>().SwitchUnit();
			NextPageStatus = eUnitSellStatus.UnitList;
		}else{
			mInterfaceMenusUnitSell.GetComponent<InterfaceMenusUnitSell>().SwitchEquip();
			NextPageStatus = eUnitSellStatus.EquipList;
		}

		// Both grids are built, but the sell page is shown first; a list opens only after a tap
		// and fade.
		DispPanel(eUnitSellStatus.Sell);
		SetSellMoney();
		wait = 0;

	}
	
	/// <summary>
	/// Counts down wait, then steps Init to Open to Play; entering Play starts the loading screen's
	/// outro once, and in Play input is handled only when no fade runs and a frame is pending.
	/// </summary>
	void Update()
	{
		if ( wait > 0 ) {
			wait--;
			return;
		}
		if ( myStatus == ManagerStatus.Init ) {
			myStatus = ManagerStatus.Open;
		} else if ( myStatus == ManagerStatus.Open ) {
			myStatus = ManagerStatus.Play;
			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
		} else if ( myStatus == ManagerStatus.Play ) {
			if ( ! isMovingDisplay ) {
				if( InputManager.Instance != null && CurrentButton != null ) {
					// Tap is checked before tap-and-hold, so at most one of them is handled per
					// frame.
					if ( InputManager.Instance.Tap(ref pos) ) {
						TapObject();
					} else if ( InputManager.Instance.TapAndHold(ref pos, ref param) ) {
						TapAndHoldObject();
					}
				}
			}
		}
	}
}
