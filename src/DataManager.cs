/*
 * Caches the game's master tables and the player's own records as dictionaries on one singleton,
 * loads each table on demand, and offers filtered views over them. Each table has a Get method and
 * a Set method. The Get method loads the table through the Set method while the field is still
 * null. The Set method always rebuilds the table with a fresh reader object and replaces the
 * cached reference, so callers that kept the old dictionary keep the old data. allDataRead is a
 * coroutine that fills most tables one per frame, master tables first and member tables after,
 * then brings the member's action and cost maxima in line with the rank and level tables before
 * calling back. Dungeon, stage and monster-group tables keep one cache per map type, missions keep
 * one per category, and every filter method scans the cached values linearly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Used through SingletonMonoBehaviour&lt;DataManager&gt;.Instance. allDataRead also calls every
/// loader through Instance rather than this, so it fills the singleton's fields even if it is
/// started on some other instance.
/// </summary>
public class DataManager : SingletonMonoBehaviour<DataManager>
{
    #region --- member variable ---

    // m -> master DBを指す
    Dictionary<int, m_skills> MSkillList;
    /// <summary>
    /// Each field stays null until its Set method runs. The Get methods treat null as "not loaded
    /// yet", so a reader that returns null causes a reload on every Get call.
    /// </summary>
    Dictionary<int, m_items> MItemList;
    Dictionary<int, m_units> MUnitList;
    Dictionary<int, m_evos> MEvosList;
    Dictionary<int, m_equips> MEquipsList;
    Dictionary<int, m_equip_skills> MEquipSkillsList;
    Dictionary<int, m_level_units> MLevelUnitList;
    Dictionary<int, m_level_equips> MLevelEquipList;
    Dictionary<int, m_ranks> MRankList;
    Dictionary<int, m_campaigns> MCampaign;
    Dictionary<int, m_levels> MLevelList;
    Dictionary<int, m_monster> MMonsterList;
    Dictionary<int, m_monster_group> MMonsterGroup;
    /// <summary>
    /// The DAY and DEKIRUMON map types have their own caches next to MMonsterGroup.
    /// GetMMonsterGroup and SetMMonsterGroup choose among the three by Dungeon.MAP_TYPE.
    /// </summary>
    Dictionary<int, m_monster_group> MDayMonsterGroup;
    Dictionary<int, m_monster_group> MDekirumonMonsterGroup;
    Dictionary<int, m_dungeons> MDungeonList;
    Dictionary<int, m_dungeons> MDayDungeonList;
    Dictionary<int, m_dungeons> MDekirumonDungeonList;
    /// <summary>
    /// Missions are held as arrays, one per category, and are filled by SetMMissionList from
    /// getAllDataByCategory.
    /// </summary>
    m_missions_with_t_member[] MMissionBeginnerList;
    m_missions_with_t_member[] MMissionEXPERTList;
    m_missions_with_t_member[] MMissionBossList;
    Dictionary<int, m_stages> MStageList;
    Dictionary<int, m_stages> MDayStageList;
    Dictionary<int, m_stages> MDekirumonStageList;
    Dictionary<int, m_days> MDaysList;
    Dictionary<int, m_dekirumons> MDekirumonList;

    // t -> member DBを指す
    t_members TMember;
    Dictionary<int, t_member_units_with_master> TMemberUnitList;
    Dictionary<int, t_member_deck_seconds> TMemberDecksList;
    Dictionary<int, t_member_equips_with_master> TMemberEquipList;
    /// <summary>
    /// The only table keyed by string; every other table here uses int keys.
    /// </summary>
    Dictionary<string, t_member_downloads> TMemberDownloadList;
    Dictionary<int, m_mission_talks> MMissionTalkList;
    Dictionary<int, m_event_talks> MEventTalkList;
    Dictionary<int, m_mission_talk_units> MMissionTalkUnitList;
    /// <summary>
    /// A single record rather than a table. It is null when TMemberBoost.getData returns nothing.
    /// </summary>
    t_member_boosts TMemberBoost;


    public static Dictionary<string, Material> MaterialList = null;

    #endregion



    #region --- Init ---
    
    /// <summary>
    /// Meant to run through StartCoroutine. Each yield return null hands control back for one
    /// frame, so the 32 loads below are spread over 32 frames instead of blocking one.
    /// </summary>
    public IEnumerator allDataRead(System.Action callback)
    {

        // Start point for the elapsed-time log at the end. realtimeSinceStartup is not affected by
        // Time.timeScale.
        float startTime = Time.realtimeSinceStartup;


        /* ---------- M_ -------------*/

        SingletonMonoBehaviour<DataManager>.Instance.SetMItemList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMSkillList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMUnitList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMEvosList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMEquipsList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMEquipSkillsList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMLevelUnitList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMLevelEquipList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMRankList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMLevelList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMMonsterList();
        yield return null;


        // Groups, dungeons and stages are loaded once for each of the three map types, and each
        // call fills only the field for its type.
        SingletonMonoBehaviour<DataManager>.Instance.SetMMonsterGroup(Dungeon.MAP_TYPE.NORMAL);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMMonsterGroup(Dungeon.MAP_TYPE.DAY);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMMonsterGroup(Dungeon.MAP_TYPE.DEKIRUMON);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMDungeonList(Dungeon.MAP_TYPE.NORMAL);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMDungeonList(Dungeon.MAP_TYPE.DAY);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMDungeonList(Dungeon.MAP_TYPE.DEKIRUMON);
        yield return null;

        SingletonMonoBehaviour<DataManager>.Instance.SetMStageList(Dungeon.MAP_TYPE.NORMAL);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMStageList(Dungeon.MAP_TYPE.DAY);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMStageList(Dungeon.MAP_TYPE.DEKIRUMON);
        yield return null;


        SingletonMonoBehaviour<DataManager>.Instance.SetMDaysList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetMDekirumonList();
        yield return null;

        // These calls use the getter, which loads a category only while its cache is null, so a
        // category already loaded is not reread, unlike the Set calls above. The numbers 1 to 3
        // are matched against the Dungeon.MISSION_TYPE values inside GetMMissionList; a number
        // that matches none loads nothing.
        SingletonMonoBehaviour<DataManager>.Instance.GetMMissionList(1);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.GetMMissionList(2);
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.GetMMissionList(3);
        yield return null;
        // The two talk lists are also loaded through lazy getters. MCampaign, MEventTalkList and
        // TMemberDownloadList are not loaded in this method, so each is read on its first Get
        // call.
        SingletonMonoBehaviour<DataManager>.Instance.GetMMissionTalkList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.GetMMissionTalkUnitList();
        yield return null;



        /* -------------- T_ ----------------*/
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberDecksList();
        yield return null;
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
        yield return null;

        // The boost may come back null; GetTMemberBoost and GetTMemberBoostNow try to load it
        // again later.
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberBoosts();  
        yield return null;

        // ランク・レベルに合わせて最大値を更新
        t_members tmem = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();
        // Runs after both groups of loads, so the rank and level tables are already cached.
        // GetTMember reloads the member if it is null, and the sync is skipped if it is still
        // null.
        if (tmem != null)
        {
            // The member's rank and lv are used as dictionary keys. A value with no row throws
            // KeyNotFoundException, which ends the coroutine before the callback runs.
            m_ranks rank = SingletonMonoBehaviour<DataManager>.Instance.GetMRankList()[tmem.rank];
            m_levels level = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelList()[tmem.lv];
            // Example: a member whose act_max is 20 while its rank row now says act 25 takes this
            // branch. When both maxima already match, nothing is written.
            if (tmem.act_max != rank.act || tmem.cost_max != level.cost)
            {
                tmem.act_max = rank.act;
                tmem.cost_max = level.cost;
                // The cached object is changed first. TMember.SetMaxValue then receives the same
                // two values, and SetTMember rereads the member, replacing the cached object with
                // a fresh record.
                new TMember().SetMaxValue(rank.act, level.cost);
                SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
            }
        }

        Debug.Log(string.Format("### allDataRead.Finishd : {0}", Time.realtimeSinceStartup - startTime));

        
        // The callback is invoked directly, so it must not be null. It runs only after every load
        // above has finished.
        callback();
    }

    #endregion

    #region --- Skills ---

    /// <summary>
    /// Lazy getter: the first call loads the table, and later calls return the same dictionary
    /// until SetMSkillList replaces it. The other single-table getters follow the same pattern.
    /// </summary>
    public Dictionary<int, m_skills> GetMSkillList()
    {
        if (this.MSkillList == null)
        {
            SetMSkillList();
        }
        return this.MSkillList;
    }

    public void SetMSkillList()
    {
        // Always builds a new dictionary from a new MSkill reader and discards any cached one.
        this.MSkillList = new MSkill().getAllData();
    }

    #endregion

    #region --- Items ---

    public Dictionary<int, m_items> GetMItemList()
    {
        if (this.MItemList == null)
        {
            SetMItemList();
        }
        return this.MItemList;
    }

    public void SetMItemList()
    {
        this.MItemList = new MItem().getAllData();
    }

    #endregion

    #region --- Units ---

    public Dictionary<int, m_units> GetMUnitList()
    {
        if (this.MUnitList == null)
        {
            SetMUnitList();
        }
        return this.MUnitList;
    }

    public void SetMUnitList()
    {
        this.MUnitList = new MUnit().getAllData();
    }


    //合成用モンスターのフィルター
    public IEnumerable<m_units> GetUnitLimitMaterials(int natureType, int rare)
    {
        // Rarity selects the evo_type a material must have: rarity 1 or 2 gives 1, rarity 3 gives
        // 2, rarity 4 or 5 gives 3, and any other rarity leaves 0. Example: natureType 2 with rare
        // 4 yields units with nature_type 2 and evo_type 3.
        int evoType = 0;
        // This is an iterator, so nothing runs until the result is enumerated. The unit table is
        // loaded at that point if it is still null.
        foreach (m_units unit in GetMUnitList().Values)
        {
            if (rare == 1)
                evoType = 1;
            else if (rare == 2)
                evoType = 1;
            else if (rare == 3)
                evoType = 2;
            else if (rare == 4)
                evoType = 3;
            else if (rare == 5)
                evoType = 3;

            if (unit.nature_type == natureType && unit.evo_type == evoType)
                yield return unit;
        }
    }
    /// <summary>
    /// Collects rarity-1 units whose id is above 10000; id 10000 itself is excluded. With
    /// kakusei_id 0, every such unit is added under keys 0, 1, 2 and so on, in enumeration order.
    /// With any other value, only the first unit whose kakusei_id matches is returned, under key 0,
    /// and the scan stops there. No match gives an empty dictionary.
    /// </summary>
    public Dictionary<int, m_units> GetMKakuseiUnitRare1List(int kakusei_id = 0)
    {
        if (this.MUnitList == null)
        {
            SetMUnitList();
        }
        Dictionary<int, m_units> kakuseiUnitList = new Dictionary<int, m_units>();
        int kakusei_count = 0;
        foreach (m_units unit in GetMUnitList().Values)
        {
            if (unit.rare == 1 && unit.id > 10000) 
            {
                if (kakusei_id != 0 && kakusei_id == unit.kakusei_id) {
                    kakuseiUnitList.Add(kakusei_count, unit);
                    return kakuseiUnitList;
                } else if (kakusei_id == 0) {
                    kakuseiUnitList.Add(kakusei_count, unit);
                    kakusei_count++;
                }
            }
        }
        return kakuseiUnitList;
    }
    /// <summary>
    /// Collects every unit with an id above 10000, of any rarity, renumbered from 0. The keys are
    /// positions, not unit ids, so read unit.id from the value.
    /// </summary>
    public Dictionary<int, m_units> GetMKakuseiUnitList()
    {
        if (this.MUnitList == null)
        {
            SetMUnitList();
        }
        Dictionary<int, m_units> kakuseiUnitList = new Dictionary<int, m_units>();
        int kakusei_count = 0;
        foreach (m_units unit in GetMUnitList().Values)
        {
            if (10000 < unit.id)
            {
                kakuseiUnitList.Add(kakusei_count, unit);
                kakusei_count++;
            }
        }
        return kakuseiUnitList;
    }
    /// <summary>
    /// Works like the overload above but keeps only units whose kakusei_id equals kakuseiId.
    /// Passing 0 selects units whose kakusei_id is 0, not all units.
    /// </summary>
    public Dictionary<int, m_units> GetMKakuseiUnitList(int kakuseiId)
    {
        if (this.MUnitList == null)
        {
            SetMUnitList();
        }
        Dictionary<int, m_units> kakuseiUnitList = new Dictionary<int, m_units>();
        int kakusei_count = 0;
        foreach (m_units unit in GetMUnitList().Values)
        {
            if (10000 < unit.id && kakuseiId == unit.kakusei_id)
            {
                kakuseiUnitList.Add(kakusei_count, unit);
                kakusei_count++;
            }
        }
        return kakuseiUnitList;
    }
    #region --- Units --- 

    /// <summary>
    /// Lazy getter for the m_evos table, following the same pattern as GetMSkillList.
    /// </summary>
    public Dictionary<int, m_evos> GetMEvosList()
    {
        if (this.MEvosList == null)
        {
            SetMEvosList();
        }
        return this.MEvosList;
    }

    public void SetMEvosList()
    {
        this.MEvosList = new MEvo().getAllData();
    }

    #endregion

    #region --- Equips ---

    public Dictionary<int, m_equips> GetMEquipsList()
    {
        if (this.MEquipsList == null)
        {
            SetMEquipsList();
        }
        return this.MEquipsList;
    }

    public void SetMEquipsList()
    {
        this.MEquipsList = new MEquip().getAllData();
    }

    //素材用フィルター
    public IEnumerable<m_equips> GetEquipLimitMaterials(int rare)
    {
        // Uses the same rarity-to-evo_type mapping as GetUnitLimitMaterials, with no nature
        // filter. Example: rare 1 yields every equip with evo_type 1, and rare 6 yields equips
        // with evo_type 0.
        int evoType = 0;
        foreach (m_equips equip in GetMEquipsList().Values)
        {
            if (rare == 1)
                evoType = 1;
            else if (rare == 2)
                evoType = 1;
            else if (rare == 3)
                evoType = 2;
            else if (rare == 4)
                evoType = 3;
            else if (rare == 5)
                evoType = 3;

            if (equip.evo_type == evoType)
                yield return equip;
        }
    }

    #endregion

    #region --- Equips --- 


    #region --- EquipSkills ---

    public Dictionary<int, m_equip_skills> GetMEquipSkillsList()
    {
        if (this.MEquipSkillsList == null)
        {
            SetMEquipSkillsList();
        }
        return this.MEquipSkillsList;
    }

    public void SetMEquipSkillsList()
    {
        this.MEquipSkillsList = new MEquipSkill().getAllData();
    }

    /// <summary>
    /// Scans the table for the row with both the given skill group and level. It returns the first
    /// match in dictionary enumeration order, or null if nothing matches or the table is null.
    /// </summary>
    public m_equip_skills getEquipSkills(int skillGroup, int lv)
    {

        Dictionary<int, m_equip_skills> skillList = this.GetMEquipSkillsList();

        if (skillList != null)
        {

            foreach (m_equip_skills skill in skillList.Values)
            {

                if (skill.skill_group == skillGroup && skill.lv == lv)
                {
                    return skill;
                }
            }
        }
        return null;
    }
    #endregion
    #endregion


    #region --- LV --- 


    #region --- LvUnit ---

    public Dictionary<int, m_level_units> GetMLevelUnitList()
    {
        if (this.MLevelUnitList == null)
        {
            SetMLevelUnitList();
        }
        return this.MLevelUnitList;
    }

    public void SetMLevelUnitList()
    {
        this.MLevelUnitList = new MLevelUnit().getAllData();
    }

    #endregion


    #region --- LvEquip ---

    public Dictionary<int, m_level_equips> GetMLevelEquipList()
    {
        if (this.MLevelEquipList == null)
        {
            SetMLevelEquipList();
        }
        return this.MLevelEquipList;
    }

    public void SetMLevelEquipList()
    {
        this.MLevelEquipList = new MLevelEquip().getAllData();
    }

    #endregion


    #region --- MRankList ---

    public Dictionary<int, m_ranks> GetMRankList()
    {
        if (this.MRankList == null)
        {
            SetMRankList();
        }
        return this.MRankList;
    }

    public void SetMRankList()
    {
        this.MRankList = new MRank().getAllData();
    }

    #endregion


    #region --- MCampaignList ---

    /// <summary>
    /// Not loaded by allDataRead, so the first call reads the campaign table synchronously on the
    /// calling frame.
    /// </summary>
    public Dictionary<int, m_campaigns> GetMCampaign()
    {
        if (this.MCampaign == null)
        {
            SetMCampaign();
        }
        return this.MCampaign;
    }

    public void SetMCampaign()
    {
        this.MCampaign = new MCampaign().getAllData();
    }

    #endregion


    #region --- MLevelList ---

    public Dictionary<int, m_levels> GetMLevelList()
    {
        if (this.MLevelList == null)
        {
            SetMLevelList();
        }
        return this.MLevelList;
    }

    public void SetMLevelList()
    {
        this.MLevelList = new MLevel().getAllData();
    }

    #endregion
    #endregion

    #region --- Dungeon ---

    #region --- Monster ---

    //マスターモンスターリスト
    public Dictionary<int, m_monster> GetMMonsterList()
    {
        if (this.MMonsterList == null)
        {
            SetMMonsterList();
        }
        return this.MMonsterList;
    }

    public void SetMMonsterList()
    {
        this.MMonsterList = new MMonster().getAllData();
    }


    #region MonsterGroup

    //モンスター情報のグループ化
    public Dictionary<int, m_monster_group> GetMMonsterGroup(Dungeon.MAP_TYPE type)
    {
        // The case for each map type checks and loads only its own cache field through
        // SetMMonsterGroup. A MAP_TYPE outside these three returns null and loads nothing.
        switch (type)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                if (MMonsterGroup == null)
                {
                    SetMMonsterGroup(type);
                }
                return MMonsterGroup;
                
            case Dungeon.MAP_TYPE.DAY:
                if (MDayMonsterGroup == null)
                {
                    SetMMonsterGroup(type);
                }
                return MDayMonsterGroup;

            case Dungeon.MAP_TYPE.DEKIRUMON:
                if (MDekirumonMonsterGroup == null)
                {
                    SetMMonsterGroup(type);
                }
                return MDekirumonMonsterGroup;
             
            default:    return null;
        }
    }

    /// <summary>
    /// Always rebuilds the groups for the given type with a new MMonster reader. Any other type
    /// falls through the switch and leaves every field unchanged.
    /// </summary>
    public void SetMMonsterGroup(Dungeon.MAP_TYPE type)
    {
        switch (type)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                MMonsterGroup = new MMonster().getAllGroup(type);
                break;

            case Dungeon.MAP_TYPE.DAY:
                MDayMonsterGroup = new MMonster().getAllGroup(type);
                break;

            case Dungeon.MAP_TYPE.DEKIRUMON:
                MDekirumonMonsterGroup = new MMonster().getAllGroup(type);
                break;
        }
    }
    #endregion
    #endregion


    #region --- Dungeon ---

    #region DungeonList(外部用)

    //ダンジョン情報
    public Dictionary<int, m_dungeons> GetMDungeonList(Dungeon.MAP_TYPE type)
    {
        // Uses the same per-type caching as GetMMonsterGroup. The default case returns null, which
        // the overloads below then index.
        switch (type)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                if (MDungeonList == null)
                {
                    SetMDungeonList(type);
                }
                return MDungeonList;

            case Dungeon.MAP_TYPE.DAY:
                if (MDayDungeonList == null)
                {
                    SetMDungeonList(type);
                }
                return MDayDungeonList;
                
            case Dungeon.MAP_TYPE.DEKIRUMON:
                if (MDekirumonDungeonList == null)
                {
                    SetMDungeonList(type);
                }
                return MDekirumonDungeonList;
            
            default:    return null;
        }
    }
    #endregion

    #region DungeonList(内部用)

    /// <summary>
    /// Replaces only the cache for the given type. An unlisted type changes nothing.
    /// </summary>
    public void SetMDungeonList(Dungeon.MAP_TYPE type)
    {
        switch (type)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                MDungeonList = new MDungeon().getAllData(type);
                break;

            case Dungeon.MAP_TYPE.DAY:
                MDayDungeonList = new MDungeon().getAllData(type);
                break;

            case Dungeon.MAP_TYPE.DEKIRUMON:
                MDekirumonDungeonList = new MDungeon().getAllData(type);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Returns one dungeon by id for the type. A missing id throws KeyNotFoundException. For a type
    /// outside the three cached ones the list is null, so the lookup throws NullReferenceException.
    /// </summary>
    public m_dungeons GetMDungeonList(Dungeon.MAP_TYPE type, int dungeonId)
    {
        return GetMDungeonList(type)[dungeonId];
    }

    //指定したIDからそれ以降の情報を個数分渡す
    public Dictionary<int, m_dungeons> GetMDungeonList(Dungeon.MAP_TYPE type, int dungeonId, int dungeonNum)
    {
        // Copies dungeonNum consecutive ids, each keyed by its own id. Example: dungeonId 5 with
        // dungeonNum 3 copies dungeons 5, 6 and 7. A count of zero or less gives an empty
        // dictionary, and any missing id in the run throws.
        Dictionary<int, m_dungeons> arrDungeon = new Dictionary<int, m_dungeons>();
        for (int i = 0; i < dungeonNum; i++)
        {
            arrDungeon.Add(dungeonId, GetMDungeonList(type)[dungeonId]);
            dungeonId++;
        }
        return arrDungeon;
        
    }

    //指定ID以下の情報を渡す
    public Dictionary<int, m_dungeons> GetMDungeonClearList(Dungeon.MAP_TYPE type, int maxId)
    {
        // Keeps dungeons whose stage_id is at most maxId, keyed by dungeon id. Example: maxId 2
        // keeps dungeons with stage_id 1 or 2 and drops those with stage_id 3.
        Dictionary<int, m_dungeons> arrDungeon = new Dictionary<int, m_dungeons>();
        foreach (m_dungeons item in GetMDungeonList(type).Values)
        {
            if (item.stage_id <= maxId)
            {
                arrDungeon.Add(item.id, item);
            }
        }

        return arrDungeon;
    }
    #endregion


    #region --- Mission ---

    #region MissionList(外部用)

    //ミッション情報
    public m_missions_with_t_member[] GetMMissionList(int category)
    {
        // The category is compared with the integer values of Dungeon.MISSION_TYPE. Each of the
        // three categories has its own array cache, and any other number returns null.
        switch (category)
        {
            case (int)Dungeon.MISSION_TYPE.Beginner:
                if (MMissionBeginnerList == null)
                {
                    SetMMissionList(category);
                }
                return MMissionBeginnerList;

            case (int)Dungeon.MISSION_TYPE.EXPERT:
                if (MMissionEXPERTList == null)
                {
                    SetMMissionList(category);
                }
                return MMissionEXPERTList;

            case (int)Dungeon.MISSION_TYPE.Boss:
                if (MMissionBossList == null)
                {
                    SetMMissionList(category);
                }
                return MMissionBossList;

            default: return null;
        }
    }
    #endregion

    #region MissionList(内部用)

    /// <summary>
    /// Rereads one category into its own array. An unmatched category changes nothing.
    /// </summary>
    public void SetMMissionList(int category)
    {
        switch (category)
        {
            case (int)Dungeon.MISSION_TYPE.Beginner:
                MMissionBeginnerList = new MMission().getAllDataByCategory(category);
                break;

            case (int)Dungeon.MISSION_TYPE.EXPERT:
                MMissionEXPERTList = new MMission().getAllDataByCategory(category);
                break;

            case (int)Dungeon.MISSION_TYPE.Boss:
                MMissionBossList = new MMission().getAllDataByCategory(category);
                break;
        }
    }
    #endregion
    #endregion

    #region --- Stage ---

    #region StageList(外部用)

    //ステージ情報
    public Dictionary<int, m_stages> GetMStageList(Dungeon.MAP_TYPE type)
    {
        // Uses the same per-type caching as the dungeon and monster-group getters. The default
        // case returns null.
        switch (type)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                if (MStageList == null)
                {
                    SetMStageList(type);
                }
                return MStageList;

            case Dungeon.MAP_TYPE.DAY:
                if (MDayStageList == null)
                {
                    SetMStageList(type);
                }
                return MDayStageList;

            case Dungeon.MAP_TYPE.DEKIRUMON:
                if (MDekirumonStageList == null)
                {
                    SetMStageList(type);
                }
                return MDekirumonStageList;

            default:    return null;
        }
    }
    #endregion

    #region StageList(内部用)

    public void SetMStageList(Dungeon.MAP_TYPE type)
    {
        switch (type)
        {
            case Dungeon.MAP_TYPE.NORMAL:
                MStageList = new MStage().getAllData(type);
                break;

            case Dungeon.MAP_TYPE.DAY:
                MDayStageList = new MStage().getAllData(type);
                break;

            case Dungeon.MAP_TYPE.DEKIRUMON:
                MDekirumonStageList = new MStage().getAllData(type);
                break;
        }
    }
    #endregion

    /// <summary>
    /// ステージ数を返す
    /// </summary>
    public int GetMStageCount(Dungeon.MAP_TYPE type)
    {
        // Returns the number of rows in the cached stage table for the type, loading the table
        // first if needed.
        return GetMStageList(type).Count;
    }

    public m_stages GetMStageList(Dungeon.MAP_TYPE type, int stageId)
    {
        return GetMStageList(type)[stageId];
    }

    //指定したIDからそれ以降の情報を個数分渡す
    public Dictionary<int, m_stages> GetMStageList(Dungeon.MAP_TYPE type, int stageId, int count)
    {
        // Copies count consecutive stage ids starting at stageId, inserting from the highest id
        // down. Example: stageId 3 with count 2 adds stage 4 and then stage 3. A missing id throws
        // KeyNotFoundException, and a count of zero or less returns an empty dictionary.
        Dictionary<int, m_stages> stageList = GetMStageList(type);
        Dictionary<int, m_stages> arrStage = new Dictionary<int, m_stages>();
        for (int i = stageId + count - 1; i >= stageId; i--)
        {
            arrStage.Add(i, stageList[i]);
        }
        return arrStage;
    }

    #endregion
    #endregion

    #region --- Day ---

    #region Day

    public Dictionary<int, m_days> GetMDaysList()
    {
        if (this.MDaysList == null)
        {
            SetMDaysList();
        }
        return this.MDaysList;
    }

    public void SetMDaysList()
    {
        this.MDaysList = new MDays().getAllData();
    }
    #endregion
    #endregion

    #region --- Dekirumon ---

    #region Dekirumon

    public Dictionary<int, m_dekirumons> GetMDekirumonList()
    {
        if (this.MDekirumonList == null)
        {
            SetMDekirumonList();
        }
        return this.MDekirumonList;
    }

    public void SetMDekirumonList()
    {
        this.MDekirumonList = new MDekirumon().getAllData();
    }
    #endregion
    #endregion

    #endregion


    #region --- Talk ---

    #region --- MissionTalk ---

    public Dictionary<int, m_mission_talks> GetMMissionTalkList()
    {
        if (this.MMissionTalkList == null)
        {
            SetMMissionTalkList();
        }
        return this.MMissionTalkList;
    }

    public void SetMMissionTalkList()
    {
        this.MMissionTalkList  = new MMissionTalk().getAllData();
    }

    /// <summary>
    /// Collects talk rows that match both stage and situation and renumbers them from 1, in the
    /// order the master dictionary enumerates them. Example: three matching rows get keys 1, 2 and
    /// 3. No match gives an empty dictionary.
    /// </summary>
    public Dictionary<int, m_mission_talks> getData(int stage, int situation)
    {
        Dictionary<int, m_mission_talks> list = this.GetMMissionTalkList();
        Dictionary<int, m_mission_talks> data = new Dictionary<int, m_mission_talks>();

        int num = 1;
        foreach (m_mission_talks td in list.Values)
        {
            if (td.stage == stage && td.situation == situation)
            {
                data.Add(num, td);
                num++;
            }
        }

        return data;
    }

    #endregion

    #region --- m_event_talks ---

    public Dictionary<int, m_event_talks> GetMEventTalkList()
    {
        if (this.MEventTalkList == null)
        {
            SetMEventTalkList();
        }
        return this.MEventTalkList;
    }

    public void SetMEventTalkList()
    {
        this.MEventTalkList = new MEventTalk().getAllData();
    }

    /// <summary>
    /// Uses the same filtering and 1-based numbering as getData(stage, situation), applied to the
    /// event talk table. That table loads here on first use.
    /// </summary>
    public Dictionary<int, m_event_talks> GetMEventTalkListByStageSituation(int stage, int situation)
    {
        Dictionary<int, m_event_talks> list = this.GetMEventTalkList();
        Dictionary<int, m_event_talks> data = new Dictionary<int, m_event_talks>();

        int num = 1;
        foreach (m_event_talks td in list.Values)
        {
            if (td.stage == stage && td.situation == situation)
            {
                data.Add(num, td);
                num++;
            }
        }

        return data;
    }

    #endregion

    #region --- m_mission_talk_units ---

    public Dictionary<int, m_mission_talk_units> GetMMissionTalkUnitList()
    {
        if (this.MMissionTalkUnitList == null)
        {
            SetMMissionTalkUnitList();
        }
        return this.MMissionTalkUnitList;
    }

    public void SetMMissionTalkUnitList()
    {
        this.MMissionTalkUnitList = new MMissionTalkUnit().getAllData();
    }

    /// <summary>
    /// Looks up the m_mission_talk_units row keyed by the given stage. It throws
    /// KeyNotFoundException when the stage has no row.
    /// </summary>
    public m_mission_talk_units getData(int stage)
    {

        return GetMMissionTalkUnitList()[stage];
    }


    #endregion

    #endregion

    #region --- T_ ---


    #region --- Member ---

    /// <summary>
    /// Caches a single record rather than a table. If TMember.getData returns null, each later call
    /// tries again.
    /// </summary>
    public t_members GetTMember()
    {
        if (this.TMember == null)
        {
            SetTMember();
        }
        return this.TMember;
    }

    /// <summary>
    /// allDataRead calls this a second time after changing the max values, which replaces the
    /// cached record.
    /// </summary>
    public void SetTMember()
    {
        this.TMember = new TMember().getData();
    }


    #endregion

    #region --- t_member_unit ---

    #region UnitList

    public Dictionary<int, t_member_units_with_master> GetTMemberUnitList()
    {
        if (this.TMemberUnitList == null)
        {
            SetTMemberUnitList();
        }
        return this.TMemberUnitList;
    }

    public void SetTMemberUnitList()
    {
        this.TMemberUnitList = new TMemberUnit().getAllData();
    }

    /// <summary>
    /// Iterator over the owned units built from the given master unit id. Every unit whose
    /// m_unit_id matches is yielded, so the result can hold more than one unit. Nothing runs until
    /// the result is enumerated.
    /// </summary>
    public IEnumerable<t_member_units_with_master> GetTMemberUnitByMid(int m_unit_id)
    {
        foreach (t_member_units_with_master unit in GetTMemberUnitList().Values)
        {
            if (unit.m_unit_id == m_unit_id)
                yield return unit;
        }
    }


    #endregion

    #endregion

    #region --- tMemberDeck ---

    /// <summary>
    /// Lazy getter for the deck records, following the same pattern as the other getters.
    /// </summary>
    public Dictionary<int, t_member_deck_seconds> GetTMemberDecksList()
    {
        if (this.TMemberDecksList == null)
        {
            SetTMemberDecksList();
        }
        return this.TMemberDecksList;
    }

    public void SetTMemberDecksList()
    {
        this.TMemberDecksList = new TMemberDecks().getAllData();
    }

    #endregion

    #region --- TMemberEquipList ---

    #region EquipList

    public Dictionary<int, t_member_equips_with_master> GetTMemberEquipList()
    {
        if (this.TMemberEquipList == null)
        {
            SetTMemberEquipList();
        }
        return this.TMemberEquipList;
    }

    public void SetTMemberEquipList()
    {
        this.TMemberEquipList = new TMemberEquip().getAllData();
    }

    /// <summary>
    /// Works like GetTMemberUnitByMid but over owned equips, matching on m_equip_id.
    /// </summary>
    public IEnumerable<t_member_equips_with_master> GetTMemberEquipByMid(int m_equip_id)
    {
        foreach (t_member_equips_with_master unit in GetTMemberEquipList().Values)
        {
            if (unit.m_equip_id == m_equip_id)
                yield return unit;
        }
    }

    #endregion

    #endregion

    #region --- t_member_download ---

    /// <summary>
    /// Not loaded by allDataRead, so the first call here reads the download records.
    /// </summary>
    public Dictionary<string, t_member_downloads> GetTMemberDownloadList()
    {
        if (this.TMemberDownloadList == null)
        {
            SetTMemberDownloadList();
        }
        return this.TMemberDownloadList;
    }

    public void SetTMemberDownloadList()
    {
        this.TMemberDownloadList = new TMemberDownload().getAllData();
    }
    #endregion

    #region --- t_member_boost ---

    /// <summary>
    /// Reloads when nothing is cached. If the reload still gives null, null is returned and the
    /// next call reloads again.
    /// </summary>
    public t_member_boosts GetTMemberBoost()
    {
        if (this.TMemberBoost == null)
        {
            SetTMemberBoosts();
            if (this.TMemberBoost == null)
            {
                return null;
            }
        }
        return this.TMemberBoost;
    }

    public t_member_boosts GetTMemberBoostNow()
    {
        if (this.TMemberBoost == null)
        {
            SetTMemberBoosts();
            if (this.TMemberBoost == null)
            {
                return null;
            }
        }

        Debug.Log("DateTime.Now:" + DateTime.Now);
        // end_date is parsed with DateTime.Parse under the current culture, here and again in the
        // check below, and compared with the local DateTime.Now. A string it cannot parse throws
        // FormatException at this log line.
        Debug.Log("this.TMemberBoost.end_date:" + DateTime.Parse(this.TMemberBoost.end_date));

        // 期間中のもののみ
        if (DateTime.Parse(this.TMemberBoost.end_date) > DateTime.Now)
        {
            // Returned only while the end date is strictly later than now. A boost that ends
            // exactly now counts as over.
            return this.TMemberBoost;
        }
        // An expired boost stays cached, so later calls return null again without reloading it.
        return null;
    }

    /// <summary>
    /// Called by allDataRead, and by both boost getters whenever the cache is null.
    /// </summary>
    public void SetTMemberBoosts()
    {
        this.TMemberBoost = new TMemberBoost().getData();
    }

    #endregion
    

    #endregion
}
