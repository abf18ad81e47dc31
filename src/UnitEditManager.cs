/*
 * Drives a party-editing screen with five parties, each holding seven unit slots and one equipment
 * slot. Start builds lookup tables from the scene hierarchy, fills every party from DataManager,
 * restores the saved sort settings and builds the sorted unit and equipment lists. Update then
 * waits a few frames, plays the loader outro and routes taps, holds and swipes. Tapping a slot
 * fades to a list. A chosen entry must pass special, duplicate and cost checks before it is
 * written into the slot, and leaving the list fades back and posts the shown party through
 * PartyDecide. Party totals go into a status label whose text later cost checks split at '/' and
 * parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニット一覧を管理する
/// </summary>
public class UnitEditManager : MonoBehaviour
{
	/// <summary>
	/// Start-up phases stepped by Update: Init moves to Open on the first frame after the wait,
	/// Open moves to Play and starts the loader outro, and only Play handles input.
	/// </summary>
	private enum ManagerStatus
	{
		Init,
		Open,
		Play
	}

    /// <summary>
    /// Which kind of slot is being edited. It picks which list the fade opens, which branch
    /// SetUnitByListToEdit takes and which sort settings are saved.
    /// </summary>
    public enum eUnitEditType
    {
        Unit,
        Equip
    }

    /// <summary>
    /// Page currently shown. DispPanel activates the panels for one of these pages, and
    /// OnFinishTweenBlind switches between Edit and the list matching CurrentEditType.
    /// </summary>
    public enum eUnitEditPage
    {
        Edit,
        UnitList,
        EquipList
    }

    /// <summary>
    /// Stat shown on party slot labels, cycled by GetNextParamType. The values are explicit, and
    /// the shown code only compares them for equality.
    /// </summary>
    public enum eUnitParam
    {
        ATK = 0,
        COST = 2,
        HP = 4
    }

    /// <summary>
    /// Unit filter. Its integer values 0 to 4 are what UnitUtil.SaveUnitSort receives and what
    /// InitSortParam reads back from PlayerPrefs, so the order must stay fixed.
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
    /// Unit sort key. Its integer values 0 to 5 are saved and restored the same way, and
    /// OnClickSortOption cycles through them in declaration order.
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
    /// Sort direction. SortUnitList builds an ascending list and reverses it only for HIGH.
    /// </summary>
    private enum eSortHighRow
    {
        HIGH,
        ROW
    }

    /// <summary>
    /// Equipment filter. Saved values 1 to 4 map to ATK, HEAL, DEF and HELP in InitSortParam, which
    /// matches this declaration order.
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
    /// Equipment sort key, saved as 0 to 3 and cycled COST, GET, LV, RARE by
    /// OnClickSortOptionEquip.
    /// </summary>
    private enum eSortTypeEquip
    {
        COST,
        GET,
        LV,
        RARE
    }

    private enum eSortHighRowEquip
    {
        HIGH,
        ROW
    }

    /// <summary>
    /// Local x positions of the four list-grid columns, each 154 units apart. Column A is used only
    /// from the second row on.
    /// </summary>
    private const int columnAX = -254;
    private const int columnBX = -100;
    private const int columnCX = 54;
    private const int columnDX = 208;
    /// <summary>
    /// Local y positions of the first three grid rows, 150 units apart. Rows below the third are
    /// placed by adding rowBehind once per extra row.
    /// </summary>
    private const int row0Y = 154;
    private const int row1Y = 4;
    private const int row2Y = -146;
    private const int rowBehind = -150;
    /// <summary>
    /// Bounds of the one-based party position. The methods below compare against the literals 1 and
    /// 5.
    /// </summary>
    private const int PARTY_START_NUM = 1;
    private const int PARTY_LAST_NUM = 5;


    [SerializeField] private GameObject mObjectPageScroll;
    [SerializeField] private GameObject mObjectParty1;
    [SerializeField] private GameObject mObjectParty2;
    [SerializeField] private GameObject mObjectParty3;
    [SerializeField] private GameObject mObjectParty4;
    [SerializeField] private GameObject mObjectParty5;
    [SerializeField] private GameObject mObjectPartyStatus;
    [SerializeField] private GameObject mPanelEditMain;
    [SerializeField] private GameObject mPanelEquipList;
    [SerializeField] private GameObject mPanelUnitList;
    [SerializeField] private GameObject mSpriteFade;
    [SerializeField] private GameObject UnitFramePrefab;
    [SerializeField] private GameObject UnitListScrollView;
    [SerializeField] private GameObject EquipListScrollView;
    [SerializeField] private GameObject InterfaceMenusUnitEdit;
    [SerializeField] private GameObject panelLocalUserDetail;

    /// <summary>
    /// Active unit filter. SortUnitList keeps only units whose nature_type maps to it, or every
    /// unit when it is ALL.
    /// </summary>
    private eSortAttribute sortAttribute = eSortAttribute.ALL;
    private eSortAttributeEquip sortAttributeEquip = eSortAttributeEquip.ALL;

    [SerializeField] private GameObject mLabelUnitHavingText;
    [SerializeField] private GameObject mLabelEquipHavingText;

    [SerializeField] private GameObject mSpriteUnitHighRow;
    [SerializeField] private GameObject mSpriteUnitSortOption;
    [SerializeField] private GameObject mSpriteUnitAttributeAll;
    [SerializeField] private GameObject mSpriteUnitAttributeFire;
    [SerializeField] private GameObject mSpriteUnitAttributeWater;
    [SerializeField] private GameObject mSpriteUnitAttributeWind;
    [SerializeField] private GameObject mSpriteUnitAttributeEarth;

    [SerializeField] private GameObject mSpriteEquipHighRow;
    [SerializeField] private GameObject mSpriteEquipSortOption;
    [SerializeField] private GameObject mSpriteEquipAttributeAll;
    [SerializeField] private GameObject mSpriteEquipAttributeDef;
    [SerializeField] private GameObject mSpriteEquipAttributeAtk;
    [SerializeField] private GameObject mSpriteEquipAttributeHeal;
    [SerializeField] private GameObject mSpriteEquipAttributeHelp;

    /// <summary>
    /// Set while a fade or party slide runs. Update ignores input while it is true, MoveBackDisplay
    /// returns early, and OnFinishTweenBlind or OnFinishMoveParty clears it.
    /// </summary>
    private bool isMovingDisplay = false;
    /// <summary>
    /// Object under the last touch. SetCurrentButton accepts only slot and list frames, and
    /// TapObject and TapAndHoldObject dispatch on its name.
    /// </summary>
    public GameObject CurrentButton;
    /// <summary>
    /// The current page and the page before it. OnFinishTweenBlind updates both when a fade ends.
    /// </summary>
    private eUnitEditPage CurrentPageStatus = eUnitEditPage.Edit;
    private eUnitEditPage CurrentPageStatusPre = eUnitEditPage.Edit;
    private eUnitEditType CurrentEditType = eUnitEditType.Unit;
    /// <summary>
    /// One-based index of the party on screen (1 to 5). Every party array below is indexed with
    /// CurrentPartyPos - 1.
    /// </summary>
    private int CurrentPartyPos = 1;
    private eSortType sortType = eSortType.ATK;
    /// <summary>
    /// Stat last shown on the party slot labels. GetNextParamType advances it.
    /// </summary>
    private eUnitParam CurrentParamType = eUnitParam.ATK;
    private eSortTypeEquip sortTypeEquip;
    private eSortHighRowEquip sortHighRowEquip = eSortHighRowEquip.ROW;
    /// <summary>
    /// Position tweens of the five party windows in party order. The move methods retarget them.
    /// </summary>
    private TweenPosition[] PartyTweenPositionList;
    private Vector3 pos = Vector3.zero;
    private float param;
    /// <summary>
    /// Frames instantiated for the unit and equipment lists. The list builders destroy the old
    /// frames before they rebuild.
    /// </summary>
    private GameObject[] MemberUnitFrameList;
    private GameObject[] MemberEquipFrameList;
    private eSortHighRow sortHighRow = eSortHighRow.ROW;
    /// <summary>
    /// Party slot frames indexed [party - 1, slot - 1], filled in Start from children named
    /// UnitEdit_UnitInfo1 to UnitEdit_UnitInfo7 of each party window.
    /// </summary>
    private GameObject[,] PartyUnitFrameList;
    private UISprite[] PageDotSpriteList;
    /// <summary>
    /// Per-party equipment frame (UnitEdit_EquipX). The selected equipment id sits on its
    /// SpriteEquipBg1 child.
    /// </summary>
    private GameObject[] PartyEquipFrameList;
    private UIAtlas atlasCommon;
    /// <summary>
    /// Party slot or equipment icon that opened the list. Its name and id decide where a pick goes
    /// and how much cost it frees.
    /// </summary>
    private GameObject EditToListObject = null;
    private SUJAtlasCacheManager atlasManager;
    [SerializeField]
    GameObject GUIPanelTop;
    [SerializeField]
    GameObject GUIPanelBottom;
    private ManagerStatus myStatus = ManagerStatus.Init;
    [SerializeField] private GameObject mSpriteArrowLeft;
    [SerializeField] private GameObject mSpriteArrowRight;

    [SerializeField] private GameObject mLabelPartyNum;

	/// <summary>
	/// Frames left to skip at the start of Update. Start sets it to 10.
	/// </summary>
	int wait;

    private void SetPartyData(int partyPos)
    {
        // Zero refreshes all five parties from DataManager. Any other value only recomputes the
        // totals of the party on screen, and the argument itself is not used for that.
        if (partyPos == 0)
        {
            for (int i = 1; i <= 5; i++)
            {
                SetPartyUnitData(i);
            }
        }
        else
        {
            SetCurrentPartyTotalStatus();
        }
    }

    private void SetPartyUnitData(int partyPos)
    {
        // The deck for this position is found by enumeration order through GetDeckId. If partyPos
        // is past the last deck, GetDeckId returns 0, and that key is looked up instead.
        t_member_deck_seconds tMemberDeckSeconds = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList()[GetDeckId(partyPos)];
        // Copies the deck's seven unit ids into the seven slot frames of this party. A zero id
        // blanks the slot, and an id with a null entry in the unit list leaves the frame as it
        // was.
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj = PartyUnitFrameList[partyPos - 1, i];
            int unitId = 0;
            if (i == 0)
            {
                unitId = tMemberDeckSeconds.t_unit_id_1;
            }
            else if (i == 1)
            {
                unitId = tMemberDeckSeconds.t_unit_id_2;
            }
            else if (i == 2)
            {
                unitId = tMemberDeckSeconds.t_unit_id_3;
            }
            else if (i == 3)
            {
                unitId = tMemberDeckSeconds.t_unit_id_4;
            }
            else if (i == 4)
            {
                unitId = tMemberDeckSeconds.t_unit_id_5;
            }
            else if (i == 5)
            {
                unitId = tMemberDeckSeconds.t_unit_id_6;
            }
            else if (i == 6)
            {
                unitId = tMemberDeckSeconds.t_unit_id_7;
            }

            if (unitId != 0)
            {
                t_member_units_with_master tMemberUnits = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitId];
                if (tMemberUnits != null)
                {
                    UnitUtil.SetUnitLv(unitObj, tMemberUnits.lv);
                    UnitUtil.SetUnitRare(unitObj, tMemberUnits.rare);
                    UnitUtil.SetUnitLock(unitObj, tMemberUnits.lock_flg);
                    UnitUtil.SetUnitAtk(unitObj, tMemberUnits.atk);
                    SetUnitFace(unitObj, tMemberUnits.m_unit_id);
                    UnitUtil.SetUnitId(unitObj, unitId);
                }
            }
            else
            {
                SetUnitBlank(unitObj);
            }
        }
        // Only the first equipment field of the deck is shown. A non-zero id fills the skill name,
        // description, icon, id and lock from the equipment record and its skill for that level.
        int cEquipId = tMemberDeckSeconds.t_equip_id_1_1;
        if (cEquipId != 0)
        {
            t_member_equips_with_master mem = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[cEquipId];
            if (mem != null)
            {
                m_equip_skills skill = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(mem.skill_group, mem.lv);
                GameObject equipObj = PartyEquipFrameList[partyPos - 1];
                UnitUtil.SetEquipSkillName(equipObj, skill.name);
                UnitUtil.SetEquipSkillDescription(equipObj, skill.description);
                SetEquipList(equipObj.transform.FindChild("SpriteEquipBg1").gameObject, mem.m_equip_id);
                UnitUtil.SetUnitId(equipObj.transform.FindChild("SpriteEquipBg1").gameObject, cEquipId);
                UnitUtil.SetUnitLock(equipObj, mem.lock_flg);
            }
        }
        else
        {
            // With no equipment, the name is cleared, a fixed notice goes into the description,
            // and the icon id is reset to 0 so that totals and cost checks treat the slot as
            // empty.
            GameObject equipObj = PartyEquipFrameList[partyPos - 1];
            UnitUtil.SetEquipSkillName(equipObj, string.Empty);
            UnitUtil.SetEquipSkillDescription(equipObj, "未装着のためリーダースキルが発動しません");
            UnitUtil.SetUnitId(equipObj.transform.FindChild("SpriteEquipBg1").gameObject, 0);
            UnitUtil.SetUnitLock(equipObj, 0);
        }
    }

    private void SetCurrentPartyTotalStatus()
    {
        // Totals come from the ids stored on the slot frames, not from DataManager's deck data.
        // Unsaved edits are therefore counted.
        ArrayList list = new ArrayList();
        int equipId = 0;
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj = PartyUnitFrameList[CurrentPartyPos - 1, i];
            list.Add(UnitUtil.GetUnitId(unitObj));
        }

        int totalCost = 0;
        int totalHp = 0;
        int totalRarity = 0;
        int totalAttackFire = 0;
        int totalAttackWater = 0;
        int totalAttackEarth = 0;
        int totalAttackWind = 0;
        int MaxCost = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().cost_max;
        t_member_units_with_master tMemberUnits = null;
        // Empty slots (id 0) are skipped. Attack is split by nature_type: 1, 2 and 3 go to fire,
        // water and earth, and every other value goes to wind.
        foreach (int id in list)
        {
            if (id != 0)
            {
                tMemberUnits = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
                
                if (tMemberUnits != null)
                {
                    totalCost += tMemberUnits.cost;
                    totalHp += tMemberUnits.hp;
                    totalRarity += tMemberUnits.rare;
                    if (tMemberUnits.nature_type == 1)
                    {
                        totalAttackFire += tMemberUnits.atk;
                    }
                    else if (tMemberUnits.nature_type == 2)
                    {
                        totalAttackWater += tMemberUnits.atk;
                    }
                    else if (tMemberUnits.nature_type == 3)
                    {
                        totalAttackEarth += tMemberUnits.atk;
                    }
                    else
                    {
                        totalAttackWind += tMemberUnits.atk;
                    }
                }
            }
        }

        //fairy equip adjust
        GameObject equip = PartyEquipFrameList[CurrentPartyPos - 1].transform.FindChild("SpriteEquipBg1").gameObject;
        // The equipment cost comes from the master equipment record, so the status label's total
        // includes the equipment.
        var equipId2 = UnitUtil.GetUnitId(equip);
        if (equipId2 != 0)
        {
	        var member2 = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipId2];
	        var m_equip2 = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[member2.m_equip_id];
	        if (m_equip2 != null)
	        {
		        totalCost += m_equip2.cost;
	        }
        }


        // The label filled here is parsed back by the equipment branch of SetUnitByListToEdit and
        // by the face-option tinting. Those readers split its text at '/' into total and maximum.
        UnitUtil.SetTotalCost(mObjectPartyStatus, totalCost, MaxCost);
        UnitUtil.SetTotalHp(mObjectPartyStatus, totalHp);
        UnitUtil.SetTotalRarity(mObjectPartyStatus, totalRarity);
        UnitUtil.SetTotalAttackFire(mObjectPartyStatus, totalAttackFire);
        UnitUtil.SetTotalAttackWater(mObjectPartyStatus, totalAttackWater);
        UnitUtil.SetTotalAttackEarth(mObjectPartyStatus, totalAttackEarth);
        UnitUtil.SetTotalAttackWind(mObjectPartyStatus, totalAttackWind);
    }

    private void SetListedUnitInfo(ArrayList list)
    {
        // Frames from the previous build are destroyed first, and the array is reallocated to
        // exactly the new count. An empty list leaves an empty array.
        if (MemberUnitFrameList != null)
        {
            foreach (GameObject obj in MemberUnitFrameList)
            {
                Destroy(obj);
            }
        }
        MemberUnitFrameList = new GameObject[list.Count];
        int regCount = 0;
        int arrayIndex = 0;
        int x = 0;
        int y = 0;
        int posX = 0;
        int posY = 0;
        foreach (int id in list)
        {
            GameObject obj = Instantiate(UnitFramePrefab) as GameObject;
            obj.transform.parent = UnitListScrollView.transform;
            obj.transform.localScale = Vector3.one;
            x = 0;
            y = 0;
            posX = 0;
            posY = 0;
            // Layout: the first three frames fill columns B, C and D of row 0. At the fourth frame
            // the counter jumps from 3 to 4, and later frames use a four-column grid. Index 3
            // lands at x=0, y=1 (column A, row 1), index 4 at column B, row 1, and so on.
            if (regCount < 3)
            {
                x = regCount % 3;
                y = regCount / 3;
                if (x == 0)
                {
                    posX = columnBX;
                }
                else if (x == 1)
                {
                    posX = columnCX;
                }
                else if (x == 2)
                {
                    posX = columnDX;
                }
                if (y == 0)
                {
                    posY = row0Y;
                }
                else if (y == 1)
                {
                    posY = row1Y;
                }
                else if (y == 2)
                {
                    posY = row2Y;
                }
            }
            else
            {
                if (regCount == 3)
                {
                    regCount++;
                }
                // Worked example: the twelfth frame arrives with regCount 12. That gives x=0 and
                // y=3, so it goes to column A with posY = -146 + (-150 × 1) = -296.
                x = regCount % 4;
                y = regCount / 4;
                if (x == 0)
                {
                    posX = columnAX;
                }
                else if (x == 1)
                {
                    posX = columnBX;
                }
                else if (x == 2)
                {
                    posX = columnCX;
                }
                else if (x == 3)
                {
                    posX = columnDX;
                }
                if (y == 0)
                {
                    posY = row0Y;
                }
                else if (y == 1)
                {
                    posY = row1Y;
                }
                else if (y == 2)
                {
                    posY = row2Y;
                }
                else
                {
                    posY = row2Y + rowBehind * (y - 2);
                }
            }
            obj.transform.localPosition = new Vector3(posX, posY);
            // Each frame reports taps to the menu object through OnClickTapOrTapAndHoldButton.
            // Input routing itself runs in Update.
            obj.AddComponent<UIButtonMessage>();
            UIButtonMessage uiButtonMessage = obj.GetComponent<UIButtonMessage>();
            uiButtonMessage.target = InterfaceMenusUnitEdit;
            uiButtonMessage.functionName = "OnClickTapOrTapAndHoldButton";

            MemberUnitFrameList[arrayIndex] = obj;
            regCount++;
            arrayIndex++;

            // Frames are filled from the unit record by id, without a null check. The label shows
            // the stat matching the current sort key, and GET, LV and RARE pass -1 to
            // UnitUtil.SetUnitParam.
            t_member_units_with_master tMemberUnits = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
            UnitUtil.SetUnitLv(obj, tMemberUnits.lv);
            UnitUtil.SetUnitRare(obj, tMemberUnits.rare);
            UnitUtil.SetUnitLock(obj, tMemberUnits.lock_flg);
            if (sortType == eSortType.ATK)
            {
                UnitUtil.SetUnitAtk(obj, tMemberUnits.atk);
            }
            else if (sortType == eSortType.COST)
            {
                UnitUtil.SetUnitCost(obj, tMemberUnits.cost);
            }
            else if (sortType == eSortType.GET)
            {
                UnitUtil.SetUnitParam(obj, -1);
            }
            else if (sortType == eSortType.HP)
            {
                UnitUtil.SetUnitHp(obj, tMemberUnits.hp);
            }
            else if (sortType == eSortType.LV)
            {
                UnitUtil.SetUnitParam(obj, -1);
            }
            else if (sortType == eSortType.RARE)
            {
                UnitUtil.SetUnitParam(obj, -1);
            }
            SetUnitFace(obj, tMemberUnits.m_unit_id);
            UnitUtil.SetUnitId(obj, tMemberUnits.id);

            // Tinting here uses the party slots and the cost label as they are at build time.
            // DispListWindowBegin tints again each time the list opens.
            SetUnitFaceOption(obj);
        }
        // Re-enabling any SpringPanel and resetting the scroll view puts a rebuilt list back at
        // its start.
        SpringPanel springPanel = UnitListScrollView.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            springPanel.enabled = true;
        }
        UnitListScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    private void SetListedEquipInfo(ArrayList list)
    {
        if (MemberEquipFrameList != null)
        {
            foreach (GameObject obj in MemberEquipFrameList)
            {
                Destroy(obj);
            }
        }
        // Same grid layout as SetListedUnitInfo. These frames are also renamed so that
        // SetCurrentButton and TapObject recognise them as equipment list entries.
        MemberEquipFrameList = new GameObject[list.Count];
        int regCount = 0;
        int arrayIndex = 0;
        int x = 0;
        int y = 0;
        int posX = 0;
        int posY = 0;
        foreach (int id in list)
        {
            GameObject obj = Instantiate(UnitFramePrefab) as GameObject;
            obj.transform.parent = EquipListScrollView.transform;
            obj.transform.localScale = Vector3.one;
            obj.name = "UnitEdit_ListedEquipInfo";
            x = 0;
            y = 0;
            posX = 0;
            posY = 0;
            if (regCount < 3)
            {
                x = regCount % 3;
                y = regCount / 3;
                if (x == 0)
                {
                    posX = columnBX;
                }
                else if (x == 1)
                {
                    posX = columnCX;
                }
                else if (x == 2)
                {
                    posX = columnDX;
                }
                if (y == 0)
                {
                    posY = row0Y;
                }
                else if (y == 1)
                {
                    posY = row1Y;
                }
                else if (y == 2)
                {
                    posY = row2Y;
                }
            }
            else
            {
                if (regCount == 3)
                {
                    regCount++;
                }
                x = regCount % 4;
                y = regCount / 4;
                if (x == 0)
                {
                    posX = columnAX;
                }
                else if (x == 1)
                {
                    posX = columnBX;
                }
                else if (x == 2)
                {
                    posX = columnCX;
                }
                else if (x == 3)
                {
                    posX = columnDX;
                }
                if (y == 0)
                {
                    posY = row0Y;
                }
                else if (y == 1)
                {
                    posY = row1Y;
                }
                else if (y == 2)
                {
                    posY = row2Y;
                }
                else
                {
                    posY = row2Y + rowBehind * (y - 2);
                }
            }
            obj.transform.localPosition = new Vector3(posX, posY);
            obj.AddComponent<UIButtonMessage>();
            UIButtonMessage uiButtonMessage = obj.GetComponent<UIButtonMessage>();
            uiButtonMessage.target = InterfaceMenusUnitEdit;
            uiButtonMessage.functionName = "OnClickTapOrTapAndHoldButton";

            MemberEquipFrameList[arrayIndex] = obj;
            regCount++;
            arrayIndex++;

            // The label always shows cost, whatever the equipment sort key is. The frame keeps the
            // member equipment id, which later cost and duplicate checks read.
            t_member_equips_with_master tMemberEquips = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[id];
            UnitUtil.SetUnitLv(obj, tMemberEquips.lv);
            UnitUtil.SetUnitRare(obj, tMemberEquips.rare);
            UnitUtil.SetUnitLock(obj, tMemberEquips.lock_flg);
            UnitUtil.SetUnitCost(obj, tMemberEquips.cost);
            SetEquipFace(obj, tMemberEquips.m_equip_id);
            UnitUtil.SetUnitId(obj, id);

            SetEquipFaceOption(obj);
        }
        SpringPanel springPanel = EquipListScrollView.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            springPanel.enabled = true;
        }
        EquipListScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    private void MovePartyWindowInit()
    {
        // Places the party window for CurrentPartyPos at world position zero. Start calls it once
        // after the party position is loaded.
        GameObject[] partyObjArray = { mObjectParty1, mObjectParty2, mObjectParty3, mObjectParty4, mObjectParty5 };
        partyObjArray[CurrentPartyPos - 1].transform.position = Vector3.zero;
    }

    /// <summary>
    /// Clears the move flag that MovePartyWindowLeft and MovePartyWindowRight set.
    /// </summary>
    public void OnFinishMoveParty()
    {
        isMovingDisplay = false;
    }

    private void SortUnitList()
    {
        // Units are keyed by a packed number so that SortedList orders them by the chosen stat,
        // then by master id, then by member id. Each key is unique because it ends in the member
        // id.
        SortedList list = new SortedList();
        bool addFlg = false;
        foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Keys)
        {
            t_member_units_with_master tMemberUnits = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
            // With a specific filter, nature_type 1 to 4 maps to FIRE, WATER, EARTH or WIND. Any
            // other value stays ALL and never matches a specific filter.
            if (sortAttribute == eSortAttribute.ALL)
            {
                addFlg = true;
            }
            else
            {
                eSortAttribute unitAttr = eSortAttribute.ALL;
                if (tMemberUnits.nature_type == 1)
                {
                    unitAttr = eSortAttribute.FIRE;
                }
                else if (tMemberUnits.nature_type == 2)
                {
                    unitAttr = eSortAttribute.WATER;

                }
                else if (tMemberUnits.nature_type == 3)
                {
                    unitAttr = eSortAttribute.EARTH;
                }
                else if (tMemberUnits.nature_type == 4)
                {
                    unitAttr = eSortAttribute.WIND;
                }
                if (sortAttribute == unitAttr)
                {
                    addFlg = true;
                }
            }
            if (addFlg)
            {
                if (sortType == eSortType.ATK)
                {
                    // Example: atk 1234, master id 56, member id 789 format to "1234", "0056" and
                    // "0000000789". That parses to 123400560000000789, which fits in a long. D4
                    // and the other widths are minimum digit counts.
                    list.Add(long.Parse(string.Format("{0:D4}{1:D4}{2:D10}", tMemberUnits.atk, tMemberUnits.m_unit_id, tMemberUnits.id)), tMemberUnits.id);
                }
                else if (sortType == eSortType.COST)
                {
                    list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", tMemberUnits.cost, tMemberUnits.m_unit_id, tMemberUnits.id)), tMemberUnits.id);
                }
                else if (sortType == eSortType.GET)
                {
                    // Sorting by acquisition uses the member id alone as the key.
                    list.Add(long.Parse(string.Format("{0}", tMemberUnits.id)), tMemberUnits.id);
                }
                else if (sortType == eSortType.HP)
                {
                    list.Add(long.Parse(string.Format("{0:D4}{1:D4}{2:D10}", tMemberUnits.hp, tMemberUnits.m_unit_id, tMemberUnits.id)), tMemberUnits.id);
                }
                else if (sortType == eSortType.LV)
                {
                    list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", tMemberUnits.lv, tMemberUnits.m_unit_id, tMemberUnits.id)), tMemberUnits.id);
                }
                else if (sortType == eSortType.RARE)
                {
                    list.Add(long.Parse(string.Format("{0:D2}{1:D4}{2:D10}", tMemberUnits.rare, tMemberUnits.m_unit_id, tMemberUnits.id)), tMemberUnits.id);
                }
            }
            // The flag is reset for every record so that a match on one unit does not carry over
            // to the next.
            addFlg = false;
        }
        ArrayList outputList = new ArrayList();
        outputList.Reverse();
        // SortedList enumerates keys in ascending order, so outputList holds member ids from the
        // lowest key up. HIGH then reverses it to put the highest stat first.
        foreach (long key in list.Keys)
        {
            outputList.Add(list[key]);
        }
        if (sortHighRow == eSortHighRow.HIGH)
        {
            outputList.Reverse();
        }
        // After building the list, the sort button sprites and the count label are refreshed to
        // match.
        SetListedUnitInfo(outputList);
        SetSortOptionSprite();
        SetHavingText(true);
    }

    private void SortEquipList()
    {
        SortedList list = new SortedList();
        bool addFlg = false;
        // Same packed-key scheme as SortUnitList. Equipment type 1 maps to ATK, 2 to DEF, 3 to
        // HEAL and 4 to HELP.
        foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Keys)
        {
            t_member_equips_with_master tMemberEquips = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[id];
            if (sortAttributeEquip == eSortAttributeEquip.ALL)
            {
                addFlg = true;
            }
            else
            {
                eSortAttributeEquip equipAttr = eSortAttributeEquip.ALL;
                if (tMemberEquips.type == 1)
                {
                    equipAttr = eSortAttributeEquip.ATK;
                }
                else if (tMemberEquips.type == 2)
                {
                    equipAttr = eSortAttributeEquip.DEF;
                }
                else if (tMemberEquips.type == 3)
                {
                    equipAttr = eSortAttributeEquip.HEAL;
                }
                else if (tMemberEquips.type == 4)
                {
                    equipAttr = eSortAttributeEquip.HELP;
                }
                if (sortAttributeEquip == equipAttr)
                {
                    addFlg = true;
                }
            }
            if (addFlg)
            {
                if (sortTypeEquip == eSortTypeEquip.COST)
                {
                    list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", tMemberEquips.cost, tMemberEquips.m_equip_id, tMemberEquips.id)), tMemberEquips.id);
                }
                else if (sortTypeEquip == eSortTypeEquip.GET)
                {
                    // Only the first format argument is used, so the GET key is the member id
                    // alone.
                    list.Add(long.Parse(string.Format("{0}", tMemberEquips.id, tMemberEquips.m_equip_id, tMemberEquips.id)), tMemberEquips.id);
                }
                else if (sortTypeEquip == eSortTypeEquip.LV)
                {
                    list.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", tMemberEquips.lv, tMemberEquips.m_equip_id, tMemberEquips.id)), tMemberEquips.id);
                }
                else if (sortTypeEquip == eSortTypeEquip.RARE)
                {
                    list.Add(long.Parse(string.Format("{0:D2}{1:D4}{2:D10}", tMemberEquips.rare, tMemberEquips.m_equip_id, tMemberEquips.id)), tMemberEquips.id);
                }
            }
            addFlg = false;
        }
        ArrayList outputList = new ArrayList();
        outputList.Reverse();
        foreach (long key in list.Keys)
        {
            outputList.Add(list[key]);
        }
        if (sortHighRowEquip == eSortHighRowEquip.HIGH)
        {
            outputList.Reverse();
        }
        SetListedEquipInfo(outputList);
        SetSortOptionSprite();
        SetHavingText(false);
    }

    private void SetHavingText(bool isUnit)
    {
        if (isUnit)
        {
            // Shows held count over capacity. For example, 37 units with unit_max 100 reads
            // "37/100".
            int total = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
            int now = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
            mLabelUnitHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", now, total);
        }
        else
        {
            int total = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
            int now = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
            mLabelEquipHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", now, total);
        }
    }

    private void SetSortOptionSprite()
    {
        // Writes the sprite names for the sort key and direction buttons into the list header
        // under GUIPanelTop, and CurrentEditType picks the unit or equipment header.
        string spriteName = string.Empty;
        if (CurrentEditType == eUnitEditType.Unit)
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

            // On this header HIGH shows the up sprite and ROW shows the down sprite.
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

    private eUnitParam GetNextParamType()
    {
        // Advances the stored stat in the cycle ATK → COST → HP → ATK and returns the new one. Any
        // other stored value falls back to ATK.
        if (CurrentParamType == eUnitParam.ATK)
        {
            CurrentParamType = eUnitParam.COST;
            return eUnitParam.COST;
        }
        else if (CurrentParamType == eUnitParam.COST)
        {
            CurrentParamType = eUnitParam.HP;
            return eUnitParam.HP;
        }
        else if (CurrentParamType == eUnitParam.HP)
        {
            CurrentParamType = eUnitParam.ATK;
            return eUnitParam.ATK;
        }
        CurrentParamType = eUnitParam.ATK;
        return eUnitParam.ATK;
    }

    private void SetEditParam(bool pageChange)
    {
        // Slot ids are collected before the stat advances, and the second loop rewrites each
        // filled slot's label with the new stat.
        ArrayList list = new ArrayList();
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj = PartyUnitFrameList[CurrentPartyPos - 1, i];
            list.Add(UnitUtil.GetUnitId(unitObj));
        }
        // The stat advances even when pageChange is true. In that case the loop resets it to ATK,
        // but only once a filled slot is reached.
        eUnitParam paramType = GetNextParamType();
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj = PartyUnitFrameList[CurrentPartyPos - 1, i];
            int id = (int)list[i];
            if (id != 0)
            {
                t_member_units_with_master tMemberUnits = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
                if (tMemberUnits != null)
                {
                    if (pageChange)
                    {
                        CurrentParamType = eUnitParam.ATK;
                        UnitUtil.SetUnitAtk(unitObj, tMemberUnits.atk);
                    }
                    else if (paramType == eUnitParam.ATK)
                    {
                        UnitUtil.SetUnitAtk(unitObj, tMemberUnits.atk);
                    }
                    else if (paramType == eUnitParam.COST)
                    {
                        UnitUtil.SetUnitCost(unitObj, tMemberUnits.cost);
                    }
                    else if (paramType == eUnitParam.HP)
                    {
                        UnitUtil.SetUnitHp(unitObj, tMemberUnits.hp);
                    }
                }
                else
                {
                    // A slot whose id has no unit record is blanked, just like an empty slot.
                    SetUnitBlank(unitObj);
                }
            }
            else
            {
                SetUnitBlank(unitObj);
            }
        }
    }

    private bool SetUnitByListToEdit()
    {
        // Sets a flag marking that the party was edited since it was last accepted.
        // CallBackPartyDecide and OnClickButtonToYes reset it, and SetEquipFaceOption reads it.
        PlayerPrefs.SetInt("UnitEdit.PartyDecide", 1);
        PlayerPrefs.Save();

        if (CurrentEditType == eUnitEditType.Unit)
        {
            // The slot number is the one character after the 17-character prefix
            // "UnitEdit_UnitInfo". For "UnitEdit_UnitInfo3" that gives 3, so the target is slot
            // index 2.
            int unitPos = int.Parse(EditToListObject.name.Substring(17, 1));
            GameObject unitObj = PartyUnitFrameList[CurrentPartyPos - 1, unitPos - 1];
            int id = UnitUtil.GetUnitId(CurrentButton);
            if (id == 0)
            {
                return false;
            }
            // Rejections return false, which keeps the list open in TapObject. An id of 0 or a
            // special unit is refused first.
            t_member_units_with_master t_unit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];

            /// スペルキャスター不可チェック
            if (SUJDefinition.isSpecialUnit(t_unit.m_unit_id))
            {
                return false;
            }

            ArrayList list = new ArrayList();
            for (int i = 0; i < 7; i++)
            {
                GameObject unitObj2 = PartyUnitFrameList[CurrentPartyPos - 1, i];
                list.Add(UnitUtil.GetUnitId(unitObj2));
            }
            // A unit already in this party is refused, including the unit already in the target
            // slot.
            if (list.Contains(id))
            {
                return false;
            }
            else
            {
                int MaxCost = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().cost_max;
                t_member_units_with_master tMemberUnits = null;
                int tmpTotalCost = 0;
                // The projected cost replaces the target slot's unit with the new one and adds the
                // equipment's master cost. Example: cost_max 50, other slots 30, new unit 15,
                // equipment 8 gives 53 > 50, so the pick is refused.
                for (int i = 0; i < list.Count; i++)
                {
                    if (i == unitPos - 1)
                    {
                        tmpTotalCost += t_unit.cost;
                    }
                    else
                    {
                        int tmpId = (int)list[i];
                        if (tmpId != 0)
                        {
                            tMemberUnits = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[tmpId];
                            if (tMemberUnits != null)
                            {
                                tmpTotalCost += tMemberUnits.cost;
                            }
                        }
                    }
                }
				
				//fairy equip adjust
				GameObject equip = PartyEquipFrameList[CurrentPartyPos - 1].transform.FindChild("SpriteEquipBg1").gameObject;
				var equipId = UnitUtil.GetUnitId(equip);
				if (equipId != 0)
				{
					equipId = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipId].m_equip_id;
					var m_equip = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[equipId];
					if (m_equip != null)
					{
						tmpTotalCost += m_equip.cost;
					}
				}

                if (tmpTotalCost > MaxCost)
                {

                    return false;
                }
            }
            // On success the slot frame shows the new unit, with attack on its label, and the
            // totals are recomputed from the frames.
            if (t_unit != null)
            {
                UnitUtil.SetUnitLv(unitObj, t_unit.lv);
                UnitUtil.SetUnitRare(unitObj, t_unit.rare);
                UnitUtil.SetUnitLock(unitObj, t_unit.lock_flg);
                UnitUtil.SetUnitAtk(unitObj, t_unit.atk);
                SetUnitFace(unitObj, t_unit.m_unit_id);
                UnitUtil.SetUnitId(unitObj, id);
            }
            SetCurrentPartyTotalStatus();
        }
        else
        {
            int id = UnitUtil.GetUnitId(CurrentButton);
            int cEquipId = UnitUtil.GetUnitId(CurrentButton);
            if (cEquipId == 0)
            {
                return false;
            }
            // Equipment path. The member equipment record is read before the special-equipment
            // check, without a null check.
            t_member_equips_with_master t_equip = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[cEquipId];
            /// スペルキャスター不可チェック
            if (SUJDefinition.isSpecialEquip(t_equip.m_equip_id))
            {
                return false;
            }
            GameObject equipObj = PartyEquipFrameList[CurrentPartyPos - 1].transform.FindChild("SpriteEquipBg1").gameObject;

            
            int currentEquipId = UnitUtil.GetUnitId(equipObj);
            // The equipment cost check parses the status label's "total/max" text. With no
            // equipment fitted, the new cost is simply added. Example: "42/50" plus cost 9 gives
            // 51 > 50, so the pick is refused.
            if (currentEquipId == 0)
            {
                string totalCostText = mObjectPartyStatus.transform.FindChild("LabelCost").GetComponent<UILabel>().text;
                string[] totalCostText2 = totalCostText.Split('/');
                int totalCost = 0;
                int.TryParse(totalCostText2[0], out totalCost);
                int maxCost = 0;
                int.TryParse(totalCostText2[1], out maxCost);

                if (totalCost + t_equip.cost > maxCost)
                {
                    return false;
                }
            }
            else
            {
                
                string totalCostText = mObjectPartyStatus.transform.FindChild("LabelCost").GetComponent<UILabel>().text;
                string[] totalCostText2 = totalCostText.Split('/');
                int totalCost = 0;
                int.TryParse(totalCostText2[0], out totalCost);
                int maxCost = 0;
                int.TryParse(totalCostText2[1], out maxCost);

                // When equipment is fitted, its member-record cost is swapped out before the new
                // cost is added. Example: "42/50" with current cost 6 and new cost 12 gives 48, so
                // the pick is allowed.
                if (UnitUtil.GetUnitId(equipObj) != 0)
                {
                    t_member_equips_with_master mem = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[UnitUtil.GetUnitId(equipObj)];
                    if ((totalCost - mem.cost + t_equip.cost) > maxCost)
                    {
                        return false;
                    }
                }
                else if (totalCost + t_equip.cost > maxCost)
                {
                    return false;
                }
            }

            // The icon and id are always written. The skill name, description and lock are only
            // refreshed when the equipment has a skill group.
            if (t_equip != null)
            {
                SetEquipFace(equipObj, t_equip.m_equip_id);
                UnitUtil.SetUnitId(equipObj, t_equip.id);
                if (t_equip.skill_group != 0)
                {
                    m_equip_skills skill =
                    SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(t_equip.skill_group, t_equip.lv);
                    GameObject equipObj2 = PartyEquipFrameList[CurrentPartyPos - 1];
                    UnitUtil.SetEquipSkillName(equipObj2, skill.name);
                    UnitUtil.SetEquipSkillDescription(equipObj2, skill.description);
                    UnitUtil.SetUnitLock(equipObj2, t_equip.lock_flg);
                }
            }
            SetCurrentPartyTotalStatus();
        }
        return true;
    }

    public void PartyDecide()
    {
        // Reads the shown party back from the slot frames rather than from DataManager, so the
        // request carries any unsaved edits.
        ArrayList unitIds = new ArrayList();
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj = PartyUnitFrameList[CurrentPartyPos - 1, i];
            unitIds.Add(UnitUtil.GetUnitId(unitObj));
        }
        GameObject equipObj = PartyEquipFrameList[CurrentPartyPos - 1].transform.FindChild("SpriteEquipBg1").gameObject;
        int equipId = UnitUtil.GetUnitId(equipObj);
        Hashtable connectName = new Hashtable();
        // The request carries the deck id, then for each slot i (1 to 7) the pair deck_no_i = i
        // and deck_t_unit_id_i = unit id. Empty slots are sent as 0.
        connectName.Add("t_member_deck_id", GetDeckId(CurrentPartyPos));
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj2 = PartyUnitFrameList[CurrentPartyPos - 1, i];
            int unitId = UnitUtil.GetUnitId(unitObj2);
            connectName.Add("deck_no_" + (i + 1), i + 1);
            connectName.Add("deck_t_unit_id_" + (i + 1), unitIds[i]);
        }
        // Equipment fields are sent only when equipment is fitted, and the equipment is tied to
        // the unit id in slot 1.
        if (equipId != 0)
        {
            connectName.Add("equip_t_unit_id_1", (int)unitIds[0]);
            connectName.Add("t_equip_id_1_1", equipId);
        }
        DispPanel(eUnitEditPage.Edit);
        // The last three arguments are passed straight to WwwUtility.PostRequest.
        // CallBackPartyDecide receives the reply text and its result code.
        StartCoroutine(new WwwUtility().PostRequest(
            "http://api.game.example/public_html/ArcanaFiling/index.php/formation/exec_select_main",
            connectName,
            CallBackPartyDecide, false, false, false));
    }

    private void CallBackPartyDecide(string json, string resultCode)
    {
        Debug.Log(json);
        // The edit panel is shown whatever the result. Local data is refreshed only when the
        // result code is "0200".
        DispPanel(eUnitEditPage.Edit);
        if (resultCode == "0200")
        {
            // On success this deck becomes the main deck, the dungeon party preference is stored,
            // the edit flag is cleared, deck and member data are reloaded, and the party title is
            // refreshed.
            int deckId = GetDeckId(CurrentPartyPos);
            Debug.Log("deckId:" + deckId);
            PlayerPrefs.SetInt("Dungeon.PartyId", deckId);
            PlayerPrefs.SetInt("UnitEdit.PartyDecide", 0);
            PlayerPrefs.Save();

            new TMember().SetMainDeckId(deckId);
            SingletonMonoBehaviour<DataManager>.Instance.SetTMemberDecksList();
            SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
            SetPartyText();
        }
    }

    public void RemoveTarget()
    {
        if (CurrentEditType == eUnitEditType.Unit)
        {
            int id = UnitUtil.GetUnitId(EditToListObject);
            // Same slot parsing as in SetUnitByListToEdit. The name must end in a single digit
            // after the 17-character prefix.
            int unitPos = int.Parse(EditToListObject.name.Substring(17, 1));
            /// リーダーは外せない
            if (unitPos == 1)
            {
                return;
            }
            // Clears the stored fields of the slot that opened the list, and sets id 0 so that
            // totals and later duplicate checks treat the slot as empty.
            UnitUtil.SetUnitLv(EditToListObject, 0);
            UnitUtil.SetUnitRare(EditToListObject, 0);
            UnitUtil.SetUnitLock(EditToListObject, 0);
            UnitUtil.SetUnitAtk(EditToListObject, 0);
            SetUnitFace(EditToListObject, 0);
            UnitUtil.SetUnitId(EditToListObject, 0);
            UnitUtil.SetUnitLock(EditToListObject, 0);
        }
        else
        {
            // Equipment removal always targets the shown party's equipment frame rather than
            // EditToListObject.
            GameObject equipObj = PartyEquipFrameList[CurrentPartyPos - 1];
            GameObject equipIcon = equipObj.transform.FindChild("SpriteEquipBg1").gameObject;
            int id = UnitUtil.GetUnitId(equipIcon);
            SetEquipFace(equipIcon, 0);
            UnitUtil.SetUnitId(equipIcon, 0);
            UnitUtil.SetEquipSkillName(equipObj, string.Empty);
            UnitUtil.SetEquipSkillDescription(equipObj, "未装着のためリーダースキルが発動しません");
        }
        SetCurrentPartyTotalStatus();

        // Closing runs the same fade as opening and also posts the party through PartyDecide.
        UnDispListWindowBegin();
    }

    #region Button Event
    private void OnClickGui()
    {
        // Each filter or sort button clears the stored touch target first, so a button press is
        // not also dispatched as a list pick.
        CurrentButton = null;
    }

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

    public void OnClickHighRow()
    {
        OnClickGui();
        // Toggles the unit sort direction, rebuilds the list and persists the setting.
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

    public void OnClickSortOption()
    {
        OnClickGui();
        // Cycles the unit sort key ATK → COST → GET → HP → LV → RARE → ATK. The sprite is updated
        // both here and inside SortUnitList.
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

    public void OnClickHighRowEquip()
    {
        OnClickGui();
        // Toggles the equipment sort direction, rebuilds the equipment list and persists the
        // setting.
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

    public void OnClickSortOptionEquip()
    {
        OnClickGui();
        // Cycles the equipment sort key COST → GET → LV → RARE → COST.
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

    private void SaveSortOption()
    {
        // Reads the fields through this object's own UnitEditManager component. CurrentEditType
        // decides which set of three sort values goes to UnitUtil.
        UnitEditManager manager = gameObject.GetComponent<UnitEditManager>();
        if (manager.CurrentEditType == eUnitEditType.Unit)
        {
            UnitUtil.SaveUnitSort((int)manager.sortAttribute, (int)manager.sortType, (int)manager.sortHighRow);
        }
        else
        {
            UnitUtil.SaveEquipSort((int)manager.sortAttributeEquip, (int)manager.sortTypeEquip, (int)manager.sortHighRowEquip);
        }
    }

    #endregion

    private void InitSortParam()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts with ALL, ATK and
        // HIGH for units and ALL, COST and HIGH for equipment. Values outside the known ranges
        // keep the current field values.
        int attribute = PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute");
        int type = PlayerPrefs.GetInt("UnitEdit.UnitSortType");
        int highRow = PlayerPrefs.GetInt("UnitEdit.UnitSortHighRow");

        // Each restored filter also sets the matching filter button sprite. The sprites of the
        // other buttons are left unchanged.
        if (attribute == 0)
        {
            sortAttribute = eSortAttribute.ALL;
            mSpriteUnitAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
        }
        else if (attribute == 1)
        {
            sortAttribute = eSortAttribute.FIRE;
            mSpriteUnitAttributeFire.GetComponent<UISprite>().spriteName = "atr_01_btn02-hd";
        }
        else if (attribute == 2)
        {
            sortAttribute = eSortAttribute.WATER;
            mSpriteUnitAttributeWater.GetComponent<UISprite>().spriteName = "atr_02_btn02-hd";
        }
        else if (attribute == 3)
        {
            sortAttribute = eSortAttribute.EARTH;
            mSpriteUnitAttributeEarth.GetComponent<UISprite>().spriteName = "atr_03_btn02-hd";
        }
        else if (attribute == 4)
        {
            sortAttribute = eSortAttribute.WIND;
            mSpriteUnitAttributeWind.GetComponent<UISprite>().spriteName = "atr_04_btn02-hd";
        }

        if (type == 0)
        {
            sortType = eSortType.ATK;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_atk_btn";
        }
        else if (type == 1)
        {
            sortType = eSortType.COST;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
        }
        else if (type == 2)
        {
            sortType = eSortType.GET;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
        }
        else if (type == 3)
        {
            sortType = eSortType.HP;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_hp_btn";
        }
        else if (type == 4)
        {
            sortType = eSortType.LV;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
        }
        else if (type == 5)
        {
            sortType = eSortType.RARE;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
        }

        // Here 0 restores HIGH with the down sprite and 1 restores ROW with the up sprite.
        // SetSortOptionSprite later writes the list header sprites from the field.
        if (highRow == 0)
        {
            sortHighRow = eSortHighRow.HIGH;
            mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
        }
        else if (highRow == 1)
        {
            sortHighRow = eSortHighRow.ROW;
            mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
        }

        int attributeEquip = PlayerPrefs.GetInt("UnitEdit.EquipSortAttribute");
        int typeEquip = PlayerPrefs.GetInt("UnitEdit.EquipSortType");
        int highRowEquip = PlayerPrefs.GetInt("UnitEdit.EquipSortHighRow");

        if (attributeEquip == 0)
        {
            sortAttributeEquip = eSortAttributeEquip.ALL;
            mSpriteEquipAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
        }
        else if (attributeEquip == 1)
        {
            sortAttributeEquip = eSortAttributeEquip.ATK;
            mSpriteEquipAttributeAtk.GetComponent<UISprite>().spriteName = "attack_btn02";
        }
        else if (attributeEquip == 2)
        {
            sortAttributeEquip = eSortAttributeEquip.HEAL;
            mSpriteEquipAttributeHeal.GetComponent<UISprite>().spriteName = "recovery_btn02";
        }
        else if (attributeEquip == 3)
        {
            sortAttributeEquip = eSortAttributeEquip.DEF;
            mSpriteEquipAttributeDef.GetComponent<UISprite>().spriteName = "defense_btn02";
        }
        else if (attributeEquip == 4)
        {
            sortAttributeEquip = eSortAttributeEquip.HELP;
            mSpriteEquipAttributeHelp.GetComponent<UISprite>().spriteName = "support_btn02";
        }

        if (typeEquip == 0)
        {
            sortTypeEquip = eSortTypeEquip.COST;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
        }
        else if (typeEquip == 1)
        {
            sortTypeEquip = eSortTypeEquip.GET;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
        }
        else if (typeEquip == 2)
        {
            sortTypeEquip = eSortTypeEquip.LV;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
        }
        else if (typeEquip == 3)
        {
            sortTypeEquip = eSortTypeEquip.RARE;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
        }

        if (highRowEquip == 0)
        {
            sortHighRowEquip = eSortHighRowEquip.HIGH;
            mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
        }
        else if (highRowEquip == 1)
        {
            sortHighRowEquip = eSortHighRowEquip.ROW;
            mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
        }
    }

    #region Tween
    public void MoveBackDisplay()
    {
        // Back is ignored during a fade or slide. On Edit it asks the scene loader for the
        // UnitMenu sub-scene unless a load is already running, and on a list page it closes the
        // list, which also posts the party.
        if (isMovingDisplay)
        {
            return;
        }
        if (CurrentPageStatus == eUnitEditPage.Edit)
        {
            if (!SceneLoader.instance.sceanLoaderStart)
            {
                SceneLoader.instance.SendMessage("SwitchSubScene", "UnitMenu");
            }
        }
        else if (CurrentPageStatus == eUnitEditPage.UnitList || CurrentPageStatus == eUnitEditPage.EquipList)
        {
            UnDispListWindowBegin();
        }
    }

    #endregion

    #region Event
    public void SetCurrentButton(GameObject obj)
    {
        // Only party slot frames, equipment icons and list frames become the touch target.
        // Anything else clears the target so that TapObject and TapAndHoldObject do nothing.
        if (obj.name.StartsWith("SpriteEquipBg") ||
            obj.name.StartsWith("UnitEdit_UnitInfo") ||
            obj.name.StartsWith("UnitEdit_ListedEquipInfo") ||
            obj.name.StartsWith("UnitEdit_ListedUnitInfo"))
        {
            CurrentButton = obj;
        }
        else
        {
            CurrentButton = null;
        }
    }
    #endregion

    #region Reload Unit Asset Data
    private void SetEquipFace(GameObject go, int equipId)
    {
        // Id 0 loads the common atlas and shows the blank sprite. Other ids take the atlas and
        // sprite name from the cache manager, and without a cache manager the icon is left
        // unchanged.
        if (equipId == 0)
        {
            UISprite uiSprite = go.GetComponent<UISprite>();
            uiSprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
            uiSprite.spriteName = "blank-hd";
        }
        else
        {
            if (atlasManager != null)
            {
                UISprite uiSprite = go.GetComponent<UISprite>();
                uiSprite.atlas = atlasManager.GetEquipListAtlas(equipId);
                uiSprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
            }
        }
    }

    private void SetUnitFace(GameObject go, int unitId)
    {
        // Without an atlas cache manager the face is not touched. A non-zero id starts an
        // asynchronous coroutine, so the face appears later.
        if (atlasManager == null)
        {
            return;
        }
        UISprite uiSprite = go.GetComponent<UISprite>();
        if (unitId != 0)
        {
            StartCoroutine(atlasManager.SetUnitFaceAtlas(go, unitId));
        }
        else
        {
            // For id 0 the common atlas is loaded into atlasCommon, but the sprite's atlas comes
            // from the cache manager's face atlas for id 0.
            if (atlasCommon == null)
            {
                atlasCommon = Resources.Load<UIAtlas>("Atlases/common");
            }
            uiSprite.atlas = atlasManager.GetUnitFaceAtlas(0);
            uiSprite.spriteName = "blank-hd";
        }
    }

    /// <summary>
    /// Asynchronous counterpart of SetEquipFace used for party equipment. Non-zero ids load through
    /// a coroutine, and id 0 shows the blank sprite.
    /// </summary>
    private void SetEquipList(GameObject go, int equipId)
    {
        if (atlasManager == null)
        {
            return;
        }
        UISprite uiSprite = go.GetComponent<UISprite>();
        if (equipId != 0)
        {
            StartCoroutine(atlasManager.SetEquipListAtlas(go, equipId));
        }
        else
        {
            if (atlasCommon == null)
            {
                atlasCommon = Resources.Load<UIAtlas>("Atlases/common");
            }
            uiSprite.atlas = atlasManager.GetUnitFaceAtlas(0);
            uiSprite.spriteName = "blank-hd";
        }
    }
    #endregion

    #region Public
    public void SetEditToListObject(GameObject obj)
    {
        // Lets the menu object record which party slot or equipment icon opened the list.
        // TapObject sets the same field directly.
        EditToListObject = obj;
    }

    public GameObject GetEditToListObject()
    {
        return EditToListObject;
    }

    private void SetUnitBlank(GameObject unitObj)
    {
        // Blanking hides the level, param and id labels and zeroes rarity and lock. The stored
        // unit id itself is not changed.
        if (unitObj == null) return;
        SetUnitFace(unitObj, 0);
        unitObj.transform.FindChild("LabelLv").gameObject.SetActive(false);
        unitObj.transform.FindChild("LabelParam").gameObject.SetActive(false);
        unitObj.transform.FindChild("LabelUnitId").gameObject.SetActive(false);
        unitObj.transform.FindChild("LabelLv").gameObject.SetActive(false);
        UnitUtil.SetUnitRare(unitObj, 0);
        UnitUtil.SetUnitLock(unitObj, 0);
    }
    #endregion

    #region Display Control
    private void SetPanel(eUnitEditPage pageType)
    {
        // A request for Edit while a list is showing starts DispListWindowBegin, and a request for
        // a list while on Edit starts UnDispListWindowBegin. Other combinations do nothing.
        if (pageType == eUnitEditPage.Edit)
        {
            if (CurrentPageStatus == eUnitEditPage.UnitList || CurrentPageStatus == eUnitEditPage.EquipList)
            {
                DispListWindowBegin();
            }
        }
        else if (pageType == eUnitEditPage.UnitList)
        {
            if (CurrentPageStatus == eUnitEditPage.Edit)
            {
                UnDispListWindowBegin();
            }
        }
        else if (pageType == eUnitEditPage.EquipList)
        {
            if (CurrentPageStatus == eUnitEditPage.Edit)
            {
                UnDispListWindowBegin();
            }
        }
    }

    private void DispListWindowBegin()
    {
        // Before fading in, every list frame is re-tinted against the current party and cost. If
        // the list was never built, the method returns before the fade starts.
        if (CurrentEditType == eUnitEditType.Unit)
        {
            if (MemberUnitFrameList == null) return;
            foreach (GameObject go in MemberUnitFrameList)
            {
                SetUnitFaceOption(go);
            }
        }
        else
        {
            if (MemberEquipFrameList == null) return;
            foreach (GameObject go in MemberEquipFrameList)
            {
                SetEquipFaceOption(go);
            }
        }
        // Fades the cover from 0 to 1 and blocks input. OnFinishTweenBlind then switches the page
        // and clears the block.
        TweenAlpha tweenAlpha = mSpriteFade.GetComponent<TweenAlpha>();
        tweenAlpha.from = 0.0f;
        tweenAlpha.to = 1.0f;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = true;
        mSpriteFade.SetActive(true);
        isMovingDisplay = true;
    }

    private void SetUnitFaceOption(GameObject unitObj)
    {
        // Tints a list frame by priority: grey for special units or units already in the shown
        // party, reddish when the pick would exceed the cost limit, and white otherwise.
        int id = UnitUtil.GetUnitId(unitObj);
        ArrayList list = new ArrayList();
        for (int i = 0; i < 7; i++)
        {
            GameObject unitObj2 = PartyUnitFrameList[CurrentPartyPos - 1, i];
            list.Add(UnitUtil.GetUnitId(unitObj2));
        }

        t_member_units_with_master t_unit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
        // The cost is taken from the master unit record. The total and maximum come from the
        // status label's "total/max" text.
        int unitCost = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[t_unit.m_unit_id].cost;
        string totalCostText = mObjectPartyStatus.transform.FindChild("LabelCost").GetComponent<UILabel>().text;
        string[] totalCostText2 = totalCostText.Split('/');
        int totalCost = 0;
        int.TryParse(totalCostText2[0], out totalCost);
        int maxCost = 0;
        int.TryParse(totalCostText2[1], out maxCost);
        int editCost = 0;
        // The unit in the slot being replaced frees its cost. Example: 45/50 with a 10-cost pick
        // replacing a 6-cost unit gives 45 + 10 - 6 = 49 ≤ 50, so the frame stays white.
        if (EditToListObject != null)
        {
            int cEditId = UnitUtil.GetUnitId(EditToListObject);
            if (cEditId != 0)
            {
                t_member_units_with_master mem = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[cEditId];
                editCost = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[mem.m_unit_id].cost;
            }
        }

        if (SUJDefinition.isSpecialUnit(t_unit.m_unit_id))
        {
            unitObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
        else if (list.Contains(id))
        {
            unitObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
        else if (totalCost + unitCost - editCost > maxCost)
        {
            unitObj.GetComponent<UIWidget>().color = new Color(0.5f, 0.25f, 0.25f);
        }
        else
        {
            unitObj.GetComponent<UIWidget>().color = new Color(1f, 1f, 1f);//Normal
        }
    }

    private void SetEquipFaceOption(GameObject equipObj)
    {
        int id = UnitUtil.GetUnitId(equipObj);
        ArrayList list = new ArrayList();
        // Collects the equipment ids of all five parties, so equipment fitted to any party is
        // greyed out, not just equipment on the shown party.
        for (int i = 0; i < PartyEquipFrameList.Length; i++)
        {
            GameObject _equipObj = PartyEquipFrameList[i].transform.FindChild("SpriteEquipBg1").gameObject;
            list.Add(UnitUtil.GetUnitId(_equipObj));
        }
        t_member_equips_with_master t_equip = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[id];
        int equipCost = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[t_equip.m_equip_id].cost;
        string totalCostText = mObjectPartyStatus.transform.FindChild("LabelCost").GetComponent<UILabel>().text;
        string[] totalCostText2 = totalCostText.Split('/');
        int totalCost = 0;
        int.TryParse(totalCostText2[0], out totalCost);
        int maxCost = 0;
        int.TryParse(totalCostText2[1], out maxCost);
        int editCost = 0;
        if (EditToListObject != null)
        {
            int cEditId = UnitUtil.GetUnitId(EditToListObject);
            if (cEditId != 0)
            {
                // The cost of the equipment being replaced is subtracted only while the edit flag
                // from SetUnitByListToEdit is set.
                if (PlayerPrefs.GetInt("UnitEdit.PartyDecide") != 0)
                {
                    t_member_equips_with_master mem = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[cEditId];
                    editCost = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[mem.m_equip_id].cost;
                }
            }
        }

        if (SUJDefinition.isSpecialEquip(t_equip.m_equip_id))
        {
            equipObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
        else if (list.Contains(id))
        {
            equipObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
        else if (totalCost + equipCost - editCost > maxCost)
        {
            equipObj.GetComponent<UIWidget>().color = new Color(0.5f, 0.25f, 0.25f);
        }
        else
        {
            equipObj.GetComponent<UIWidget>().color = new Color(1f, 1f, 1f);
        }
    }

    private int GetDeckId(int deckPos)
    {
        // Maps a one-based position to the deck key at that place in the deck list's key
        // enumeration. A position past the end returns 0.
        int pos = 1;
        foreach (int deckId in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
        {
            if (pos == deckPos) return deckId;
            pos++;
        }
        return 0;
    }

    private int GetDeckPos(int deckId)
    {
        // Inverse of GetDeckId. It returns the one-based place of deckId in the key enumeration,
        // or 0 when the id is absent.
        int pos = 1;
        foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
        {
            if (id == deckId) return pos;
            pos++;
        }
        return 0;
    }

    private void UnDispListWindowBegin()
    {
        // Uses the same fade as DispListWindowBegin, so the page to show is decided by
        // OnFinishTweenBlind from CurrentPageStatus. This path also posts the party.
        TweenAlpha tweenAlpha = mSpriteFade.GetComponent<TweenAlpha>();
        tweenAlpha.from = 0.0f;
        tweenAlpha.to = 1.0f;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = true;
        mSpriteFade.SetActive(true);
        isMovingDisplay = true;
        PartyDecide();
    }

    public void OnFinishTweenBlind()
    {
        // End of the fade. From Edit it shows the list for CurrentEditType, and from a list it
        // returns to Edit. The previous page is recorded, and the cover and input block are
        // cleared.
        if (CurrentPageStatus == eUnitEditPage.Edit)
        {
            if (CurrentEditType == eUnitEditType.Unit)
            {
                DispPanel(eUnitEditPage.UnitList);
                CurrentPageStatus = eUnitEditPage.UnitList;
            }
            else
            {
                DispPanel(eUnitEditPage.EquipList);
                CurrentPageStatus = eUnitEditPage.EquipList;
            }
            CurrentPageStatusPre = eUnitEditPage.Edit;
            mSpriteFade.SetActive(false);
            isMovingDisplay = false;
        }
        else if (CurrentPageStatus == eUnitEditPage.UnitList || CurrentPageStatus == eUnitEditPage.EquipList)
        {
            CurrentPageStatus = eUnitEditPage.Edit;
            if (CurrentEditType == eUnitEditType.Unit)
            {
                CurrentPageStatusPre = eUnitEditPage.UnitList;
            }
            else
            {
                CurrentPageStatusPre = eUnitEditPage.EquipList;
            }
            DispPanel(eUnitEditPage.Edit);
            mSpriteFade.SetActive(false);
            isMovingDisplay = false;
        }
    }
    #endregion

    public void DispPanel(eUnitEditPage status)
    {
        // All three panels and both list headers, top and bottom, are hidden first, so exactly the
        // requested page's objects stay active.
        mPanelEditMain.SetActive(false);
        mPanelEquipList.SetActive(false);
        mPanelUnitList.SetActive(false);
        GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
        GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
        GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
        GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
        switch (status)
        {
            case eUnitEditPage.Edit:
                mPanelEditMain.SetActive(true);
                break;
            case eUnitEditPage.EquipList:
                GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
                GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
                mPanelEquipList.SetActive(true);
                break;
            case eUnitEditPage.UnitList:
                GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
                GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
                mPanelUnitList.SetActive(true);
                break;
        }
    }

    private void MovePartyWindowRight()
    {
        // Without a move in progress, party 1 stays put. The outgoing window slides from x 0 to
        // 700 while the previous one enters from -700. For example, at party 3, tween index 2
        // slides out, index 1 slides in, and CurrentPartyPos becomes 2.
        if (CurrentPartyPos <= 1 && isMovingDisplay == false)
        {
            // 一番最初のDeckでスワイプしてもパーティを移動しない。
            CurrentPartyPos = 1;
            return;
        }
        isMovingDisplay = true;
        int nextPos = CurrentPartyPos - 1;
        SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE, 0.0f, false);
        PartyTweenPositionList[CurrentPartyPos - 1].from.x = 0.0f;
        PartyTweenPositionList[CurrentPartyPos - 1].to.x = 700.0f;
        PartyTweenPositionList[CurrentPartyPos - 1].ResetToBeginning();
        PartyTweenPositionList[nextPos - 1].from.x = -700.0f;
        PartyTweenPositionList[nextPos - 1].to.x = 0.0f;
        PartyTweenPositionList[nextPos - 1].ResetToBeginning();
        PartyTweenPositionList[CurrentPartyPos - 1].enabled = true;
        PartyTweenPositionList[nextPos - 1].enabled = true;
        CurrentPartyPos = nextPos;
        // After the position changes, the title, totals, arrows and page dots are refreshed for
        // the new party.
        SetPartyText();
        SetCurrentPartyTotalStatus();
        SetArrowEnable();
        SetPageDot();
        SetCurrentPartyTotalStatus();
    }

    private void MovePartyWindowLeft()
    {
        // Mirror of MovePartyWindowRight. Without a move in progress party 5 stays put, and
        // otherwise the current window slides to -700 while the next enters from 700.
        if (CurrentPartyPos >= 5 && isMovingDisplay == false)
        {
            // 最後のDeckでスワイプしてもパーティを移動しない。
            CurrentPartyPos = 5;
            return;
        }
        isMovingDisplay = true;
        int nextPos = CurrentPartyPos + 1;
        SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE, 0.0f, false);
        PartyTweenPositionList[CurrentPartyPos - 1].from.x = 0.0f;
        PartyTweenPositionList[CurrentPartyPos - 1].to.x = -700.0f;
        PartyTweenPositionList[CurrentPartyPos - 1].ResetToBeginning();
        PartyTweenPositionList[nextPos - 1].from.x = 700.0f;
        PartyTweenPositionList[nextPos - 1].to.x = 0.0f;
        PartyTweenPositionList[nextPos - 1].ResetToBeginning();
        PartyTweenPositionList[CurrentPartyPos - 1].enabled = true;
        PartyTweenPositionList[nextPos - 1].enabled = true;
        CurrentPartyPos = nextPos;
        SetPartyText();
        SetCurrentPartyTotalStatus();
        SetArrowEnable();
        SetPageDot();
        SetCurrentPartyTotalStatus();
    }

    private void TapObject()
    {
        // Dispatches a tap on the stored target. On Edit, a unit slot or the equipment icon opens
        // the matching list, and a tap on LabelParam cycles the shown stat.
        if (CurrentButton == null)
        {
            return;
        }

        if (CurrentPageStatus == eUnitEditPage.Edit)
        {
            if (CurrentButton.name.StartsWith("UnitEdit_UnitInfo"))
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
                CurrentEditType = eUnitEditType.Unit;
                EditToListObject = CurrentButton;
                DispListWindowBegin();
            }
            else if (CurrentButton.name == "LabelParam")
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
                SetEditParam(false);
            }
            else if (CurrentButton.name.StartsWith("SpriteEquipBg1"))
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
                CurrentEditType = eUnitEditType.Equip;
                EditToListObject = CurrentButton;
                DispListWindowBegin();
            }
        }
        else if (CurrentPageStatus == eUnitEditPage.UnitList)
        {
            // In a list, a frame of the matching kind is applied through SetUnitByListToEdit. The
            // list closes only when the pick is accepted, and a refused pick leaves the list open.
            if (CurrentButton.name.StartsWith("UnitEdit_ListedUnitInfo"))
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
                if (SetUnitByListToEdit())
                {
                    CurrentButton = null;
                    UnDispListWindowBegin();
                }
            }
        }
        else if (CurrentPageStatus == eUnitEditPage.EquipList)
        {
            if (CurrentButton.name.StartsWith("UnitEdit_ListedEquipInfo"))
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
                if (SetUnitByListToEdit())
                {
                    CurrentButton = null;
                    UnDispListWindowBegin();
                }
            }
        }
    }

    private void TapAndHoldObject()
    {
        if (CurrentButton == null)
        {
            return;
        }
        // Holds only act on frames that have a LabelUnitId child. The id is parsed from that
        // label's text, and a missing or zero id does nothing.
        if (CurrentButton.transform.FindChild("LabelUnitId") == null)
        {
            return;
        }
        if (isMovingDisplay == false && CurrentButton != null)
        {
            if (CurrentButton.name.StartsWith("UnitEdit_UnitInfo") || CurrentButton.name.StartsWith("UnitEdit_ListedUnitInfo"))
            {
                int id = 0;
                int.TryParse(CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out id);
                if (id == 0)
                {
                    return;
                }
                // Party slots and listed units open the unit detail panel found in the scene.
                // Listed equipment instantiates a separate detail panel under this object's
                // parent, and the party equipment icon opens the equipment detail.
                Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
                detail.UnitLocalDetail(id, false, null, "UnitEdit");
                CurrentButton = null;
            }
            else if (CurrentButton.name.StartsWith("UnitEdit_ListedEquipInfo"))
            {
                int id = 0;
                int.TryParse(CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out id);
                if (id == 0)
                {
                    return;
                }
                GameObject panel = Instantiate(panelLocalUserDetail) as GameObject;
                panel.transform.parent = transform.parent.transform;
                panel.transform.FindChild("PanelLocalDetailManager").GetComponent<PanelLocalDetailManager>().setEquipData(id, false, null, "UnitEdit");
                CurrentButton = null;
            }
            else if (CurrentButton.name.StartsWith("SpriteEquipBg1"))
            {
                int id = 0;
                int.TryParse(CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out id);
                if (id == 0)
                {
                    return;
                }
                Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
                detail.EquipLocalDetail(id, false, null, "UnitEdit");
                CurrentButton = null;
            }
        }
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    private void Start()
    {

        // Shifts the top and bottom bars apart by half the difference from a 960 reference height.
        // For example, a manual height of 1136 gives (1136 - 960) / 2 = 88 with integer division,
        // so the top moves up 88 and the bottom moves down 88.
        int manualHeight = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;

        GUIPanelTop.transform.localPosition = GUIPanelTop.transform.localPosition + new Vector3(0, (manualHeight - 960) / 2);
        GUIPanelBottom.transform.localPosition = GUIPanelBottom.transform.localPosition - new Vector3(0, (manualHeight - 960) / 2);

        Utility.SetLabelText(GUIPanelTop, "Titlebar/Label", "編成");

        // The atlas cache manager is optional. Without it, face and equipment setters leave
        // sprites unchanged except for SetEquipFace's blank case.
        if (GameObject.Find("SUJAtlasCacheManager") != null)
        {
            atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        }
        // The main deck's position becomes the shown party and is also stored as the dungeon party
        // preference.
        CurrentPartyPos = new TMember().GetMainDeckPosition();
        Debug.Log("メインデッキID:" + CurrentPartyPos);
        PlayerPrefs.SetInt("Dungeon.PartyId", CurrentPartyPos);
        PlayerPrefs.Save();
        PartyTweenPositionList = new TweenPosition[]{mObjectParty1.GetComponent<TweenPosition>(),
													 mObjectParty2.GetComponent<TweenPosition>(),
													 mObjectParty3.GetComponent<TweenPosition>(),
													 mObjectParty4.GetComponent<TweenPosition>(),
													 mObjectParty5.GetComponent<TweenPosition>()};
        PageDotSpriteList = new UISprite[]{mObjectPageScroll.transform.FindChild("SpriteDot1").GetComponent<UISprite>(),
                                        mObjectPageScroll.transform.FindChild("SpriteDot2").GetComponent<UISprite>(),
                                        mObjectPageScroll.transform.FindChild("SpriteDot3").GetComponent<UISprite>(),
                                        mObjectPageScroll.transform.FindChild("SpriteDot4").GetComponent<UISprite>(),
                                        mObjectPageScroll.transform.FindChild("SpriteDot5").GetComponent<UISprite>()};
        // Lookups must be built before any data is shown, since every setter below indexes these
        // arrays. Each party window must have children UnitEdit_UnitInfo1 to UnitEdit_UnitInfo7,
        // UnitEdit_EquipX and its SpriteEquipBg1.
        PartyUnitFrameList = new GameObject[,]{
            {mObjectParty1.transform.FindChild("UnitEdit_UnitInfo1").gameObject,
             mObjectParty1.transform.FindChild("UnitEdit_UnitInfo2").gameObject,
             mObjectParty1.transform.FindChild("UnitEdit_UnitInfo3").gameObject,
             mObjectParty1.transform.FindChild("UnitEdit_UnitInfo4").gameObject,
             mObjectParty1.transform.FindChild("UnitEdit_UnitInfo5").gameObject,
             mObjectParty1.transform.FindChild("UnitEdit_UnitInfo6").gameObject,
             mObjectParty1.transform.FindChild("UnitEdit_UnitInfo7").gameObject},
            {mObjectParty2.transform.FindChild("UnitEdit_UnitInfo1").gameObject,
             mObjectParty2.transform.FindChild("UnitEdit_UnitInfo2").gameObject,
             mObjectParty2.transform.FindChild("UnitEdit_UnitInfo3").gameObject,
             mObjectParty2.transform.FindChild("UnitEdit_UnitInfo4").gameObject,
             mObjectParty2.transform.FindChild("UnitEdit_UnitInfo5").gameObject,
             mObjectParty2.transform.FindChild("UnitEdit_UnitInfo6").gameObject,
             mObjectParty2.transform.FindChild("UnitEdit_UnitInfo7").gameObject},
            {mObjectParty3.transform.FindChild("UnitEdit_UnitInfo1").gameObject,
             mObjectParty3.transform.FindChild("UnitEdit_UnitInfo2").gameObject,
             mObjectParty3.transform.FindChild("UnitEdit_UnitInfo3").gameObject,
             mObjectParty3.transform.FindChild("UnitEdit_UnitInfo4").gameObject,
             mObjectParty3.transform.FindChild("UnitEdit_UnitInfo5").gameObject,
             mObjectParty3.transform.FindChild("UnitEdit_UnitInfo6").gameObject,
             mObjectParty3.transform.FindChild("UnitEdit_UnitInfo7").gameObject},
            {mObjectParty4.transform.FindChild("UnitEdit_UnitInfo1").gameObject,
             mObjectParty4.transform.FindChild("UnitEdit_UnitInfo2").gameObject,
             mObjectParty4.transform.FindChild("UnitEdit_UnitInfo3").gameObject,
             mObjectParty4.transform.FindChild("UnitEdit_UnitInfo4").gameObject,
             mObjectParty4.transform.FindChild("UnitEdit_UnitInfo5").gameObject,
             mObjectParty4.transform.FindChild("UnitEdit_UnitInfo6").gameObject,
             mObjectParty4.transform.FindChild("UnitEdit_UnitInfo7").gameObject},
            {mObjectParty5.transform.FindChild("UnitEdit_UnitInfo1").gameObject,
             mObjectParty5.transform.FindChild("UnitEdit_UnitInfo2").gameObject,
             mObjectParty5.transform.FindChild("UnitEdit_UnitInfo3").gameObject,
             mObjectParty5.transform.FindChild("UnitEdit_UnitInfo4").gameObject,
             mObjectParty5.transform.FindChild("UnitEdit_UnitInfo5").gameObject,
             mObjectParty5.transform.FindChild("UnitEdit_UnitInfo6").gameObject,
             mObjectParty5.transform.FindChild("UnitEdit_UnitInfo7").gameObject}
        };
        PartyEquipFrameList = new GameObject[]{mObjectParty1.transform.FindChild("UnitEdit_EquipX").gameObject,
											  mObjectParty2.transform.FindChild("UnitEdit_EquipX").gameObject,
											  mObjectParty3.transform.FindChild("UnitEdit_EquipX").gameObject,
											  mObjectParty4.transform.FindChild("UnitEdit_EquipX").gameObject,
											  mObjectParty5.transform.FindChild("UnitEdit_EquipX").gameObject};

        // The order matters: party frames are filled before totals, totals before the list builds,
        // because the list tints parse the status label, and sort settings are restored before the
        // lists are sorted.
        SetPartyData(0);
        SetCurrentPartyTotalStatus();
        InitSortParam();
        SortUnitList();
        SortEquipList();
        SetArrowEnable(CurrentPartyPos);
        SetPageDot();
        mLabelPartyNum.GetComponent<UILabel>().text = string.Format("Party{0}", CurrentPartyPos);
        MovePartyWindowInit();
        SetPartyText();

		// The frame delay lets Update skip its first ten frames before the start-up phases begin.
		wait = 10;
    }

    private int GetCenterId()
    {
        // Reads the scroll view's centered child and returns the sixth character of its name as a
        // number. The name must have a digit at that place.
        var scrollView = mPanelEditMain.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        var id = scrollView.GetComponent<UICenterOnChild>().centeredObject.name;
        var num = int.Parse(id.Substring(5, 1));
        return num;
    }

    private void SetPartyText()
    {
        // The title gains a marker suffix when the shown party is the main deck. It is refreshed
        // after moves and after a successful decide.
        var mainDeckPos = new TMember().GetMainDeckPosition();
        Debug.Log("mainDeck:" + mainDeckPos + "   CurrentPartyPos:" +CurrentPartyPos);
        mObjectPageScroll.transform.FindChild("LabelPartyNum").GetComponent<UILabel>().text = mainDeckPos == CurrentPartyPos ? string.Format("Party {0}(設定中)", CurrentPartyPos) : string.Format("Party {0}", CurrentPartyPos);
    }

    private void SetArrowEnable()
    {
        // Arrow visibility for the shown party. The left arrow is hidden at 1, the right arrow at
        // 5, and both show in between. This overload finds the arrows by child name.
        if (CurrentPartyPos == 1)
        {
            mObjectPageScroll.transform.FindChild("SpriteArrowLeft").gameObject.SetActive(false);
            mObjectPageScroll.transform.FindChild("SpriteArrowRight").gameObject.SetActive(true);
        }
        else if (CurrentPartyPos == 5)
        {
            mObjectPageScroll.transform.FindChild("SpriteArrowLeft").gameObject.SetActive(true);
            mObjectPageScroll.transform.FindChild("SpriteArrowRight").gameObject.SetActive(false);
        }
        else
        {
            mObjectPageScroll.transform.FindChild("SpriteArrowLeft").gameObject.SetActive(true);
            mObjectPageScroll.transform.FindChild("SpriteArrowRight").gameObject.SetActive(true);
        }
    }

    private void SetPageDot()
    {
        // Resets the first highlighted dot, then highlights the dot for CurrentPartyPos, so only
        // one dot is highlighted when at most one was before.
        foreach (UISprite spr in PageDotSpriteList)
        {
            if (spr.spriteName == "unitmake_pageposion_2")
            {
                spr.spriteName = "unitmake_pageposion_1";
                break;
            }
        }
        PageDotSpriteList[CurrentPartyPos - 1].spriteName = "unitmake_pageposion_2";
    }

    public void OnClickButtonToYes()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
        // Resets the edit flag, reloads the main deck position, rebuilds all party frames and both
        // lists from stored data, then hides the confirmation popup.
        PlayerPrefs.SetInt("UnitEdit.PartyDecide", 0);
        PlayerPrefs.Save();

        CurrentPartyPos = new TMember().GetMainDeckPosition();
        PlayerPrefs.SetInt("Dungeon.PartyId", CurrentPartyPos);
        PlayerPrefs.Save();
        SetPartyData(0);
        SetCurrentPartyTotalStatus();
        InitSortParam();
        SortUnitList();
        SortEquipList();
        transform.parent.FindChild("Popup/PanelDecide").gameObject.SetActive(false);

    }

    public void OnClickButtonToNo()
    {
        // Only plays the cancel sound and hides the popup. Party frames and flags are left as they
        // are.
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
        transform.parent.FindChild("Popup/PanelDecide").gameObject.SetActive(false);

    }

    public void SetArrowEnable(int position)
    {
        // Same arrow rule as SetArrowEnable(), applied to the serialized arrow references for an
        // explicit position.
        if (position == 1)
        {
            mSpriteArrowLeft.SetActive(false);
            mSpriteArrowRight.SetActive(true);
        }
        else if (position == 5)
        {
            mSpriteArrowLeft.SetActive(true);
            mSpriteArrowRight.SetActive(false);
        }
        else
        {
            mSpriteArrowLeft.SetActive(true);
            mSpriteArrowRight.SetActive(true);
        }
    }

    /// <summary>
    /// 管理状態による更新処理。
    /// </summary>
    private void Update()
    {
		// Start sets the frame countdown, and input is ignored until it reaches zero.
		if(wait > 0){
			wait--;
			return;
		}

        if (myStatus == ManagerStatus.Init)
        {
            myStatus = ManagerStatus.Open;

        }
        else if (myStatus == ManagerStatus.Open)
        {
            myStatus = ManagerStatus.Play;
            GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();

        }
        else if (myStatus == ManagerStatus.Play && !isMovingDisplay && InputManager.Instance != null)
        {
            // On Edit, tap, hold and swipes are tested in that order, and only the first that
            // fires is handled. A swipe resets the input state and clears the target before
            // sliding the party window.
            if (CurrentPageStatus == eUnitEditPage.Edit)
            {
                if (InputManager.Instance.Tap(ref pos))
                {
                    TapObject();
                }
                else if (InputManager.Instance.TapAndHold(ref pos, ref param))
                {
                    TapAndHoldObject();
                }
                else if (InputManager.Instance.SwipeRight(ref pos))
                {
                    InputManager.Instance.state = InputManager.eState.None;
                    CurrentButton = null;
                    MovePartyWindowRight();
                }
                else if (InputManager.Instance.SwipeLeft(ref pos))
                {
                    InputManager.Instance.state = InputManager.eState.None;
                    CurrentButton = null;
                    MovePartyWindowLeft();
                }
            }
            else if (CurrentPageStatus == eUnitEditPage.UnitList || CurrentPageStatus == eUnitEditPage.EquipList)
            {
            	/// 管理画面でスワイプにした場合リストまで戻ってしまい使い勝手が悪いため“SwipeRight”の判定を消します。
                if (InputManager.Instance.Tap(ref pos))
                {
                    TapObject();
                }
                else if (InputManager.Instance.TapAndHold(ref pos, ref param))
                {
                    TapAndHoldObject();
                }
            }
        }
    }
}
