/*
 * Runs the limit-break screen. The player picks an owned unit or equipment item as the target, the
 * required material copies fill in automatically, a preview shows cost and experience, and a
 * request is posted to the server. Start caches the member unit, equipment and deck dictionaries
 * from DataManager, restores the saved sort options, builds both scrollable grids and shows the
 * top page; Update then routes taps and holds to TapObject and TapAndHoldObject once two startup
 * frames pass. Page changes go through a fade: DispListWindowBegin or UnDispListWindowBegin sets
 * isMovingDisplay, and OnFinishTweenBlind moves CurrentPageStatus and calls DispPanel. Choosing a
 * target runs SetBaseStatus, SetMaterials and SetBaseSozaiStatus in that order, and all three
 * share TrainingSozaiList. A successful server reply reloads the lists, seats the target again and
 * starts the effect animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One component holds all screen state. Unit mode and equipment mode share the same target frame,
/// ten material frames and parameter labels, and CurrentLimitBreakType decides which dictionaries
/// and icons they show.
/// </summary>
public class UnitLimitBreakManager : MonoBehaviour
{
    /// <summary>
    /// Startup phases read only by Update: Init and Open each last one frame, and only Play accepts
    /// input.
    /// </summary>
    enum ManagerStatus
    {
        Init,
        Open,
        Play
    }

    public enum eUnitLimitBreakType
    {
        Unit = 0,
        Equip
    };

    /// <summary>
    /// Pages of the screen. Training is an alias with the same value 0 as LimitBreak, so either
    /// name matches the top page in comparisons and in the DispPanel switch.
    /// </summary>
    public enum eUnitLimitBreakStatus
    {
        LimitBreak = 0,
        Training = LimitBreak, // the top page, as InterfaceMenusUnitLimitBreak names it
        UnitList,
        EquipList,
        Result,
        Effect
    };

    /// <summary>
    /// Unit list sort keys. OnClickSortOption cycles through them in declaration order, and their
    /// numeric values are what SaveSortOption stores and InitSortParam reads back.
    /// </summary>
    public enum eSortType
    {
        ATK = 0,
        COST,
        GET,
        HP,
        LV,
        RARE
    };

    /// <summary>
    /// Unit element filter. SortUnitList maps nature_type 1 to 4 onto FIRE, WATER, EARTH and WIND,
    /// which equal these enum values.
    /// </summary>
    public enum eSortAttribute
    {
        ALL = 0,
        FIRE,
        WATER,
        EARTH,
        WIND
    };

    public enum eSortTypeEquip
    {
        COST = 0,
        GET,
        LV,
        RARE
    }

    /// <summary>
    /// Sort direction. HIGH reverses the ascending SortedList order so the largest keys come first;
    /// ROW keeps the ascending order.
    /// </summary>
    public enum eSortHighRow
    {
        HIGH = 0,
        ROW
    }

    /// <summary>
    /// Equipment skill-type filter. SortEquipList maps member type 1 to ATK, 2 to DEF, 3 to HEAL
    /// and 4 to HELP, so for type codes 2 and 3 the code is not the enum's own numeric value.
    /// </summary>
    public enum eSortAttributeEquip
    {
        ALL = 0,
        ATK,
        HEAL,
        DEF,
        HELP
    };

    public enum eSortHighRowEquip
    {
        HIGH = 0,
        ROW
    }

    private const int UNIT_MIX_LV_RATE = 50;
    private const int UNIT_MIX_MAX_MONEY = 20000;
    /// <summary>
    /// Gold per rarity point for each limit step, multiplied in CalcMoney by the step about to be
    /// taken.
    /// </summary>
    private const int UNIT_LIMIT_RATE = 2500;
    /// <summary>
    /// GetTrainingSkillUpPer reuses this as the 100-point cap on the summed skill-up percentage.
    /// </summary>
    private const int UNIT_SELL_LV_RATE = 100;

    private const string TextUnit = "ユニット";
    private const string TextEquip = "装備";

    /// <summary>
    /// Local x positions of the four grid columns, 154 apart. SetListedUnitInfo and
    /// SetListedEquipInfo pick one from the frame index modulo 4.
    /// </summary>
    private const int columnAX = -254;
    private const int columnBX = -100;
    private const int columnCX = 54;
    private const int columnDX = 208;
    /// <summary>
    /// Local y positions of the first three rows, 150 apart. Each row after the third sits
    /// rowBehind further down per extra row, so row index 3 lands at -146 + -150 = -296.
    /// </summary>
    private const int row0Y = 154;
    private const int row1Y = 4;
    private const int row2Y = -146;
    private const int rowBehind = -150;

    // Top Page.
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

    /// <summary>
    /// Target slot on the top page. Its LabelUnitId child holds the selected member id, which other
    /// methods read back through UnitUtil.GetUnitId or by parsing the label text.
    /// </summary>
    [SerializeField]
    private GameObject mObjectTargetFrame;
    /// <summary>
    /// The ten material slots. Start gathers them into SozaiFrameList in this numeric order, and
    /// SetMaterials fills them in that order.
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

    // Training Page
    private GameObject[] SozaiFrameList;

    // Training Params.
    public eUnitLimitBreakType CurrentLimitBreakType;
    /// <summary>
    /// The page being shown, as tracked by OnFinishTweenBlind and Start. DispPanel does not update
    /// it, so every caller keeps it in step itself.
    /// </summary>
    private eUnitLimitBreakStatus CurrentPageStatus;
    /// <summary>
    /// Chooses which list OnFinishTweenBlind opens from the top page: UnitList opens the unit list
    /// and any other value opens the equipment list. Start sets it to UnitList.
    /// </summary>
    public eUnitLimitBreakStatus NextPageStatus;
    private eUnitLimitBreakStatus CurrentPageStatusPre;
    /// <summary>
    /// The frame the player last touched. Update dispatches input only while it is non-null, and
    /// TapObject and TapAndHoldObject read its name and LabelUnitId.
    /// </summary>
    private GameObject CurrentButton;

    /// <summary>
    /// True from the start of a fade until OnFinishTweenBlind completes a page change. While it is
    /// set, Update ignores taps and holds.
    /// </summary>
    private bool isMovingDisplay;

    // Explain Panel
    [SerializeField]
    private GameObject mLabelTrainingExplain;

    [SerializeField]
    private GameObject mAlertNoMaterial;
    [SerializeField]
    private GameObject mAlertNoMoney;

    /// <summary>
    /// Level master table. GetUpperLevel loads it on first use and keeps it.
    /// </summary>
    private Dictionary<int, m_level_units> AllLevelUnitList;
    /// <summary>
    /// Holds the material slot frames (not ids) that contain an owned copy. It is null until
    /// SetMaterials runs, and InitPanelTraining and both sort methods set it back to null.
    /// GetTrainingExp and SetUnitTrainingResult get each member id by reading the frame's
    /// LabelUnitId.
    /// </summary>
    private ArrayList TrainingSozaiList;

    // List Params.
    [SerializeField]
    private GameObject UnitFramePrefab;
    [SerializeField]
    private GameObject UnitListScrollView;
    [SerializeField]
    private GameObject EquipFramePrefab;
    [SerializeField]
    private GameObject EquipListScrollView;

    /// <summary>
    /// Start finds this by object name. It stays null when no such object exists, and then
    /// SetUnitFace and SetEquipFace leave non-blank icons as they were.
    /// </summary>
    private SUJAtlasCacheManager atlasManager;

    /// <summary>
    /// Receives the UIButtonMessage that is added to every list frame.
    /// </summary>
    [SerializeField]
    private GameObject mInterfaceMenusUnitTraining;

    /// <summary>
    /// Unit sort state. InitSortParam overwrites it from PlayerPrefs before the first sort; these
    /// defaults remain only when a stored value is outside the recognised range.
    /// </summary>
    public eSortAttribute sortAttribute = eSortAttribute.ALL;
    public eSortHighRow sortHighRow = eSortHighRow.HIGH;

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

    [SerializeField]
    private GameObject mLabelUnitHavingText;
    [SerializeField]
    private GameObject mLabelEquipHavingText;

    /// <summary>
    /// Remaining sort state, with the same rule: InitSortParam replaces these defaults whenever the
    /// stored value is recognised.
    /// </summary>
    public eSortType sortType = eSortType.GET;
    public eSortAttributeEquip sortAttributeEquip = eSortAttributeEquip.ALL;
    public eSortTypeEquip sortTypeEquip = 0;
    public eSortHighRowEquip sortHighRowEquip = eSortHighRowEquip.ROW;

    [SerializeField]
    private GameObject panelLocalUserDetail;

    /// <summary>
    /// Caches of DataManager dictionaries keyed by member id, taken in Start. The unit and
    /// equipment caches are taken again after a successful limit break.
    /// </summary>
    private Dictionary<int, t_member_deck_seconds> AllPartyDataList;
    private Dictionary<int, t_member_units_with_master> AllMemberUnitList;
    private Dictionary<int, t_member_equips_with_master> AllMemberEquipList;

    /// <summary>
    /// Frames instantiated for the two grids, index-aligned with the sorted order. Every sort
    /// destroys and rebuilds them.
    /// </summary>
    private GameObject[] MemberUnitFrameList;
    private GameObject[] MemberEquipFrameList;

    [SerializeField]
    private GameObject GUIPanelTop;
    [SerializeField]
    private GameObject GUIPanelBottom;

    /// <summary>
    /// Scratch values passed by ref to InputManager.Tap and TapAndHold. GetObject then uses pos as
    /// the screen point for its raycast.
    /// </summary>
    float param;
    Vector3 pos = Vector3.zero;

    /// <summary>
    /// Startup phase that Update advances. wait counts Play frames to skip before input is read,
    /// and Start sets it to 0.
    /// </summary>
    private ManagerStatus myStatus = ManagerStatus.Init;
    private int wait;

    /* setter */

    public void SetCurrentButton(GameObject obj)
    {
        CurrentButton = obj;
    }

    /* getter */

    public eUnitLimitBreakStatus GetCurrentPageStatus()
    {
        return CurrentPageStatus;
    }

    /// <summary>
    /// 限界突破パネルを初期化します。
    /// </summary>
    public void InitPanelTraining()
    {
        // Resets the top page for the current mode. It hides the target and preview labels, greys
        // out the active mode's button, sets the title sprite and its width, and writes the prompt
        // to choose a target. Call it again whenever CurrentLimitBreakType changes, because every
        // sprite here depends on it.
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            mSpriteTargetParams.SetActive(false);
            mLabelTargetParams.SetActive(false);
            mLabelPreResultParams.SetActive(false);
            mSpriteButtonUnit.GetComponent<UISprite>().spriteName = "unit_gray_btn";
            mSpriteButtonEquip.GetComponent<UISprite>().spriteName = "equip_btn";
            mSpriteTargetTitle.GetComponent<UISprite>().spriteName = "maxup_base_unit_txt-hd";
            mSpriteTargetTitle.GetComponent<UISprite>().width = 232;
            mLabelTrainingExplain.GetComponent<UILabel>().text = string.Format("限界突破する{0}を選択してください", TextUnit);
        }
        else
        {
            mSpriteTargetParams.SetActive(false);
            mLabelTargetParams.SetActive(false);
            mLabelPreResultParams.SetActive(false);
            mSpriteButtonUnit.GetComponent<UISprite>().spriteName = "unit_btn";
            mSpriteButtonEquip.GetComponent<UISprite>().spriteName = "equip_gray_btn";
            mSpriteTargetTitle.GetComponent<UISprite>().spriteName = "maxup_base_equip_txt-hd";
            mSpriteTargetTitle.GetComponent<UISprite>().width = 220;
            mLabelTrainingExplain.GetComponent<UILabel>().text = string.Format("限界突破する{0}を選択してください", TextEquip);
        }
        // Without an argument this blanks the target slot and all ten material slots, each with id
        // 0.
        InitTargetFrame();

        // Clearing the material list and disabling the training button ensure nothing can be sent
        // until a new target is chosen.
        TrainingSozaiList = null;
        mLabelTrainingExplain.SetActive(true);
        SetButtonTraining(false);
    }

    /// <summary>
    /// 限界突破パネルの対象フレームを初期化します。
    /// </summary>
    private void InitTargetFrame(int unitId = 0)
    {
        // Id 0 blanks the slot. Any other id is looked up in the cached dictionary for the current
        // mode, and the dictionary indexer throws if the id is absent.
        if (unitId == 0)
        {
            UnitUtil.SetUnitLv(mObjectTargetFrame, 0);
            SetUnitFace(mObjectTargetFrame, 0);
            UnitUtil.SetUnitId(mObjectTargetFrame, 0);
            UnitUtil.SetUnitRare(mObjectTargetFrame, 0);
            InitSozaiFrame();
        }
        else
        {
            if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
            {
                t_member_units_with_master info = this.AllMemberUnitList[unitId];
                // 顔アイコンをセットする。
                SetUnitFace(mObjectTargetFrame, info.m_unit_id);
                UnitUtil.SetUnitId(mObjectTargetFrame, unitId);
                UnitUtil.SetUnitRare(mObjectTargetFrame, info.rare);

                InitSozaiFrame();

                /* 対象ユニットパラメータ */
                this.mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = info.name;
                this.mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = info.lv.ToString();
                this.mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = info.cost.ToString();
                // The HP and ATK labels are switched back on here because the equipment branch
                // hides them.
                this.mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(true);
                this.mLabelTargetParams.transform.FindChild("LabelUnitHp").GetComponent<UILabel>().text = info.hp.ToString();
                this.mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(true);
                this.mLabelTargetParams.transform.FindChild("LabelUnitAtk").GetComponent<UILabel>().text = info.atk.ToString();

                // Shows experience inside the current level as having/needed and sizes the
                // 178-wide bar from the same two values.
                this.mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = string.Format("{0}/{1}", GetUnitCurrentHavingExp(info), GetUnitCurrentLvExp(info));
                this.mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetUnitExpGageWidth(info, 178);
            }
            else
            {
                t_member_equips_with_master info = this.AllMemberEquipList[unitId];
                /* 対象ユニットパラメータ */
                this.mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = info.name;
                this.mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = info.lv.ToString();
                this.mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = info.cost.ToString();
                this.mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(false);
                this.mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(false);

                this.mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = string.Format("{0}/{1}", GetEquipCurrentHavingExp(info), GetEquipCurrentLvExp(info));
                this.mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetEquipExpGageWidth(info, 178);
                
            }
        }
    }

    /// <summary>
    /// ユニットの現在から次のレベルまでの必要な経験値を算出します。
    /// </summary>
    public int GetUnitCurrentLvExp(t_member_units_with_master unitInfo)
    {
        // Treats the level table as cumulative experience per level, so the span of the current
        // level is table[lv+1] - table[lv]. For example, entries of 400 at level 5 and 550 at
        // level 6 give 150 for a level 5 unit.
        if (unitInfo.max_lv == 1 && unitInfo.lv == 1)
        {
            // 経験値の倉庫なので常に0を返します。
            return 0;
        }
        // At max level there is no next entry to use, so this returns the span of the level just
        // reached, table[lv] - table[lv-1].
        if (unitInfo.max_lv == unitInfo.lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
        }
        return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
    }

    /// <summary>
    /// ユニットの現在から次のレベルまでの現在保持している経験値を算出します。
    /// </summary>
    public int GetUnitCurrentHavingExp(t_member_units_with_master unitInfo)
    {
        // Experience earned inside the current level is total exp minus the level's threshold.
        // With table[5] = 400 and exp 460 the result is 60, shown as 60/150 next to
        // GetUnitCurrentLvExp.
        if (unitInfo.max_lv == 1 && unitInfo.lv == 1)
        {
            // 経験値の倉庫なので常に0を返します。
            return 0;
        }
        // At max level this returns the full span, so the label reads span/span and the gauge
        // logic treats it as full.
        if (unitInfo.max_lv == unitInfo.lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
        }
        Debug.Log("unitInfo.max_lv:" + unitInfo.max_lv + ", unitInfo.lv:" + unitInfo.lv + ", nextexp:" + SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp + ", unitInfo.exp:" + unitInfo.exp);
        return unitInfo.exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
    }

    /// <summary>
    /// ユニットの現在から次のレベルまでの経験値をもとにゲージ幅を算出します。
    /// </summary>
    public int GetUnitExpGageWidth(t_member_units_with_master unitInfo, int gageWidth)
    {
        if (unitInfo.max_lv == 1 && unitInfo.lv == 1)
        {
            // 経験値の倉庫なので最大値を返します。
            return gageWidth;
        }
        if (unitInfo.max_lv == unitInfo.lv)
        {
            // レベルが最大値なので満タンを返します。
            return gageWidth;
        }
        // Both helpers are reached here only below max level, so currentLvExp comes from
        // table[lv+1] - table[lv].
        int currentLvExp = GetUnitCurrentLvExp(unitInfo);
        int currentHavingExp = GetUnitCurrentHavingExp(unitInfo);
        Debug.Log("currentHavingExp:" + currentHavingExp + ", currentLvExp:" + currentLvExp);

        // The having/needed ratio is passed to Utility.ToRoundDown with 2. If that yields 0.37, a
        // 178 gauge becomes (int)(178 * 0.37) = 65.
        float kirisute = (float)Utility.ToRoundDown(((float)currentHavingExp / (float)currentLvExp), 2);

        // A zero ratio is replaced by 0.001. With a 178 gauge the product (int)(178 * 0.001) is
        // still 0.
        if (kirisute == 0)
        {
            kirisute = 0.001f;
        }
        else if (kirisute >= 1)
        {
            // A ratio of 1 or more returns the full width, so the bar never grows past its frame.
            return gageWidth;
        }
        return (int)(((float)gageWidth) * kirisute);
    }

    /// <summary>
    /// ユニットの現在から次のレベルまでの必要な経験値を算出します。
    /// </summary>
    public int GetEquipCurrentLvExp(t_member_equips_with_master equipInfo)
    {
        // Same calculation as GetUnitCurrentLvExp, read from the equipment level table that
        // GetMLevelEquipList returns.
        if (equipInfo.max_lv == 1 && equipInfo.lv == 1)
        {
            // 経験値の倉庫なので常に0を返します。
            return 0;
        }
        if (equipInfo.max_lv == equipInfo.lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
        }
        return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv + 1].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
    }

    /// <summary>
    /// ユニットの現在から次のレベルまでの現在保持している経験値を算出します。
    /// </summary>
    public int GetEquipCurrentHavingExp(t_member_equips_with_master equipInfo)
    {
        // Mirrors GetUnitCurrentHavingExp. Both branches that return a value subtract thresholds
        // from the equipment level table.
        if (equipInfo.max_lv == 1 && equipInfo.lv == 1)
        {
            // 経験値の倉庫なので常に0を返します。
            return 0;
        }
        if (equipInfo.max_lv == equipInfo.lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
        }
        Debug.Log("unitInfo.max_lv:" + equipInfo.max_lv + ", unitInfo.lv:" + equipInfo.lv + ", nextexp:" + SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[equipInfo.lv + 1].exp + ", unitInfo.exp:" + equipInfo.exp);
        return equipInfo.exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
    }

    /// <summary>
    /// ユニットの現在から次のレベルまでの経験値をもとにゲージ幅を算出します。
    /// </summary>
    public int GetEquipExpGageWidth(t_member_equips_with_master equipInfo, int gageWidth)
    {
        // Mirrors GetUnitExpGageWidth with the equipment helpers. The full width at max level, the
        // 0.001 floor and the clamp at 1 behave the same way.
        if (equipInfo.max_lv == 1 && equipInfo.lv == 1)
        {
            // 経験値の倉庫なので最大値を返します。
            return gageWidth;
        }
        if (equipInfo.max_lv == equipInfo.lv)
        {
            // レベルが最大値なので満タンを返します。
            return gageWidth;
        }
        int currentLvExp = GetEquipCurrentLvExp(equipInfo);
        int currentHavingExp = GetEquipCurrentHavingExp(equipInfo);
        Debug.Log("currentHavingExp:" + currentHavingExp + ", currentLvExp:" + currentLvExp);

        float kirisute = (float)Utility.ToRoundDown(((float)currentHavingExp / (float)currentLvExp), 2);

        if (kirisute == 0)
        {
            kirisute = 0.001f;
        }
        else if (kirisute >= 1)
        {
            return gageWidth;
        }
        return (int)(((float)gageWidth) * kirisute);
    }

    /// <summary>
    /// ユニットを限界突破するのに必要なG
    /// </summary>
    private int CalcMoney(int rare, int limitCount)
    {
        // Cost grows linearly with both the step about to be taken and rarity. Rarity 4 at
        // limit_count 1 costs (1 + 1) * 2500 * 4 = 20000 G, and rarity 2 at limit_count 0 costs
        // 5000 G.
        Debug.Log("rare:" + rare + " limitCount:" + limitCount);
        return (limitCount + 1) * UNIT_LIMIT_RATE * rare;
    }

    /// <summary>
    /// 限界突破後経験値を計算します。
    /// 合成素材のコスト + (コスト * レアリティ値に対する経験値) ＋ ユニット自体が保有している経験値 ＋ 限界突破関連のボーナス値(獲得できる経験値の2%程獲得経験値が増)
    /// (1+素材ユニットのコスト数値×1.6)×((1+素材ユニットのレア度数値)×10)+素材ユニットが保有している経験値÷10）×（１＋主と素材の合計レベル数値×2%）
    /// </summary>
    private int GetTrainingExp()
    {
        // Returns 0 when no materials are set. Each material id comes from its frame's
        // LabelUnitId, ids missing from the DataManager dictionary are skipped, and mLevel is the
        // player's own level from GetTMember rather than the target's level.
        int tpexp = 0;
        if (TrainingSozaiList == null)
        {
            return tpexp;
        }
        int tId = 0;
        int mLevel = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().lv;
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master memberUnit = null;
            foreach (GameObject sObj in TrainingSozaiList)
            {
                int.TryParse(sObj.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out tId);
                if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().ContainsKey(tId))
                {
                    memberUnit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[tId];
                    // For one unit material with cost 10, rarity 3, exp 500 at player level 20,
                    // the value is about ((1 + 16) * 40 + 50) * 1.4 ≈ 1022. Each material is
                    // truncated to int before being added.
                    tpexp += (int)(((1 + memberUnit.cost * 1.6f) * ((1 + memberUnit.rare) * 10f) + (memberUnit.exp / 10f)) * (1 + mLevel * 0.02f));
                }
            }
        }
        else
        {
            t_member_equips_with_master equip = null;
            foreach (GameObject sObj in TrainingSozaiList)
            {
                int.TryParse(sObj.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out tId);
                if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().ContainsKey(tId))
                {
                    equip = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[tId];
                    // Equipment uses the same formula multiplied by 3, so the example above comes
                    // out near 3066.
                    tpexp += (int)(((1 + equip.cost * 1.6f) * ((1 + equip.rare) * 10f) + (equip.exp / 10f)) * (1 + mLevel * 0.02f) * 3);
                }
            }
        }
        return tpexp;
    }

    /// <summary>
    /// Estimates a skill-up chance in percent from the materials that share the target's skill id.
    /// The materials are looked up in AllMemberUnitList, so it works only with unit ids.
    /// </summary>
    private int GetTrainingSkillUpPer(int targetSkilId, int targetSkillLv)
    {
        if (TrainingSozaiList == null)
        {
            return 0;
        }
        int tp_skill_per = 0;
        int tId = 0;
        t_member_units_with_master memberUnit = null;
        ArrayList sameSkillEnegy = new ArrayList();
        foreach (GameObject sObj in TrainingSozaiList)
        {
            int.TryParse(sObj.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out tId);
            memberUnit = AllMemberUnitList[tId];
            if (memberUnit.m_skill_id == targetSkilId)
            {
                sameSkillEnegy.Add(memberUnit.skill_lv);
            }
        }
        // Each matching material adds 20, plus 10 for every skill level above 1. Materials at
        // levels 1 and 3 give 20 + 40 = 60, and the total is capped at 100.
        foreach (int enegyLv in sameSkillEnegy)
        {
            tp_skill_per += 20;
            tp_skill_per += (enegyLv - 1) * 10;
        }
        if (tp_skill_per > UNIT_SELL_LV_RATE)
        {
            tp_skill_per = UNIT_SELL_LV_RATE;
        }
        // The sum is then scaled by the target's own skill level in tenths. 60 at target level 4
        // becomes 60 * 0.6 = 36, and target level 10 gives 0.
        tp_skill_per = (int)((float)tp_skill_per * (1 - (((float)targetSkillLv) / 10)));
        return tp_skill_per;
    }

    /// <summary>
    /// 合成素材不足画面のNoボタンを押したときに発生します。
    /// </summary>
    public void OnPressButtonToNo()
    {
        // Closes both alerts at once, whichever of them was open.
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        mAlertNoMaterial.SetActive(false);
        mAlertNoMoney.SetActive(false);
    }

    /// <summary>
    /// ユニットを限界突破します。
    /// </summary>
    public void SetUnitTrainingResult()
    {
        // Nothing is sent until SetMaterials has built a material list.
        if (TrainingSozaiList == null)
        {
            return;
        }
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            // The target id is read back from the target frame. The null check covers a stored
            // null entry; a missing key throws from the indexer instead.
            t_member_units_with_master targetInfo = AllMemberUnitList[UnitUtil.GetUnitId(mObjectTargetFrame)];
            if (targetInfo == null)
            {
                return;
            }
            // limit_count 3 is the ceiling. A maxed target sends nothing and shows no alert.
            if (targetInfo.limit_count == 3)
            {
                return;
            }
            // The money check compares against the player's cached money from GetTMember. A
            // shortfall opens the no-money alert without contacting the server.
            int need_money = CalcMoney(targetInfo.rare, targetInfo.limit_count);
            if (SingletonMonoBehaviour<DataManager>.Instance.GetTMember().money < need_money)
            {
                mAlertNoMoney.SetActive(true);
                return;
            }

            m_units itemInfo = null;
            // Takes only the first material master for this nature and rarity, the same choice
            // SetMaterials makes when it fills the slots.
            foreach (m_units item in SingletonMonoBehaviour<DataManager>.Instance.GetUnitLimitMaterials(targetInfo.nature_type, targetInfo.rare))
            {
                itemInfo = item;
                break;
            }
            // The required count is the first non-zero value among num1, num2 and num3 in the evo
            // row for this rarity. If all three are 0, the count stays 0.
            m_evos mEvo = SingletonMonoBehaviour<DataManager>.Instance.GetMEvosList()[targetInfo.rare];
            int needSozai = 0;
            if (mEvo.num1 != 0)
            {
                needSozai = mEvo.num1;
            }
            else if (mEvo.num2 != 0)
            {
                needSozai = mEvo.num2;
            }
            else if (mEvo.num3 != 0)
            {
                needSozai = mEvo.num3;
            }

            // TrainingSozaiList holds only slots filled with owned unlocked copies, so any
            // shortfall in owned materials reaches this check and opens the no-material alert.
            if (TrainingSozaiList.Count != needSozai)
            {
                mAlertNoMaterial.SetActive(true);
                return;
            }
            // The request body holds base_t_unit_id plus material_t_unit_id_1 to _n in slot order,
            // each read from its frame's id label.
            Hashtable sendDataBase = new Hashtable();
            sendDataBase.Add("base_t_unit_id", UnitUtil.GetUnitId(mObjectTargetFrame));
            int sCnt = 1;
            foreach (GameObject sObj in TrainingSozaiList)
            {
                sendDataBase.Add("material_t_unit_id_" + sCnt, UnitUtil.GetUnitId(sObj));
                sCnt++;
            }
            // The reply arrives later in CallBackLimitBreakExec. This method changes nothing on
            // screen after posting.
            StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/limit_break/exec", sendDataBase, CallBackLimitBreakExec));
        }
        else
        {
            // The equipment branch repeats the same checks using the equipment dictionary, the
            // equipment material list keyed only by rarity, and the base_t_equip_id and
            // material_t_equip_id_n keys.
            t_member_equips_with_master targetInfo = AllMemberEquipList[UnitUtil.GetUnitId(mObjectTargetFrame)];
            if (targetInfo == null)
            {
                return;
            }
            if (targetInfo.limit_count == 3)
            {
                return;
            }
            int need_money = CalcMoney(targetInfo.rare, targetInfo.limit_count);
            if (SingletonMonoBehaviour<DataManager>.Instance.GetTMember().money < need_money)
            {
                mAlertNoMoney.SetActive(true);
                return;
            }
            m_equips itemInfo = null;
            foreach (m_equips item in SingletonMonoBehaviour<DataManager>.Instance.GetEquipLimitMaterials(targetInfo.rare))
            {
                itemInfo = item;
                break;
            }
            m_evos mEvo = SingletonMonoBehaviour<DataManager>.Instance.GetMEvosList()[targetInfo.rare];
            int needSozai = 0;
            if (mEvo.num1 != 0)
            {
                needSozai = mEvo.num1;
            }
            else if (mEvo.num2 != 0)
            {
                needSozai = mEvo.num2;
            }
            else if (mEvo.num3 != 0)
            {
                needSozai = mEvo.num3;
            }

            if (TrainingSozaiList.Count != needSozai)
            {
                mAlertNoMaterial.SetActive(true);
                return;
            }
            Hashtable sendDataBase = new Hashtable();
            sendDataBase.Add("base_t_equip_id", UnitUtil.GetUnitId(mObjectTargetFrame));
            int sCnt = 1;
            foreach (GameObject sObj in TrainingSozaiList)
            {
                sendDataBase.Add("material_t_equip_id_" + sCnt, UnitUtil.GetUnitId(sObj));
                sCnt++;
            }
            StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/equip_limit_break/exec", sendDataBase, CallBackEquipLimitBreakExec));
        }
    }

    /// <summary>
    /// 装備限界突破のサーバ応答からコールバックされます。
    /// </summary>
    private void CallBackEquipLimitBreakExec(string json, string resultCode)
    {
        // Only result code 0200 is handled. Any other code returns and leaves the screen as it
        // was.
        Debug.Log(json);
        if (resultCode == "0200")
        {
            // The consumed master ids and the target record are collected before the reload,
            // because these lookups read whatever dictionary DataManager holds at that moment.
            ArrayList consumeUnits = new ArrayList();

            // 結果を取得しておく。
            foreach (GameObject mySozaiObj in TrainingSozaiList)
            {
                consumeUnits.Add(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[UnitUtil.GetUnitId(mySozaiObj)].m_equip_id);
            }
            t_member_equips_with_master resultUnit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[UnitUtil.GetUnitId(mObjectTargetFrame)];

            // 一覧を再取得する。
            if (MemberEquipFrameList != null)
            {
                // Old grid frames are destroyed here. SortEquipList then builds new ones and sets
                // TrainingSozaiList back to null.
                foreach (GameObject obj in MemberEquipFrameList)
                {
                    Destroy(obj);
                }
            }
            // Reloads member equipment into DataManager and caches the dictionary again, so later
            // lookups by id see the data after the break.
            SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
            AllMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
            SortEquipList();

            // 限界突破後の結果が対象ユニットとして置かれるのですり合わせる
            SetUnitByListToTraining(resultUnit.id);

            // DispPanel switches to the effect page without changing CurrentPageStatus. The
            // animation receives the consumed master ids, the target record from before the
            // reload, and the raw reply.
            DispPanel(eUnitLimitBreakStatus.Effect);
            LimitBreakAnimationManager animationMenager = GameObject.Find("LimitBreakAnimationManager").GetComponent<LimitBreakAnimationManager>();
            animationMenager.StartMixAnimation(consumeUnits, resultUnit, json);

            // 所持Gを更新する。
            SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
            RefleshGlobalMenu();
        }
    }

    /// <summary>
    /// 限界突破のサーバ応答からコールバックされます。
    /// </summary>
    private void CallBackLimitBreakExec(string json, string resultCode)
    {
        // Unit counterpart of CallBackEquipLimitBreakExec, with the same order of steps: collect,
        // destroy frames, reload, sort, seat the target, animate, reload the player record and
        // refresh the menu.
        Debug.Log(json);
        if (resultCode == "0200")
        {
            ArrayList consumeUnits = new ArrayList();

            // 結果を取得しておく。
            foreach (GameObject mySozaiObj in TrainingSozaiList)
            {
                consumeUnits.Add(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[UnitUtil.GetUnitId(mySozaiObj)].m_unit_id);
            }
            t_member_units_with_master resultUnit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[UnitUtil.GetUnitId(mObjectTargetFrame)];

            // 一覧を再取得する。
            if (MemberUnitFrameList != null)
            {
                foreach (GameObject obj in MemberUnitFrameList)
                {
                    Destroy(obj);
                }
            }
            SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
            AllMemberUnitList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
            SortUnitList();

            // 限界突破後の結果が対象ユニットとして置かれるのですり合わせる
            SetUnitByListToTraining(resultUnit.id);

            DispPanel(eUnitLimitBreakStatus.Effect);
            LimitBreakAnimationManager animationMenager = GameObject.Find("LimitBreakAnimationManager").GetComponent<LimitBreakAnimationManager>();
            animationMenager.StartMixAnimation(consumeUnits, resultUnit, json);

            // 所持Gを更新する。
            SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
            RefleshGlobalMenu();
        }
    }

    /// <summary>
    /// 所持Gをグローバルメニューから更新する
    /// </summary>
    private void RefleshGlobalMenu()
    {
        // Finds the MenuManager object by name on every call, so it must exist in the scene
        // whenever a limit break succeeds.
        MainMenuManager menuManager = GameObject.Find("MenuManager").GetComponent<MainMenuManager>();
        menuManager.UpdateGlobalNaviInformation();
    }


    /// <summary>
    /// ユニットのレベルが上がった場合使われなかった経験値とレベルを返します。
    /// </summary>
    private Hashtable GetUpperLevel(t_member_units_with_master unitInfo, int exp)
    {
        // Returns null for a null unit or one already at max level; otherwise it returns a
        // Hashtable with the keys uplv and unuseExp.
        Hashtable retBase = null;
        if (unitInfo == null)
        {
            return null;
        }
        if (unitInfo.lv == unitInfo.max_lv)
        {
            return null;
        }
        // The level master is loaded once and then reused from AllLevelUnitList.
        if (AllLevelUnitList == null)
        {
            AllLevelUnitList = new MLevelUnit().getAllData();
        }
        int mEndExp = 0;
        int mExp = 0;
        int mLv = 0;
        for (int i = 1; i <= unitInfo.max_lv; i++)
        {
            m_level_units mLvUnit = AllLevelUnitList[unitInfo.lv + i];
            mExp = mLvUnit.exp;
            if (i == 1)
            {
                if ((mExp - (unitInfo.exp + exp)) < 0)
                {
                    mEndExp = 0;
                    break;
                }
                else
                {
                    mEndExp = mExp - (unitInfo.exp + exp);
                    mLv++;
                }
            }
            else
            {
                if ((mExp - mEndExp) < 0)
                {
                    break;
                }
                else
                {
                    mEndExp = mExp - mEndExp;
                    mLv++;
                }
            }
        }
        // A gain that would reach or pass max_lv is clamped to max_lv - lv, and the leftover
        // experience is set to 0.
        if ((unitInfo.lv + mLv) >= unitInfo.max_lv)
        {
            mLv = unitInfo.max_lv - unitInfo.lv;
            mEndExp = 0;
        }

        retBase = new Hashtable();
        retBase.Add("uplv", mLv);
        retBase.Add("unuseExp", mEndExp);
        return retBase;
    }

    // 結果入りします。
    public void DispResultPanel()
    {
        // Shows only the result page and leaves CurrentPageStatus as it was.
        DispPanel(eUnitLimitBreakStatus.Result);
    }

    // Trainingに戻ってきました。
    public void DispTrainingPanel()
    {
        // Returns to the top page and shows the top GUI panel again.
        DispPanel(eUnitLimitBreakStatus.LimitBreak);
        GUIPanelTop.SetActive(true);
    }

    // Selectリスト画面に遷移します。
    private void DispListPanel()
    {
        // Resets each unit grid frame to full colour. DispListWindowBegin then applies the grey
        // state to each frame again and starts the fade.
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            foreach (GameObject obj in MemberUnitFrameList)
            {
                obj.GetComponent<UIWidget>().color = new Color(1, 1, 1);
            }
        }
        else
        {
            foreach (GameObject obj in MemberUnitFrameList)
            {
                obj.GetComponent<UIWidget>().color = new Color(1, 1, 1);
            }
        }
        DispListWindowBegin();
    }

    /// <summary>
    /// ユニットリストパネルの初期化
    /// </summary>
    private void InitPanelUnitList()
    {
        mSpriteTargetParams.SetActive(false);
        mLabelTargetParams.SetActive(false);
    }

    /// <summary>
    /// 装備リストパネルの初期化
    /// </summary>
    private void InitPanelEquipList()
    {
        mLabelPreResultParams.SetActive(false);
    }

    /// <summary>
    /// パネルのステータスをセットする
    /// </summary>
    private void SetBaseStatus(int targetId)
    {
        // Id 0 means there is no target and leaves the labels hidden. Values are read from
        // DataManager rather than the cached dictionaries, and both label groups are shown only at
        // the end.
        if (targetId == 0)
        {
            return;
        }
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master info = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[targetId];
            mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = info.name;
            mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = info.lv.ToString();
            mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = info.cost.ToString();
            mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = info.cost.ToString();
            mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(true);
            mLabelTargetParams.transform.FindChild("LabelUnitHp").GetComponent<UILabel>().text = info.hp.ToString();
            mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(true);
            mLabelTargetParams.transform.FindChild("LabelUnitAtk").GetComponent<UILabel>().text = info.atk.ToString();

            mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = string.Format("{0}/{1}", GetUnitCurrentHavingExp(info), GetUnitCurrentLvExp(info));
            mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetUnitExpGageWidth(info, 178);
        }
        else
        {
            t_member_equips_with_master info = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[targetId];
            mLabelTargetParams.transform.FindChild("LabelUnitName").GetComponent<UILabel>().text = info.name;
            mLabelTargetParams.transform.FindChild("LabelUnitLevel").GetComponent<UILabel>().text = info.lv.ToString();
            mLabelTargetParams.transform.FindChild("LabelUnitCost").GetComponent<UILabel>().text = info.cost.ToString();
            mLabelTargetParams.transform.FindChild("LabelUnitHp").gameObject.SetActive(false);
            mLabelTargetParams.transform.FindChild("LabelUnitAtk").gameObject.SetActive(false);

            mLabelTargetParams.transform.FindChild("LabelUnitExp").GetComponent<UILabel>().text = string.Format("{0}/{1}", GetEquipCurrentHavingExp(info), GetEquipCurrentLvExp(info));
            mSpriteTargetParams.transform.FindChild("SpriteUnitExpBar").GetComponent<UIWidget>().width = GetEquipExpGageWidth(info, 178);
        }
        mSpriteTargetParams.SetActive(true);
        mLabelTargetParams.SetActive(true);
    }

    /// <summary>
    /// パネルの元素材情報をセットする
    /// </summary>
    private void SetBaseSozaiStatus()
    {
        // The target id is parsed from the frame label. Text that does not parse gives 0 and
        // returns early, leaving the preview hidden.
        int targetId = 0;
        int.TryParse(mObjectTargetFrame.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out targetId);
        if (targetId == 0)
        {
            return;
        }
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master info = AllMemberUnitList[targetId];

            // The cost appears only after SetMaterials has created a list, even an empty one;
            // before that the label reads 0 G.
            int need_money = 0;
            if (TrainingSozaiList != null)
            {
                need_money = CalcMoney(info.rare, info.limit_count);
            }
            // The experience preview adds up all filled material slots through GetTrainingExp.
            int mix_exp = GetTrainingExp();
            // The next count is capped at 3, so a target at 2 shows 2/3 → 3/3 and one already at 3
            // shows 3/3 → 3/3.
            int next_limit_count = info.limit_count + 1;
            if (next_limit_count >= 3)
            {
                next_limit_count = 3;
            }

            /* 限界突破パネルパラメータ */
            mLabelPreResultParams.transform.FindChild("LabelTrainingExp").GetComponent<UILabel>().text = mix_exp.ToString();
            mLabelPreResultParams.transform.FindChild("LabelTrainingMoney").GetComponent<UILabel>().text = string.Format("{0} G", need_money);
            mLabelPreResultParams.transform.FindChild("LabelLimitCount").GetComponent<UILabel>().text = string.Format("{0}/3 → {1}/3", info.limit_count, next_limit_count);
        }
        else
        {
            t_member_equips_with_master info = AllMemberEquipList[targetId];

            int need_money = 0;
            if (TrainingSozaiList != null)
            {
                need_money = CalcMoney(info.rare, info.limit_count);
            }
            int mix_exp = GetTrainingExp();
            int next_limit_count = info.limit_count + 1;
            if (next_limit_count >= 3)
            {
                next_limit_count = 3;
            }

            /* 限界突破パネルパラメータ */
            mLabelPreResultParams.transform.FindChild("LabelTrainingExp").GetComponent<UILabel>().text = mix_exp.ToString();
            mLabelPreResultParams.transform.FindChild("LabelTrainingMoney").GetComponent<UILabel>().text = string.Format("{0} G", need_money);
            mLabelPreResultParams.transform.FindChild("LabelLimitCount").GetComponent<UILabel>().text = string.Format("{0}/3 → {1}/3", info.limit_count, next_limit_count);
        }
        mLabelPreResultParams.SetActive(true);
    }

    /// <summary>
    /// パネルの素材情報をセットする
    /// </summary>
    public void SetMaterials(int targetId)
    {
        // All ten slots are cleared and dimmed first, so slots beyond the required count stay
        // blank.
        foreach (GameObject o in SozaiFrameList)
        {
            UnitUtil.SetUnitId(o, 0);
            SetUnitFace(o, 0);
            UnitUtil.SetUnitRare(o, 0);
            o.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }

        // A fresh empty list replaces any earlier one, so a maxed target returns with no
        // materials.
        TrainingSozaiList = new ArrayList();

        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master info = AllMemberUnitList[targetId];
            if (info.limit_count == 3)
            {
                return;
            }

            m_units itemInfo = null;
            // The material master is the first entry for the target's nature and rarity. Its id
            // decides which owned units can be spent.
            foreach (m_units item in SingletonMonoBehaviour<DataManager>.Instance.GetUnitLimitMaterials(info.nature_type, info.rare))
            {
                itemInfo = item;
                break;
            }
            // Uses the same first-non-zero rule over num1 to num3 as SetUnitTrainingResult, so the
            // preview and the request agree on the count. The count must not exceed the ten slots
            // in SozaiFrameList.
            m_evos mEvo = SingletonMonoBehaviour<DataManager>.Instance.GetMEvosList()[info.rare];
            int needSozai = 0;
            if (mEvo.num1 != 0)
            {
                needSozai = mEvo.num1;
            }
            else if (mEvo.num2 != 0)
            {
                needSozai = mEvo.num2;
            }
            else if (mEvo.num3 != 0)
            {
                needSozai = mEvo.num3;
            }

            // Only unlocked copies (lock_flg 0) are candidates, taken in the order
            // GetTMemberUnitByMid returns them.
            ArrayList SameItemUnitList = new ArrayList();
            foreach (t_member_units_with_master unit in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitByMid(itemInfo.id))
            {
                if (unit.lock_flg == 0)
                {
                    SameItemUnitList.Add(unit);
                }
            }

            // Every slot up to the required count shows the material icon. For example, needing 3
            // with 2 unlocked copies fills slots 0 and 1 at full colour, leaves slot 2 dimmed and
            // builds a list of 2, which SetUnitTrainingResult then rejects.
            for (int i = 0; i < needSozai; i++)
            {
                GameObject mySozaiObj = SozaiFrameList[i];
                /* 素材ユニットをリストに追加する */
                if (i < SameItemUnitList.Count)
                {
                    Debug.Log(((t_member_units_with_master)SameItemUnitList[i]).id);
                    UnitUtil.SetUnitId(mySozaiObj, ((t_member_units_with_master)SameItemUnitList[i]).id);
                    mySozaiObj.GetComponent<UIWidget>().color = new Color(1, 1, 1);
                    // The frame object goes into the list, not the id; the id stays readable from
                    // the frame's label.
                    TrainingSozaiList.Add(mySozaiObj);
                }
                else
                {
                    mySozaiObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
                }
                SetUnitFace(mySozaiObj, itemInfo.id);
                UnitUtil.SetUnitRare(mySozaiObj, itemInfo.rare);
            }
        }
        else
        {
            // The equipment branch follows the same steps, using GetEquipLimitMaterials, which
            // takes only rarity, and equipment icons.
            t_member_equips_with_master info = AllMemberEquipList[targetId];
            if (info.limit_count == 3)
            {
                return;
            }

            m_equips itemInfo = null;
            foreach (m_equips item in SingletonMonoBehaviour<DataManager>.Instance.GetEquipLimitMaterials(info.rare))
            {
                itemInfo = item;
                break;
            }
            m_evos mEvo = SingletonMonoBehaviour<DataManager>.Instance.GetMEvosList()[info.rare];
            int needSozai = 0;
            if (mEvo.num1 != 0)
            {
                needSozai = mEvo.num1;
            }
            else if (mEvo.num2 != 0)
            {
                needSozai = mEvo.num2;
            }
            else if (mEvo.num3 != 0)
            {
                needSozai = mEvo.num3;
            }

            ArrayList SameItemEquipList = new ArrayList();
            foreach (t_member_equips_with_master equip in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipByMid(itemInfo.id))
            {
                if (equip.lock_flg == 0)
                {
                    SameItemEquipList.Add(equip);
                }
            }

            for (int i = 0; i < needSozai; i++)
            {
                GameObject mySozaiObj = SozaiFrameList[i];
                /* 素材ユニットをリストに追加する */
                if (i < SameItemEquipList.Count)
                {
                    UnitUtil.SetUnitId(mySozaiObj, ((t_member_equips_with_master)SameItemEquipList[i]).id);
                    mySozaiObj.GetComponent<UIWidget>().color = new Color(1, 1, 1);
                    if (TrainingSozaiList == null)
                    {
                        TrainingSozaiList = new ArrayList();
                    }
                    TrainingSozaiList.Add(mySozaiObj);
                }
                else
                {
                    mySozaiObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
                }
                SetEquipFace(mySozaiObj, itemInfo.id);
                UnitUtil.SetUnitRare(mySozaiObj, itemInfo.rare);
            }
        }
    }

    /// <summary>
    /// 限界突破リストから限界突破対象にユニットをセットする
    /// </summary>
    public void SetUnitByListToTraining()
    {
        Debug.Log("this.CurrentButton:" + this.CurrentButton.name);
        if (this.CurrentButton == null)
        {
            return;
        }
        Debug.Log("this.CurrentLimitBreakType:" + this.CurrentLimitBreakType);

        // A tapped frame must be a real candidate: master ids above 9000 and targets already at
        // limit_count 3 are ignored. These are the same frames that SetUnitFaceOption and
        // SetEquipFaceOption grey out.
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master info = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[UnitUtil.GetUnitId(this.CurrentButton)];
            Debug.Log("tagetinfo:" + info);
            if (info == null)
            {
                return;
            }
            if (9000 < info.m_unit_id)
            {
                return;
            }
            if (info.limit_count >= 3)
            {
                return;
            }
        }
        else
        {
            t_member_equips_with_master info = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[UnitUtil.GetUnitId(this.CurrentButton)];
            if (info == null)
            {
                return;
            }
            if (9000 < info.m_equip_id)
            {
                return;
            }
            if (info.limit_count >= 3)
            {
                return;
            }
        }
        // Order matters. The target slot and stats come first, SetMaterials then builds
        // TrainingSozaiList, and only after that can SetBaseSozaiStatus compute cost and
        // experience from it.
        CopyObjectListToTraining(this.CurrentButton, this.mObjectTargetFrame);
        /* ステータスをセット */
        SetBaseStatus(UnitUtil.GetUnitId(this.CurrentButton));
        /* 素材をセット */
        SetMaterials(UnitUtil.GetUnitId(this.CurrentButton));
        mLabelTrainingExplain.SetActive(false);

        /* 限界突破前の情報をセットする */
        SetBaseSozaiStatus();
        // Enables the training button and starts the fade back to the top page; OnFinishTweenBlind
        // completes the switch.
        SetButtonTraining(true);
        UnDispListWindowBegin();
    }

    /// <summary>
    /// 限界突破リストから限界突破対象にユニットをセットする
    /// </summary>
    public void SetUnitByListToTraining(int targetId)
    {
        // The server callbacks call this overload to seat the target again from reloaded data.
        // Unlike the parameterless version, it runs no candidate checks, starts no fade and leaves
        // the training button as it is.
        if (targetId == 0)
        {
            return;
        }

        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master info = AllMemberUnitList[targetId];
            UnitUtil.SetUnitLv(mObjectTargetFrame, info.lv);
            UnitUtil.SetUnitId(mObjectTargetFrame, targetId);
            UnitUtil.SetUnitRare(mObjectTargetFrame, info.rare);
            SetUnitFace(mObjectTargetFrame, info.m_unit_id);
        }
        else
        {
            t_member_equips_with_master info = AllMemberEquipList[targetId];
            UnitUtil.SetUnitLv(mObjectTargetFrame, info.lv);
            UnitUtil.SetUnitId(mObjectTargetFrame, targetId);
            UnitUtil.SetUnitRare(mObjectTargetFrame, info.rare);
            SetEquipFace(mObjectTargetFrame, info.m_equip_id);
        }
        /* ステータスをセット */
        SetBaseStatus(targetId);
        /* 素材をセット */
        SetMaterials(targetId);
        mLabelTrainingExplain.SetActive(false);

        /* 限界突破前の情報をセットする */
        SetBaseSozaiStatus();
    }

    /// <summary>
    /// 素材フレームを初期化します。
    /// </summary>
    private void InitSozaiFrame()
    {
        // Blanks the level, id, rarity and icon of every slot and dims it. TrainingSozaiList is
        // not touched.
        foreach (GameObject o in SozaiFrameList)
        {
            UnitUtil.SetUnitLv(o, 0);
            UnitUtil.SetUnitId(o, 0);
            UnitUtil.SetUnitRare(o, 0);
            SetUnitFace(o, 0);
            o.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
    }

    /// <summary>
    /// 複製して限界突破対象にセットする。
    /// </summary>
    private void CopyObjectListToTraining(GameObject from, GameObject to)
    {
        // Parses the source frame's id label. A value of 0, or text that fails to parse, stops
        // before the target is changed.
        int targetId = 0;
        int.TryParse(from.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out targetId);
        if (targetId == 0)
        {
            return;
        }

        // Values come from the cached dictionary, not from the source frame's widgets.
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            t_member_units_with_master info = AllMemberUnitList[targetId];
            UnitUtil.SetUnitLv(to, info.lv);
            UnitUtil.SetUnitId(to, targetId);
            UnitUtil.SetUnitRare(to, info.rare);
            SetUnitFace(to, info.m_unit_id);
        }
        else
        {
            t_member_equips_with_master info = AllMemberEquipList[targetId];
            UnitUtil.SetUnitLv(to, info.lv);
            UnitUtil.SetUnitId(to, targetId);
            UnitUtil.SetUnitRare(to, info.rare);
            SetEquipFace(to, info.m_equip_id);
        }
    }

    /// <summary>
    /// ユニットがデッキで使われているかチェックします。
    /// </summary>
    private bool isUsedDeck(int unitId)
    {
        // In unit mode, checks all seven unit slots of every cached deck; in equipment mode,
        // checks only t_equip_id_1_1.
        bool isUsed = false;
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
        {
            foreach (int key in AllPartyDataList.Keys)
            {
                t_member_deck_seconds partyMember = AllPartyDataList[key];
                if (unitId == partyMember.t_unit_id_1
                    || unitId == partyMember.t_unit_id_2
                    || unitId == partyMember.t_unit_id_3
                    || unitId == partyMember.t_unit_id_4
                    || unitId == partyMember.t_unit_id_5
                    || unitId == partyMember.t_unit_id_6
                    || unitId == partyMember.t_unit_id_7)
                {
                    isUsed = true;
                    break;
                }
            }
        }
        else
        {
            foreach (int key in AllPartyDataList.Keys)
            {
                t_member_deck_seconds partyMember = AllPartyDataList[key];
                if (unitId == partyMember.t_equip_id_1_1)
                {
                    isUsed = true;
                    break;
                }
            }
        }
        return isUsed;
    }

    /// <summary>
    /// Clears the top page for the current mode and fades back from a list page.
    /// </summary>
    public void GoToTrainingPanel()
    {
        InitPanelTraining();
        UnDispListWindowBegin();
    }

    /// <summary>
    /// Refreshes the grey and party state of each unit frame, then fades mPanelFade from alpha 0 to
    /// 1. isMovingDisplay blocks input until OnFinishTweenBlind runs.
    /// </summary>
    private void DispListWindowBegin()
    {
        foreach (GameObject obj in MemberUnitFrameList)
        {
            SetUnitFaceOption(obj);
        }

        TweenAlpha myFade = mPanelFade.GetComponent<TweenAlpha>();
        myFade.from = 0;
        myFade.to = 1;
        myFade.ResetToBeginning();
        myFade.enabled = true;
        mPanelFade.SetActive(true);
        isMovingDisplay = true;
    }

    /// <summary>
    /// 1つのビュー内で画面遷移を行います。
    /// </summary>
    private void UnDispListWindowBegin()
    {
        // Same fade as DispListWindowBegin but without the frame refresh. OnFinishTweenBlind
        // decides which page follows, based on CurrentPageStatus.
        TweenAlpha myFade = mPanelFade.GetComponent<TweenAlpha>();
        myFade.from = 0;
        myFade.to = 1;
        myFade.ResetToBeginning();
        myFade.enabled = true;
        mPanelFade.SetActive(true);
        isMovingDisplay = true;
    }

    /// <summary>
    /// 1つのビュー内で画面遷移を行います。
    /// </summary>
    public void OnFinishTweenBlind()
    {
        // From the top page, NextPageStatus picks which list to open; from either list page, the
        // screen returns to the top page. On any other page nothing happens, so the fade panel
        // stays shown and input stays blocked.
        if (CurrentPageStatus == eUnitLimitBreakStatus.LimitBreak)
        {
            if (NextPageStatus == eUnitLimitBreakStatus.UnitList)
            {
                CurrentPageStatus = eUnitLimitBreakStatus.UnitList;
                CurrentPageStatusPre = eUnitLimitBreakStatus.LimitBreak;
                DispPanel(eUnitLimitBreakStatus.UnitList);
            }
            else
            {
                CurrentPageStatus = eUnitLimitBreakStatus.EquipList;
                CurrentPageStatusPre = eUnitLimitBreakStatus.LimitBreak;
                DispPanel(eUnitLimitBreakStatus.EquipList);
            }
            mPanelFade.SetActive(false);
            isMovingDisplay = false;
        }
        else if (CurrentPageStatus == eUnitLimitBreakStatus.UnitList || CurrentPageStatus == eUnitLimitBreakStatus.EquipList)
        {
            CurrentPageStatus = eUnitLimitBreakStatus.LimitBreak;
            if (CurrentPageStatus == eUnitLimitBreakStatus.UnitList)
            {
                CurrentPageStatusPre = eUnitLimitBreakStatus.UnitList;
            }
            else
            {
                CurrentPageStatusPre = eUnitLimitBreakStatus.EquipList;
            }
            DispPanel(eUnitLimitBreakStatus.LimitBreak);
            mPanelFade.SetActive(false);
            isMovingDisplay = false;
        }
    }

    /// <summary>
    /// 指定のソート状態で表示します。
    /// </summary>
    private void SetListedEquipInfo(ArrayList list)
    {
        // Rebuilds the equipment grid from a list of member ids already in display order,
        // destroying the previous frames first.
        if (MemberEquipFrameList != null)
        {
            foreach (GameObject obj in MemberEquipFrameList)
            {
                GameObject.Destroy(obj);
            }
        }
        
        MemberEquipFrameList = new GameObject[list.Count];
        int cnt = 0;
        foreach (int equipId in list)
        {
            GameObject equipObj = (GameObject)GameObject.Instantiate(EquipFramePrefab);
            equipObj.transform.parent = EquipListScrollView.transform;
            equipObj.transform.localScale = new Vector3(1, 1, 1);

            // Four columns per row. Index 13 gives x = 1 (column B, -100) and y = 3, which lands
            // at -146 + -150 * 1 = -296.
            int x = cnt % 4;
            int y = cnt / 4;
            int xPos = 0;
            int yPos = 0;
            
            // x
            if (x == 0)
            {
                xPos = columnAX;
            }
            else if (x == 1)
            {
                xPos = columnBX;
            }
            else if (x == 2)
            {
                xPos = columnCX;
            }
            else if (x == 3)
            {
                xPos = columnDX;
            }
            // y
            if (y == 0)
            {
                yPos = row0Y;
            }
            else if (y == 1)
            {
                yPos = row1Y;
            }
            else if (y == 2)
            {
                yPos = row2Y;
            }
            else
            {
                yPos = row2Y + rowBehind * (y - 2);
            }
            equipObj.transform.localPosition = new Vector3(xPos, yPos, 0);
            // Each frame forwards clicks to OnClickTapOrTapAndHoldButton on
            // mInterfaceMenusUnitTraining.
            equipObj.AddComponent<UIButtonMessage>();
            UIButtonMessage UnitButton = equipObj.GetComponent<UIButtonMessage>();
            UnitButton.target = this.mInterfaceMenusUnitTraining;
            UnitButton.functionName = "OnClickTapOrTapAndHoldButton";

            MemberEquipFrameList[cnt] = equipObj;
            cnt++;

            // The lookup throws for an id that is not in AllMemberEquipList, so the list has to
            // come from that dictionary, as it does in SortEquipList.
            t_member_equips_with_master equipInfo = AllMemberEquipList[equipId];
            UnitUtil.SetUnitLv(equipObj, equipInfo.lv);
            UnitUtil.SetUnitRare(equipObj, equipInfo.rare);
            UnitUtil.SetUnitLock(equipObj, equipInfo.lock_flg);
            UnitUtil.SetUnitCost(equipObj, equipInfo.cost);

            // The icon atlas loads in a coroutine and may appear after this method returns. The id
            // is stored before SetEquipFaceOption reads it back.
            StartCoroutine(atlasManager.SetEquipListAtlas(equipObj, equipInfo.m_equip_id));
            UnitUtil.SetUnitId(equipObj, equipInfo.id);
            SetEquipFaceOption(equipObj);
        }

        // Enables the SpringPanel if there is one, then resets the scroll view position for the
        // rebuilt grid.
        SpringPanel spPanel = EquipListScrollView.GetComponent<SpringPanel>();
        if (spPanel != null)
        {
            spPanel.enabled = true;
        }
        EquipListScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 指定のソート状態で表示します。
    /// </summary>
    private void SetListedUnitInfo(ArrayList list)
    {
        // Unit counterpart of SetListedEquipInfo, with the same grid layout and click routing. The
        // extra parameter label depends on sortType.
        if (MemberUnitFrameList != null)
        {
            foreach (GameObject obj in MemberUnitFrameList)
            {
                GameObject.Destroy(obj);
            }
        }
        
        
        MemberUnitFrameList = new GameObject[list.Count];
        int cnt = 0;
        foreach (int unitId in list)
        {
            GameObject unitObj = (GameObject)GameObject.Instantiate(UnitFramePrefab);
            unitObj.transform.parent = UnitListScrollView.transform;
            unitObj.transform.localScale = new Vector3(1, 1, 1);

            int x = cnt % 4;
            int y = cnt / 4;
            int xPos = 0;
            int yPos = 0;
            
            // x
            if (x == 0)
            {
                xPos = columnAX;
            }
            else if (x == 1)
            {
                xPos = columnBX;
            }
            else if (x == 2)
            {
                xPos = columnCX;
            }
            else if (x == 3)
            {
                xPos = columnDX;
            }
            // y
            if (y == 0)
            {
                yPos = row0Y;
            }
            else if (y == 1)
            {
                yPos = row1Y;
            }
            else if (y == 2)
            {
                yPos = row2Y;
            }
            else
            {
                yPos = row2Y + rowBehind * (y - 2);
            }
            unitObj.transform.localPosition = new Vector3(xPos, yPos, 0);
            unitObj.AddComponent<UIButtonMessage>();
            UIButtonMessage UnitButton = unitObj.GetComponent<UIButtonMessage>();
            UnitButton.target = this.mInterfaceMenusUnitTraining;
            UnitButton.functionName = "OnClickTapOrTapAndHoldButton";

            MemberUnitFrameList[cnt] = unitObj;
            cnt++;

            t_member_units_with_master unitInfo = AllMemberUnitList[unitId];
            UnitUtil.SetUnitLv(unitObj, unitInfo.lv);
            UnitUtil.SetUnitRare(unitObj, unitInfo.rare);
            UnitUtil.SetUnitLock(unitObj, unitInfo.lock_flg);
            // ATK, COST and HP show the sorted value on the frame. GET, LV and RARE pass -1 to
            // SetUnitParam instead.
            if (sortType == eSortType.ATK)
            {
                UnitUtil.SetUnitAtk(unitObj, unitInfo.atk);
            }
            else if (sortType == eSortType.COST)
            {
                UnitUtil.SetUnitCost(unitObj, unitInfo.cost);
            }
            else if (sortType == eSortType.GET)
            {
                UnitUtil.SetUnitParam(unitObj, (int)-1);
            }
            else if (sortType == eSortType.HP)
            {
                UnitUtil.SetUnitHp(unitObj, unitInfo.hp);
            }
            else if (sortType == eSortType.LV)
            {
                UnitUtil.SetUnitParam(unitObj, (int)-1);
            }
            else if (sortType == eSortType.RARE)
            {
                UnitUtil.SetUnitParam(unitObj, (int)-1);
            }

            StartCoroutine(atlasManager.SetUnitFaceAtlas(unitObj, unitInfo.m_unit_id));
            // The id must be set before SetUnitFaceOption, which reads it back to decide the grey
            // state and the party marker.
            UnitUtil.SetUnitId(unitObj, unitInfo.id);
            SetUnitFaceOption(unitObj);
        }

        SpringPanel spPanel = UnitListScrollView.GetComponent<SpringPanel>();
        if (spPanel != null)
        {
            spPanel.enabled = true;
        }
        UnitListScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// スキル名をセットします。
    /// </summary>
    private void SetEquipSkillName(GameObject equip, string name)
    {
        equip.transform.FindChild("Label_SkillName1").GetComponent<UILabel>().text = name;
    }

    /// <summary>
    /// スキル説明文をセットします。
    /// </summary>
    private void SetEquipSkillDescription(GameObject equip, string description)
    {
        equip.transform.FindChild("Label_SkillExplain1").GetComponent<UILabel>().text = description;
    }

    /// <summary>
    /// 顔アイコンをセットします。
    /// </summary>
    private void SetUnitFace(GameObject go, int unitId)
    {
        // Id 0 loads the common atlas and shows its blank sprite. Any other id needs atlasManager;
        // without it the sprite stays as it was.
        if (unitId == 0)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
            sprite.spriteName = "blank-hd";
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
    /// 顔アイコンをセットします。
    /// </summary>
    private void SetEquipFace(GameObject go, int equipId)
    {
        // Equipment version of SetUnitFace, using the equipment list atlas and sprite name.
        if (equipId == 0)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
            sprite.spriteName = "blank-hd";
            return;
        }
        if (atlasManager != null)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.atlas = atlasManager.GetEquipListAtlas(equipId);
            sprite
                .spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
        }
    }

    /// <summary>
    /// 装備アイコンをリストにセットします。
    /// </summary>
    private void SetEquipList(GameObject go, int equipId)
    {
        // Like SetEquipFace, but with no blank case for id 0.
        if (atlasManager != null)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.atlas = atlasManager.GetEquipListAtlas(equipId);
            sprite
                .spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
        }
    }

    /// <summary>
    /// ユニットのアイコンに共通の設定を行います。
    /// </summary>
    private void SetUnitFaceOption(GameObject unitObj)
    {
        // A frame is greyed to 0.25 when its id is not owned, its master id is above 9000, or the
        // unit is at limit_count 3. These are the checks that make SetUnitByListToTraining ignore
        // a tap.
        int unitId = UnitUtil.GetUnitId(unitObj);
        bool isEnabled = true;
        if (!SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().ContainsKey(unitId))
        {
            isEnabled = false;
        }
        else
        {
            t_member_units_with_master info = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitId];
            if (9000 < info.m_unit_id)
            {
                isEnabled = false;
            }
            else if (info.limit_count == 3)
            {
                isEnabled = false;
            }
            // The party marker is only switched on here, never off.
            if (isExistUnitInParty(unitId))
            {
                unitObj.transform.FindChild("SpriteParty").gameObject.SetActive(true);
            }
        }

        if (isEnabled)
        {
            unitObj.GetComponent<UIWidget>().color = new Color(1, 1, 1);
        }
        else
        {
            unitObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
    }

    /// <summary>
    /// 装備のアイコンに共通の設定を行います。
    /// </summary>
    private void SetEquipFaceOption(GameObject equipObj)
    {
        int equipId = UnitUtil.GetUnitId(equipObj);
        // Unlike the unit version, the id is looked up directly, so a frame whose id is not in the
        // equipment dictionary throws.
        t_member_equips_with_master info = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipId];
        bool isEnabled = true;
        if (9000 < info.m_equip_id)
        {
            isEnabled = false;
        }
        else if (info.limit_count == 3)
        {
            isEnabled = false;
        }
        if (isExistEquipInParty(equipId))
        {
            equipObj.transform.FindChild("SpriteParty").gameObject.SetActive(true);
        }
        if (isEnabled)
        {
            equipObj.GetComponent<UIWidget>().color = new Color(1, 1, 1);
        }
        else
        {
            equipObj.GetComponent<UIWidget>().color = new Color(0.25f, 0.25f, 0.25f);
        }
    }
    
    /// <summary>
    /// Clears CurrentButton so Update ignores input until another frame is set through
    /// SetCurrentButton.
    /// </summary>
    private void OnClickGui()
    {
        CurrentButton = null;
    }

    /// <summary>
    /// Each element filter button sets the filter, rebuilds the unit grid and saves the options.
    /// The rebuild also clears TrainingSozaiList.
    /// </summary>
    public void OnClickAttributeAll()
    {
        OnClickGui();
        this.sortAttribute = eSortAttribute.ALL;
        SortUnitList();
        SaveSortOption();
    }
    public void OnClickAttributeFire()
    {
        OnClickGui();
        this.sortAttribute = eSortAttribute.FIRE;
        SortUnitList();
        SaveSortOption();
    }
    public void OnClickAttributeEarth()
    {
        OnClickGui();
        this.sortAttribute = eSortAttribute.EARTH;
        SortUnitList();
        SaveSortOption();
    }
    public void OnClickAttributeWater()
    {
        OnClickGui();
        this.sortAttribute = eSortAttribute.WATER;
        SortUnitList();
        SaveSortOption();
    }
    public void OnClickAttributeWind()
    {
        OnClickGui();
        this.sortAttribute = eSortAttribute.WIND;
        SortUnitList();
        SaveSortOption();
    }
    /// <summary>
    /// Toggles between descending order (HIGH) and ascending order (ROW).
    /// </summary>
    public void OnClickHighRow()
    {
        OnClickGui();
        if (sortHighRow == eSortHighRow.HIGH)
        {
            sortHighRow = eSortHighRow.ROW;
        }
        else
        {
            sortHighRow = eSortHighRow.HIGH;
        }
        SortUnitList();
        SaveSortOption();
    }

    /// <summary>
    /// Updates the sort-key and direction buttons under GUIPanelTop for the current mode only; the
    /// other mode's buttons keep their sprites.
    /// </summary>
    private void SetSortOptionSprite()
    {
        string spriteName = string.Empty;
        if (CurrentLimitBreakType == eUnitLimitBreakType.Unit)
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
    /// Filters AllMemberUnitList by element, orders it through a SortedList keyed by a packed long,
    /// applies the direction, then rebuilds the grid, the button sprites and the count label.
    /// </summary>
    private void SortUnitList()
    {
        // Materials are dropped on every sort, so a target's materials must be set again through
        // SetMaterials before a request can be sent; the callbacks do this through
        // SetUnitByListToTraining(int).
        TrainingSozaiList = null;
        SortedList sortedList = new SortedList();
        bool isAddObject = false;
        foreach (int key in AllMemberUnitList.Keys)
        {
            t_member_units_with_master member = AllMemberUnitList[key];

            // Attribute
            if (sortAttribute == eSortAttribute.ALL)
            {
                isAddObject = true;
            }
            else
            {
                // A member whose nature_type is not 1 to 4 keeps ALL here. ALL never equals a
                // specific filter, so such members appear only under ALL.
                eSortAttribute memberAttribute = eSortAttribute.ALL;
                if (member.nature_type == 1)
                {
                    memberAttribute = eSortAttribute.FIRE;
                }
                else if (member.nature_type == 2)
                {
                    memberAttribute = eSortAttribute.WATER;
                }
                else if (member.nature_type == 3)
                {
                    memberAttribute = eSortAttribute.EARTH;
                }
                else if (member.nature_type == 4)
                {
                    memberAttribute = eSortAttribute.WIND;
                }
                if (sortAttribute == memberAttribute)
                {
                    isAddObject = true;
                }
            }
            
            // Type
            if (isAddObject)
            {
                if (sortType == eSortType.ATK)
                {
                    // Each key packs the sort value, the master id and the member id into one
                    // number, so equal values order by master id and then member id, and keys stay
                    // unique. For example, cost 12, master 305 and member 4471 give 012, 0305,
                    // 0000004471, i.e. 12030500000004471. The fields stay aligned only while each
                    // value fits its padded width.
                    sortedList.Add(long.Parse(string.Format("{0:D4}{1:D4}{2:D10}", member.atk, member.m_unit_id, member.id)), member.id);
                }
                else if (sortType == eSortType.COST)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", member.cost, member.m_unit_id, member.id)), member.id);
                }
                else if (sortType == eSortType.GET)
                {
                    // GET orders by member id alone.
                    sortedList.Add(long.Parse(string.Format("{0}", member.id)), member.id);
                }
                else if (sortType == eSortType.HP)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D4}{1:D4}{2:D10}", member.hp, member.m_unit_id, member.id)), member.id);
                }
                else if (sortType == eSortType.LV)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", member.lv, member.m_unit_id, member.id)), member.id);
                }
                else if (sortType == eSortType.RARE)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D2}{1:D4}{2:D10}", member.rare, member.m_unit_id, member.id)), member.id);
                }
            }

            // Reset for the next member, because the filter branch only ever sets it to true.
            isAddObject = false;
        }

        ArrayList items = new ArrayList();
        items.Reverse();

        // SortedList enumerates its keys in ascending order, so ROW leaves the lowest first and
        // HIGH reverses to put the highest first.
        foreach (long key in sortedList.Keys)
        {
            items.Add(sortedList[key]);
        }
        Debug.Log(sortHighRow);
        if (sortHighRow == eSortHighRow.HIGH)
        {
            items.Reverse();
        }

        SetListedUnitInfo(items);
        
        SetSortOptionSprite();

        SetHavingText(true);
    }

    /// <summary>
    /// Equipment version of SortUnitList. It filters by member type and offers the COST, GET, LV
    /// and RARE keys.
    /// </summary>
    private void SortEquipList()
    {
        TrainingSozaiList = null;
        SortedList sortedList = new SortedList();
        bool isAddObject = false;
        foreach (int key in AllMemberEquipList.Keys)
        {
            t_member_equips_with_master member = AllMemberEquipList[key];
            
            // Attribute
            if (sortAttributeEquip == eSortAttributeEquip.ALL)
            {
                isAddObject = true;
            }
            else
            {
                eSortAttributeEquip memberAttribute = eSortAttributeEquip.ALL;

                // Types 1 to 4 map to ATK, DEF, HEAL and HELP; any other type appears only under
                // ALL.
                if (member.type == 1)
                {
                    memberAttribute = eSortAttributeEquip.ATK;
                }
                else if (member.type == 2)
                {
                    memberAttribute = eSortAttributeEquip.DEF;
                }
                else if (member.type == 3)
                {
                    memberAttribute = eSortAttributeEquip.HEAL;
                }
                else if (member.type == 4)
                {
                    memberAttribute = eSortAttributeEquip.HELP;
                }
                if (sortAttributeEquip == memberAttribute)
                {
                    isAddObject = true;
                }
            }
            
            // Type
            if (isAddObject)
            {
                if (sortTypeEquip == eSortTypeEquip.COST)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", member.cost, member.m_equip_id, member.id)), member.id);
                }
                else if (sortTypeEquip == eSortTypeEquip.GET)
                {
                    // Only the first format argument is used, so GET orders by member id alone.
                    sortedList.Add(long.Parse(string.Format("{0}", member.id, member.m_equip_id, member.id)), member.id);
                }
                else if (sortTypeEquip == eSortTypeEquip.LV)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D3}{1:D4}{2:D10}", member.lv, member.m_equip_id, member.id)), member.id);
                }
                else if (sortTypeEquip == eSortTypeEquip.RARE)
                {
                    sortedList.Add(long.Parse(string.Format("{0:D2}{1:D4}{2:D10}", member.rare, member.m_equip_id, member.id)), member.id);
                }
            }

            isAddObject = false;
        }

        ArrayList items = new ArrayList();
        items.Reverse();

        foreach (long key in sortedList.Keys)
        {
            items.Add(sortedList[key]);
        }
        
        if (sortHighRowEquip == eSortHighRowEquip.HIGH)
        {
            items.Reverse();
        }

        SetListedEquipInfo(items);
        
        SetSortOptionSprite();

        SetHavingText(false);
    }

    /// <summary>
    /// Shows the owned count over capacity from DataManager, for example 85/100, in the unit or
    /// equipment list header.
    /// </summary>
    private void SetHavingText(bool isUnit)
    {
        if (isUnit)
        {
            int unitMax = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
            int having = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
            mLabelUnitHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", having, unitMax);
        }
        else
        {
            int unitMax = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
            int having = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
            mLabelEquipHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", having, unitMax);
        }
    }

    /// <summary>
    /// Toggles the equipment sort direction, rebuilds the equipment grid and saves the options.
    /// </summary>
    public void OnClickHighRowEquip()
    {
        OnClickGui();
        if (sortHighRowEquip == eSortHighRowEquip.HIGH)
        {
            sortHighRowEquip = eSortHighRowEquip.ROW;
        }
        else
        {
            sortHighRowEquip = eSortHighRowEquip.HIGH;
        }
        SortEquipList();
        SaveSortOption();
    }

    /// <summary>
    /// Cycles COST → GET → LV → RARE → COST.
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
        SortEquipList();
        SaveSortOption();
    }

    /// <summary>
    /// Each skill-type filter button sets the equipment filter, rebuilds the grid and saves the
    /// options.
    /// </summary>
    public void OnClickSkillAll()
    {
        OnClickGui();
        this.sortAttributeEquip = eSortAttributeEquip.ALL;
        SortEquipList();
        SaveSortOption();
    }
    public void OnClickSkillDef()
    {
        OnClickGui();
        this.sortAttributeEquip = eSortAttributeEquip.DEF;
        SortEquipList();
        SaveSortOption();
    }
    public void OnClickSkillAtk()
    {
        OnClickGui();
        this.sortAttributeEquip = eSortAttributeEquip.ATK;
        SortEquipList();
        SaveSortOption();
    }
    public void OnClickSkillHeal()
    {
        OnClickGui();
        this.sortAttributeEquip = eSortAttributeEquip.HEAL;
        SortEquipList();
        SaveSortOption();
    }
    public void OnClickSkillHelp()
    {
        OnClickGui();
        this.sortAttributeEquip = eSortAttributeEquip.HELP;
        SortEquipList();
        SaveSortOption();
    }
    /// <summary>
    /// Cycles ATK → COST → GET → HP → LV → RARE → ATK.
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
        SortUnitList();
        SaveSortOption();
    }

    /// <summary>
    /// ソート情報をProperty情報に保存します。
    /// </summary>
    private void SaveSortOption()
    {
        // Reads the sort fields through the UnitLimitBreakManager found on this GameObject and
        // saves only the set for the current mode. GetHashCode on these int-based enums yields
        // their numeric value, the same numbers InitSortParam matches against.
        UnitLimitBreakManager limitBreakManager = this.gameObject.GetComponent<UnitLimitBreakManager>();
        if (limitBreakManager.CurrentLimitBreakType == UnitLimitBreakManager.eUnitLimitBreakType.Unit)
        {
            UnitUtil.SaveUnitSort(limitBreakManager.sortAttribute.GetHashCode(), limitBreakManager.sortType.GetHashCode(), limitBreakManager.sortHighRow.GetHashCode());
        }
        else
        {
            UnitUtil.SaveEquipSort(limitBreakManager.sortAttributeEquip.GetHashCode(), limitBreakManager.sortTypeEquip.GetHashCode(), limitBreakManager.sortHighRowEquip.GetHashCode());
        }
    }

    /// <summary>
    /// ソート情報を初期化します。
    /// </summary>
    private void InitSortParam()
    {
        // Unit
        int unitSortAttribute = PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute");
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first visit gets ALL, ATK and HIGH
        // for units. Only the chosen filter's button gets its highlighted sprite, and a stored
        // value outside the known range leaves both the field and the sprites as they were.
        int unitSortType = PlayerPrefs.GetInt("UnitEdit.UnitSortType");
        int unitSortHighRow = PlayerPrefs.GetInt("UnitEdit.UnitSortHighRow");
        if (unitSortAttribute == 0)
        {
            this.sortAttribute = eSortAttribute.ALL;
            mSpriteUnitAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
        }
        else if (unitSortAttribute == 1)
        {
            this.sortAttribute = eSortAttribute.FIRE;
            mSpriteUnitAttributeFire.GetComponent<UISprite>().spriteName = "atr_01_btn02-hd";
        }
        else if (unitSortAttribute == 2)
        {
            this.sortAttribute = eSortAttribute.WATER;
            mSpriteUnitAttributeWater.GetComponent<UISprite>().spriteName = "atr_02_btn02-hd";
        }
        else if (unitSortAttribute == 3)
        {
            this.sortAttribute = eSortAttribute.EARTH;
            mSpriteUnitAttributeEarth.GetComponent<UISprite>().spriteName = "atr_03_btn02-hd";
        }
        else if (unitSortAttribute == 4)
        {
            this.sortAttribute = eSortAttribute.WIND;
            mSpriteUnitAttributeWind.GetComponent<UISprite>().spriteName = "atr_04_btn02-hd";
        }

        if (unitSortType == 0)
        {
            this.sortType = eSortType.ATK;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_atk_btn";
        }
        else if (unitSortType == 1)
        {
            this.sortType = eSortType.COST;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
        }
        else if (unitSortType == 2)
        {
            this.sortType = eSortType.GET;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
        }
        else if (unitSortType == 3)
        {
            this.sortType = eSortType.HP;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_hp_btn";
        }
        else if (unitSortType == 4)
        {
            this.sortType = eSortType.LV;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
        }
        else if (unitSortType == 5)
        {
            this.sortType = eSortType.RARE;
            mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
        }

        if (unitSortHighRow == 0)
        {
            this.sortHighRow = eSortHighRow.HIGH;
            mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
        }
        else if (unitSortHighRow == 1)
        {
            this.sortHighRow = eSortHighRow.ROW;
            mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
        }


        // Equip
        int equipSortAttribute = PlayerPrefs.GetInt("UnitEdit.EquipSortAttribute");
        // On a first visit the equipment defaults are ALL, COST and HIGH. Codes 1 to 4 map to ATK,
        // HEAL, DEF and HELP, which are the enum's own values.
        int equipSortType = PlayerPrefs.GetInt("UnitEdit.EquipSortType");
        int equipSortHighRow = PlayerPrefs.GetInt("UnitEdit.EquipSortHighRow");

        if (equipSortAttribute == 0)
        {
            this.sortAttributeEquip = eSortAttributeEquip.ALL;
            mSpriteEquipAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
        }
        else if (equipSortAttribute == 1)
        {
            this.sortAttributeEquip = eSortAttributeEquip.ATK;
            mSpriteEquipAttributeAtk.GetComponent<UISprite>().spriteName = "attack_btn02";
        }
        else if (equipSortAttribute == 2)
        {
            this.sortAttributeEquip = eSortAttributeEquip.HEAL;
            mSpriteEquipAttributeHeal.GetComponent<UISprite>().spriteName = "recovery_btn02";
        }
        else if (equipSortAttribute == 3)
        {
            this.sortAttributeEquip = eSortAttributeEquip.DEF;
            mSpriteEquipAttributeDef.GetComponent<UISprite>().spriteName = "defense_btn02";
        }
        else if (equipSortAttribute == 4)
        {
            this.sortAttributeEquip = eSortAttributeEquip.HELP;
            mSpriteEquipAttributeHelp.GetComponent<UISprite>().spriteName = "support_btn02";
        }

        if (equipSortType == 0)
        {
            this.sortTypeEquip = eSortTypeEquip.COST;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
        }
        else if (equipSortType == 1)
        {
            this.sortTypeEquip = eSortTypeEquip.GET;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
        }
        else if (equipSortType == 2)
        {
            this.sortTypeEquip = eSortTypeEquip.LV;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
        }
        else if (equipSortType == 3)
        {
            this.sortTypeEquip = eSortTypeEquip.RARE;
            mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
        }

        if (equipSortHighRow == 0)
        {
            this.sortHighRowEquip = eSortHighRowEquip.HIGH;
            mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
        }
        else if (equipSortHighRow == 1)
        {
            this.sortHighRowEquip = eSortHighRowEquip.ROW;
            mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
        }
    }

    #region オブジェ毎処理

    /// <summary>
    /// Dispatches a tap by page and by the tapped frame's name. On the top page, only the frame
    /// named DungeonSelect_UnitInfo00 opens a list; on a list page, a frame whose name starts with
    /// Training_ListedUnitInfo becomes the target.
    /// </summary>
    private void TapObject()
    {
        if (CurrentPageStatus == eUnitLimitBreakStatus.LimitBreak)
        {
            if (this.CurrentButton.name == "DungeonSelect_UnitInfo00")
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
                DispListPanel();
            }
        }
        else if (CurrentPageStatus == eUnitLimitBreakStatus.UnitList || CurrentPageStatus == eUnitLimitBreakStatus.EquipList)
        {
            if (this.CurrentButton.name.StartsWith("Training_ListedUnitInfo"))
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
                SetUnitByListToTraining();
            }
        }
    }
    /// <summary>
    /// Opens the detail panel for the held frame's id. Frames without an id label, or with id 0,
    /// are ignored.
    /// </summary>
    private void TapAndHoldObject()
    {
        if (this.CurrentButton == null)
        {
            return;
        }
        if (this.CurrentButton.transform.FindChild("LabelUnitId") == null)
        {
            return;
        }
        int unitId = 0;
        string unitIdString = this.CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
        int.TryParse(unitIdString, out unitId);
        if (unitId == 0)
        {
            return;
        }
        if (CurrentPageStatus == eUnitLimitBreakStatus.LimitBreak)
        {
            // On the top page the mode is read from the unit button sprite, which
            // InitPanelTraining sets to unit_gray_btn in unit mode.
            GameObject btButton = GameObject.Find("UnitLimitBreak/Contents/PanelLimitBreak/Background/SpriteButtonUnit");
            UISprite sprite = btButton.GetComponent<UISprite>();
            if (sprite.spriteName == "unit_gray_btn")
            {
                /* ユニット詳細ならば */
                Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
                detail.UnitLocalDetail(unitId, false);
                // Clearing CurrentButton stops Update from dispatching more input until a new
                // frame is set.
                CurrentButton = null;
            }
            else
            {
                /* ユニット詳細ならば */
                Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
                detail.EquipLocalDetail(unitId, false);
                CurrentButton = null;
            }
            
        }
        else if (CurrentPageStatus == eUnitLimitBreakStatus.UnitList)
        {
            /* ユニット詳細ならば */
            Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
            detail.UnitLocalDetail(unitId, false);
            CurrentButton = null;
        }
        else if (CurrentPageStatus == eUnitLimitBreakStatus.EquipList)
        {
            /* ユニット詳細ならば */
            Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
            detail.EquipLocalDetail(unitId, false);
            CurrentButton = null;
        }
    }
    #endregion

    /// <summary>
    /// Hides all five pages and both list GUI groups, then shows the page for status; the list
    /// pages also show their top and bottom GUI group. CurrentPageStatus is not changed here.
    /// </summary>
    public void DispPanel(eUnitLimitBreakStatus status)
    {

        this.mPanelEffect.SetActive(false);
        this.mPanelEquipList.SetActive(false);
        this.mPanelResult.SetActive(false);
        this.mPanelTraining.SetActive(false);
        this.mPanelUnitList.SetActive(false);

        GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
        GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
        GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
        GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(false);

        switch (status)
        {
            case eUnitLimitBreakStatus.LimitBreak:
                this.mPanelTraining.SetActive(true);
                break;
            case eUnitLimitBreakStatus.Effect:
                this.mPanelEffect.SetActive(true);
                break;
            case eUnitLimitBreakStatus.EquipList:
                GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
                GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
                this.mPanelEquipList.SetActive(true);
                break;
            case eUnitLimitBreakStatus.Result:
                this.mPanelResult.SetActive(true);
                break;
            case eUnitLimitBreakStatus.UnitList:
                GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
                GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
                this.mPanelUnitList.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Scans all seven unit slots of every deck from DataManager and returns true on the first
    /// match.
    /// </summary>
    private bool isExistUnitInParty(int checkUnitId)
    {
        var memberDecks = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
        foreach (int key in memberDecks.Keys)
        {
            t_member_deck_seconds deck = memberDecks[key];
            for (int pos = 0; pos < 7; pos++)
            {
                int unitId = 0;
                if (pos == 0)
                {
                    unitId = deck.t_unit_id_1;
                }
                else if (pos == 1)
                {
                    unitId = deck.t_unit_id_2;
                }
                else if (pos == 2)
                {
                    unitId = deck.t_unit_id_3;
                }
                else if (pos == 3)
                {
                    unitId = deck.t_unit_id_4;
                }
                else if (pos == 4)
                {
                    unitId = deck.t_unit_id_5;
                }
                else if (pos == 5)
                {
                    unitId = deck.t_unit_id_6;
                }
                else if (pos == 6)
                {
                    unitId = deck.t_unit_id_7;
                }
                if (unitId == checkUnitId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks only the first equipment slot of each deck.
    /// </summary>
    private bool isExistEquipInParty(int checkEquipId)
    {
        var memberDecks = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
        foreach (int key in memberDecks.Keys)
        {
            t_member_deck_seconds deck = memberDecks[key];
            if (deck.t_equip_id_1_1 == checkEquipId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tints the button and toggles its BoxCollider, so a grey button cannot be hit by the raycast
    /// or by clicks.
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
    /// One-time setup, where order matters: InitSortParam must run before the two sorts, and the
    /// grids must exist before the preselect search below.
    /// </summary>
    void Start()
    {
		// Moves the top and bottom GUI by half the height above 960, using integer division. A
		// manualHeight of 1136 moves each by 88, the top up and the bottom down.
		int manualHeight = (GameObject.Find("UI Root") ?? gameObject).transform.GetComponent<UIRoot>().manualHeight;
		GUIPanelTop.transform.localPosition += new Vector3(0, (manualHeight - 960) / 2);
		GUIPanelBottom.transform.localPosition -= new Vector3(0, (manualHeight - 960) / 2);

        Utility.SetLabelText(GUIPanelTop, "Titlebar/Label", "限界突破");
        if (GameObject.Find("SUJAtlasCacheManager") != null)
        {
            atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        }

        // This slot order is the order in which SetMaterials fills materials.
        SozaiFrameList = new GameObject[]{mObjectSozaiFrame01,
mObjectSozaiFrame02,
mObjectSozaiFrame03,
mObjectSozaiFrame04,
mObjectSozaiFrame05,
mObjectSozaiFrame06,
mObjectSozaiFrame07,
mObjectSozaiFrame08,
mObjectSozaiFrame09,
mObjectSozaiFrame10};
        this.AllPartyDataList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
        this.AllMemberUnitList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
        this.AllMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
        this.NextPageStatus = eUnitLimitBreakStatus.UnitList;
        this.InitSortParam();
        SortUnitList();
        SortEquipList();
        this.InitPanelTraining();
        this.InitPanelUnitList();
        this.InitPanelEquipList();
        this.DispPanel(eUnitLimitBreakStatus.LimitBreak);
        SetButtonTraining(false);

        // Another screen can preselect a target. MixType 0 looks for a unit id; any other value
        // looks for an equipment id.
        int mixType = PlayerPrefs.GetInt("DungeonSelect.MixType");
        if (mixType == 0)
        {
            int unitStartId = PlayerPrefs.GetInt("UnitLimitBreak.UnitStartId");
            if (unitStartId != 0)
            {
                // Walks the scroll view's children, which SortUnitList has just parented there,
                // comparing each id label. int.Parse throws if a child has no numeric label.
                GameObject scrollView = mPanelUnitList.transform.FindChild("ScrollView").gameObject;
                foreach (Transform tf in scrollView.transform)
                {
                    if (int.Parse(tf.FindChild("LabelUnitId").GetComponent<UILabel>().text) == unitStartId)
                    {
                        this.CurrentLimitBreakType = eUnitLimitBreakType.Unit;
                        this.InitPanelTraining();
                        // State is set as if the player had opened the unit list and tapped this
                        // frame, so the parameterless SetUnitByListToTraining applies its usual
                        // checks and starts the fade back.
                        this.CurrentPageStatus = eUnitLimitBreakStatus.UnitList;
                        this.CurrentButton = tf.gameObject;
                        this.SetUnitByListToTraining();
                        break;
                    }
                }
                // The key is deleted whether or not a match was found, so the preselect applies
                // only once.
                PlayerPrefs.DeleteKey("UnitLimitBreak.UnitStartId");
            }
        }
        else
        {
            int equipStartId = PlayerPrefs.GetInt("UnitLimitBreak.EquipStartId");
            if (equipStartId != 0)
            {
                // Same search over the equipment grid, setting equipment mode before the target is
                // seated.
                GameObject scrollView = mPanelEquipList.transform.FindChild("ScrollView").gameObject;
                foreach (Transform tf in scrollView.transform)
                {
                    if (int.Parse(tf.FindChild("LabelUnitId").GetComponent<UILabel>().text) == equipStartId)
                    {
                        this.CurrentLimitBreakType = eUnitLimitBreakType.Equip;
                        this.InitPanelTraining();
                        this.CurrentPageStatus = eUnitLimitBreakStatus.EquipList;
                        this.CurrentButton = tf.gameObject;
                        this.SetUnitByListToTraining();
                        break;
                    }
                }
                PlayerPrefs.DeleteKey("UnitLimitBreak.EquipStartId");
            }
        }
        ChangePanelResultPos();
        wait = 0;
    }
    
    private void ChangePanelResultPos()
    {
        // Moves the result footer down and the header up by Utility.getDiffHeight(), with the
        // panel briefly active, then hides it again. Finally the UnitEdit_DetailUnit sprite grows
        // by twice that amount in both width and height.
        mPanelResult.SetActive(true);
        Vector3 pos1 = mPanelResult.transform.FindChild("Footer").transform.localPosition;
        pos1 = new Vector3(pos1.x, pos1.y - Utility.getDiffHeight(), pos1.z);
        mPanelResult.transform.FindChild("Footer").transform.localPosition = pos1;
        
        Vector3 pos2 = mPanelResult.transform.FindChild("Header").transform.localPosition;
        pos2 = new Vector3(pos2.x, pos2.y + Utility.getDiffHeight(), pos2.z);
        mPanelResult.transform.FindChild("Header").transform.localPosition = pos2;
        mPanelResult.SetActive(false);
        
        UISprite sprite = mPanelResult.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
        sprite.width += Utility.getDiffHeight() * 2;
        sprite.height += Utility.getDiffHeight() * 2;
    }

    #region Collider

    /// <summary>
    /// Raycasts from Camera.main through a screen position and returns the GameObject of the first
    /// collider hit, or null when nothing is hit.
    /// </summary>
    public GameObject GetObject(Vector3 position)
    {
        GameObject returnObj = null;
        Ray screenObjectPosition = Camera.main.ScreenPointToRay(position);
        RaycastHit hit = new RaycastHit();
        if(Physics.Raycast(screenObjectPosition, out hit))
        {
            returnObj = hit.collider.gameObject;
        }
        return returnObj;
    }

    #endregion

    /// <summary>
    /// Init and Open each take one frame, and entering Play calls PlayOutro on the SceneLoader
    /// once.
    /// </summary>
    void Update()
    {
        switch (myStatus)
        {
            case ManagerStatus.Init:
                myStatus = ManagerStatus.Open;
                break;
            case ManagerStatus.Open:
                myStatus = ManagerStatus.Play;
                GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
                break;
            case ManagerStatus.Play:
                // Skips wait frames before input is read again; Start sets wait to 0.
                if (wait > 0)
                {
                    wait--;
                    break;
                }
                // Input is read only when no fade is running, InputManager exists and a frame has
                // been set in CurrentButton.
                if (!isMovingDisplay && InputManager.Instance != null && this.CurrentButton != null)
                {
                    if (InputManager.Instance.Tap(ref pos))
                    {
                        TapObject();
                    }
                    else if (InputManager.Instance.TapAndHold(ref pos, ref param))
                    {
                        // A hold points CurrentButton at whatever the raycast hits at the hold
                        // position. A miss sets it to null, and TapAndHoldObject then returns at
                        // once.
                        SetCurrentButton(GetObject(pos));
                        TapAndHoldObject();
                    }
                }
                break;
        }
    }
}
