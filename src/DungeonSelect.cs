/*
 * Runs a dungeon selection screen as a per-frame step machine. It waits for the scene loader, sets
 * up the tutorial and loads companion data from the server; in tutorial it skips the request and
 * calls the callback directly. It then builds map icons for normal, day-of-week and event
 * dungeons, opens the loading shutter and centers the map scroll on a remembered icon. Panel
 * changes are deferred: changePanel records a request and LateUpdate applies it. Choosing a map
 * icon builds the stage list, choosing a stage builds the companion list, and choosing a unit
 * opens party selection. Modal dialogs disable the box colliders of the stage and unit panels
 * until closed.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// mainStep is shared by Update, the server callback and setStagePanel. Each of them moves it
/// forward, and Update performs at most one step per frame.
/// </summary>
public class DungeonSelect : MonoBehaviour
{
    /// <summary>
    /// Update acts only on INIT_WAIT, SHUTTER_OPEN, SHUTTER_WAIT, START and LOAD_WAIT. In every
    /// other value the switch does nothing, so WAIT and MAIN_LOOP are idle states until a callback
    /// or handler moves the machine on.
    /// </summary>
    public enum MAIN_STEP
    {
        NONE,
        WAIT,
        INIT_WAIT,
        INITIALIZE,
        TUTORIAL_START,
        SHUTTER_OPEN,
        SHUTTER_WAIT,
        START,
        LOAD_WAIT,
        MAIN_LOOP
    }

    /// <summary>
    /// MAX is used as the size of the flag array in LateUpdate, so only MAP, STAGE and UNIT (0 to
    /// 2) have their own flag. PARTYSELECT and UNITDETAIL fall past MAX, so requesting them would
    /// turn all three panels off.
    /// </summary>
    enum PANEL
    {
        MAP,
        STAGE,
        UNIT,
        MAX,
        PARTYSELECT,
        UNITDETAIL,
    }

    [SerializeField]
    private GameObject panelMap;
    [SerializeField]
    private GameObject panelStage;
    [SerializeField]
    private GameObject panelUnit;
    [SerializeField]
    private GameObject panelFade;
    [SerializeField]
    private GameObject eventButton;
    [SerializeField]
    private GameObject panelPanelPartySelect;
    [SerializeField]
    private GameObject panelCrystal;
    [SerializeField]
    private GameObject panelError;
    [SerializeField]
    private GameObject panelNoAct;
    [SerializeField]
    private GameObject panelNoRank;
    [SerializeField]
    private GameObject panelEvent;
    [SerializeField]
    private GameObject scrollMap;
    [SerializeField]
    private GameObject panelDekirumon;
    
    [SerializeField]
    private GameObject prefabWindow;
    [SerializeField]
    private GameObject prefabDungeon;
    [SerializeField]
    private GameObject prefabStage;
    [SerializeField]
    private GameObject prefabUnit;
    [SerializeField]
    private GameObject campaign;
    [SerializeField]
    private GameObject boost;

    /// <summary>
    /// Each holds the window instance created for the current selection, so the next selection can
    /// destroy it before building a new one.
    /// </summary>
    private GameObject scrollUnits;
    private GameObject scrollStage;

    private LoadingCardManager loadingManager;
    public FirstTutorial firstTutorial;
    public MAIN_STEP mainStep;
    /// <summary>
    /// Set to false and then to true inside setDungeonBg. The LOAD_WAIT step polls it before
    /// showing the stage panel.
    /// </summary>
    private bool loadFinished = false;

    public UIAtlas bgAtlas;
    /// <summary>
    /// Member stage records keyed by stage id. The normal and day dictionaries can also hold one
    /// synthetic record for the next playable stage.
    /// </summary>
    public Dictionary<int, t_member_stages> tmStages;
    public Dictionary<int, t_member_stages> tmDayStages;
    /// <summary>
    /// One dictionary per event sub-dungeon, indexed by nature_type - 1. They are filled in
    /// initEventDungeon and read when the sub-dungeon chooser and the event stage list are built.
    /// </summary>
    public Dictionary<int, t_member_stages>[] tmDekirumonStages;
    public Dictionary<int, m_stages> mstages;

    public Dungeon.MAP_TYPE dungeonType;
    public int screenHeight;
    /// <summary>
    /// Encodes the dungeon type by range: below 1000 is normal, 1000 to 1999 is day, and 2000 and
    /// up is event. setStagePanel and GetSelectedDungeonId both depend on these offsets.
    /// </summary>
    public int dungeonId = 0;
    public int dayDungeonId = 0;
    public int subDungeonId = 0;
    public int stageId = 0;
    private int partnerId = 0;
    private int partnerCount = 0;
    /// <summary>
    /// Id of the map child the START step centers on. It is the highest normal dungeon whose first
    /// stage is reached, or 2001 when the saved dungeon id says the event was last played.
    /// </summary>
    private int lastMapId = 0;

    private UILabel labelBoostTime;
    /// <summary>
    /// Remaining boost seconds from the server. Update counts it down while it is positive and the
    /// label is cached.
    /// </summary>
    private float boostTimeSeconds = 0;

    /// <summary>
    /// Index into openEvents and into the two event button sprites (0 is the day event, 1 is the
    /// event dungeon). dispTimer drives the rotation between them.
    /// </summary>
    private int dispEvents = 0;
    private float dispTimer = 0;
    private bool[] openEvents = new bool[2];

    /// <summary>
    /// False while no FirstTutorial has been found yet, which holds until initDungeonSelect looks
    /// it up.
    /// </summary>
    public bool tutorialFlg { get { return (firstTutorial == null) ? false : firstTutorial.isTutorial; } }
    
    /// <summary>
    /// Clears the selection ids and enters INIT_WAIT, so Update starts polling the scene loader on
    /// the first frame.
    /// </summary>
    protected void Awake()
    {
        dungeonId = 0;
        dayDungeonId = 0;
        stageId = 0;
        partnerId = 0;
        bgAtlas = null;
        mainStep = MAIN_STEP.INIT_WAIT;
    }

    /// <summary>
    /// The campaign and boost banners are evaluated here only when tutorial 1 is at step 4. At this
    /// point boostTimeSeconds is still 0, so CheckBoost just caches the label and hides the banner.
    /// The server callback shows it later if time remains.
    /// </summary>
    protected void Start()
    {
        loadingManager = GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>();
        int step = new TTutorial().getStep(1);
        if (step == 4)
        {
            CheckCampaign();
            CheckBoost();
        }
    }

    protected void Update()
    {
        switch (mainStep)
        {
            case MAIN_STEP.INIT_WAIT:
                // Initialization is held back until the scene loader reports that its transition
                // has ended.
                if (!SceneLoader.instance.sceanLoaderStart)
                {
                    Debug.Log(mainStep + ":" + Time.realtimeSinceStartup);
                    initDungeonSelect();
                }
                break;
            // The tutorial starts and the loading outro plays. SHUTTER_WAIT then waits until the
            // outro is no longer playing.
            case MAIN_STEP.SHUTTER_OPEN:
                Debug.Log(mainStep + ":" + Time.realtimeSinceStartup);
                firstTutorial.start();
                loadingManager.PlayOutro();
                mainStep = MAIN_STEP.SHUTTER_WAIT;
                break;
            case MAIN_STEP.SHUTTER_WAIT:
                if(!loadingManager.isPlaying){
                    mainStep = MAIN_STEP.START;
                }
                break;
                case MAIN_STEP.START:
                Debug.Log(mainStep + ":" + Time.realtimeSinceStartup);
                // A stored target of 2001 centers the event icon, and any other value, including
                // 0, falls back to lastMapId. The preference is reset to 0 afterwards, so later
                // visits use the default unless something stores 2001 again.
                int targetId = PlayerPrefs.GetInt("Dungeon.ScrollTarget");
                switch (targetId)
                {
                    case 0: moveScrollTarget(scrollMap, lastMapId); break;
                    case 2001: moveScrollTarget(scrollMap, 2001); break;
                    default: moveScrollTarget(scrollMap, lastMapId); break;
                }
                PlayerPrefs.SetInt("Dungeon.ScrollTarget", 0);
                PlayerPrefs.Save();
                mainStep = MAIN_STEP.MAIN_LOOP;
                break;
            // Entered from setStagePanel. setDungeonBg runs only when a different dungeon is
            // chosen; otherwise loadFinished keeps its earlier value, so the stage panel can open
            // on the next frame.
            case MAIN_STEP.LOAD_WAIT:
                if (loadFinished)
                {
                    mainStep = MAIN_STEP.WAIT;
                    changePanel(PANEL.STAGE);

                    firstTutorial.next();
                }
                break;
        }
        // Counts down by frame time, for example 3.0 s minus 0.016 leaves 2.984 shown. Once the
        // value drops to zero or below the banner is hidden, and the positive check stops further
        // ticks.
        if (labelBoostTime != null && boostTimeSeconds > 0)
        {
            if ((boostTimeSeconds -= Time.deltaTime) > 0)
            {
                labelBoostTime.text = Utility.changeSecondsToTime(boostTimeSeconds);
            }
            else
            {
                boost.SetActive(false);
            }
        }
    }

    PANEL nextPanel;
    /// <summary>
    /// Only records the request; LateUpdate applies it, so several calls in one frame resolve to
    /// the last one.
    /// </summary>
    private void changePanel(PANEL panel)
    {
        nextPanel = panel;
    }

    /// <summary>
    /// nextPanel starts at MAP as well, because MAP is the enum's zero value. The first
    /// changePanel(PANEL.MAP) therefore toggles nothing, and the panels keep their scene-authored
    /// states until another panel is requested.
    /// </summary>
    PANEL openPanel = PANEL.MAP;
    protected void LateUpdate()
    {
        if (openPanel != nextPanel)
        {
            openPanel = nextPanel;
            // One flag per toggled panel, with only the requested one true. The event button
            // follows the map panel.
            bool[] bools = new bool[(int)PANEL.MAX];
            for (int i = 0; i < bools.Length; i++)
                bools[i] = (i == (int)openPanel);

            eventButton.SetActive(bools[(int)PANEL.MAP]);
            panelMap.SetActive(bools[(int)PANEL.MAP]);
            panelStage.SetActive(bools[(int)PANEL.STAGE]);
            panelUnit.SetActive(bools[(int)PANEL.UNIT]);

            // During the tutorial, the colliders under PanelWindow/Under are turned off each time
            // the stage or unit panel opens, because its window is rebuilt on each selection.
            if (tutorialFlg)
            {
                if (bools[(int)PANEL.STAGE])
                    Utility.SetBoxColliderEnabled(panelStage, "PanelWindow/Under", false);

                if (bools[(int)PANEL.UNIT])
                    Utility.SetBoxColliderEnabled(panelUnit, "PanelWindow/Under", false);
            }
        }
        // Rotation runs only while at least one event is open; otherwise dispEvents stays where it
        // is.
        if (openEvents.Contains(true))
            checkEventButton();
        // Runs every frame. The sprite order matches openEvents, and only the sprite at dispEvents
        // is active.
        string[] eventSprites = new string[]{
			"SpriteDayEvent", "SpritePeriodEvent",
		};

        for (int i = 0; i < eventSprites.Length; i++)
            Utility.SetActive(eventButton, eventSprites[i], (i == dispEvents));
    }

    /// <summary>
    /// When the timer expires it advances dispEvents with wraparound. It recurses while the timer
    /// is still negative to skip closed slots, then sets 2 seconds. Example: with openEvents
    /// {true,false} and dispEvents 0, it goes to 1, which is closed, recurses, wraps to 0 and keeps
    /// the day sprite. This ends only because the caller checked that some slot is open.
    /// </summary>
    private void checkEventButton()
    {
        if ((dispTimer -= Time.deltaTime) < 0)
        {
            if (++dispEvents >= openEvents.Length)
                dispEvents = 0;
            if (!openEvents[dispEvents])
                checkEventButton();
            else
                dispTimer = 2.0f;
        }
    }

    /// <summary>
    /// Keeps the failure path from requesting the MainMenu switch more than once.
    /// </summary>
    private bool isBack = false;
    private void initDungeonSelect()
    {
        // Leaving INIT_WAIT first stops Update from calling this again on the next frame.
        mainStep = MAIN_STEP.WAIT;
        //チュートリアルの初期化
        firstTutorial = GameObject.Find("FirstTutorial").GetComponent<FirstTutorial>();
        firstTutorial.init();
        // At tutorial step 1 the selection screen is bypassed. Dungeon 1, stage 1 and partner 1
        // are set and the dungeon starts at once, so mainStep stays WAIT.
        if (firstTutorial.tutorialStep == 1)
        {
            dungeonId = 1;
            stageId = 1;
            partnerId = 1;
            GameObject menus = GameObject.Find("InterfaceMenusDungeon");
            InterfaceMenusDungeon imd = menus.GetComponent<InterfaceMenusDungeon>();
            imd.startDungeon(this);
        }
        else
        {
            //ホームボタン位置調整
            screenHeight = transform.root.GetComponent<UIRoot>().manualHeight;
            // Lowers the button by half the height beyond 960 (integer division). A 1136 manual
            // height moves it down 88 units.
            eventButton.transform.localPosition -= new Vector3(0, (screenHeight - 960) / 2);
            if (tutorialFlg)
            {
                // No request is made in tutorial. The callback gets an empty json, so nothing is
                // parsed, and the given result code is compared against RestUtils.RESP_CODE_OK as
                // usual.
                CallBackDungeonCompanion(string.Empty, "0200");
            }
            else
            {
                StartCoroutine(new WwwUtility().PostRequest(
                    Common.URL_AF_DUNGEON_COMPANION,
                    null, CallBackDungeonCompanion));
            }
        }
    }

    /// <summary>
    /// On failure it returns to MainMenu unless a scene load is already running. The while body
    /// runs at most once because it sets isBack before looping.
    /// </summary>
    private void CallBackDungeonCompanion(string json, string resultCode)
    {
        if (resultCode != RestUtils.RESP_CODE_OK)
        {
            while (!SceneLoader.instance.sceanLoaderStart && !isBack)
            {
                isBack = true;
                SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
            }
        }
        else
        {
            // Member, unit and equipment data are refreshed before the icons and limits below read
            // them.
            DataManager.Instance.SetTMember();
            DataManager.Instance.SetTMemberUnitList();
            DataManager.Instance.SetTMemberEquipList();

            // An empty json leaves jsonDic null. Boost time is then kept as is, and
            // InitCompanionList receives null.
            IDictionary jsonDic = null;
            if (json != string.Empty)
            {
                jsonDic = (IDictionary)MiniJSON.Json.Deserialize(json);
            }

            if (jsonDic != null)
            {
                boostTimeSeconds = float.Parse(jsonDic["boost_time_second"].ToString());
                if (boostTimeSeconds > 0)
                {
                    CheckBoost();
                }
            }            

            // Order matters: initEventDungeon may overwrite the lastMapId set by
            // initNormalDungeon. The clip height grows with the screen, so 1136 gives 780 + 176 =
            // 956.
            initNormalDungeon();
            initDayDungeon();
            initEventDungeon(Dungeon.EVENT_ID.DEKIRUMON);
            scrollMap.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 640, 780 + (screenHeight - 960));

            DungeonCompainion dc = GameObject.Find("DungeonCompanion").GetComponent<DungeonCompainion>();
            Dictionary<string, companion_info> temp = dc.InitCompanionList(jsonDic);

            panelPanelPartySelect.GetComponent<DungeonPartySelect>().SetDeckInfo();

            changePanel(PANEL.MAP);
            // The shutter opens on the next frame, once the icons and companion list exist.
            mainStep = MAIN_STEP.SHUTTER_OPEN;
        }
    }

    /// <summary>
    /// Count is used as the id of the last reached stage, so the records are expected to be keyed
    /// 1..Count. In tutorial stage 1 is forced to uncleared and new. Otherwise, when nothing is
    /// recorded or the last stage is cleared, the next id is added if the master data has it. For
    /// example, 5 records with stage 5 cleared and 30 master stages add stage 6, so stageCount
    /// becomes 6.
    /// </summary>
    private void initNormalDungeon()
    {
        //Dungeon info
        tmStages = new TMemberStages().getAllData(Dungeon.MAP_TYPE.NORMAL);
        int stageCount = tmStages.Count;

        if (tutorialFlg)
        {
            tmStages[1].clear_flg = 0;
            tmStages[1].new_flg = 1;
            SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN, true);
        }
        else
        {
            int lastStageId = tmStages.Count;
            if (lastStageId == 0 || tmStages[lastStageId].clear_flg == 1)
            {
                lastStageId++;
                if (lastStageId <= DataManager.Instance.GetMStageCount(Dungeon.MAP_TYPE.NORMAL))
                {
                    tmStages.Add(lastStageId, new t_member_stages(lastStageId));
                    stageCount++;
                }
            }
        }
        lastMapId = 1;

        //Base Dungeon
        Dictionary<int, m_dungeons> mdungeons = DataManager.Instance.GetMDungeonClearList(Dungeon.MAP_TYPE.NORMAL, stageCount);
        foreach (m_dungeons md in mdungeons.Values)
        {
            GameObject dungeonPrefab = Utility.CreatePrefab(md.id, prefabDungeon, scrollMap, -1);
            MapIcon item = dungeonPrefab.GetComponent<MapIcon>();
            item.dungeonType = Dungeon.MAP_TYPE.NORMAL;
            item.mdungeon = md;
            item.drank = DataManager.Instance.GetMRankList()[md.rank].rank;
            if (tmStages.ContainsKey(md.stage_id))
            {
                if (lastMapId < md.id)
                    lastMapId = md.id;
            }
        }
    }

    /// <summary>
    /// Today's master entry is picked by DayOfWeek index, with Sunday as 0. The icon id is offset
    /// by 1000. openEvents[0] becomes true only when the day dungeon opens.
    /// </summary>
    private void initDayDungeon()
    {
        openEvents[0] = false;

        DayOfWeek wday = DateTime.Now.DayOfWeek;
        m_days mday = DataManager.Instance.GetMDaysList()[(int)wday];
        if (mday != null)
        {
            if (mday.open_flg == 1)
            {
                //Dungeon info
                m_dungeons mdungeon = DataManager.Instance.GetMDungeonList(Dungeon.MAP_TYPE.DAY, mday.dungeon_id);
                if (mdungeon != null)
                {
                    dayDungeonId = mdungeon.id + 1000;
                    GameObject dungeonPrefab = Utility.CreatePrefab(dayDungeonId, prefabDungeon, scrollMap, -1);
                    MapIcon item = dungeonPrefab.GetComponent<MapIcon>();
                    item.dungeonType = Dungeon.MAP_TYPE.DAY;
                    item.mdungeon = mdungeon;
                    item.drank = DataManager.Instance.GetMRankList()[mdungeon.rank].rank;
                    tmDayStages = new TMemberStages().getRange(Dungeon.MAP_TYPE.DAY, mdungeon.stage_id, mdungeon.stage_num);
                    // Adds the next playable day stage when not every stage has a record. With no
                    // record the first stage is opened. Otherwise the last record id is stage_id +
                    // Count - 1: if uncleared nothing is added (0 marks this), and if cleared the
                    // following id is added. Example: stage_id 100 with records 100 and 101, and
                    // 101 cleared, adds 102.
                    if (tmDayStages.Count < mdungeon.stage_num)
                    {
                        int newStageId = mdungeon.stage_id;
                        if (tmDayStages.Count != 0)
                        {
                            newStageId += tmDayStages.Count - 1;
                            if (tmDayStages[newStageId].clear_flg == 0)
                            {
                                newStageId = 0;
                            }
                            else
                            {
                                newStageId++;
                            }
                        }
                        if (newStageId != 0)
                        {
                            tmDayStages.Add(newStageId, new t_member_stages(newStageId));
                        }
                    }
                    openEvents[0] = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Skipped in tutorial. The event needs its campaign open and the current time within
    /// start_date..end_date. The master entry is chosen by popup_step, and openEvents[1] turns true
    /// only when sub-dungeons exist.
    /// </summary>
    private void initEventDungeon(Dungeon.EVENT_ID id)
    {
        openEvents[1] = false;

        if (tutorialFlg == false)
        {
            if (Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EVENT_DUNGEON, (int)id))
            {
                m_events mevents = new MEvent().getData(id);
                if (mevents != null)
                {
                    DateTime datenow = DateTime.Now;
                    if (mevents.start_date <= datenow && datenow <= mevents.end_date)
                    {
                        //Dungeon info
                        m_dekirumons mdungeon = DataManager.Instance.GetMDekirumonList()[mevents.popup_step];
                        if (mdungeon != null)
                        {
                            Dictionary<int, m_dungeons> mdungeons = DataManager.Instance.GetMDungeonList(Dungeon.MAP_TYPE.DEKIRUMON,
                                mdungeon.dungeon_id, mdungeon.dungeon_num);
                            if (mdungeons != null && mdungeons.Count > 0)
                            {
                                openEvents[1] = true;
                                // Sub-dungeons are stored by nature_type - 1, so nature types are
                                // expected to run 1..Count. stage_id and stage_num on the event
                                // entry are reused: stage_id counts sub-dungeons with a record for
                                // every stage, and stage_num holds the sub-dungeon total. For
                                // example, 3 sub-dungeons with one complete give 1 and 3.
                                tmDekirumonStages = new Dictionary<int, t_member_stages>[mdungeons.Count];
                                mdungeon.stage_id = 0;
                                mdungeon.stage_num = mdungeons.Count;
                                foreach (m_dungeons md in mdungeons.Values)
                                {
                                    int neutureIndex = md.nature_type - 1;
                                    tmDekirumonStages[neutureIndex] = new TMemberStages().getRange(Dungeon.MAP_TYPE.DEKIRUMON, md.stage_id, md.stage_num);
                                    if (tmDekirumonStages[neutureIndex].Count >= md.stage_num)
                                    {
                                        mdungeon.stage_id++;
                                    }
                                    else
                                    {
                                        // Same next-stage rule as the day dungeon, applied per
                                        // sub-dungeon: open its first stage, add nothing while the
                                        // last record is uncleared, or add the id after a cleared
                                        // one.
                                        int newStageId = md.stage_id;
                                        if (tmDekirumonStages[neutureIndex].Count != 0)
                                        {
                                            newStageId += tmDekirumonStages[neutureIndex].Count - 1;
                                            if (tmDekirumonStages[neutureIndex][newStageId].clear_flg == 0)
                                            {
                                                newStageId = 0;
                                            }
                                            else
                                            {
                                                newStageId++;
                                            }
                                        }
                                        if (newStageId != 0)
                                        {
                                            tmDekirumonStages[neutureIndex].Add(newStageId, new t_member_stages(newStageId));
                                        }
                                    }
                                }
                                // The event icon id is offset by 2000, and dungeonMode 1 marks it
                                // as the top-level event icon. The MapIcon gets a new m_dungeons
                                // built from the adjusted entry.
                                GameObject prefab = Utility.CreatePrefab(mdungeon.id + 2000,
                                    prefabDungeon, scrollMap, -1);
                                MapIcon item = prefab.GetComponent<MapIcon>();
                                item.dungeonType = Dungeon.MAP_TYPE.DEKIRUMON;
                                item.dungeonMode = 1;
                                item.mdungeon = new m_dungeons(mdungeon);
                                item.drank = DataManager.Instance.GetMRankList()[mdungeon.rank].rank;

                                // If the saved dungeon id is 2001, START centers the map on the
                                // event icon.
                                int prefsDungeonId = PlayerPrefs.GetInt("Dungeon.DungeonId");
                                if (prefsDungeonId == 2001)
                                {
                                    lastMapId = prefsDungeonId;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Outside debug builds the day event button is made untouchable. The map scroll view is always
    /// disabled so the map cannot be dragged.
    /// </summary>
    public void setTutorialMode()
    {
        //非デバッグビルド時のみデイリーダンジョンを閉じる
        if (!Debug.isDebugBuild)
        {
            Utility.SetBoxColliderEnabled(gameObject, "Background/EventButton/SpriteDayEvent", false);
        }
        Utility.GetObject<UIScrollView>(gameObject, "Background/PanelMap/ScrollView").enabled = false;
    }

    /// <summary>
    /// Icons below the member's rank show panelNoRank. Ids below 2000 open the stage list directly,
    /// and 2000 and up open the sub-dungeon chooser.
    /// </summary>
    public void onPressButtonToMap(MapIcon item)
    {
        if (DataManager.Instance.GetTMember().rank < item.mdungeon.rank)
        {
            panelNoRank.SetActive(true);
        }
        else
        {
            if (item.dungeonId < 2000)
            {
                setStagePanel(item);
            }
            else
            {
                setSubDungeonSelect(item);
            }
        }
    }

    /// <summary>
    /// The icon id minus 2000 indexes the event master list. The sub-dungeon with nature_type 3 is
    /// always listed. The others appear only when that sub-dungeon's first stage has clear_flg 1.
    /// This reads tmDekirumonStages[2] and expects initEventDungeon to have filled it with that
    /// stage's record.
    /// </summary>
    private void setSubDungeonSelect(MapIcon item)
    {
        subDungeonId = item.dungeonId - 2000;
        //Dungeon info
        m_dekirumons mdungeon = DataManager.Instance.GetMDekirumonList()[subDungeonId];
        if (mdungeon != null)
        {
            Dictionary<int, m_dungeons> mdungeons = DataManager.Instance.GetMDungeonList(Dungeon.MAP_TYPE.DEKIRUMON,
                mdungeon.dungeon_id, mdungeon.dungeon_num);
            if (mdungeons != null)
            {
                bool oldClear = false;
                foreach (m_dungeons md in mdungeons.Values)
                {
                    if (md.nature_type == 3 &&
                        tmDekirumonStages[2]
                        [md.stage_id].clear_flg == 1)
                    {
                        oldClear = true;
                        break;
                    }
                }

                panelDekirumon.SetActive(true);
                Utility.SetLabelText(panelDekirumon, "Window/Top/LabelTitle", mdungeon.name);
                foreach (m_dungeons md in mdungeons.Values)
                {
                    if (oldClear || md.nature_type == 3)
                    {
                        // Sub-dungeon icons reuse the 2000 offset, so selecting one gives
                        // setStagePanel an event-range dungeonId. dungeonMode 2 marks them as
                        // chooser entries.
                        GameObject prefab = Utility.CreatePrefab(md.id + 2000,
                            prefabDungeon, Utility.Find(panelDekirumon, "Window/Mid"), -1);
                        MapIcon mapIcon = prefab.GetComponent<MapIcon>();
                        mapIcon.dungeonType = Dungeon.MAP_TYPE.DEKIRUMON;
                        mapIcon.dungeonMode = 2;
                        mapIcon.mdungeon = md;
                        mapIcon.drank = DataManager.Instance.GetMRankList()[md.rank].rank;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The chooser is closed before the stage list is built for the picked sub-dungeon.
    /// </summary>
    public void onPressSubDungeon(MapIcon item)
    {
        closeSubDungeon();
        setStagePanel(item);
    }

    /// <summary>
    /// Destroys the generated icons, keeping children whose names start with Mid. Unity's Destroy
    /// takes effect at the end of the frame.
    /// </summary>
    public void closeSubDungeon()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        foreach (Transform controls in Utility.Find(panelDekirumon, "Window/Mid").transform)
        {
            if (!controls.name.StartsWith("Mid"))
            {
                Destroy(controls.gameObject);
            }
        }
        panelDekirumon.SetActive(false);
    }

    /// <summary>
    /// The background is reloaded only when the dungeon changes. Event ids use the dungeon's back
    /// field as the background id instead of the id itself.
    /// </summary>
    private void setStagePanel(MapIcon item)
    {
        m_dungeons mdungeon = item.mdungeon;

        if (dungeonId != item.dungeonId)
        {
            dungeonId = item.dungeonId;
            setDungeonBg((dungeonId >= 2000) ?
                item.mdungeon.back : dungeonId);
        }

        // Type comes from the id range, so 1003 gives DAY and GetSelectedDungeonId later returns
        // 3.
        dungeonType = (dungeonId < 1000) ? Dungeon.MAP_TYPE.NORMAL :
                          (dungeonId < 2000) ?
                          Dungeon.MAP_TYPE.DAY : Dungeon.MAP_TYPE.DEKIRUMON;
        Utility.SetSprite(panelStage, "Description/ccNatureIcon", string.Format("at_icon0{0}_s-hd", mdungeon.nature_type), -1, true);
        Utility.SetSprite(panelUnit, "Description/ccNatureIcon", string.Format("at_icon0{0}_s-hd", mdungeon.nature_type), -1, true);
        Utility.SetLabelText(panelStage, "Description/LabelRank", string.Format("必要ランク：{0}", item.drank));
        Utility.SetLabelText(panelStage, "Description/LabelProg", string.Format("進捗度：{0}%", item.progress));
        GameObject anchor1 = Utility.Find(panelStage, "Anchor");
        GameObject anchor2 = Utility.Find(panelUnit, "Anchor");
        // Both anchors sit at x -320 and y 480 plus half the extra height, so a 1136 screen gives
        // y 568.
        Vector3 anchorPos = new Vector3(-320, 480 + (screenHeight - 960) / 2);
        anchor1.transform.localPosition = anchorPos;
        anchor2.transform.localPosition = anchorPos;
        Utility.SetLabelText(anchor1, "DungeonName/LabelName", mdungeon.name);
        Utility.SetLabelText(anchor2, "DungeonName/LabelName", mdungeon.name);
        // The previous stage window is destroyed so only one list exists under panelStage.
        if (scrollStage != null)
            Destroy(scrollStage);
        scrollStage = Utility.CreatePrefab("PanelWindow", prefabWindow, panelStage, -1);
        DungeonSelectWindow window1 = scrollStage.GetComponent<DungeonSelectWindow>();
        // Back returns to the map. The second callback is the protected OnPressButtonToUnit, which
        // switches to the training or Kakusei scene.
        window1.init("攻略するステージを選択してください", new Vector2(536, 120), dungeonType,
                    onPressBackToMap, OnPressButtonToUnit);
        GameObject scrollViews = Utility.Find(scrollStage, "Mid/ScrollView");

        int stageCount = 0;
        // Only master stages with a member record, including the added next stage, get a
        // StagePanel. The event branch picks its records by this dungeon's nature_type - 1.
        mstages = DataManager.Instance.GetMStageList(dungeonType, mdungeon.stage_id, mdungeon.stage_num);
        foreach (m_stages ms in mstages.Values)
        {
            switch (dungeonType)
            {
                case Dungeon.MAP_TYPE.NORMAL:
                    if (tmStages.ContainsKey(ms.id))
                    {
                        GameObject prefab = Utility.CreatePrefab(ms.id, prefabStage, scrollViews, -1);
                        StagePanel stage = prefab.GetComponent<StagePanel>();
                        stage.mstage = ms;
                        stage.clr_flg = tmStages[ms.id].clear_flg;
                        stage.new_flg = tmStages[ms.id].new_flg;
                        stageCount++;
                    }
                    break;
                case Dungeon.MAP_TYPE.DAY:
                    if (tmDayStages.ContainsKey(ms.id))
                    {
                        GameObject prefab = Utility.CreatePrefab(ms.id, prefabStage, scrollViews, -1);
                        StagePanel stage = prefab.GetComponent<StagePanel>();
                        stage.mstage = ms;
                        stage.clr_flg = tmDayStages[ms.id].clear_flg;
                        stage.new_flg = tmDayStages[ms.id].new_flg;
                        stageCount++;
                    }
                    break;
                case Dungeon.MAP_TYPE.DEKIRUMON:
                    int neutureIndex = mdungeon.nature_type - 1;
                    if (tmDekirumonStages[neutureIndex].ContainsKey(ms.id))
                    {
                        GameObject prefab = Utility.CreatePrefab(ms.id, prefabStage, scrollViews, -1);
                        StagePanel stage = prefab.GetComponent<StagePanel>();
                        stage.mstage = ms;
                        stage.clr_flg = tmDekirumonStages[neutureIndex][ms.id].clear_flg;
                        stage.new_flg = tmDekirumonStages[neutureIndex][ms.id].new_flg;
                        stageCount++;
                    }
                    break;
            }
        }
        // The tutorial is advanced, and LOAD_WAIT shows the stage panel once loadFinished is true.
        firstTutorial.next();

        mainStep = MAIN_STEP.LOAD_WAIT;
    }

    /// <summary>
    /// Unit capacity is checked before equipment, and either one being full shows panelError
    /// directly, leaving colliders enabled. Otherwise the unit window is rebuilt with one prefab
    /// per companion, named by its key.
    /// </summary>
    public void onPressButtonToStage(StagePanel item)
    {
        stageId = item.mstage.id;
        //所持上限チェック
        if (DataManager.Instance.GetTMemberUnitList().Count >= DataManager.Instance.GetTMember().unit_max)
        {
            panelError.SetActive(true);
        }
        else if (DataManager.Instance.GetTMemberEquipList().Count >= DataManager.Instance.GetTMember().equip_max)
        {
            panelError.SetActive(true);
        }
        else
        {
            Utility.SetLabelText(panelUnit, "Description/LabelStage", item.mstage.name);
            Utility.SetLabelText(panelUnit, "Description/LabelAction", string.Format("戦闘回数：{0}", item.mstage.battle_count));
            // The old unit window is found by name and destroyed before a new one is created under
            // panelUnit.
            if (panelUnit.transform.FindChild("PanelWindow") != null)
            {
                Destroy(panelUnit.transform.FindChild("PanelWindow").gameObject);
            }
            scrollUnits = Utility.CreatePrefab("PanelWindow", prefabWindow, panelUnit, -1);
            DungeonSelectWindow window2 = scrollUnits.GetComponent<DungeonSelectWindow>();
            window2.init("同行させるユニットを選択してください", new Vector2(536, 140), onPressBackToStage);
            GameObject scrollViews = Utility.Find(scrollUnits, "Mid/ScrollView");
            DungeonCompainion dc = GameObject.Find("DungeonCompanion").GetComponent<DungeonCompainion>();
            Dictionary<string, companion_info> clist = dc.GetCompanionList(dungeonType);
            foreach (string key in clist.Keys)
            {
                Utility.CreatePrefab(key, prefabUnit, scrollViews, -1);
                partnerCount++;
            }
            changePanel(PANEL.UNIT);
            firstTutorial.next();
        }
    }

    public void onPressBackToMap()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        changePanel(PANEL.MAP);
    }

    /// <summary>
    /// Strips the type offset from dungeonId, and returns 1 for an unknown type.
    /// </summary>
    public int GetSelectedDungeonId()
    {
        switch (dungeonType)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                return dungeonId;
            case Dungeon.MAP_TYPE.DAY:
                return dungeonId - 1000;
            case Dungeon.MAP_TYPE.DEKIRUMON:
                return dungeonId - 2000;
            default:
                return 1;
        }
    }

    public int GetSelectedStageId()
    {
        return stageId;
    }

    /// <summary>
    /// During the tutorial every collider on the party panel is turned off first, then only the
    /// forward button is turned back on, so the order of these two calls matters.
    /// </summary>
    public void onPressButtonToUnit(UnitPanel item)
    {
        partnerId = item.id;
        panelPanelPartySelect.GetComponent<DungeonPartySelect>().DispPartySelectPanel(tutorialFlg);

        if (tutorialFlg)
        {
            Utility.SetBoxColliderEnabled(panelPanelPartySelect, false);
            Utility.SetBoxColliderEnabled(panelPanelPartySelect, "Background/BackGroundEditMain/SpriteButtonForward", true);
        }

        firstTutorial.next();
    }

    public int GetSelectedFriendId()
    {
        return partnerId;
    }

    /// <summary>
    /// The companion list is keyed by string, so partnerId must match a key; a missing key makes
    /// the Dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public companion_info GetSelectedFriendInfo()
    {
        DungeonCompainion dc = GameObject.Find("DungeonCompanion").GetComponent<DungeonCompainion>();
        Dictionary<string, companion_info> clist = dc.GetCompanionList(dungeonType);
        return clist[partnerId.ToString()];
    }

    public void onPressBackToStage()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        changePanel(PANEL.STAGE);
    }

    /// <summary>
    /// loadFinished goes false and then true within the same call. When the atlas manager is
    /// missing the sprites are left unchanged but the load still counts as finished. The atlas's
    /// first sprite rect is cut to 640 by 240 starting 40 down.
    /// </summary>
    private void setDungeonBg(int bgId)
    {
        loadFinished = false;
        GameObject AtlasManager = GameObject.Find("SUJAtlasCacheManager");
        if (AtlasManager != null)
        {
            bgAtlas = AtlasManager.GetComponent<SUJAtlasCacheManager>().GetDungeonBgAtlas(bgId);
            bgAtlas.spriteList[0].SetRect(0, 40, 640, 240);
            setBgSprite("Contents/PanelStage/BgDungeon", bgId);
            setBgSprite("Contents/PanelUnit/BgDungeon", bgId);
        }
        loadFinished = true;
    }

    private void setBgSprite(string path, int bgId)
    {
        UISprite bgSprite = Utility.GetObject<UISprite>(gameObject, path);
        bgSprite.atlas = bgAtlas;
        bgSprite.depth = 1;
        bgSprite.height = 240;
        // The background id is zero-padded to four digits, so 12 becomes "0012-hd".
        bgSprite.spriteName = string.Format("{0:D4}-hd", bgId);
    }
    /// <summary>
    /// Centers the scroll on the child named by the id. If no such child exists, nothing moves.
    /// </summary>
    private void moveScrollTarget(GameObject gobj, int targId)
    {
        Transform trans = gobj.transform.Find(targId.ToString());
        if (trans != null)
        {
            Utility.MoveCenterOnChild(gobj, trans.gameObject);
        }
    }

    /// <summary>
    /// In tutorial this only runs the debug skip. Otherwise it scrolls to the icon of the sprite
    /// currently shown: the day icon, or 2001, which matches the event icon only when its event id
    /// is 1.
    /// </summary>
    public void OnPressDayEvent()
    {
        if (tutorialFlg)
        {
            SkipTutorial();
        }
        else
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            moveScrollTarget(scrollMap, dispEvents == 0 ?
                dayDungeonId : 2001);
        }
    }

    /// <summary>
    /// Reads the crystal record on each access, and returns 0 when there is none.
    /// </summary>
    private int getCrystalNum
    {
        get
        {
            t_member_crystals crystal = new TMemberCrystal().getData();
            return (crystal == null) ? 0 : crystal.num;
        }
    }

    /// <summary>
    /// Disables the stage and unit colliders and fills the event dialog from the result code.
    /// Closed events and unknown codes show only SpriteClose. Rarity-limit codes show SpriteClose2
    /// and SpriteEdit, which leads to editing. For event dungeons the rarity 3 codes show the
    /// event's participation rule instead.
    /// </summary>
    public void openPanelEvent(string result,
        Dungeon.MAP_TYPE mapType = Dungeon.MAP_TYPE.NORMAL)
    {
        allBoxColliderEnabled(false);
        panelEvent.SetActive(true);
        if (result == Common.RESPONSE_CODE_OVER_DUNGEON_CLOSE)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "イベント終了");
            Utility.SetLabelText(panelEvent, "LabelMsg", "このイベントは終了しました");
            Utility.SetActive(panelEvent, "SpriteClose", true);
            Utility.SetActive(panelEvent, "SpriteClose2", false);
            Utility.SetActive(panelEvent, "SpriteEdit", false);
        }
        else if (result == Common.RESPONSE_CODE_OVER_UNIT_EXIST_MAX)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "レア度2オーバー");
            Utility.SetLabelText(panelEvent, "LabelMsg", "ユニットのレア度が上限を超えています");
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_EQUIP_EXIST_MAX)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "レア度2オーバー");
            Utility.SetLabelText(panelEvent, "LabelMsg", "装備のレア度が上限を超えています");
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_RARE_UNIT_3)
        {
            if (mapType == Dungeon.MAP_TYPE.DEKIRUMON)
            {
                Utility.SetLabelText(panelEvent, "LabelTitle", "イベント参加条件発令！");
                Utility.SetLabelText(panelEvent, "LabelMsg", "本イベント「私たちだって出来るもん！」は\nレア度「★～★★」編成での限定バトルです。");
            }
            else
            {
                Utility.SetLabelText(panelEvent, "LabelTitle", "レア度3オーバー");
                Utility.SetLabelText(panelEvent, "LabelMsg", "ユニットのレア度が上限を超えています");
            }
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_RARE_EQUIP_3)
        {
            if (mapType == Dungeon.MAP_TYPE.DEKIRUMON)
            {
                Utility.SetLabelText(panelEvent, "LabelTitle", "イベント参加条件発令！");
                Utility.SetLabelText(panelEvent, "LabelMsg", "本イベント「私たちだって出来るもん！」は\nレア度「★～★★」編成での限定バトルです。");
            }
            else
            {
                Utility.SetLabelText(panelEvent, "LabelTitle", "レア度3オーバー");
                Utility.SetLabelText(panelEvent, "LabelMsg", "装備のレア度が上限を超えています");
            }
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_RARE_UNIT_4)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "レア度4オーバー");
            Utility.SetLabelText(panelEvent, "LabelMsg", "ユニットのレア度が上限を超えています");
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_RARE_EQUIP_4)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "レア度4オーバー");
            Utility.SetLabelText(panelEvent, "LabelMsg", "装備のレア度が上限を超えています");
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_RARE_UNIT_5)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "レア度5オーバー");
            Utility.SetLabelText(panelEvent, "LabelMsg", "ユニットのレア度が上限を超えています");
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else if (result == Common.RESPONSE_CODE_OVER_RARE_EQUIP_5)
        {
            Utility.SetLabelText(panelEvent, "LabelTitle", "レア度5オーバー");
            Utility.SetLabelText(panelEvent, "LabelMsg", "装備のレア度が上限を超えています");
            Utility.SetActive(panelEvent, "SpriteClose", false);
            Utility.SetActive(panelEvent, "SpriteClose2", true);
            Utility.SetActive(panelEvent, "SpriteEdit", true);
        }
        else
        {
            // Unknown codes put the raw result into the message.
            Utility.SetLabelText(panelEvent, "LabelTitle", "エラー");
            Utility.SetLabelText(panelEvent, "LabelMsg", string.Format("ダンジョンの開始に失敗しました:{0}", result));
            Utility.SetActive(panelEvent, "SpriteClose", true);
            Utility.SetActive(panelEvent, "SpriteClose2", false);
            Utility.SetActive(panelEvent, "SpriteEdit", false);
        }
    }

    /// <summary>
    /// Undoes openPanelEvent's collider change and hides the dialog.
    /// </summary>
    public void closePanelEvent()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        allBoxColliderEnabled(true);
        panelEvent.SetActive(false);
    }

    public void toEdit()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitEdit");
    }

    public void openPanelCrystal()
    {
        allBoxColliderEnabled(false);
        panelCrystal.SetActive(true);
        Utility.SetLabelText(panelCrystal, "LabelTitle", "クリスタルがありません");
    }

    public void openPanelError()
    {
        allBoxColliderEnabled(false);
        panelError.SetActive(true);
        Utility.SetLabelText(panelError, "LabelTitle", "ユニット／装備品が所持上限を超えています");
    }

    public void openPanelNoAct()
    {
        allBoxColliderEnabled(false);
        panelNoAct.SetActive(true);
        Utility.SetLabelText(panelNoAct, "LabelTitle", "体力が足りません");
        Utility.SetLabelText(panelNoAct, "LabelMsg1", "クリスタルを1個使用して\n体力を全回復させますか？");
        Utility.SetLabelText(panelNoAct, "LabelMsg2", "【所持クリスタル】");
        // "#,0" groups thousands, for example 12345 becomes "12,345" under a comma-grouping
        // culture.
        Utility.SetLabelText(panelNoAct, "LabelCrystal", getCrystalNum.ToString("#,0"));
    }

    /// <summary>
    /// Only the stage and unit panels are affected; the map panel keeps its colliders.
    /// </summary>
    private void allBoxColliderEnabled(bool enabled)
    {
        Utility.SetBoxColliderEnabled(panelStage, enabled);
        Utility.SetBoxColliderEnabled(panelUnit, enabled);
    }

    protected void OnPressButtonToShop(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SceneLoader.instance.SendMessage("SwitchSubScene", "ShopMenu");
    }

    /// <summary>
    /// Sends the stamina recovery request. The no-stamina dialog closes in both cases. Failure
    /// opens the crystal dialog with colliders still off. Success re-enables them and refreshes
    /// member data and the navigation bar.
    /// </summary>
    protected void OnPressButtonToYes(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        StartCoroutine(new WwwUtility().PostRequest(
            Common.URL_AF_ITEM_ACT_RECOVERY,
            null, (json, result) =>
            {
                panelNoAct.SetActive(false);
                if (result != RestUtils.RESP_CODE_OK)
                {
                    panelCrystal.SetActive(true);
                }
                else
                {
                    allBoxColliderEnabled(true);
                    DataManager.Instance.SetTMember();
                    updateMainMenu();
                }
            }
        ));
    }

    protected void OnPressButtonToUnitSell(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        // Type 0 selects units and 1 selects equipment. It is saved before the scene switch so the
        // next scene can read it.
        PlayerPrefs.SetInt("DungeonSelect.SellType", 0);
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitSell");
    }

    protected void OnPressButtonToEquipSell(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        PlayerPrefs.SetInt("DungeonSelect.SellType", 1);
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitSell");
    }

    protected void OnPressButtonToUnitMix(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        PlayerPrefs.SetInt("DungeonSelect.MixType", 0);
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
    }

    protected void OnPressButtonToEquipMix(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        PlayerPrefs.SetInt("DungeonSelect.MixType", 1);
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
    }

    protected void OnPressButtonToExtension(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SceneLoader.instance.SendMessage("SwitchSubScene", "ShopMenu");
    }

    /// <summary>
    /// Hides the dialog that owns the pressed button and re-enables the stage and unit colliders.
    /// </summary>
    protected void OnPressButtonToNo(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        sender.transform.parent.gameObject.SetActive(false);
        allBoxColliderEnabled(true);
    }                 

    protected void OnPressButtonToClose(GameObject sender)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        sender.transform.parent.gameObject.SetActive(false);
        allBoxColliderEnabled(true);
    }

    /// <summary>
    /// Event dungeons go to KakuseiMenu, and every other type goes to UnitTraining.
    /// </summary>
    protected void OnPressButtonToUnit()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (dungeonType == Dungeon.MAP_TYPE.DEKIRUMON)
        {
            SceneLoader.instance.SendMessage("SwitchSubScene", "KakuseiMenu");
        }
        else
        {
            SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
        }
    }

    /// <summary>
    /// Does nothing when no MenuManager object exists.
    /// </summary>
    private void updateMainMenu()
    {
        GameObject tGameObject = GameObject.Find("MenuManager");
        if (tGameObject != null)
        {
            MainMenuManager mgr = tGameObject.GetComponent<MainMenuManager>();
            mgr.UpdateGlobalNaviInformation();
        }
    }

    /// <summary>
    /// Shows the EXP multiplier while the campaign is open, so a value of 2 gives "獲得EXP2倍".
    /// </summary>
    private void CheckCampaign()
    {
        int campaignValue;
        if (Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EXP_UP_DUNGEON, out campaignValue))
        {
            campaign.SetActive(true);
            UILabel labelCam = campaign.transform.FindChild("SpriteCpnBg/GameObject/Label").GetComponent<UILabel>();
            labelCam.text = string.Format("獲得EXP{0}倍", campaignValue);
        }
        else
        {
            campaign.SetActive(false);
        }
    }

    /// <summary>
    /// Caches the time label on the first call. The banner is shown only while boost time remains,
    /// and Update then counts it down.
    /// </summary>
    private void CheckBoost()
    {
        if (labelBoostTime == null)
        {
            labelBoostTime = boost.transform.FindChild("LabelTime").GetComponent<UILabel>();
        }

        if (boostTimeSeconds > 0)
        {
            boost.SetActive(true);
        }
        else
        {
            boost.SetActive(false);
        }
    }

    /// <summary>
    /// In debug builds, before tutorial step 4, it stores tutorial progress through
    /// TTutorial.insert(1, 3) and restarts from the Logo scene.
    /// </summary>
    private void SkipTutorial()
    {
        if (Debug.isDebugBuild)
        {
            if (firstTutorial.tutorialStep < 4)
            {
                new TTutorial().insert(1, 3);
                SceneLoader.instance.SendMessage("SwitchScene", "Logo");
            }
        }
    }
}
