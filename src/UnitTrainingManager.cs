/*
 * Runs the training screen where the player picks a base unit or equipment plus up to ten
 * materials, previews gold and experience, and posts the mix to the server. Start caches member
 * unit, equipment and deck data from DataManager, restores sort options from PlayerPrefs and
 * builds the sorted grids. Update routes taps to TapObject and tap-and-holds to TapAndHoldObject.
 * Selection lives in shared fields: CurrentButton, isBase, TrainingSozaiList, and the base id
 * stored as text in the target frame's LabelUnitId label. Page changes fade mPanelFade, and
 * OnFinishTweenBlind swaps CurrentPageStatus. A successful mix response rebuilds the cached
 * dictionary and grid and starts the mix animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene objects mostly arrive as serialized references set in the inspector, while a few (the
/// detail panel, menu manager, scene loader) are found by name when used; the unserialized fields
/// hold cached data and the current selection, shared across the methods.
/// </summary>
public class UnitTrainingManager : MonoBehaviour
{
	/// <summary>
	/// Update moves Init to Open on its first pass and Open to Play on the next, playing the
	/// loading outro at that step; taps are read only in Play.
	/// </summary>
	private enum ManagerStatus
	{
		Init,
		Open,
		Play
	}

	/// <summary>
	/// Pages of the screen. CurrentPageStatus is assigned only Training, UnitList or EquipList, all
	/// in OnFinishTweenBlind; Result and Effect are shown through DispPanel without changing it.
	/// </summary>
	public enum eUnitTrainingStatus
	{
		Training,
		TopMenu = Training, // the top page, as InterfaceMenusUnitTraining names it
		UnitList,
		EquipList,
		Result,
		Effect
	}

	public enum eUnitTrainingType
	{
		Unit,
		Equip
	}

	/// <summary>
	/// Declaration order matters: SaveSortOption stores the enum's GetHashCode, which for an
	/// int-based enum is its ordinal, and InitSortParam maps stored 0 to 5 back in this same order.
	/// OnClickSortOption also cycles through the values in this order.
	/// </summary>
	private enum eSortType
	{
		ATK,
		COST,
		GET,
		HP,
		LV,
		RARE
	}

	/// <summary>
	/// Stored and restored as ordinals 0 to 3 in this order; OnClickSortOptionEquip cycles COST,
	/// GET, LV, RARE and back to COST.
	/// </summary>
	private enum eSortTypeEquip
	{
		COST,
		GET,
		LV,
		RARE
	}

	/// <summary>
	/// SortUnitList maps nature_type 1 to 4 onto FIRE, WATER, EARTH and WIND; ALL turns the filter
	/// off. Saved as its ordinal.
	/// </summary>
	private enum eSortAttribute
	{
		ALL,
		FIRE,
		WATER,
		EARTH,
		WIND
	}

	/// <summary>
	/// Saved ordinals follow this order (ATK 1, HEAL 2, DEF 3, HELP 4), whereas SortEquipList maps
	/// equipment type 2 to DEF and type 3 to HEAL, so ordinal and type number differ for those two.
	/// </summary>
	private enum eSortAttributeEquip
	{
		ALL,
		ATK,
		HEAL,
		DEF,
		HELP
	}

	/// <summary>
	/// ROW leaves the sorted id list ascending; HIGH reverses it to descending. InitSortParam reads
	/// stored 0 as HIGH and 1 as ROW.
	/// </summary>
	private enum eSortHighRow
	{
		HIGH,
		ROW
	}

	private enum eSortHighRowEquip
	{
		HIGH,
		ROW
	}

	[SerializeField]
	private GameObject mPanelFade;

	[SerializeField]
	private GameObject mPanelUnitList;

	[SerializeField]
	private GameObject mPanelEquipList;

	[SerializeField]
	private GameObject mPanelEffect;

	[SerializeField]
	private GameObject mPanelResult;

	[SerializeField]
	private GameObject mPanelTraining;

	[SerializeField]
	private GameObject mSpriteTargetParams;

	[SerializeField]
	private GameObject mLabelTargetParams;

	[SerializeField]
	private GameObject mLabelPreResultParams;

	[SerializeField]
	private GameObject mSpriteButtonUnit;

	[SerializeField]
	private GameObject mSpriteButtonEquip;

	[SerializeField]
	private GameObject mSpriteTargetTitle;

	[SerializeField]
	private GameObject mSpriteSozaiTitle;

	[SerializeField]
	private GameObject mSpriteButtonTraining;

	[SerializeField]
	private GameObject mObjectTargetFrame;

	/// <summary>
	/// Ten material slots on the training page; Start packs frames 01 to 10 into SozaiFrameList so
	/// slot i mirrors TrainingSozaiList[i].
	/// </summary>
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
	/// Activated by SetUnitTrainingResult when the member's money is below CalcMoney, stopping the
	/// request.
	/// </summary>
	[SerializeField]
	private GameObject mAlertNoMoney;

	/// <summary>
	/// Filled in Start; InitSozaiFrame loops over it, so methods that clear the slots must not run
	/// before Start.
	/// </summary>
	private GameObject[] SozaiFrameList;

	/// <summary>
	/// Nothing in this class assigns it; its value picks the unit or equipment branch in most
	/// methods, from the list building to the cost, experience and request code.
	/// </summary>
	public eUnitTrainingType CurrentTrainingType;

	private eUnitTrainingStatus CurrentPageStatus;

	/// <summary>
	/// Read by OnFinishTweenBlind when leaving the training page: UnitList opens the unit grid, any
	/// other value the equipment grid.
	/// </summary>
	public eUnitTrainingStatus NextPageStatus;

	/// <summary>
	/// The GET initializer is normally replaced in Start: InitSortParam reads 0 for a missing
	/// PlayerPrefs key and turns that into ATK.
	/// </summary>
	private eSortType sortType = eSortType.GET;

	/// <summary>
	/// The frame last pressed, set through SetCurrentButton or by the raycast in Update. Update
	/// reads input only while it is non-null, and the handlers clear it when they finish.
	/// </summary>
	private GameObject CurrentButton;

	/// <summary>
	/// True from the start of a fade until OnFinishTweenBlind clears it; while set, Update ignores
	/// input and MoveBackDisplay does nothing.
	/// </summary>
	private bool isMovingDisplay;

	[SerializeField]
	private GameObject mLabelTrainingExplain;

	/// <summary>
	/// Loaded on first use by GetUpperLevel and kept afterwards.
	/// </summary>
	private Dictionary<int, m_level_units> AllLevelUnitList;

	/// <summary>
	/// Selected material frames (grid GameObjects, not ids) in selection order, at most ten; null
	/// and empty both mean no materials. Ids are read back from each frame's LabelUnitId child.
	/// Sorting sets it to null because the frames it holds are destroyed and rebuilt.
	/// </summary>
	private ArrayList TrainingSozaiList;

	[SerializeField]
	private GameObject UnitFramePrefab;

	[SerializeField]
	private GameObject UnitListScrollView;

	[SerializeField]
	private GameObject EquipFramePrefab;

	[SerializeField]
	private GameObject EquipListScrollView;

	/// <summary>
	/// Found by name in Start and left null if that object is missing; SetUnitFace and SetEquipFace
	/// then leave the sprite as it was.
	/// </summary>
	private SUJAtlasCacheManager atlasManager;

	[SerializeField]
	private GameObject mInterfaceMenusUnitTraining;

	private eSortAttribute sortAttribute;

	private eSortHighRow sortHighRow;

	[SerializeField]
	private GameObject mLabelUnitHavingText;

	[SerializeField]
	private GameObject mLabelEquipHavingText;

	/// <summary>
	/// Set by TapObject: true when the base slot DungeonSelect_UnitInfo00 was tapped, false for a
	/// material slot. Decides whether a grid tap picks the base or toggles a material, and how grid
	/// frames are dimmed.
	/// </summary>
	private bool isBase;

	[SerializeField]
	private GameObject mSpriteUnitHighRow;

	[SerializeField]
	private GameObject mSpriteUnitSortOption;

	[SerializeField]
	private GameObject mSpriteUnitAttributeAll;

	[SerializeField]
	private GameObject mSpriteUnitAttributeFire;

	[SerializeField]
	private GameObject mSpriteUnitAttributeWater;

	[SerializeField]
	private GameObject mSpriteUnitAttributeWind;

	[SerializeField]
	private GameObject mSpriteUnitAttributeEarth;

	[SerializeField]
	private GameObject mSpriteEquipHighRow;

	[SerializeField]
	private GameObject mSpriteEquipSortOption;

	[SerializeField]
	private GameObject mSpriteEquipAttributeAll;

	[SerializeField]
	private GameObject mSpriteEquipAttributeDef;

	[SerializeField]
	private GameObject mSpriteEquipAttributeAtk;

	[SerializeField]
	private GameObject mSpriteEquipAttributeHeal;

	[SerializeField]
	private GameObject mSpriteEquipAttributeHelp;

	private eSortAttributeEquip sortAttributeEquip;

	private eSortTypeEquip sortTypeEquip;

	private eSortHighRowEquip sortHighRowEquip = eSortHighRowEquip.ROW;

	[SerializeField]
	private GameObject panelLocalUserDetail;

	/// <summary>
	/// Deck data cached once in Start; isUsedDeck checks this copy, while isExistUnitInParty and
	/// isExistEquipInParty query DataManager on each call.
	/// </summary>
	private Dictionary<int, t_member_deck_seconds> AllPartyDataList;

	/// <summary>
	/// Keyed by member id. Start takes DataManager's dictionary; the mix callbacks replace it with
	/// a fresh getAllData result so the levels and experience shown afterwards reflect the mix.
	/// </summary>
	private Dictionary<int, t_member_units_with_master> AllMemberUnitList;

	private Dictionary<int, t_member_equips_with_master> AllMemberEquipList;

	/// <summary>
	/// Frames currently in the unit grid; SetListedUnitInfo destroys them and builds a new array on
	/// each sort.
	/// </summary>
	private GameObject[] MemberUnitFrameList;

	private GameObject[] MemberEquipFrameList;

	[SerializeField]
	private GameObject GUIPanelTop;

	[SerializeField]
	private GameObject GUIPanelBottom;

	/// <summary>
	/// CalcMoney writes these two values as literals (100 gold per base level, capped at 20000 per
	/// material), so editing the constants alone leaves the price unchanged.
	/// </summary>
	private const int MIX_MONEY_RATE = 100;

	private const int MIX_MONEY_MAX = 20000;

	private const int UNIT_MIX_LV_RATE = 50;

	private const int UNIT_LIMIT_RATE = 2500;

	private const int UNIT_SELL_LV_RATE = 100;

	private const string TextUnit = "ユニット";

	private const string TextEquip = "装備";

	/// <summary>
	/// Grid layout for list frames: four column x positions, three row y positions and a 150-unit
	/// step for rows past the third. SetListedUnitInfo and SetListedEquipInfo use the same numbers
	/// as literals.
	/// </summary>
	private const int columnAX = -254;

	private const int columnBX = -100;

	private const int columnCX = 54;

	private const int columnDX = 208;

	private const int row0Y = 154;

	private const int row1Y = 4;

	private const int row2Y = -146;

	private const int rowBehind = -150;

	/// <summary>
	/// Written by InputManager through ref arguments in Update; pos is the touch position used for
	/// the raycast.
	/// </summary>
	private float param;

	private Vector3 pos = Vector3.zero;

	private ManagerStatus myStatus;

	/// <summary>
	/// Start sets it to 0, so the gate in Update passes from the first frame; a positive value
	/// would delay the status steps by that many frames.
	/// </summary>
	private int wait;

	/// <summary>
	/// Used by UI callbacks and by Update after a raycast; the stored frame is acted on when Update
	/// next handles a tap or hold.
	/// </summary>
	public void SetCurrentButton(GameObject obj)
	{
		CurrentButton = obj;
	}

	public eUnitTrainingStatus GetCurrentPageStatus()
	{
		return CurrentPageStatus;
	}

	/// <summary>
	/// Resets the training page for CurrentTrainingType: hides the parameter panels, greys the
	/// active type's tab sprite, swaps the title sprites and their widths, sets the prompt text and
	/// disables the grid's OK button. It then blanks the base and material slots and drops the
	/// selection, so the player starts again with no base and no materials.
	/// </summary>
	public void InitPanelTraining()
	{
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			mSpriteTargetParams.SetActive(false);
			mLabelTargetParams.SetActive(false);
			mLabelPreResultParams.SetActive(false);
			mSpriteButtonUnit.GetComponent<UISprite>().spriteName = "unit_gray_btn";
			mSpriteButtonEquip.GetComponent<UISprite>().spriteName = "equip_btn";
			SetButtonTrainingOk(false);
			mSpriteTargetTitle.GetComponent<UISprite>().spriteName = "base_unit_txt-hd";
			mSpriteTargetTitle.GetComponent<UISprite>().width = 168;
			mSpriteSozaiTitle.GetComponent<UISprite>().spriteName = "material_unit_txt-hd";
			mSpriteSozaiTitle.GetComponent<UISprite>().width = 228;
			mLabelTrainingExplain.GetComponent<UILabel>().text = $"強化する{"ユニット"}を選択してください";
			SetButtonTraining(isTrining: false);
		}
		else
		{
			mSpriteTargetParams.SetActive(false);
			mLabelTargetParams.SetActive(false);
			mLabelPreResultParams.SetActive(false);
			mSpriteButtonUnit.GetComponent<UISprite>().spriteName = "unit_btn";
			mSpriteButtonEquip.GetComponent<UISprite>().spriteName = "equip_gray_btn";
			SetButtonTrainingOk(false, isUnit: false);
			mSpriteTargetTitle.GetComponent<UISprite>().spriteName = "base_equip_txt-hd";
			mSpriteTargetTitle.GetComponent<UISprite>().width = 160;
			mSpriteSozaiTitle.GetComponent<UISprite>().spriteName = "material_equip_txt-hd";
			mSpriteSozaiTitle.GetComponent<UISprite>().width = 218;
			mLabelTrainingExplain.GetComponent<UILabel>().text = $"強化する{"装備"}を選択してください";
		}
		// Called with no id, which blanks the base frame and, through InitSozaiFrame, all ten
		// material slots.
		InitTargetFrame();
		// Hides the number badge on each selected grid frame before the list is dropped; without
		// this, frames would keep stale numbers.
		InitSelectedSozaiList();
		TrainingSozaiList = null;
		mLabelTrainingExplain.SetActive(true);
	}

	/// <summary>
	/// With id 0 it clears the base frame and slots. Otherwise it looks the member id up in the
	/// cached dictionary for the current type (a missing key throws) and fills the base frame,
	/// name, level as "lv/max_lv", cost, experience text and bar. HP and attack labels are shown
	/// for units and hidden for equipment. The mix callbacks call it with the current base id after
	/// refreshing data to show the new level.
	/// </summary>
	private void InitTargetFrame(int unitId = 0)
	{
		if (unitId == 0)
		{
			UnitUtil.SetUnitLv(mObjectTargetFrame);
			SetUnitFace(mObjectTargetFrame, 0);
			UnitUtil.SetUnitId(mObjectTargetFrame);
			UnitUtil.SetUnitRare(mObjectTargetFrame);
			InitSozaiFrame();
		}
		else if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			t_member_units_with_master obj = AllMemberUnitList[unitId];
			SetUnitFace(mObjectTargetFrame, obj.m_unit_id);
			UnitUtil.SetUnitId(mObjectTargetFrame, unitId);
			UnitUtil.SetUnitRare(mObjectTargetFrame, obj.rare);
			InitSozaiFrame();
			mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = obj.name;
			mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = obj.lv + "/" + obj.max_lv;
			mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = obj.cost.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(true);
			mLabelTargetParams.transform.FindChild("LabelUnitHp").GetComponent<UILabel>().text = obj.hp.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(true);
			mLabelTargetParams.transform.FindChild("LabelUnitAtk").GetComponent<UILabel>().text = obj.atk.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = $"{GetUnitCurrentHavingExp(obj)}/{GetUnitCurrentLvExp(obj)}";
			// 178 is the full bar width; GetUnitExpGageWidth scales it by progress within the
			// current level.
			mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetUnitExpGageWidth(obj, 178);
			UnitUtil.SetUnitLv(mObjectTargetFrame, obj.lv);
		}
		else
		{
			t_member_equips_with_master obj2 = AllMemberEquipList[unitId];
			SetEquipFace(mObjectTargetFrame, obj2.m_equip_id);
			UnitUtil.SetUnitId(mObjectTargetFrame, unitId);
			UnitUtil.SetUnitRare(mObjectTargetFrame, obj2.rare);
			InitSozaiFrame();
			mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = obj2.name;
			mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = obj2.lv + "/" + obj2.max_lv;
			mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = obj2.cost.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(false);
			mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(false);
			mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = $"{GetEquipCurrentHavingExp(obj2)}/{GetEquipCurrentLvExp(obj2)}";
			mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetEquipExpGageWidth(obj2, 178);
			UnitUtil.SetUnitLv(mObjectTargetFrame, obj2.lv);
		}
	}

	/// <summary>
	/// Returns the experience span of the current level from the level table, which the subtraction
	/// treats as cumulative experience indexed by level: table[lv+1] minus table[lv]. At max level
	/// it returns the previous span, table[lv] minus table[lv-1], and for a unit whose level and
	/// cap are both 1 it returns 0. Example: table[4] = 300, table[5] = 500, level 4 of 10 gives
	/// 200.
	/// </summary>
	public int GetUnitCurrentLvExp(t_member_units_with_master unitInfo)
	{
		if (unitInfo.max_lv == 1 && unitInfo.lv == 1)
		{
			return 0;
		}
		if (unitInfo.max_lv == unitInfo.lv)
		{
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
		}
		return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
	}

	/// <summary>
	/// Experience earned inside the current level: the member's cumulative exp minus table[lv].
	/// Example: exp 380 with table[4] = 300 gives 80, so the label reads "80/200". At max level it
	/// returns the same span as GetUnitCurrentLvExp, so the label shows a full "span/span".
	/// </summary>
	public int GetUnitCurrentHavingExp(t_member_units_with_master unitInfo)
	{
		if (unitInfo.max_lv == 1 && unitInfo.lv == 1)
		{
			return 0;
		}
		if (unitInfo.max_lv == unitInfo.lv)
		{
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
		}
		return unitInfo.exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
	}

	/// <summary>
	/// Bar width for progress in the current level. Capped or level-1-of-1 units get the full
	/// width. Otherwise the ratio having/needed goes through Utility.ToRoundDown with 2 and scales
	/// the width, truncated to int: 80/200 = 0.4 gives 178 × 0.4 = 71.2, so 71. A zero ratio
	/// becomes 0.001 before scaling, and a ratio of 1 or more returns the full width.
	/// </summary>
	public int GetUnitExpGageWidth(t_member_units_with_master unitInfo, int gageWidth)
	{
		if (unitInfo.max_lv == 1 && unitInfo.lv == 1)
		{
			return gageWidth;
		}
		if (unitInfo.max_lv == unitInfo.lv)
		{
			return gageWidth;
		}
		int unitCurrentLvExp = GetUnitCurrentLvExp(unitInfo);
		int unitCurrentHavingExp = GetUnitCurrentHavingExp(unitInfo);
		Debug.Log("currentHavingExp:" + unitCurrentHavingExp + ", currentLvExp:" + unitCurrentLvExp);
		float rate = (float)Utility.ToRoundDown((float)unitCurrentHavingExp / (float)unitCurrentLvExp, 2);
		if (rate == 0f)
		{
			rate = 0.001f;
		}
		else if (rate >= 1f)
		{
			return gageWidth;
		}
		return (int)((float)gageWidth * rate);
	}

	/// <summary>
	/// Same span rule as GetUnitCurrentLvExp, read from the equipment level table.
	/// </summary>
	public int GetEquipCurrentLvExp(t_member_equips_with_master equipInfo)
	{
		if (equipInfo.max_lv == 1 && equipInfo.lv == 1)
		{
			return 0;
		}
		if (equipInfo.max_lv == equipInfo.lv)
		{
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
		}
		return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv + 1].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
	}

	/// <summary>
	/// Same rule as GetUnitCurrentHavingExp against the equipment level table.
	/// </summary>
	public int GetEquipCurrentHavingExp(t_member_equips_with_master equipInfo)
	{
		if (equipInfo.max_lv == 1 && equipInfo.lv == 1)
		{
			return 0;
		}
		if (equipInfo.max_lv == equipInfo.lv)
		{
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
		}
		return equipInfo.exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
	}

	/// <summary>
	/// Same scaling as GetUnitExpGageWidth using the equipment experience helpers.
	/// </summary>
	public int GetEquipExpGageWidth(t_member_equips_with_master equipInfo, int gageWidth)
	{
		if (equipInfo.max_lv == 1 && equipInfo.lv == 1)
		{
			return gageWidth;
		}
		if (equipInfo.max_lv == equipInfo.lv)
		{
			return gageWidth;
		}
		int equipCurrentLvExp = GetEquipCurrentLvExp(equipInfo);
		int equipCurrentHavingExp = GetEquipCurrentHavingExp(equipInfo);
		Debug.Log("currentHavingExp:" + equipCurrentHavingExp + ", currentLvExp:" + equipCurrentLvExp);
		float rate = (float)Utility.ToRoundDown((float)equipCurrentHavingExp / (float)equipCurrentLvExp, 2);
		if (rate == 0f)
		{
			rate = 0.001f;
		}
		else if (rate >= 1f)
		{
			return gageWidth;
		}
		return (int)((float)gageWidth * rate);
	}

	/// <summary>
	/// Hides the pressed button's parent object, closing the panel that holds the button.
	/// </summary>
	public void OnPressButtonToNo(GameObject sender)
	{
		sender.transform.parent.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Gold for the mix: base level × 100, capped at 20000, times the number of materials. Example:
	/// a level 30 base with 3 materials costs 3000 × 3 = 9000; a level 250 base is capped at 20000
	/// per material. Returns 0 when the base label parses to 0, the base level is 0, or no
	/// materials are selected. The base id is read from the training panel's first slot label and
	/// looked up in DataManager's list directly; an id missing there throws.
	/// </summary>
	private int CalcMoney()
	{
		int baseId = 0;
		string baseIdText = mPanelTraining.transform.FindChild("Units/DungeonSelect_UnitInfo00/LabelUnitId").GetComponent<UILabel>().text;
		int.TryParse(baseIdText, out baseId);
		if (baseId == 0)
		{
			return 0;
		}
		int baseLv = 0;
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			t_member_units_with_master unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[baseId];
			baseLv = unitInfo.lv;
		}
		else
		{
			t_member_equips_with_master equipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[baseId];
			baseLv = equipInfo.lv;
		}
		if (baseLv == 0)
		{
			return 0;
		}
		int val = baseLv * 100;
		if (val > 20000)
		{
			val = 20000;
		}
		if (TrainingSozaiList == null || TrainingSozaiList.Count == 0)
		{
			return 0;
		}
		return val * TrainingSozaiList.Count;
	}

	/// <summary>
	/// Experience preview summed over the selected materials. Each unit material gives ((1 + cost ×
	/// 1.6) × ((1 + rare) × 10) + exp / 10) × (1 + 0.02 × member level), truncated; equipment
	/// materials multiply that by 3 before truncating. Example: cost 5, rare 3, exp 100, member
	/// level 10 gives (9 × 40 + 10) × 1.2 = 444. Returns 0 when no list exists.
	/// </summary>
	private int CalcExp()
	{
		int exp = 0;
		int baseId = 0;
		string baseIdText = mPanelTraining.transform.FindChild("Units/DungeonSelect_UnitInfo00/LabelUnitId").GetComponent<UILabel>().text;
		int.TryParse(baseIdText, out baseId);
		if (TrainingSozaiList == null)
		{
			return exp;
		}
		// The member's own level raises each material by 2 percent per level; SetBaseSozaiStatus
		// shows the same level × 2 as "%UP".
		int memberLv = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().lv;
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			t_member_units_with_master materialInfo = null;
			foreach (GameObject trainingSozai in TrainingSozaiList)
			{
				int materialId = 0;
				string materialIdText = trainingSozai.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
				int.TryParse(materialIdText, out materialId);
				materialInfo = AllMemberUnitList[materialId];
				int materialExp = (int)(((1f + (float)materialInfo.cost * 1.6f) * ((1f + (float)materialInfo.rare) * 10f) + (float)materialInfo.exp / 10f) * (1f + 0.02f * (float)memberLv));
				if (baseId != 0)
				{
					t_member_units_with_master baseInfo = null;
					baseInfo = AllMemberUnitList[baseId];
					// A material with the same master id as the base multiplies its share by its
					// rarity, so the 444 above becomes 1332 at rarity 3. The base lookup runs only
					// when the base label parses to a nonzero id.
					if (baseInfo.m_unit_id == materialInfo.m_unit_id)
					{
						materialExp *= materialInfo.rare;
					}
				}
				exp += materialExp;
			}
		}
		else
		{
			t_member_equips_with_master materialInfo2 = null;
			foreach (GameObject trainingSozai2 in TrainingSozaiList)
			{
				int materialId2 = 0;
				string materialIdText2 = trainingSozai2.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
				int.TryParse(materialIdText2, out materialId2);
				materialInfo2 = AllMemberEquipList[materialId2];
				int materialExp2 = (int)(((1f + (float)materialInfo2.cost * 1.6f) * ((1f + (float)materialInfo2.rare) * 10f) + (float)materialInfo2.exp / 10f) * (1f + 0.02f * (float)memberLv) * 3f);
				if (baseId != 0)
				{
					t_member_equips_with_master baseInfo2 = null;
					baseInfo2 = AllMemberEquipList[baseId];
					if (baseInfo2.m_equip_id == materialInfo2.m_equip_id)
					{
						materialExp2 *= materialInfo2.rare;
					}
				}
				exp += materialExp2;
			}
		}
		// While the MIX_UP campaign is open, Utility.isOpenCampaign supplies a multiplier applied
		// to the whole total after the per-material sum.
		if (Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MIX_UP, out var mixUpRateValue))
		{
			exp *= mixUpRateValue;
		}
		return exp;
	}

	/// <summary>
	/// Chance in percent that the base's skill levels up. Materials whose skill id matches the base
	/// skill, or whose sell_flg is 1, contribute 40 + (skill level − 1) × 10, scaled by rare / 1.6
	/// when rarity is 4 or more. The sum is reduced by targetSkillLv tenths, capped at 100 and
	/// rounded. Example: one matching material at skill level 1 and rarity 2 on a base at skill
	/// level 3 gives 40 × 0.7 = 28.
	/// </summary>
	private int GetTrainingSkillUpPer(int targetSkilId, int targetSkillLv)
	{
		if (TrainingSozaiList == null)
		{
			return 0;
		}
		float result = 0f;
		int materialId = 0;
		t_member_units_with_master unitInfo = null;
		ArrayList skillLvList = new ArrayList();
		ArrayList rareList = new ArrayList();
		ArrayList unitIdList = new ArrayList();
		ArrayList costList = new ArrayList();
		foreach (GameObject trainingSozai in TrainingSozaiList)
		{
			string materialIdText = trainingSozai.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
			int.TryParse(materialIdText, out materialId);
			unitInfo = AllMemberUnitList[materialId];
			if (unitInfo.m_skill_id == targetSkilId || unitInfo.sell_flg == 1)
			{
				skillLvList.Add(unitInfo.skill_lv);
				rareList.Add(unitInfo.rare);
				Debug.Log("unitInfo.skill_lv:" + unitInfo.skill_lv + "/unitInfo.rare:" + unitInfo.rare);
			}
			unitIdList.Add(unitInfo.m_unit_id);
			costList.Add(unitInfo.cost);
		}
		int i = 0;
		for (int count = skillLvList.Count; i < count; i++)
		{
			int skillLv = (int)skillLvList[i];
			int rare = (int)rareList[i];
			if (rare >= 4)
			{
				// Rarity 4 and up scales the contribution: skill level 2 at rarity 4 gives 50 ×
				// 2.5 = 125.
				result += ((float)(40 + (skillLv - 1) * 10) * ((float)rare / 1.6f));
			}
			else
			{
				result += (float)(40 + (skillLv - 1) * 10);
			}
			Debug.Log("result:" + result);
			Debug.Log("result:" + result);
		}
		// Each base skill level removes a tenth of the sum: a base at skill level 2 keeps 0.8 of
		// it.
		result *= 1f - (float)targetSkillLv / 10f;
		Debug.Log("result:" + result);
		if (result > 100f)
		{
			result = 100f;
		}
		// Math.Round here rounds halves to the even neighbour, so 42.5 becomes 42.
		return (int)Math.Round(result);
	}

	/// <summary>
	/// Submits the mix. With no list it returns silently; if the member's money is below CalcMoney
	/// it shows mAlertNoMoney and stops. Otherwise it reads the base id from the target frame,
	/// returns if it is 0, and posts the base id plus numbered material ids with CallBackMixExec or
	/// CallBackMixEquipExec as the callback.
	/// </summary>
	public void SetUnitTrainingResult()
	{
		if (TrainingSozaiList == null)
		{
			return;
		}
		int money = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().money;
		if (money < CalcMoney())
		{
			mAlertNoMoney.SetActive(value: true);
			return;
		}
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			int baseId = 0;
			string baseIdText = mObjectTargetFrame.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
			int.TryParse(baseIdText, out baseId);
			if (baseId == 0)
			{
				return;
			}
			Hashtable hashtable = new Hashtable();
			// Form keys are base_t_unit_id plus material_t_unit_id_1 to _n, numbered from 1 in
			// TrainingSozaiList order.
			hashtable.Add("base_t_unit_id", UnitUtil.GetUnitId(mObjectTargetFrame));
			int index = 1;
			foreach (GameObject trainingSozai in TrainingSozaiList)
			{
				hashtable.Add("material_t_unit_id_" + index, UnitUtil.GetUnitId(trainingSozai));
				index++;
			}
			StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/mix/exec", hashtable, CallBackMixExec));
		}
		else
		{
			int baseId2 = 0;
			string baseIdText2 = mObjectTargetFrame.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
			int.TryParse(baseIdText2, out baseId2);
			if (baseId2 == 0)
			{
				return;
			}
			t_member_equips_with_master equipInfo = AllMemberEquipList[baseId2];
			Hashtable hashtable2 = new Hashtable();
			hashtable2.Add("base_t_equip_id", UnitUtil.GetUnitId(mObjectTargetFrame));
			int index2 = 1;
			foreach (GameObject trainingSozai2 in TrainingSozaiList)
			{
				hashtable2.Add("material_t_equip_id_" + index2, UnitUtil.GetUnitId(trainingSozai2));
				index2++;
			}
			StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/equip_mix/exec", hashtable2, CallBackMixEquipExec));
		}
	}

	/// <summary>
	/// Handles the equipment mix response. Codes other than "0200" return with the selection
	/// untouched. On success it first records the materials' master ids and the base record,
	/// because the grid frames and dictionary are replaced next. It then clears the slots and
	/// selection, refreshes the preview, destroys the grid, has DataManager rebuild its equipment
	/// list, replaces the cache, re-sorts, redraws the base from the new data, shows the Effect
	/// panel, starts the mix animation with the raw response, and updates the member record and
	/// global menu.
	/// </summary>
	private void CallBackMixEquipExec(string json, string resultCode)
	{
		Debug.Log(json);
		if (!(resultCode == "0200"))
		{
			return;
		}
		ArrayList materialEquipIds = new ArrayList();
		foreach (GameObject trainingSozai in TrainingSozaiList)
		{
			materialEquipIds.Add(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[UnitUtil.GetUnitId(trainingSozai)].m_equip_id);
		}
		t_member_equips_with_master mixBaseEquipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[UnitUtil.GetUnitId(mObjectTargetFrame)];
		// Cleared before SetBaseSozaiStatus so the preview shows 0 gold and 0 experience for the
		// empty selection.
		TrainingSozaiList = null;
		InitSozaiFrame();
		SetBaseSozaiStatus();
		if (MemberEquipFrameList != null)
		{
			GameObject[] memberEquipFrameList = MemberEquipFrameList;
			foreach (GameObject frame in memberEquipFrameList)
			{
				UnityEngine.Object.Destroy(frame);
			}
		}
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
		AllMemberEquipList = new TMemberEquip().getAllData();
		SortEquipList();
		// The base id is read back from the target frame label, which still holds the pre-mix id;
		// the lookup then uses the rebuilt dictionary.
		InitTargetFrame(UnitUtil.GetUnitId(mObjectTargetFrame));
		DispPanel(eUnitTrainingStatus.Effect);
		DispPanel(eUnitTrainingStatus.Effect);
		GameObject.Find("TrainingAnimationManager").GetComponent<TrainingAnimationManager>().StartMixAnimation(materialEquipIds, mixBaseEquipInfo, json);
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		RefleshGlobalMenu();
	}

	/// <summary>
	/// Unit counterpart of CallBackMixEquipExec in the same order: capture material master ids and
	/// the base record, clear the selection, destroy and rebuild the grid from the new data, redraw
	/// the base, show Effect, animate, then update the member record and menu.
	/// </summary>
	private void CallBackMixExec(string json, string resultCode)
	{
		Debug.Log(json);
		if (!(resultCode == "0200"))
		{
			return;
		}
		ArrayList materialUnitIds = new ArrayList();
		foreach (GameObject trainingSozai in TrainingSozaiList)
		{
			materialUnitIds.Add(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[UnitUtil.GetUnitId(trainingSozai)].m_unit_id);
		}
		t_member_units_with_master mixBaseUnitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[UnitUtil.GetUnitId(mObjectTargetFrame)];
		TrainingSozaiList = null;
		InitSozaiFrame();
		SetBaseSozaiStatus();
		if (MemberUnitFrameList != null)
		{
			GameObject[] memberUnitFrameList = MemberUnitFrameList;
			foreach (GameObject frame in memberUnitFrameList)
			{
				UnityEngine.Object.Destroy(frame);
			}
		}
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
		AllMemberUnitList = new TMemberUnit().getAllData();
		SortUnitList();
		InitTargetFrame(UnitUtil.GetUnitId(mObjectTargetFrame));
		DispPanel(eUnitTrainingStatus.Effect);
		GameObject.Find("TrainingAnimationManager").GetComponent<TrainingAnimationManager>().StartMixAnimation(materialUnitIds, mixBaseUnitInfo, json);
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		RefleshGlobalMenu();
	}

	/// <summary>
	/// Looks up MenuManager by name and asks its MainMenuManager to update the global navigation;
	/// it throws if that object is absent.
	/// </summary>
	private void RefleshGlobalMenu()
	{
		GameObject.Find("MenuManager").GetComponent<MainMenuManager>().UpdateGlobalNaviInformation();
	}

	/// <summary>
	/// Returns null for a null unit or one already at max level; otherwise a Hashtable with "uplv"
	/// (levels gained) and "unuseExp". The level table is loaded into AllLevelUnitList on the first
	/// call.
	/// </summary>
	private Hashtable GetUpperLevel(t_member_units_with_master unitInfo, int exp)
	{
		Hashtable hashtable = null;
		if (unitInfo == null)
		{
			return null;
		}
		if (unitInfo.lv == unitInfo.max_lv)
		{
			return null;
		}
		if (AllLevelUnitList == null)
		{
			AllLevelUnitList = new MLevelUnit().getAllData();
		}
		int unuseExp = 0;
		int levelExp = 0;
		int upLv = 0;
		for (int i = 1; i <= unitInfo.max_lv; i++)
		{
			m_level_units levelInfo = AllLevelUnitList[unitInfo.lv + i];
			levelExp = levelInfo.exp;
			if (i == 1)
			{
				if (levelExp - (unitInfo.exp + exp) < 0)
				{
					unuseExp = 0;
					break;
				}
				unuseExp = levelExp - (unitInfo.exp + exp);
				upLv++;
			}
			else
			{
				if (levelExp - unuseExp < 0)
				{
					break;
				}
				unuseExp = levelExp - unuseExp;
				upLv++;
			}
		}
		// If the gain would reach or pass the cap, it is clamped to max_lv − lv and unuseExp set
		// to 0: level 8, cap 10 and an upLv of 5 becomes 2.
		if (unitInfo.lv + upLv >= unitInfo.max_lv)
		{
			upLv = unitInfo.max_lv - unitInfo.lv;
			unuseExp = 0;
		}
		hashtable = new Hashtable();
		hashtable.Add("uplv", upLv);
		hashtable.Add("unuseExp", unuseExp);
		return hashtable;
	}

	public void DispResultPanel()
	{
		DispPanel(eUnitTrainingStatus.Result);
	}

	/// <summary>
	/// Greys the training button and restores the top bar before showing the training page;
	/// CurrentPageStatus is not changed here.
	/// </summary>
	public void DispTrainingPanel()
	{
		SetButtonTraining(isTrining: false);
		GUIPanelTop.SetActive(value: true);
		DispPanel(eUnitTrainingStatus.Training);
	}

	/// <summary>
	/// Opens a grid after a slot on the training page is tapped. For a base pick the OK button
	/// stays disabled; for a material pick it is enabled only when materials are already selected.
	/// It recolours the grid frames for the current mode and starts the fade; OnFinishTweenBlind
	/// then picks the grid from NextPageStatus.
	/// </summary>
	private void DispListPanel()
	{
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			if (isBase)
			{
				GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(value: false);
				SetButtonTrainingOk(false);
			}
			else
			{
				GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(value: true);
				if (TrainingSozaiList != null && TrainingSozaiList.Count != 0)
				{
					SetButtonTrainingOk(isSell: true);
				}
				else
				{
					SetButtonTrainingOk(false);
				}
			}
			if (MemberUnitFrameList != null)
			{
				GameObject[] memberUnitFrameList = MemberUnitFrameList;
				foreach (GameObject unitObj in memberUnitFrameList)
				{
					SetUnitFaceOption(unitObj);
				}
			}
		}
		else
		{
			if (isBase)
			{
				SetButtonTrainingOk(false, isUnit: false);
			}
			else if (TrainingSozaiList != null && TrainingSozaiList.Count != 0)
			{
				SetButtonTrainingOk(isSell: true, isUnit: false);
			}
			else
			{
				SetButtonTrainingOk(false, isUnit: false);
			}
			if (MemberEquipFrameList != null)
			{
				GameObject[] memberEquipFrameList = MemberEquipFrameList;
				foreach (GameObject equipObj in memberEquipFrameList)
				{
					SetEquipFaceOption(equipObj);
				}
			}
		}
		DispListWindowBegin();
	}

	private void InitPanelUnitList()
	{
		mSpriteTargetParams.SetActive(false);
		mLabelTargetParams.SetActive(false);
	}

	private void InitPanelEquipList()
	{
		mLabelPreResultParams.SetActive(false);
	}

	/// <summary>
	/// Fills the base display from a grid frame: parameters, experience bar and the target frame's
	/// level, id, rarity and face. A null frame or one whose label parses to 0 is ignored. The id
	/// written into the target frame is what later code reads as the chosen base; material slots
	/// and preview are left for the caller to refresh.
	/// </summary>
	private void SetBaseStatus(GameObject from)
	{
		if (from == null)
		{
			return;
		}
		int unitId;
		int.TryParse(from.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out unitId);
		if (unitId == 0)
		{
			return;
		}
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			t_member_units_with_master unitInfo = AllMemberUnitList[unitId];
			mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = unitInfo.name;
			mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = unitInfo.lv + "/" + unitInfo.max_lv;
			mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = unitInfo.cost.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = unitInfo.cost.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(true);
			mLabelTargetParams.transform.FindChild("LabelUnitHp").GetComponent<UILabel>().text = unitInfo.hp.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(true);
			mLabelTargetParams.transform.FindChild("LabelUnitAtk").GetComponent<UILabel>().text = unitInfo.atk.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = $"{GetUnitCurrentHavingExp(unitInfo)}/{GetUnitCurrentLvExp(unitInfo)}";
			mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetUnitExpGageWidth(unitInfo, 178);
			UnitUtil.SetUnitLv(mObjectTargetFrame, unitInfo.lv);
			UnitUtil.SetUnitId(mObjectTargetFrame, unitId);
			UnitUtil.SetUnitRare(mObjectTargetFrame, unitInfo.rare);
			SetUnitFace(mObjectTargetFrame, unitInfo.m_unit_id);
		}
		else
		{
			t_member_equips_with_master equipInfo = AllMemberEquipList[unitId];
			mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = equipInfo.name;
			mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = equipInfo.lv + "/" + equipInfo.max_lv;
			mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = equipInfo.cost.ToString();
			mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(false);
			mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(false);
			mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = $"{GetEquipCurrentHavingExp(equipInfo)}/{GetEquipCurrentLvExp(equipInfo)}";
			mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetEquipExpGageWidth(equipInfo, 178);
			UnitUtil.SetUnitLv(mObjectTargetFrame, equipInfo.lv);
			UnitUtil.SetUnitId(mObjectTargetFrame, unitId);
			UnitUtil.SetUnitRare(mObjectTargetFrame, equipInfo.rare);
			SetEquipFace(mObjectTargetFrame, equipInfo.m_equip_id);
		}
		mSpriteTargetParams.SetActive(true);
		mLabelTargetParams.SetActive(true);
	}

	/// <summary>
	/// Fills the preview panel for the chosen base: experience from CalcExp, gold from CalcMoney
	/// and the "%UP" bonus from member level × 2, so level 15 shows "30%UP". Units also show the
	/// skill-up chance as "per% (lv→next)"; equipment hides the two skill labels. Returns without
	/// change when no base id is set.
	/// </summary>
	private void SetBaseSozaiStatus()
	{
		int baseId = 0;
		string baseIdText = mObjectTargetFrame.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
		int.TryParse(baseIdText, out baseId);
		if (baseId == 0)
		{
			return;
		}
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			t_member_units_with_master unitInfo = AllMemberUnitList[baseId];
			int skillLv = unitInfo.skill_lv;
			int nextSkillLv = skillLv + 1;
			int skillUpPer = 0;
			// Skill level is capped at 5: at level 5 the chance stays 0 and the label reads "0%
			// (5→5)".
			if (nextSkillLv <= 5)
			{
				skillUpPer = GetTrainingSkillUpPer(unitInfo.m_skill_id, unitInfo.skill_lv);
			}
			else
			{
				nextSkillLv = 5;
			}
			int money = 0;
			if (TrainingSozaiList != null)
			{
				money = CalcMoney();
			}
			int exp = CalcExp();
			mLabelPreResultParams.transform.FindChild("LabelTrainingSkillUp").GetComponent<UILabel>().gameObject.SetActive(value: true);
			mLabelPreResultParams.transform.FindChild("LabelTrainingSkillUpPre").GetComponent<UILabel>().gameObject.SetActive(value: true);
			mLabelPreResultParams.transform.FindChild("LabelTrainingExp").GetComponent<UILabel>().text = exp.ToString();
			mLabelPreResultParams.transform.FindChild("LabelTrainingMoney").GetComponent<UILabel>().text = $"{money} G";
			mLabelPreResultParams.transform.FindChild("LabelTrainingSkillUp").GetComponent<UILabel>().text = $"{skillUpPer}% ({skillLv}→{nextSkillLv})";
			mLabelPreResultParams.transform.FindChild("LabelTrainingUp").GetComponent<UILabel>().text = $"{SingletonMonoBehaviour<DataManager>.Instance.GetTMember().lv * 2}%UP";
		}
		else
		{
			t_member_equips_with_master equipInfo = AllMemberEquipList[baseId];
			int lv = equipInfo.lv;
			int nextLv = lv + 1;
			int money2 = 0;
			if (TrainingSozaiList != null)
			{
				money2 = CalcMoney();
			}
			int exp2 = CalcExp();
			mLabelPreResultParams.transform.FindChild("LabelTrainingSkillUp").GetComponent<UILabel>().gameObject.SetActive(value: false);
			mLabelPreResultParams.transform.FindChild("LabelTrainingSkillUpPre").GetComponent<UILabel>().gameObject.SetActive(value: false);
			mLabelPreResultParams.transform.FindChild("LabelTrainingExp").GetComponent<UILabel>().text = exp2.ToString();
			mLabelPreResultParams.transform.FindChild("LabelTrainingMoney").GetComponent<UILabel>().text = $"{money2} G";
			mLabelPreResultParams.transform.FindChild("LabelTrainingUp").GetComponent<UILabel>().text = $"{SingletonMonoBehaviour<DataManager>.Instance.GetTMember().lv * 2}%UP";
		}
		mLabelPreResultParams.SetActive(true);
	}

	/// <summary>
	/// Confirms a grid choice and returns to the training page with a fade. In base mode it rejects
	/// a missing frame, a master id above 9000, a frame already chosen as material and, for
	/// equipment, a max-level item; otherwise it sets the base and, if materials exist, refreshes
	/// the preview and enables the training button. In material mode it needs a non-empty list,
	/// copies each material into slot i, refreshes the preview, and enables training only when a
	/// base id is set.
	/// </summary>
	public void SetUnitByListToTraining()
	{
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			if (isBase)
			{
				if (CurrentButton == null)
				{
					return;
				}
				int unitId = UnitUtil.GetUnitId(CurrentButton);
				// Units whose master id is above 9000 cannot become the base.
				if (9000 < SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitId].m_unit_id)
				{
					return;
				}
				if (TrainingSozaiList != null && TrainingSozaiList.Count != 0 && TrainingSozaiList.Contains(CurrentButton))
				{
					return;
				}
				SetBaseStatus(CurrentButton);
				mLabelTrainingExplain.SetActive(false);
				if (TrainingSozaiList != null && TrainingSozaiList.Count != 0)
				{
					SetBaseSozaiStatus();
					SetButtonTraining(isTrining: true);
				}
				UnDispListWindowBegin();
			}
			else
			{
				if (TrainingSozaiList == null)
				{
					return;
				}
				if (TrainingSozaiList.Count == 0)
				{
					return;
				}
				InitSozaiFrame();
				for (int i = 0; i < TrainingSozaiList.Count; i++)
				{
					GameObject from = (GameObject)TrainingSozaiList[i];
					// TrainingSozaiList grows only in AddTrainingSozaiList, which stops at ten,
					// matching the ten entries of SozaiFrameList, so the index stays in range.
					CopyObjectListToTraining(from, SozaiFrameList[i]);
				}
				SetBaseSozaiStatus();
				// SetBaseStatus ignores a null CurrentButton, which AddTrainingSozaiList leaves
				// behind, and the base then stays as it was.
				SetBaseStatus(CurrentButton);
				if (UnitUtil.GetUnitId(mObjectTargetFrame) == 0)
				{
					mLabelTrainingExplain.SetActive(true);
					SetButtonTraining(isTrining: false);
				}
				else
				{
					mLabelTrainingExplain.SetActive(false);
					SetButtonTraining(isTrining: true);
				}
				UnDispListWindowBegin();
			}
			return;
		}
		if (isBase)
		{
			if (CurrentButton == null)
			{
				return;
			}
			int equipId = UnitUtil.GetUnitId(CurrentButton);
			if (9000 < SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipId].m_equip_id)
			{
				return;
			}
			t_member_equips_with_master equipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipId];
			// Equipment already at its level cap cannot become the base.
			if (equipInfo.lv == equipInfo.max_lv)
			{
				return;
			}
			if (TrainingSozaiList != null && TrainingSozaiList.Count != 0)
			{
				SetButtonTraining(isTrining: true);
				if (TrainingSozaiList.Contains(CurrentButton))
				{
					return;
				}
			}
			SetBaseStatus(CurrentButton);
			mLabelTrainingExplain.SetActive(false);
			if (TrainingSozaiList != null && TrainingSozaiList.Count != 0)
			{
				SetBaseSozaiStatus();
				SetButtonTraining(isTrining: true);
			}
			UnDispListWindowBegin();
		}
		else
		{
			if (TrainingSozaiList == null)
			{
				return;
			}
			if (TrainingSozaiList.Count == 0)
			{
				return;
			}
			InitSozaiFrame();
			for (int j = 0; j < TrainingSozaiList.Count; j++)
			{
				GameObject sozai = (GameObject)TrainingSozaiList[j];
				CopyObjectListToTraining(sozai, SozaiFrameList[j]);
			}
			SetBaseSozaiStatus();
			if (UnitUtil.GetUnitId(mObjectTargetFrame) == 0)
			{
				mLabelTrainingExplain.SetActive(true);
				SetButtonTraining(isTrining: false);
			}
			else
			{
				mLabelTrainingExplain.SetActive(false);
				SetButtonTraining(isTrining: true);
			}
			UnDispListWindowBegin();
		}
	}

	/// <summary>
	/// Blanks all ten material slots: UnitUtil setters with their default arguments and the blank
	/// face sprite.
	/// </summary>
	private void InitSozaiFrame()
	{
		GameObject[] sozaiFrameList = SozaiFrameList;
		foreach (GameObject obj in sozaiFrameList)
		{
			UnitUtil.SetUnitLv(obj);
			UnitUtil.SetUnitId(obj);
			UnitUtil.SetUnitRare(obj);
			SetUnitFace(obj, 0);
		}
	}

	/// <summary>
	/// Copies a grid frame's member id, level, rarity and face into a training slot; a frame whose
	/// label parses to 0 is skipped, leaving the slot as it was.
	/// </summary>
	private void CopyObjectListToTraining(GameObject from, GameObject to)
	{
		int unitId = 0;
		string unitIdText = from.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
		int.TryParse(unitIdText, out unitId);
		if (unitId == 0)
		{
			return;
		}
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			t_member_units_with_master unitInfo = AllMemberUnitList[unitId];
			UnitUtil.SetUnitLv(to, unitInfo.lv);
			UnitUtil.SetUnitId(to, unitId);
			UnitUtil.SetUnitRare(to, unitInfo.rare);
			SetUnitFace(to, unitInfo.m_unit_id);
		}
		else
		{
			t_member_equips_with_master equipInfo = AllMemberEquipList[unitId];
			UnitUtil.SetUnitLv(to, equipInfo.lv);
			UnitUtil.SetUnitId(to, unitId);
			UnitUtil.SetUnitRare(to, equipInfo.rare);
			SetEquipFace(to, equipInfo.m_equip_id);
		}
	}

	/// <summary>
	/// True when the id appears in a cached deck: in any of the seven unit slots for units, or in
	/// t_equip_id_1_1 for equipment. Uses AllPartyDataList captured at Start.
	/// </summary>
	private bool isUsedDeck(int unitId)
	{
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			foreach (int deckId in AllPartyDataList.Keys)
			{
				t_member_deck_seconds deck = AllPartyDataList[deckId];
				if (unitId == deck.t_unit_id_1 || unitId == deck.t_unit_id_2 || unitId == deck.t_unit_id_3 || unitId == deck.t_unit_id_4 || unitId == deck.t_unit_id_5 || unitId == deck.t_unit_id_6 || unitId == deck.t_unit_id_7)
				{
					return true;
				}
			}
		}
		else
		{
			foreach (int deckId2 in AllPartyDataList.Keys)
			{
				t_member_deck_seconds deck2 = AllPartyDataList[deckId2];
				if (unitId == deck2.t_equip_id_1_1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Handles a grid tap. In base mode it hands the frame to SetUnitByListToTraining and disables
	/// both OK buttons. In material mode it ignores the base itself, frames in a deck and locked
	/// frames, then toggles the frame: adding it while fewer than ten are chosen, removing it if
	/// already chosen. Afterwards it renumbers the badges, refreshes the bottom gold and experience
	/// labels and clears CurrentButton.
	/// </summary>
	private void AddTrainingSozaiList()
	{
		if (CurrentButton == null)
		{
			return;
		}
		if (isBase)
		{
			SetUnitByListToTraining();
			SetButtonTrainingOk(false, isUnit: false);
			SetButtonTrainingOk(false);
			return;
		}
		if (TrainingSozaiList == null)
		{
			TrainingSozaiList = new ArrayList();
		}
		string baseIdText = mObjectTargetFrame.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
		string selectedIdText = CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
		// Compared as label text, so the base frame is not added as its own material.
		if (baseIdText == selectedIdText)
		{
			return;
		}
		if (isUsedDeck(int.Parse(selectedIdText)))
		{
			return;
		}
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			// Locked items (lock_flg other than 0) are not added.
			if (AllMemberUnitList[UnitUtil.GetUnitId(CurrentButton)].lock_flg != 0)
			{
				return;
			}
		}
		else if (AllMemberEquipList[UnitUtil.GetUnitId(CurrentButton)].lock_flg != 0)
		{
			return;
		}
		// At ten materials a new frame is not added; a chosen one can still be removed.
		if (TrainingSozaiList.Count == 10)
		{
			if (TrainingSozaiList.Contains(CurrentButton))
			{
				RemoveSelectedSozaiNumber(CurrentButton);
				TrainingSozaiList.Remove(CurrentButton);
			}
		}
		else if (TrainingSozaiList.Contains(CurrentButton))
		{
			RemoveSelectedSozaiNumber(CurrentButton);
			TrainingSozaiList.Remove(CurrentButton);
			// Emptying the list disables the OK button again.
			if (TrainingSozaiList.Count <= 0)
			{
				SetButtonTrainingOk(false, isUnit: false);
				SetButtonTrainingOk(false);
			}
		}
		else
		{
			TrainingSozaiList.Add(CurrentButton);
			if (TrainingSozaiList.Count > 0)
			{
				SetButtonTrainingOk(isSell: true, isUnit: false);
				SetButtonTrainingOk(isSell: true);
			}
		}
		// Renumbers from the list order, so removing the second of three moves the third to badge
		// 2.
		SetSelectedSozaiNumber();
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			SetBottomUnitExp();
			SetBottomUnitMoney();
		}
		else
		{
			SetBottomEquipExp();
			SetBottomEquipMoney();
		}
		CurrentButton = null;
	}

	/// <summary>
	/// Hides the badges on the chosen frames before dropping the list.
	/// </summary>
	private void InitSelectedSozaiList()
	{
		if (TrainingSozaiList != null)
		{
			foreach (GameObject item in TrainingSozaiList)
			{
				RemoveSelectedSozaiNumber(item);
			}
			TrainingSozaiList = null;
		}
	}

	public void GoToTrainingPanel()
	{
		InitPanelTraining();
		UnDispListWindowBegin();
	}

	/// <summary>
	/// Recolours the unit grid frames, then starts the fade from alpha 0 to 1 and blocks input.
	/// MemberUnitFrameList must already exist, which the sort in Start provides.
	/// </summary>
	private void DispListWindowBegin()
	{
		GameObject[] memberUnitFrameList = MemberUnitFrameList;
		foreach (GameObject unitObj in memberUnitFrameList)
		{
			SetUnitFaceOption(unitObj);
		}
		TweenAlpha tween = mPanelFade.GetComponent<TweenAlpha>();
		tween.from = 0f;
		tween.to = 1f;
		tween.ResetToBeginning();
		tween.enabled = true;
		mPanelFade.SetActive(value: true);
		isMovingDisplay = true;
	}

	/// <summary>
	/// Same fade as DispListWindowBegin without the recolour; the direction of the page change is
	/// decided by OnFinishTweenBlind from CurrentPageStatus, not by which method started the fade.
	/// </summary>
	private void UnDispListWindowBegin()
	{
		TweenAlpha tween = mPanelFade.GetComponent<TweenAlpha>();
		tween.from = 0f;
		tween.to = 1f;
		tween.ResetToBeginning();
		tween.enabled = true;
		mPanelFade.SetActive(value: true);
		isMovingDisplay = true;
	}

	/// <summary>
	/// Completes a page change: from the training page it opens the unit grid when NextPageStatus
	/// is UnitList and the equipment grid otherwise; from either grid it returns to the training
	/// page. In both cases it hides the fade panel and clears isMovingDisplay. Any other status
	/// leaves everything as it is.
	/// </summary>
	public void OnFinishTweenBlind()
	{
		if (CurrentPageStatus == eUnitTrainingStatus.Training)
		{
			if (NextPageStatus == eUnitTrainingStatus.UnitList)
			{
				CurrentPageStatus = eUnitTrainingStatus.UnitList;
				DispPanel(eUnitTrainingStatus.UnitList);
			}
			else
			{
				CurrentPageStatus = eUnitTrainingStatus.EquipList;
				DispPanel(eUnitTrainingStatus.EquipList);
			}
			mPanelFade.SetActive(value: false);
			isMovingDisplay = false;
		}
		else if (CurrentPageStatus == eUnitTrainingStatus.UnitList || CurrentPageStatus == eUnitTrainingStatus.EquipList)
		{
			CurrentPageStatus = eUnitTrainingStatus.Training;
			DispPanel(eUnitTrainingStatus.Training);
			mPanelFade.SetActive(value: false);
			isMovingDisplay = false;
		}
	}

	/// <summary>
	/// Rebuilds the equipment grid from an ordered id list: old frames are destroyed, and a new
	/// frame per id is parented to the scroll view, positioned, wired to send
	/// OnClickTapOrTapAndHoldButton to mInterfaceMenusUnitTraining, and filled from
	/// AllMemberEquipList. Then the scroll view is reset and the sort sprite and owned count
	/// refreshed.
	/// </summary>
	private void SetListedEquipInfo(ArrayList list)
	{
		if (MemberEquipFrameList != null)
		{
			GameObject[] memberEquipFrameList = MemberEquipFrameList;
			foreach (GameObject oldFrame in memberEquipFrameList)
			{
				UnityEngine.Object.Destroy(oldFrame);
			}
		}
		MemberEquipFrameList = new GameObject[list.Count];
		int index = 0;
		foreach (int equipId in list)
		{
			GameObject frame = (GameObject)UnityEngine.Object.Instantiate(EquipFramePrefab);
			frame.transform.parent = EquipListScrollView.transform;
			frame.transform.localScale = new Vector3(1f, 1f, 1f);
			// Grid slot from list position, four per row: index 9 is column 1, row 2, placed at
			// (-100, -146); index 13 is row 3 at y = -146 − 150 = -296.
			int column = index % 4;
			int row = index / 4;
			int x = 0;
			int y = 0;
			if (column == 0)
			{
				x = -254;
			}
			else if (column == 1)
			{
				x = -100;
			}
			else if (column == 2)
			{
				x = 54;
			}
			else if (column == 3)
			{
				x = 208;
			}
			if (row == 0)
			{
				y = 154;
			}
			else if (row == 1)
			{
				y = 4;
			}
			else if (row == 2)
			{
				y = -146;
			}
			else
			{
				y = -146 + -150 * (row - 2);
			}
			frame.transform.localPosition = new Vector3(x, y, 0f);
			frame.AddComponent<UIButtonMessage>();
			UIButtonMessage buttonMessage = frame.GetComponent<UIButtonMessage>();
			buttonMessage.target = mInterfaceMenusUnitTraining;
			buttonMessage.functionName = "OnClickTapOrTapAndHoldButton";
			MemberEquipFrameList[index] = frame;
			index++;
			t_member_equips_with_master equipInfo = AllMemberEquipList[equipId];
			UnitUtil.SetUnitLv(frame, equipInfo.lv);
			UnitUtil.SetUnitRare(frame, equipInfo.rare);
			UnitUtil.SetUnitLock(frame, equipInfo.lock_flg);
			UnitUtil.SetUnitCost(frame, equipInfo.cost);
			StartCoroutine(atlasManager.SetEquipListAtlas(frame, equipInfo.m_equip_id));
			// The id must be on the frame before SetEquipFaceOption, which reads it back to decide
			// dimming.
			UnitUtil.SetUnitId(frame, equipInfo.id);
			SetEquipFaceOption(frame);
		}
		SpringPanel springPanel = EquipListScrollView.GetComponent<SpringPanel>();
		if (springPanel != null)
		{
			springPanel.enabled = true;
		}
		EquipListScrollView.GetComponent<UIScrollView>().ResetPosition();
		SetSortOptionSprite();
		SetHavingText(false);
	}

	/// <summary>
	/// Same rebuild as SetListedEquipInfo for units, reading AllMemberUnitList.
	/// </summary>
	private void SetListedUnitInfo(ArrayList list)
	{
		if (MemberUnitFrameList != null)
		{
			GameObject[] memberUnitFrameList = MemberUnitFrameList;
			foreach (GameObject oldFrame in memberUnitFrameList)
			{
				UnityEngine.Object.Destroy(oldFrame);
			}
		}
		MemberUnitFrameList = new GameObject[list.Count];
		int index = 0;
		foreach (int unitId in list)
		{
			GameObject frame = (GameObject)UnityEngine.Object.Instantiate(UnitFramePrefab);
			frame.transform.parent = UnitListScrollView.transform;
			frame.transform.localScale = new Vector3(1f, 1f, 1f);
			int column = index % 4;
			int row = index / 4;
			int x = 0;
			int y = 0;
			if (column == 0)
			{
				x = -254;
			}
			else if (column == 1)
			{
				x = -100;
			}
			else if (column == 2)
			{
				x = 54;
			}
			else if (column == 3)
			{
				x = 208;
			}
			if (row == 0)
			{
				y = 154;
			}
			else if (row == 1)
			{
				y = 4;
			}
			else if (row == 2)
			{
				y = -146;
			}
			else
			{
				y = -146 + -150 * (row - 2);
			}
			frame.transform.localPosition = new Vector3(x, y, 0f);
			frame.AddComponent<UIButtonMessage>();
			UIButtonMessage buttonMessage = frame.GetComponent<UIButtonMessage>();
			buttonMessage.target = mInterfaceMenusUnitTraining;
			buttonMessage.functionName = "OnClickTapOrTapAndHoldButton";
			MemberUnitFrameList[index] = frame;
			index++;
			t_member_units_with_master unitInfo = AllMemberUnitList[unitId];
			UnitUtil.SetUnitLv(frame, unitInfo.lv);
			UnitUtil.SetUnitRare(frame, unitInfo.rare);
			UnitUtil.SetUnitLock(frame, unitInfo.lock_flg);
			// The frame's value label follows the sort: attack, cost or HP for those sorts; GET,
			// LV and RARE call SetUnitParam without a value.
			switch (sortType)
			{
			case eSortType.ATK:
				UnitUtil.SetUnitAtk(frame, unitInfo.atk);
				break;
			case eSortType.COST:
				UnitUtil.SetUnitCost(frame, unitInfo.cost);
				break;
			case eSortType.GET:
				UnitUtil.SetUnitParam(frame);
				break;
			case eSortType.HP:
				UnitUtil.SetUnitHp(frame, unitInfo.hp);
				break;
			case eSortType.LV:
				UnitUtil.SetUnitParam(frame);
				break;
			case eSortType.RARE:
				UnitUtil.SetUnitParam(frame);
				break;
			}
			StartCoroutine(atlasManager.SetUnitFaceAtlas(frame, unitInfo.m_unit_id));
			UnitUtil.SetUnitId(frame, unitInfo.id);
			SetUnitFaceOption(frame);
		}
		SpringPanel springPanel = UnitListScrollView.GetComponent<SpringPanel>();
		if (springPanel != null)
		{
			springPanel.enabled = true;
		}
		UnitListScrollView.GetComponent<UIScrollView>().ResetPosition();
		SetSortOptionSprite();
		SetHavingText(isUnit: true);
	}

	/// <summary>
	/// Shows owned count over capacity, counting DataManager's current list, such as "85/100".
	/// </summary>
	private void SetHavingText(bool isUnit)
	{
		if (isUnit)
		{
			int unit_max = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
			int count = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
			mLabelUnitHavingText.GetComponent<UILabel>().text = $"{count}/{unit_max}";
		}
		else
		{
			int equip_max = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
			int equipCount = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
			mLabelEquipHavingText.GetComponent<UILabel>().text = $"{equipCount}/{equip_max}";
		}
	}

	private void SetEquipSkillName(GameObject equip, string name)
	{
		equip.transform.FindChild("Label_SkillName1").GetComponent<UILabel>().text = name;
	}

	private void SetEquipSkillDescription(GameObject equip, string description)
	{
		equip.transform.FindChild("Label_SkillExplain1").GetComponent<UILabel>().text = description;
	}

	/// <summary>
	/// Id 0 puts the blank sprite from the common atlas loaded through Resources; otherwise the
	/// face comes from the cached atlas, and nothing changes when atlasManager is null.
	/// </summary>
	private void SetUnitFace(GameObject go, int unitId)
	{
		if (unitId == 0)
		{
			UISprite blankSprite = go.GetComponent<UISprite>();
			blankSprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			blankSprite.spriteName = "blank-hd";
			return;
		}
		if (atlasManager != null)
		{
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = atlasManager.GetUnitFaceAtlas(unitId);
			sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(unitId);
		}
	}

	/// <summary>
	/// Equipment version of SetUnitFace using the equipment list atlas.
	/// </summary>
	private void SetEquipFace(GameObject go, int equipId)
	{
		if (equipId == 0)
		{
			UISprite blankSprite = go.GetComponent<UISprite>();
			blankSprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			blankSprite.spriteName = "blank-hd";
			return;
		}
		if (atlasManager != null)
		{
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = atlasManager.GetEquipListAtlas(equipId);
			sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
		}
	}

	private void SetEquipList(GameObject go, int equipId)
	{
		if (atlasManager != null)
		{
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = atlasManager.GetEquipListAtlas(equipId);
			sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
		}
	}

	/// <summary>
	/// Colours a unit frame white when selectable and dark grey otherwise; this is display only,
	/// since taps are checked separately in AddTrainingSozaiList and SetUnitByListToTraining. In
	/// base mode only master ids above 9000 are dimmed and party members just get the party marker.
	/// In material mode the current base, party members and locked units are dimmed. The party
	/// marker is only switched on here.
	/// </summary>
	private void SetUnitFaceOption(GameObject unitObj)
	{
		int unitId = UnitUtil.GetUnitId(unitObj);
		t_member_units_with_master unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitId];
		bool isSelectable = false;
		if (isBase)
		{
			if (9000 < unitInfo.m_unit_id)
			{
				isSelectable = false;
			}
			else
			{
				isSelectable = true;
			}
			if (isExistUnitInParty(unitId))
			{
				unitObj.transform.FindChild("SpriteParty").gameObject.SetActive(value: true);
			}
		}
		else if (unitId == UnitUtil.GetUnitId(mObjectTargetFrame))
		{
			isSelectable = false;
		}
		else if (isExistUnitInParty(unitId))
		{
			isSelectable = false;
			unitObj.transform.FindChild("SpriteParty").gameObject.SetActive(value: true);
		}
		else if (unitInfo.lock_flg != 0)
		{
			isSelectable = false;
		}
		else
		{
			isSelectable = true;
		}
		if (isSelectable)
		{
			unitObj.GetComponent<UIWidget>().color = new Color(1f, 1f, 1f);
		}
		else
		{
			unitObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
		}
	}

	/// <summary>
	/// Equipment version of SetUnitFaceOption; in base mode max-level items are dimmed as well.
	/// </summary>
	private void SetEquipFaceOption(GameObject equipObj)
	{
		int equipId = UnitUtil.GetUnitId(equipObj);
		t_member_equips_with_master equipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipId];
		bool isSelectable = false;
		if (isBase)
		{
			if (9000 < equipInfo.m_equip_id)
			{
				isSelectable = false;
			}
			else if (isUnitLevelMax(equipId))
			{
				isSelectable = false;
			}
			else
			{
				isSelectable = true;
			}
			if (isExistEquipInParty(equipId))
			{
				equipObj.transform.FindChild("SpriteParty").gameObject.SetActive(value: true);
			}
		}
		else if (equipId == UnitUtil.GetUnitId(mObjectTargetFrame))
		{
			isSelectable = false;
		}
		else if (isExistEquipInParty(equipId))
		{
			isSelectable = false;
			equipObj.transform.FindChild("SpriteParty").gameObject.SetActive(value: true);
		}
		else if (equipInfo.lock_flg != 0)
		{
			isSelectable = false;
		}
		else
		{
			isSelectable = true;
		}
		if (isSelectable)
		{
			equipObj.GetComponent<UIWidget>().color = new Color(1f, 1f, 1f);
		}
		else
		{
			equipObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
		}
	}

	/// <summary>
	/// True when the member's item is at its level cap. Id 0 or an id missing from DataManager's
	/// list gives false.
	/// </summary>
	private bool isUnitLevelMax(int checkUnitId)
	{
		if (checkUnitId == 0)
		{
			return false;
		}
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().ContainsKey(checkUnitId))
			{
				t_member_units_with_master unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[checkUnitId];
				if (unitInfo.max_lv == unitInfo.lv)
				{
					return true;
				}
			}
		}
		else if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().ContainsKey(checkUnitId))
		{
			t_member_equips_with_master equipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[checkUnitId];
			if (equipInfo.max_lv == equipInfo.lv)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks the seven unit slots of each deck in DataManager's current deck list; the nested
	/// conditional picks t_unit_id_1 to _7 by index.
	/// </summary>
	private bool isExistUnitInParty(int checkUnitId)
	{
		foreach (int deckId in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
		{
			t_member_deck_seconds deck = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList()[deckId];
			for (int i = 0; i < 7; i++)
			{
				int partyUnitId = 0;
				partyUnitId = ((i == 0) ? deck.t_unit_id_1 : ((i == 1) ? deck.t_unit_id_2 : ((i == 2) ? deck.t_unit_id_3 : ((i == 3) ? deck.t_unit_id_4 : ((i == 4) ? deck.t_unit_id_5 : ((i == 5) ? deck.t_unit_id_6 : ((i != 6) ? 0 : deck.t_unit_id_7)))))));
				if (partyUnitId == checkUnitId)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks only slot t_equip_id_1_1 of each deck.
	/// </summary>
	private bool isExistEquipInParty(int checkEquipId)
	{
		foreach (int deckId in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
		{
			t_member_deck_seconds deck = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList()[deckId];
			if (deck.t_equip_id_1_1 == checkEquipId)
			{
				return true;
			}
		}
		return false;
	}

	private void CreateListUnitFrame()
	{
		if (AllMemberUnitList.Count <= 0)
		{
			return;
		}
		ArrayList idList = new ArrayList();
		foreach (int key in AllMemberUnitList.Keys)
		{
			idList.Add(key);
		}
		MemberUnitFrameList = new GameObject[AllMemberUnitList.Count];
		SetListedUnitInfo(idList);
	}

	private void CreateListEquipFrame()
	{
		if (AllMemberEquipList.Count <= 0)
		{
			return;
		}
		ArrayList idList = new ArrayList();
		foreach (int key in AllMemberEquipList.Keys)
		{
			idList.Add(key);
		}
		MemberEquipFrameList = new GameObject[AllMemberEquipList.Count];
		SetListedEquipInfo(idList);
	}

	/// <summary>
	/// Numbers the chosen frames 1 to n in list order and shows their badge label and sprite.
	/// </summary>
	private void SetSelectedSozaiNumber()
	{
		int i = 0;
		for (int count = TrainingSozaiList.Count; i < count; i++)
		{
			GameObject sozai = (GameObject)TrainingSozaiList[i];
			sozai.transform.FindChild("LabelNumber").gameObject.GetComponent<UILabel>().text = (i + 1).ToString();
			sozai.transform.FindChild("LabelNumber").gameObject.SetActive(value: true);
			sozai.transform.FindChild("SpriteNumber").gameObject.SetActive(value: true);
		}
	}

	private void RemoveSelectedSozaiNumber(GameObject obj)
	{
		obj.transform.FindChild("LabelNumber").gameObject.SetActive(value: false);
		obj.transform.FindChild("SpriteNumber").gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Drops the remembered frame so the next input handled in Update does not act on a frame
	/// pressed earlier.
	/// </summary>
	private void OnClickGui()
	{
		CurrentButton = null;
	}

	/// <summary>
	/// Filter handlers set the attribute, re-sort (which clears the material selection and rebuilds
	/// the grid) and save the options.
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
	/// Toggles between ascending and descending order.
	/// </summary>
	public void OnClickHighRow()
	{
		OnClickGui();
		if (sortHighRow == eSortHighRow.ROW)
		{
			sortHighRow = eSortHighRow.HIGH;
		}
		else
		{
			sortHighRow = eSortHighRow.ROW;
		}
		SortUnitList();
		SaveSortOption();
	}

	/// <summary>
	/// Advances the sort key in enum order, wrapping from RARE to ATK.
	/// </summary>
	public void OnClickSortOption()
	{
		OnClickGui();
		if (sortType == eSortType.ATK)
		{
			sortType = eSortType.COST;
		}
		else if (sortType == eSortType.COST)
		{
			sortType = eSortType.GET;
		}
		else if (sortType == eSortType.GET)
		{
			sortType = eSortType.HP;
		}
		else if (sortType == eSortType.HP)
		{
			sortType = eSortType.LV;
		}
		else if (sortType == eSortType.LV)
		{
			sortType = eSortType.RARE;
		}
		else if (sortType == eSortType.RARE)
		{
			sortType = eSortType.ATK;
		}
		SetSortOptionSprite();
		SortUnitList();
		SaveSortOption();
	}

	/// <summary>
	/// Sets the sort key and order button sprites for the active type; HIGH shows the up arrow. The
	/// child names must match the scene objects exactly as spelled.
	/// </summary>
	private void SetSortOptionSprite()
	{
		string spriteName = string.Empty;
		if (CurrentTrainingType == eUnitTrainingType.Unit)
		{
			if (sortType == eSortType.ATK)
			{
				spriteName = "selection_atk_btn";
			}
			else if (sortType == eSortType.COST)
			{
				spriteName = "selection_cost_btn";
			}
			else if (sortType == eSortType.GET)
			{
				spriteName = "selection_get_btn";
			}
			else if (sortType == eSortType.HP)
			{
				spriteName = "selection_hp_btn";
			}
			else if (sortType == eSortType.LV)
			{
				spriteName = "selection_lv_btn";
			}
			else if (sortType == eSortType.RARE)
			{
				spriteName = "selection_rare_btn";
			}
			GUIPanelTop.transform.FindChild("GUIUnitList").FindChild("SpriteSortOprion").GetComponent<UISprite>().spriteName = spriteName;
			if (sortHighRow == eSortHighRow.HIGH)
			{
				spriteName = "selection_up_btn";
			}
			else
			{
				spriteName = "selection_down_btn";
			}
			GUIPanelTop.transform.FindChild("GUIUnitList").FindChild("SpriteHightRow").GetComponent<UISprite>().spriteName = spriteName;
		}
		else
		{
			if (sortTypeEquip == eSortTypeEquip.COST)
			{
				spriteName = "selection_cost_btn";
			}
			else if (sortTypeEquip == eSortTypeEquip.GET)
			{
				spriteName = "selection_get_btn";
			}
			else if (sortTypeEquip == eSortTypeEquip.LV)
			{
				spriteName = "selection_lv_btn";
			}
			else if (sortTypeEquip == eSortTypeEquip.RARE)
			{
				spriteName = "selection_rare_btn";
			}
			GUIPanelTop.transform.FindChild("GUIEquipList").FindChild("SpriteSortOprion").GetComponent<UISprite>().spriteName = spriteName;
			if (sortHighRowEquip == eSortHighRowEquip.HIGH)
			{
				spriteName = "selection_up_btn";
			}
			else
			{
				spriteName = "selection_down_btn";
			}
			GUIPanelTop.transform.FindChild("GUIEquipList").FindChild("SpriteHightRow").GetComponent<UISprite>().spriteName = spriteName;
		}
	}

	/// <summary>
	/// Rebuilds the unit grid in the current sort. It drops the selection first, because the frames
	/// it holds are about to be destroyed, then refreshes the bottom labels (0 gold and 0
	/// experience with no list) and disables the OK button. Units pass when the filter is ALL or
	/// their nature_type 1 to 4 maps to the chosen attribute. Each passing unit gets a numeric key
	/// in a SortedList, which orders ascending; HIGH reverses the result.
	/// </summary>
	private void SortUnitList()
	{
		TrainingSozaiList = null;
		SortedList sortedList = new SortedList();
		SetBottomUnitMoney();
		SetBottomUnitExp();
		SetButtonTrainingOk(isSell: false);
		bool isTarget = false;
		foreach (int key in AllMemberUnitList.Keys)
		{
			t_member_units_with_master unitInfo = AllMemberUnitList[key];
			if (sortAttribute == eSortAttribute.ALL)
			{
				isTarget = true;
			}
			else
			{
				eSortAttribute unitAttribute = eSortAttribute.ALL;
				if (unitInfo.nature_type == 1)
				{
					unitAttribute = eSortAttribute.FIRE;
				}
				else if (unitInfo.nature_type == 2)
				{
					unitAttribute = eSortAttribute.WATER;
				}
				else if (unitInfo.nature_type == 3)
				{
					unitAttribute = eSortAttribute.EARTH;
				}
				else if (unitInfo.nature_type == 4)
				{
					unitAttribute = eSortAttribute.WIND;
				}
				if (sortAttribute == unitAttribute)
				{
					isTarget = true;
				}
			}
			if (isTarget)
			{
				if (sortType == eSortType.ATK)
				{
					// Keys concatenate zero-padded fields and parse as a long: atk 1234, master id
					// 56, member id 789 gives 123400560000000789, 18 digits, within long range.
					// Order is by stat, then master id, then member id, and the member id keeps
					// keys unique, since SortedList.Add throws on a duplicate. The order holds
					// while each value fits its width: 4 digits for attack and HP, 3 for cost and
					// level, 2 for rarity.
					sortedList.Add(long.Parse($"{unitInfo.atk:D4}{unitInfo.m_unit_id:D4}{unitInfo.id:D10}"), unitInfo.id);
				}
				else if (sortType == eSortType.COST)
				{
					sortedList.Add(long.Parse($"{unitInfo.cost:D3}{unitInfo.m_unit_id:D4}{unitInfo.id:D10}"), unitInfo.id);
				}
				else if (sortType == eSortType.GET)
				{
					// GET sorts by member id alone.
					sortedList.Add(long.Parse($"{unitInfo.id}"), unitInfo.id);
				}
				else if (sortType == eSortType.HP)
				{
					sortedList.Add(long.Parse($"{unitInfo.hp:D4}{unitInfo.m_unit_id:D4}{unitInfo.id:D10}"), unitInfo.id);
				}
				else if (sortType == eSortType.LV)
				{
					sortedList.Add(long.Parse($"{unitInfo.lv:D3}{unitInfo.m_unit_id:D4}{unitInfo.id:D10}"), unitInfo.id);
				}
				else if (sortType == eSortType.RARE)
				{
					sortedList.Add(long.Parse($"{unitInfo.rare:D2}{unitInfo.m_unit_id:D4}{unitInfo.id:D10}"), unitInfo.id);
				}
			}
			isTarget = false;
		}
		ArrayList idList = new ArrayList();
		idList.Reverse();
		foreach (long sortKey in sortedList.Keys)
		{
			idList.Add(sortedList[sortKey]);
		}
		if (sortHighRow == eSortHighRow.HIGH)
		{
			idList.Reverse();
		}
		SetListedUnitInfo(idList);
	}

	/// <summary>
	/// Equipment version of SortUnitList; types 1 to 4 map to ATK, DEF, HEAL and HELP. It iterates
	/// DataManager's equipment list, but SetListedEquipInfo looks each id up in AllMemberEquipList,
	/// so both must hold the same keys.
	/// </summary>
	private void SortEquipList()
	{
		TrainingSozaiList = null;
		SortedList sortedList = new SortedList();
		SetBottomEquipMoney();
		SetBottomEquipExp();
		SetButtonTrainingOk(false, isUnit: false);
		bool isTarget = false;
		foreach (int key in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Keys)
		{
			t_member_equips_with_master equipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[key];
			if (sortAttributeEquip == eSortAttributeEquip.ALL)
			{
				isTarget = true;
			}
			else
			{
				eSortAttributeEquip equipAttribute = eSortAttributeEquip.ALL;
				if (equipInfo.type == 1)
				{
					equipAttribute = eSortAttributeEquip.ATK;
				}
				else if (equipInfo.type == 2)
				{
					equipAttribute = eSortAttributeEquip.DEF;
				}
				else if (equipInfo.type == 3)
				{
					equipAttribute = eSortAttributeEquip.HEAL;
				}
				else if (equipInfo.type == 4)
				{
					equipAttribute = eSortAttributeEquip.HELP;
				}
				if (sortAttributeEquip == equipAttribute)
				{
					isTarget = true;
				}
			}
			if (isTarget)
			{
				if (sortTypeEquip == eSortTypeEquip.COST)
				{
					sortedList.Add(long.Parse($"{equipInfo.cost:D3}{equipInfo.m_equip_id:D4}{equipInfo.id:D10}"), equipInfo.id);
				}
				else if (sortTypeEquip == eSortTypeEquip.GET)
				{
					sortedList.Add(long.Parse($"{equipInfo.id}"), equipInfo.id);
				}
				else if (sortTypeEquip == eSortTypeEquip.LV)
				{
					sortedList.Add(long.Parse($"{equipInfo.lv:D3}{equipInfo.m_equip_id:D4}{equipInfo.id:D10}"), equipInfo.id);
				}
				else if (sortTypeEquip == eSortTypeEquip.RARE)
				{
					sortedList.Add(long.Parse($"{equipInfo.rare:D2}{equipInfo.m_equip_id:D4}{equipInfo.id:D10}"), equipInfo.id);
				}
			}
			isTarget = false;
		}
		ArrayList idList = new ArrayList();
		idList.Reverse();
		foreach (long sortKey in sortedList.Keys)
		{
			idList.Add(sortedList[sortKey]);
		}
		if (sortHighRowEquip == eSortHighRowEquip.HIGH)
		{
			idList.Reverse();
		}
		SetListedEquipInfo(idList);
	}

	/// <summary>
	/// Toggles between ascending and descending equipment order.
	/// </summary>
	public void OnClickHighRowEquip()
	{
		OnClickGui();
		if (sortHighRowEquip == eSortHighRowEquip.ROW)
		{
			sortHighRowEquip = eSortHighRowEquip.HIGH;
		}
		else
		{
			sortHighRowEquip = eSortHighRowEquip.ROW;
		}
		SortEquipList();
		SaveSortOption();
	}

	/// <summary>
	/// Cycles COST, GET, LV, RARE and back to COST.
	/// </summary>
	public void OnClickSortOptionEquip()
	{
		OnClickGui();
		if (sortTypeEquip == eSortTypeEquip.COST)
		{
			sortTypeEquip = eSortTypeEquip.GET;
		}
		else if (sortTypeEquip == eSortTypeEquip.GET)
		{
			sortTypeEquip = eSortTypeEquip.LV;
		}
		else if (sortTypeEquip == eSortTypeEquip.LV)
		{
			sortTypeEquip = eSortTypeEquip.RARE;
		}
		else if (sortTypeEquip == eSortTypeEquip.RARE)
		{
			sortTypeEquip = eSortTypeEquip.COST;
		}
		SetSortOptionSprite();
		SortEquipList();
		SaveSortOption();
	}

	/// <summary>
	/// Equipment filter handlers: set the type filter, re-sort and save.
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
	/// Saves the options of the active type only. GetHashCode of an int-based enum returns its
	/// ordinal, which is what InitSortParam reads back.
	/// </summary>
	private void SaveSortOption()
	{
		UnitTrainingManager manager = base.gameObject.GetComponent<UnitTrainingManager>();
		if (manager.CurrentTrainingType == eUnitTrainingType.Unit)
		{
			UnitUtil.SaveUnitSort(manager.sortAttribute.GetHashCode(), manager.sortType.GetHashCode(), manager.sortHighRow.GetHashCode());
		}
		else
		{
			UnitUtil.SaveEquipSort(manager.sortAttributeEquip.GetHashCode(), manager.sortTypeEquip.GetHashCode(), manager.sortHighRowEquip.GetHashCode());
		}
	}

	/// <summary>
	/// Restores the six sort options from PlayerPrefs and sets the matching button sprites. A
	/// missing key reads as 0, so the first run starts with ALL, ATK and HIGH for units and ALL,
	/// COST and HIGH for equipment; a stored value outside the known range leaves the field at its
	/// initializer.
	/// </summary>
	private void InitSortParam()
	{
		int unitAttribute = PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute");
		int unitSortType = PlayerPrefs.GetInt("UnitEdit.UnitSortType");
		int unitHighRow = PlayerPrefs.GetInt("UnitEdit.UnitSortHighRow");
		Debug.Log("unitAttribute:" + unitAttribute);
		if (unitAttribute == 0)
		{
			sortAttribute = eSortAttribute.ALL;
			// Only the restored filter's button gets its btn02 sprite.
			mSpriteUnitAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
		}
		else if (unitAttribute == 1)
		{
			sortAttribute = eSortAttribute.FIRE;
			mSpriteUnitAttributeFire.GetComponent<UISprite>().spriteName = "atr_01_btn02-hd";
		}
		else if (unitAttribute == 2)
		{
			sortAttribute = eSortAttribute.WATER;
			mSpriteUnitAttributeWater.GetComponent<UISprite>().spriteName = "atr_02_btn02-hd";
		}
		else if (unitAttribute == 3)
		{
			sortAttribute = eSortAttribute.EARTH;
			mSpriteUnitAttributeEarth.GetComponent<UISprite>().spriteName = "atr_03_btn02-hd";
		}
		else if (unitAttribute == 4)
		{
			sortAttribute = eSortAttribute.WIND;
			mSpriteUnitAttributeWind.GetComponent<UISprite>().spriteName = "atr_04_btn02-hd";
		}
		if (unitSortType == 0)
		{
			sortType = eSortType.ATK;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_atk_btn";
		}
		else if (unitSortType == 1)
		{
			sortType = eSortType.COST;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
		}
		else if (unitSortType == 2)
		{
			sortType = eSortType.GET;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
		}
		else if (unitSortType == 3)
		{
			sortType = eSortType.HP;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_hp_btn";
		}
		else if (unitSortType == 4)
		{
			sortType = eSortType.LV;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
		}
		else if (unitSortType == 5)
		{
			sortType = eSortType.RARE;
			mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
		}
		if (unitHighRow == 0)
		{
			sortHighRow = eSortHighRow.HIGH;
			mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
		}
		else if (unitHighRow == 1)
		{
			sortHighRow = eSortHighRow.ROW;
			mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
		}
		int equipAttribute = PlayerPrefs.GetInt("UnitEdit.EquipSortAttribute");
		int equipSortType = PlayerPrefs.GetInt("UnitEdit.EquipSortType");
		int equipHighRow = PlayerPrefs.GetInt("UnitEdit.EquipSortHighRow");
		if (equipAttribute == 0)
		{
			sortAttributeEquip = eSortAttributeEquip.ALL;
			mSpriteEquipAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
		}
		else if (equipAttribute == 1)
		{
			sortAttributeEquip = eSortAttributeEquip.ATK;
			mSpriteEquipAttributeAtk.GetComponent<UISprite>().spriteName = "attack_btn02";
		}
		else if (equipAttribute == 2)
		{
			sortAttributeEquip = eSortAttributeEquip.HEAL;
			mSpriteEquipAttributeHeal.GetComponent<UISprite>().spriteName = "recovery_btn02";
		}
		else if (equipAttribute == 3)
		{
			sortAttributeEquip = eSortAttributeEquip.DEF;
			mSpriteEquipAttributeDef.GetComponent<UISprite>().spriteName = "defense_btn02";
		}
		else if (equipAttribute == 4)
		{
			sortAttributeEquip = eSortAttributeEquip.HELP;
			mSpriteEquipAttributeHelp.GetComponent<UISprite>().spriteName = "support_btn02";
		}
		if (equipSortType == 0)
		{
			sortTypeEquip = eSortTypeEquip.COST;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
		}
		else if (equipSortType == 1)
		{
			sortTypeEquip = eSortTypeEquip.GET;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
		}
		else if (equipSortType == 2)
		{
			sortTypeEquip = eSortTypeEquip.LV;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
		}
		else if (equipSortType == 3)
		{
			sortTypeEquip = eSortTypeEquip.RARE;
			mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
		}
		if (equipHighRow == 0)
		{
			sortHighRowEquip = eSortHighRowEquip.HIGH;
			mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
		}
		else if (equipHighRow == 1)
		{
			sortHighRowEquip = eSortHighRowEquip.ROW;
			mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
		}
	}

	/// <summary>
	/// Handles a tap on CurrentButton, which Update has checked is non-null. On the training page,
	/// an object whose name starts with DungeonSelect_UnitInfo opens a grid, with slot 00 meaning
	/// the base. On a grid page, a frame whose name starts with Training_ListedUnitInfo is toggled
	/// as a material or chosen as the base. Objects with other names are ignored.
	/// </summary>
	private void TapObject()
	{
		if (CurrentPageStatus == eUnitTrainingStatus.Training)
		{
			if (CurrentButton.name.StartsWith("DungeonSelect_UnitInfo"))
			{
				SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
				if (CurrentButton.name == "DungeonSelect_UnitInfo00")
				{
					isBase = true;
				}
				else
				{
					isBase = false;
				}
				DispListPanel();
			}
		}
		else if ((CurrentPageStatus == eUnitTrainingStatus.UnitList || CurrentPageStatus == eUnitTrainingStatus.EquipList) && CurrentButton.name.StartsWith("Training_ListedUnitInfo"))
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			AddTrainingSozaiList();
		}
	}

	/// <summary>
	/// Opens the detail popup for a held frame, which needs a LabelUnitId child whose text parses
	/// to a nonzero id. On the training page it tells units from equipment by the unit tab sprite,
	/// since "unit_gray_btn" is what InitPanelTraining sets in unit mode. On the grids the page
	/// status decides. CurrentButton is cleared once a popup opens.
	/// </summary>
	private void TapAndHoldObject()
	{
		if (CurrentButton == null)
		{
			return;
		}
		if (CurrentButton.transform.FindChild("LabelUnitId") == null)
		{
			return;
		}
		int unitId = 0;
		string unitIdText = CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
		int.TryParse(unitIdText, out unitId);
		if (unitId == 0)
		{
			return;
		}
		if (CurrentPageStatus == eUnitTrainingStatus.Training)
		{
			GameObject buttonUnit = GameObject.Find("UnitTraining/Contents/PanelTraining/Background/SpriteButtonUnit");
			UISprite buttonSprite = buttonUnit.GetComponent<UISprite>();
			if (buttonSprite.spriteName == "unit_gray_btn")
			{
				Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
				detail.UnitLocalDetail(unitId, isViewLock: false);
				CurrentButton = null;
			}
			else
			{
				Detail detail2 = GameObject.Find("PanelDetail").GetComponent<Detail>();
				detail2.EquipLocalDetail(unitId);
				CurrentButton = null;
			}
		}
		else if (CurrentPageStatus == eUnitTrainingStatus.UnitList)
		{
			Detail detail3 = GameObject.Find("PanelDetail").GetComponent<Detail>();
			detail3.UnitLocalDetail(unitId, isViewLock: false);
			CurrentButton = null;
		}
		else if (CurrentPageStatus == eUnitTrainingStatus.EquipList)
		{
			Detail detail4 = GameObject.Find("PanelDetail").GetComponent<Detail>();
			detail4.EquipLocalDetail(unitId);
			CurrentButton = null;
		}
	}

	/// <summary>
	/// Shows one page: hides the five panels and both top grid bars, then activates the requested
	/// page. Grid pages also show their bottom bar and refresh count, gold and experience.
	/// CurrentPageStatus is not changed here.
	/// </summary>
	public void DispPanel(eUnitTrainingStatus status)
	{
		mPanelEffect.SetActive(value: false);
		mPanelEquipList.SetActive(value: false);
		mPanelResult.SetActive(value: false);
		mPanelTraining.SetActive(value: false);
		mPanelUnitList.SetActive(value: false);
		GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(value: false);
		GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(value: false);
		switch (status)
		{
		case eUnitTrainingStatus.Training:
			GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(value: false);
			GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(value: false);
			mPanelTraining.SetActive(value: true);
			break;
		case eUnitTrainingStatus.Effect:
			GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(value: false);
			GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(value: false);
			mPanelEffect.SetActive(value: true);
			break;
		case eUnitTrainingStatus.EquipList:
			GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(value: true);
			GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(value: true);
			mPanelEquipList.SetActive(value: true);
			SetBottomEquipCount();
			SetBottomEquipMoney();
			SetBottomEquipExp();
			break;
		case eUnitTrainingStatus.Result:
			GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(value: false);
			GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(value: false);
			mPanelResult.SetActive(value: true);
			break;
		case eUnitTrainingStatus.UnitList:
			mPanelUnitList.SetActive(value: true);
			GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(value: true);
			GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(value: true);
			SetBottomUnitCount();
			SetBottomUnitMoney();
			SetBottomUnitExp();
			break;
		}
	}

	/// <summary>
	/// Owned units over capacity in the bottom bar, from DataManager's current counts.
	/// </summary>
	private void SetBottomUnitCount()
	{
		UILabel label = GUIPanelBottom.transform.FindChild("GUIUnitList").FindChild("LabelUnitCountText").gameObject.GetComponent<UILabel>();
		int count = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
		int unit_max = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
		label.text = $"{count}/{unit_max}";
	}

	private void SetBottomEquipCount()
	{
		UILabel label = GUIPanelBottom.transform.FindChild("GUIEquipList").FindChild("LabelUnitCountText").gameObject.GetComponent<UILabel>();
		int count = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
		int equip_max = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
		label.text = $"{count}/{equip_max}";
	}

	/// <summary>
	/// Bottom gold label for the unit grid, recomputed by CalcMoney.
	/// </summary>
	private void SetBottomUnitMoney()
	{
		UILabel label = GUIPanelBottom.transform.FindChild("GUIUnitList").FindChild("LabelCost").gameObject.GetComponent<UILabel>();
		label.text = CalcMoney().ToString();
	}

	private void SetBottomEquipMoney()
	{
		UILabel label = GUIPanelBottom.transform.FindChild("GUIEquipList").FindChild("LabelCost").gameObject.GetComponent<UILabel>();
		label.text = CalcMoney().ToString();
	}

	private void SetBottomUnitExp()
	{
		UILabel label = GUIPanelBottom.transform.FindChild("GUIUnitList").FindChild("LabelExp").gameObject.GetComponent<UILabel>();
		label.text = CalcExp().ToString();
	}

	private void SetBottomEquipExp()
	{
		UILabel label = GUIPanelBottom.transform.FindChild("GUIEquipList").FindChild("LabelExp").gameObject.GetComponent<UILabel>();
		label.text = CalcExp().ToString();
	}

	/// <summary>
	/// Back navigation, ignored during a fade. From the training page it asks SceneLoader to switch
	/// to the UnitMenu sub scene unless a load is already running. From a grid it resets the
	/// training page, which discards the base and materials, and fades back.
	/// </summary>
	public void MoveBackDisplay()
	{
		if (!isMovingDisplay)
		{
			if (CurrentPageStatus == eUnitTrainingStatus.Training)
			{
				if (!SceneLoader.instance.sceanLoaderStart)
				{
					SceneLoader.instance.SendMessage("SwitchSubScene", "UnitMenu");
				}
			}
			else if (CurrentPageStatus == eUnitTrainingStatus.UnitList || CurrentPageStatus == eUnitTrainingStatus.EquipList)
			{
				InitPanelTraining();
				UnDispListWindowBegin();
			}
		}
	}

	/// <summary>
	/// Enables or greys out the OK button on the unit or equipment bottom bar; greying also
	/// disables its BoxCollider so it cannot be tapped.
	/// </summary>
	private void SetButtonTrainingOk(bool isSell, bool isUnit = true)
	{
		if (isUnit)
		{
			GameObject unitButton = GUIPanelBottom.transform.FindChild("GUIUnitList/SpriteButtonOK").gameObject;
			if (unitButton != null)
			{
				if (isSell)
				{
					unitButton.GetComponent<UISprite>().color = Color.white;
					unitButton.GetComponent<BoxCollider>().enabled = true;
				}
				else
				{
					unitButton.GetComponent<UISprite>().color = Color.grey;
					unitButton.GetComponent<BoxCollider>().enabled = false;
				}
			}
			return;
		}
		GameObject equipButton = GUIPanelBottom.transform.FindChild("GUIEquipList/SpriteButtonOK").gameObject;
		if (equipButton != null)
		{
			if (isSell)
			{
				equipButton.GetComponent<UISprite>().color = Color.white;
				equipButton.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				equipButton.GetComponent<UISprite>().color = Color.grey;
				equipButton.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Same enable-or-grey rule for the training button.
	/// </summary>
	private void SetButtonTraining(bool isTrining)
	{
		if (isTrining)
		{
			mSpriteButtonTraining.GetComponent<UISprite>().color = Color.white;
			mSpriteButtonTraining.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			mSpriteButtonTraining.GetComponent<UISprite>().color = Color.grey;
			mSpriteButtonTraining.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Sets up the screen, and the order matters. The bars are shifted by half the height above
	/// 960: manualHeight 1136 moves the top bar up and the bottom bar down by 88. The slot array
	/// and data caches are filled before the sorts and InitPanelTraining, which read them, and
	/// InitSortParam runs before the sorts so restored options apply. Then the saved mix type picks
	/// unit or equipment mode and a saved start id preselects the base.
	/// </summary>
	private void Start()
	{
		int manualHeight = (GameObject.Find("UI Root") ?? base.gameObject).transform.GetComponent<UIRoot>().manualHeight;
		// Integer division: 1137 gives 177 / 2 = 88 as well.
		GUIPanelTop.transform.localPosition += new Vector3(0f, (manualHeight - 960) / 2);
		Utility.SetLabelText(GUIPanelTop, "Titlebar/Label", "強化");
		GUIPanelBottom.transform.localPosition -= new Vector3(0f, (manualHeight - 960) / 2);
		if (GameObject.Find("SUJAtlasCacheManager") != null)
		{
			atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}
		SozaiFrameList = new GameObject[10] { mObjectSozaiFrame01, mObjectSozaiFrame02, mObjectSozaiFrame03, mObjectSozaiFrame04, mObjectSozaiFrame05, mObjectSozaiFrame06, mObjectSozaiFrame07, mObjectSozaiFrame08, mObjectSozaiFrame09, mObjectSozaiFrame10 };
		AllPartyDataList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		AllMemberUnitList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
		AllMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
		NextPageStatus = eUnitTrainingStatus.UnitList;
		InitSortParam();
		SortUnitList();
		SortEquipList();
		InitPanelTraining();
		InitPanelUnitList();
		InitPanelEquipList();
		SetButtonTraining(isTrining: false);
		SetButtonTrainingOk(false, isUnit: false);
		SetButtonTrainingOk(false);
		// 0 selects unit mode, any other value equipment mode.
		int mixType = PlayerPrefs.GetInt("DungeonSelect.MixType");
		if (mixType == 0)
		{
			mInterfaceMenusUnitTraining.GetComponent<InterfaceMenusUnitTraining>().SwitchUnit();
			NextPageStatus = eUnitTrainingStatus.UnitList;
			int unitStartId = PlayerPrefs.GetInt("UnitTraining.UnitStartId");
			// Finds the grid frame with the saved id and makes it the base, then deletes the key
			// so the preselection applies once.
			if (unitStartId != 0)
			{
				GameObject unitScrollView = mPanelUnitList.transform.FindChild("ScrollView").gameObject;
				foreach (Transform child in unitScrollView.transform)
				{
					if (int.Parse(child.FindChild("LabelUnitId").GetComponent<UILabel>().text) == unitStartId)
					{
						SetBaseStatus(child.gameObject);
						break;
					}
				}
				PlayerPrefs.DeleteKey("UnitTraining.UnitStartId");
			}
		}
		else
		{
			mInterfaceMenusUnitTraining.GetComponent<InterfaceMenusUnitTraining>().SwitchEquip();
			NextPageStatus = eUnitTrainingStatus.EquipList;
			int equipStartId = PlayerPrefs.GetInt("UnitTraining.EquipStartId");
			if (PlayerPrefs.GetInt("UnitTraining.EquipStartId") != 0)
			{
				GameObject equipScrollView = mPanelEquipList.transform.FindChild("ScrollView").gameObject;
				foreach (Transform child2 in equipScrollView.transform)
				{
					if (int.Parse(child2.FindChild("LabelUnitId").GetComponent<UILabel>().text) == equipStartId)
					{
						SetBaseStatus(child2.gameObject);
						break;
					}
				}
				PlayerPrefs.DeleteKey("UnitTraining.EquipStartId");
			}
		}
		DispPanel(eUnitTrainingStatus.Training);
		// Runs once; a second call would shift the header and footer again.
		ChangePanelResultPos();
		wait = 0;
	}

	/// <summary>
	/// Moves the result panel's footer down and header up by Utility.getDiffHeight() and enlarges
	/// its detail sprite by twice that value in width and height, then hides the panel. The panel
	/// is active only during the repositioning.
	/// </summary>
	private void ChangePanelResultPos()
	{
		mPanelResult.SetActive(value: true);
		Vector3 footerPosition = mPanelResult.transform.FindChild("Footer").transform.localPosition;
		footerPosition = new Vector3(footerPosition.x, footerPosition.y - (float)Utility.getDiffHeight(), footerPosition.z);
		mPanelResult.transform.FindChild("Footer").transform.localPosition = footerPosition;
		Vector3 headerPosition = mPanelResult.transform.FindChild("Header").transform.localPosition;
		headerPosition = new Vector3(headerPosition.x, headerPosition.y + (float)Utility.getDiffHeight(), headerPosition.z);
		mPanelResult.transform.FindChild("Header").transform.localPosition = headerPosition;
		mPanelResult.SetActive(value: false);
		UISprite detailSprite = mPanelResult.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
		detailSprite.width += Utility.getDiffHeight() * 2;
		detailSprite.height += Utility.getDiffHeight() * 2;
	}

	/// <summary>
	/// Casts a ray from the main camera through the screen point and returns the object of the
	/// first 3D collider hit, or null if none; Update uses it to find the held frame.
	/// </summary>
	public GameObject GetObject(Vector3 position)
	{
		GameObject result = null;
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo = default(RaycastHit);
		if (Physics.Raycast(ray, out hitInfo))
		{
			result = hitInfo.collider.gameObject;
			Debug.Log(result.name);
		}
		return result;
	}

	/// <summary>
	/// Each frame, once the wait gate passes, the first pass moves Init to Open and the second
	/// plays the loading outro and enters Play. In Play, input is read only when no fade runs and
	/// CurrentButton is set: a tap goes to TapObject, otherwise a tap-and-hold replaces
	/// CurrentButton with the raycast hit at pos before TapAndHoldObject.
	/// </summary>
	private void Update()
	{
		if (wait-- <= 0)
		{
			if (myStatus == ManagerStatus.Init)
			{
				myStatus = ManagerStatus.Open;
			}
			else if (myStatus == ManagerStatus.Open)
			{
				GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
				myStatus = ManagerStatus.Play;
			}
			else if (myStatus == ManagerStatus.Play && !isMovingDisplay && InputManager.Instance != null && CurrentButton != null)
			{
				if (InputManager.Instance.Tap(ref pos))
				{
					TapObject();
				}
				else if (InputManager.Instance.TapAndHold(ref pos, ref param))
				{
					// The raycast may return null, which TapAndHoldObject treats as nothing held.
					SetCurrentButton(GetObject(pos));
					TapAndHoldObject();
				}
			}
		}
	}
}
