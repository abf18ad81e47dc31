/*
 * Runs a panel that shows five saved parties side by side in a scroll view before a dungeon
 * starts. SetDeckInfo must run first: it finds the atlas cache, picks the starting party from the
 * main deck position, builds the lookup arrays from inspector references, fills each party's unit
 * and equipment frames from DataManager, and shifts the row so the chosen party is centred.
 * DispPartySelectPanel then writes the companion picked in DungeonSelect into every party, sets
 * the stage labels and swaps this panel in for the unit panel. While it is shown and not in
 * tutorial mode, Update polls which page is centred every fourth frame and keeps the arrows, page
 * dots and party label in step. A party's 1-based position is its index in the enumeration order
 * of the deck collection's keys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DungeonPartySelect : MonoBehaviour
{
    private const int PARTY_START_NUM = 1;

    private const int PARTY_LAST_NUM = 5;

    /// <summary>
    /// The five party pages, in position order. MovePartyWindowInit treats them as sitting 700
    /// units apart horizontally, and their parent carries the UICenterOnChild that Recenter snaps.
    /// </summary>
    [SerializeField]
    private GameObject Party1;

    [SerializeField]
    private GameObject Party2;

    [SerializeField]
    private GameObject Party3;

    [SerializeField]
    private GameObject Party4;

    [SerializeField]
    private GameObject Party5;

    /// <summary>
    /// Page-indicator dots, one per party. SetDeckInfo collects their UISprites into
    /// PageDotSpriteList for SetPageDot.
    /// </summary>
    [SerializeField]
    private GameObject SpritePosDot1;

    [SerializeField]
    private GameObject SpritePosDot2;

    [SerializeField]
    private GameObject SpritePosDot3;

    [SerializeField]
    private GameObject SpritePosDot4;

    [SerializeField]
    private GameObject SpritePosDot5;

    [SerializeField]
    private GameObject ArrowLeft;

    [SerializeField]
    private GameObject ArrowRight;

    /// <summary>
    /// Indexed as [partyPosition - 1, slot] for slots 0 to 6. SetDeckInfo fills it only with
    /// UnitInfo1 to UnitInfo7; the eighth frame of each party is the companion slot, which
    /// SetFriendInfo writes directly.
    /// </summary>
    private GameObject[,] PartyUnitFrameList;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo1;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo2;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo3;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo4;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo5;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo6;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo7;

    [SerializeField]
    private GameObject Party1UnitEdit_UnitInfo8;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo1;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo2;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo3;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo4;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo5;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo6;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo7;

    [SerializeField]
    private GameObject Party2UnitEdit_UnitInfo8;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo1;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo2;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo3;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo4;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo5;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo6;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo7;

    [SerializeField]
    private GameObject Party3UnitEdit_UnitInfo8;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo1;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo2;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo3;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo4;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo5;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo6;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo7;

    [SerializeField]
    private GameObject Party4UnitEdit_UnitInfo8;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo1;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo2;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo3;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo4;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo5;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo6;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo7;

    [SerializeField]
    private GameObject Party5UnitEdit_UnitInfo8;

    /// <summary>
    /// One equipment frame per party, in position order, built in SetDeckInfo.
    /// </summary>
    private GameObject[] PartyEquipFrameList;

    [SerializeField]
    private GameObject Party1UnitEditEquip;

    [SerializeField]
    private GameObject Party2UnitEditEquip;

    [SerializeField]
    private GameObject Party3UnitEditEquip;

    [SerializeField]
    private GameObject Party4UnitEditEquip;

    [SerializeField]
    private GameObject Party5UnitEditEquip;

    [SerializeField]
    private GameObject UnitFramePrefab;

    [SerializeField]
    private GameObject UnitListScrollView;

    private GameObject[] MemberUnitFrameList;

    private Hashtable AtlasListUnit = new Hashtable();

    private Hashtable AtlasListEquip = new Hashtable();

    /// <summary>
    /// Set from outside through SetCurrentButton. isCompanion, GetTargetUnitId and GetTargetEquipId
    /// read its name and child labels, so it must be assigned before any of them runs.
    /// </summary>
    private GameObject currentButton;

    private float param;

    private bool isMovingDisplay;

    private SUJAtlasCacheManager atlasManager;

    /// <summary>
    /// OnFinishMoveParty switches this between Edit and Detail.
    /// </summary>
    private DungeonPartySelect.eUnitEditPage currentPageStatus;

    private DungeonPartySelect.eUnitEditPage currentPageStatusPre;

    private bool tutorialFlg;

    private bool isDetailUnit = true;

    /// <summary>
    /// 1-based party position. SetDeckInfo sets it from the main deck and turns 0 into 1, and
    /// GetCenterId falls back to it when no page is centred.
    /// </summary>
    private int currentPartyPos = 1;

    [SerializeField]
    private GameObject mPanelUnit;

    [SerializeField]
    private GameObject mRootDungeonSelect;

    private TweenPosition[] PartyTweenPositionList;

    private UISprite[] PageDotSpriteList;

    [SerializeField]
    private GameObject LabelStageTitle;

    [SerializeField]
    private GameObject LabelStageSubTitle;

    [SerializeField]
    private GameObject ccNatureIcon;

    [SerializeField]
    private GameObject mLabelPartyNum;

    /// <summary>
    /// Frame countdown that throttles Update. Polling runs only when it reaches 0.
    /// </summary>
    private int wait;

    /// <summary>
    /// Last centred party number that was applied to the arrows and dots. 0 means nothing has been
    /// applied yet, which keeps the first sync silent in SetDraggableInfo.
    /// </summary>
    private int preCenterId;

    private Vector3 pos = Vector3.zero;

    /// <summary>
    /// True only when detail mode is on and the current button is the eighth unit frame, the
    /// companion slot. Throws if currentButton is still null.
    /// </summary>
    private bool isCompanion()
    {
        if (!this.isDetailUnit || this.currentButton.name != "DungeonSelect_UnitInfo8")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Clears the first dot that shows the highlighted sprite, then highlights the dot at the
    /// 1-based position. For example, position 3 highlights index 2. Values outside 1 to 5 index
    /// out of range. Before SetDeckInfo has built the list, it does nothing.
    /// </summary>
    public void SetPageDot(int position)
    {
        if (this.PageDotSpriteList != null)
        {
            UISprite[] pageDotSpriteList = this.PageDotSpriteList;
            for (int i = 0; i < pageDotSpriteList.Length; i++)
            {
                UISprite uISprite = pageDotSpriteList[i];
                if (uISprite.spriteName == "unitmake_pageposion_2")
                {
                    uISprite.spriteName = "unitmake_pageposion_1";
                    // The scan stops at the first match because at most one dot is highlighted at
                    // a time.
                    break;
                }
            }
            this.PageDotSpriteList[position - 1].spriteName = "unitmake_pageposion_2";
        }
    }

    /// <summary>
    /// Hides the left arrow on the first page and the right arrow on the last page. Any other value
    /// shows both arrows, including values outside 1 to 5.
    /// </summary>
    public void SetArrowEnable(int position)
    {
        if (position == 1)
        {
            this.ArrowLeft.SetActive(false);
            this.ArrowRight.SetActive(true);
            return;
        }
        if (position == 5)
        {
            this.ArrowLeft.SetActive(true);
            this.ArrowRight.SetActive(false);
            return;
        }
        this.ArrowLeft.SetActive(true);
        this.ArrowRight.SetActive(true);
    }

    public void SetCurrentButton(GameObject obj)
    {
        this.currentButton = obj;
    }

    /// <summary>
    /// Returns the id that SetUnitId stored in the button's hidden LabelUnitId, or 0 when the
    /// button is not a unit frame. An empty slot stores "0", so it also parses to 0. For the
    /// companion frame the stored value is a member id, not a unit id.
    /// </summary>
    private int GetTargetUnitId()
    {
        int result = 0;
        if (this.currentButton.name.StartsWith("DungeonSelect_UnitInfo"))
        {
            result = int.Parse(this.currentButton.transform.FindChild("LabelUnitId").transform.GetComponent<UILabel>().text);
        }
        return result;
    }

    /// <summary>
    /// Returns the member equipment id that SetUserEquipInfo wrote under an equipment background,
    /// or 0 for any other button.
    /// </summary>
    private int GetTargetEquipId()
    {
        int result = 0;
        if (this.currentButton.name.StartsWith("SpriteEquipBg"))
        {
            result = int.Parse(this.currentButton.transform.FindChild("LabelUnitId").transform.GetComponent<UILabel>().text);
        }
        return result;
    }

    /// <summary>
    /// Shifts every page left by 700 units for each position past the first, so the chosen party
    /// lands where Party1 was. For example, position 3 shifts all five pages by 1400. The shift
    /// subtracts from the current localPosition, so it must run once per layout.
    /// </summary>
    private void MovePartyWindowInit()
    {
        GameObject[] array = new GameObject[]
        {
            this.Party1,
            this.Party2,
            this.Party3,
            this.Party4,
            this.Party5
        };
        Debug.Log("currentPartyPos:" + this.currentPartyPos);
        if (this.currentPartyPos > 1)
        {
            int num = 700 * (this.currentPartyPos - 1);
            for (int i = 0; i < array.Length; i++)
            {
                array[i].transform.localPosition -= new Vector3((float)num, 0f, 0f);
            }
        }
        // Snaps the scroll view onto whichever page is now nearest the centre, which GetCenterId
        // then reports.
        this.Party1.transform.parent.GetComponent<UICenterOnChild>().Recenter();
    }

    /// <summary>
    /// Called when a slide animation ends. Edit becomes Detail, and any other status, including
    /// List, becomes Edit. It also clears the moving flag.
    /// </summary>
    public void OnFinishMoveParty()
    {
        if (this.currentPageStatus == DungeonPartySelect.eUnitEditPage.Edit)
        {
            this.currentPageStatus = DungeonPartySelect.eUnitEditPage.Detail;
        }
        else
        {
            this.currentPageStatus = DungeonPartySelect.eUnitEditPage.Edit;
        }
        this.isMovingDisplay = false;
    }

    /// <summary>
    /// Writes the number into the frame's hidden id label, which GetTargetUnitId parses back.
    /// Callers pass unit ids, 0 for empty slots, and the companion's member id.
    /// </summary>
    private void SetUnitId(GameObject unit, int equipId)
    {
        unit.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text = equipId.ToString();
    }

    /// <summary>
    /// Id 0 shows the blank sprite from the common atlas. Any other id uses the cache's equipment
    /// atlas, and if no atlas comes back the sprite is left as it was. With no atlas manager found,
    /// nothing changes, not even the blank case.
    /// </summary>
    private void SetEquipList(GameObject go, int equipId)
    {
        if (this.atlasManager != null)
        {
            if (equipId == 0)
            {
                UISprite component = go.GetComponent<UISprite>();
                component.atlas = Resources.Load<UIAtlas>("Atlases/common");
                component.spriteName = "blank-hd";
                return;
            }
            UIAtlas equipListAtlas = this.atlasManager.GetEquipListAtlas(equipId);
            if (equipListAtlas != null)
            {
                UISprite component2 = go.GetComponent<UISprite>();
                component2.atlas = equipListAtlas;
                component2.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipId);
            }
        }
    }

    /// <summary>
    /// There is no special case for id 0 here; the cache decides. A null atlas leaves the previous
    /// face showing.
    /// </summary>
    private void SetUnitFace(GameObject go, int unitId)
    {
        if (this.atlasManager != null)
        {
            UIAtlas unitFaceAtlas = this.atlasManager.GetUnitFaceAtlas(unitId);
            if (unitFaceAtlas != null)
            {
                UISprite component = go.GetComponent<UISprite>();
                component.atlas = unitFaceAtlas;
                component.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(unitId);
            }
        }
    }

    /// <summary>
    /// Level 0 clears the label. Any other value gives text such as "Lv12".
    /// </summary>
    private void SetUnitLv(GameObject unit, int lv)
    {
        if (lv == 0)
        {
            unit.transform.FindChild("LabelLv").GetComponent<UILabel>().text = string.Empty;
            return;
        }
        unit.transform.FindChild("LabelLv").GetComponent<UILabel>().text = string.Format("Lv{0}", lv);
    }

    /// <summary>
    /// Shows the first rare stars out of six and hides the rest. For example, rare 3 turns on
    /// SpriteRare1 to 3 and turns off 4 to 6, and anything above 6 shows all six. Rare 0 returns
    /// early, so stars from the frame's earlier content stay as they were.
    /// </summary>
    private void SetUnitRare(GameObject unit, int rare)
    {
        if (rare == 0)
        {
            return;
        }
        for (int i = 1; i <= 6; i++)
        {
            unit.transform.FindChild("SpriteRare" + i).gameObject.SetActive(false);
            if (i < rare + 1)
            {
                unit.transform.FindChild("SpriteRare" + i).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ATK, Cost and Hp all write the same LabelParam, so the last call wins. A 0 value leaves the
    /// label unchanged.
    /// </summary>
    private void SetUnitAtk(GameObject unit, int atk)
    {
        if (atk == 0)
        {
            return;
        }
        unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("ATK:{0}", atk);
    }

    private void SetUnitCost(GameObject unit, int cost)
    {
        if (cost == 0)
        {
            return;
        }
        unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("Cost:{0}", cost);
    }

    private void SetUnitHp(GameObject unit, int hp)
    {
        if (hp == 0)
        {
            return;
        }
        unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("Hp:{0}", hp);
    }

    /// <summary>
    /// 1-based position chosen at setup. This value is not updated by dragging; GetCurrentDeckId
    /// reflects the centred page instead.
    /// </summary>
    public int GetSelectedPartyPos()
    {
        return this.currentPartyPos;
    }

    /// <summary>
    /// Fills all five pages' seven unit slots, then the leader equipment of every party.
    /// PartyUnitFrameList must already be built.
    /// </summary>
    private void SetPartyData()
    {
        for (int i = 1; i <= 5; i++)
        {
            this.SetPartyUnitData(i);
        }
        this.SetUserEquipInfo();
    }

    /// <summary>
    /// Takes t_equip_id_1_1 from each deck in key order and pairs the n-th deck with the n-th
    /// equipment frame. Fewer than five decks makes the frame loop index past array2, and decks
    /// beyond the fifth are never shown.
    /// </summary>
    private void SetUserEquipInfo()
    {
        GameObject[] array = new GameObject[]
        {
            this.Party1UnitEditEquip,
            this.Party2UnitEditEquip,
            this.Party3UnitEditEquip,
            this.Party4UnitEditEquip,
            this.Party5UnitEditEquip
        };
        int[] array2 = new int[SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Count];
        int num = 0;
        foreach (int current in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
        {
            t_member_deck_seconds t_member_deck_seconds = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList()[current];
            array2[num] = t_member_deck_seconds.t_equip_id_1_1;
            num++;
        }
        Dictionary<int, t_member_equips_with_master> tMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
        num = 0;
        GameObject[] array3 = array;
        for (int i = 0; i < array3.Length; i++)
        {
            GameObject gameObject = array3[i];
            // For a non-zero id, the member equipment is fetched through the indexer, so the id
            // must exist in the member equipment list. Its skill is then resolved from the skill
            // group and equipment level.
            if (array2[num] != 0)
            {
                t_member_equips_with_master t_member_equips_with_master = tMemberEquipList[array2[num]];
                if (t_member_equips_with_master != null)
                {
                    m_equip_skills eSkill = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(t_member_equips_with_master.skill_group, t_member_equips_with_master.lv);
                    int id = t_member_equips_with_master.id;
                    int m_equip_skill_id = t_member_equips_with_master.m_equip_skill_id;
                    string name = eSkill.name;
                    string description = eSkill.description;
                    this.SetEquipList(gameObject.transform.FindChild("SpriteEquipBg1").gameObject, t_member_equips_with_master.m_equip_id);
                    gameObject.transform.FindChild("Label_SkillName1").GetComponent<UILabel>().text = name;
                    gameObject.transform.FindChild("Label_SkillExplain1").GetComponent<UILabel>().text = description;
                    // The hidden labels hold the member equipment id and skill id that
                    // GetTargetEquipId and other readers parse.
                    gameObject.transform.FindChild("SpriteEquipBg1/LabelUnitId").GetComponent<UILabel>().text = id.ToString();
                    gameObject.transform.FindChild("SpriteEquipBg1/LabelSkillId").GetComponent<UILabel>().text = m_equip_skill_id.ToString();
                }
            }
            else
            {
                // Unequipped: blank sprite, empty skill name and ids, and a fixed message in the
                // explanation label.
                this.SetEquipList(gameObject.transform.FindChild("SpriteEquipBg1").gameObject, 0);
                gameObject.transform.FindChild("Label_SkillName1").GetComponent<UILabel>().text = string.Empty;
                gameObject.transform.FindChild("Label_SkillExplain1").GetComponent<UILabel>().text = "未装着のためリーダースキルが発動しません";
                gameObject.transform.FindChild("SpriteEquipBg1/LabelUnitId").GetComponent<UILabel>().text = string.Empty;
                gameObject.transform.FindChild("SpriteEquipBg1/LabelSkillId").GetComponent<UILabel>().text = string.Empty;
            }
            num++;
        }
    }

    /// <summary>
    /// Writes the same companion leader into the eighth frame of all five parties, so switching
    /// pages does not change the companion. Rare comes from the master unit entry, and level and
    /// face come from the companion info.
    /// </summary>
    private void SetFriendInfo()
    {
        GameObject[] array = new GameObject[]
        {
            this.Party1UnitEdit_UnitInfo8,
            this.Party2UnitEdit_UnitInfo8,
            this.Party3UnitEdit_UnitInfo8,
            this.Party4UnitEdit_UnitInfo8,
            this.Party5UnitEdit_UnitInfo8
        };
        companion_info selectedFriendInfo = this.mRootDungeonSelect.GetComponent<DungeonSelect>().GetSelectedFriendInfo();
        m_units m_units = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[selectedFriendInfo.leader_m_unit_id];
        GameObject[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            GameObject go = array2[i];
            this.SetUnitLv(go, selectedFriendInfo.leader_lv);
            this.SetUnitRare(go, m_units.rare);
            this.SetUnitFace(go, selectedFriendInfo.leader_m_unit_id);
            // Stores the companion's member id, not its unit id, in the frame's id label.
            this.SetUnitId(go, selectedFriendInfo.t_member_id);
        }
        this.SetFriendEquipInfo(selectedFriendInfo);
    }

    /// <summary>
    /// Fills the second equipment slot of every party with the companion leader's equipment.
    /// LabelMemberId always gets the companion's member id, including in the empty case.
    /// </summary>
    private void SetFriendEquipInfo(companion_info companion)
    {
        GameObject[] array = new GameObject[]
        {
            this.Party1UnitEditEquip,
            this.Party2UnitEditEquip,
            this.Party3UnitEditEquip,
            this.Party4UnitEditEquip,
            this.Party5UnitEditEquip
        };
        // A non-zero equipment id is looked up in the master equipment list, and its skill is
        // resolved from the skill group and the companion's equipment level.
        if (companion.leader_m_equip_id != 0)
        {
            m_equips m_equips = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[companion.leader_m_equip_id];
            m_equip_skills eSkill = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(m_equips.skill_group, companion.leader_m_equip_lv);
            if (m_equips != null)
            {
                GameObject[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    GameObject gameObject = array2[i];
                    this.SetEquipList(gameObject.transform.FindChild("SpriteEquipBg2").gameObject, m_equips.id);
                    gameObject.transform.FindChild("SpriteEquipBg2/LabelUnitId").GetComponent<UILabel>().text = m_equips.id.ToString();
                    gameObject.transform.FindChild("SpriteEquipBg2/LabelMemberId").GetComponent<UILabel>().text = companion.t_member_id.ToString();
                }
            }
            else
            {
                GameObject[] array3 = array;
                for (int j = 0; j < array3.Length; j++)
                {
                    GameObject gameObject2 = array3[j];
                    this.SetEquipList(gameObject2.transform.FindChild("SpriteEquipBg2").gameObject, 0);
                    gameObject2.transform.FindChild("SpriteEquipBg2/LabelUnitId").GetComponent<UILabel>().text = string.Empty;
                    gameObject2.transform.FindChild("SpriteEquipBg2/LabelMemberId").GetComponent<UILabel>().text = companion.t_member_id.ToString();
                }
            }
            // Name and description come from the master skill list entry whose id matches the
            // resolved skill. The skill id goes into the hidden LabelSkillId.
            if (eSkill != null)
            {
                GameObject[] array4 = array;
                for (int k = 0; k < array4.Length; k++)
                {
                    GameObject gameObject3 = array4[k];
                    m_equips m_equips2 = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[m_equips.id];
                    if (m_equips2 != null)
                    {
                        m_equip_skills m_equip_skills = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipSkillsList()[eSkill.id];
                        if (m_equip_skills != null)
                        {
                            string name = m_equip_skills.name;
                            string description = m_equip_skills.description;
                            gameObject3.transform.FindChild("SpriteEquipBg2/LabelSkillId").GetComponent<UILabel>().text = eSkill.id.ToString();
                            gameObject3.transform.FindChild("Label_SkillName2").GetComponent<UILabel>().text = name;
                            gameObject3.transform.FindChild("Label_SkillExplain2").GetComponent<UILabel>().text = description;
                            gameObject3.transform.FindChild("SpriteEquipBg2/LabelSkillId").GetComponent<UILabel>().text = eSkill.id.ToString();
                        }
                    }
                }
            }
            else
            {
                GameObject[] array5 = array;
                for (int l = 0; l < array5.Length; l++)
                {
                    GameObject gameObject4 = array5[l];
                    gameObject4.transform.FindChild("SpriteEquipBg2/LabelSkillId").GetComponent<UILabel>().text = string.Empty;
                    gameObject4.transform.FindChild("Label_SkillName2").GetComponent<UILabel>().text = string.Empty;
                    gameObject4.transform.FindChild("Label_SkillExplain2").GetComponent<UILabel>().text = string.Empty;
                    gameObject4.transform.FindChild("SpriteEquipBg2/LabelSkillId").GetComponent<UILabel>().text = string.Empty;
                }
            }
        }
        else
        {
            GameObject[] array6 = array;
            for (int m = 0; m < array6.Length; m++)
            {
                GameObject gameObject5 = array6[m];
                this.SetEquipList(gameObject5.transform.FindChild("SpriteEquipBg2").gameObject, 0);
                gameObject5.transform.FindChild("SpriteEquipBg2/LabelUnitId").GetComponent<UILabel>().text = string.Empty;
                gameObject5.transform.FindChild("SpriteEquipBg2/LabelSkillId").GetComponent<UILabel>().text = string.Empty;
                gameObject5.transform.FindChild("Label_SkillName2").GetComponent<UILabel>().text = string.Empty;
                gameObject5.transform.FindChild("Label_SkillExplain2").GetComponent<UILabel>().text = "未装着のためリーダースキルが発動しません";
                gameObject5.transform.FindChild("SpriteEquipBg2/LabelSkillId").GetComponent<UILabel>().text = string.Empty;
                gameObject5.transform.FindChild("SpriteEquipBg2/LabelMemberId").GetComponent<UILabel>().text = companion.t_member_id.ToString();
            }
        }
    }

    /// <summary>
    /// partyNum is 1-based and is mapped to a deck id through GetDeckId. Slots 0 to 6 read
    /// t_unit_id_1 to t_unit_id_7 in order.
    /// </summary>
    private void SetPartyUnitData(int partyNum)
    {
        t_member_deck_seconds t_member_deck_seconds = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList()[this.GetDeckId(partyNum)];
        for (int i = 0; i < 7; i++)
        {
            GameObject go = this.PartyUnitFrameList[partyNum - 1, i];
            int num = 0;
            if (i == 0)
            {
                num = t_member_deck_seconds.t_unit_id_1;
            }
            else if (i == 1)
            {
                num = t_member_deck_seconds.t_unit_id_2;
            }
            else if (i == 2)
            {
                num = t_member_deck_seconds.t_unit_id_3;
            }
            else if (i == 3)
            {
                num = t_member_deck_seconds.t_unit_id_4;
            }
            else if (i == 4)
            {
                num = t_member_deck_seconds.t_unit_id_5;
            }
            else if (i == 5)
            {
                num = t_member_deck_seconds.t_unit_id_6;
            }
            else if (i == 6)
            {
                num = t_member_deck_seconds.t_unit_id_7;
            }
            // A unit id missing from the member unit list is only logged, so that frame keeps
            // whatever it showed before.
            if (num != 0)
            {
                if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().ContainsKey(num))
                {
                    t_member_units_with_master t_member_units_with_master = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[num];
                    this.SetUnitLv(go, t_member_units_with_master.lv);
                    this.SetUnitRare(go, t_member_units_with_master.rare);
                    this.SetUnitFace(go, t_member_units_with_master.m_unit_id);
                    this.SetUnitId(go, num);
                }
                else
                {
                    Debug.Log("不正データだよ uid:" + num);
                }
            }
            else
            {
                this.SetUnitLv(go, 0);
                this.SetUnitRare(go, 0);
                this.SetUnitFace(go, 0);
                this.SetUnitId(go, 0);
            }
        }
    }

    /// <summary>
    /// Truncates toward zero at iDigits decimal places. For example, (2.567, 2) gives Floor(256.7)
    /// / 100 = 2.56, and (-2.567, 2) gives Ceiling(-256.7) / 100 = -2.56.
    /// </summary>
    private double ToRoundDown(double dValue, int iDigits)
    {
        double num = Math.Pow(10.0, (double)iDigits);
        if (dValue <= 0.0)
        {
            return Math.Ceiling(dValue * num) / num;
        }
        return Math.Floor(dValue * num) / num;
    }

    /// <summary>
    /// Returns the key at the 1-based position in the deck keys' enumeration order, or 0 past the
    /// end. For example, keys 11, 12, 13 with deckPos 2 give 12.
    /// </summary>
    private int GetDeckId(int deckPos)
    {
        int num = 1;
        foreach (int current in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
        {
            if (num == deckPos)
            {
                return current;
            }
            num++;
        }
        return 0;
    }

    /// <summary>
    /// Inverse of GetDeckId: returns the 1-based position of deckId in the key order, or 0 if it is
    /// absent.
    /// </summary>
    private int GetDeckPos(int deckId)
    {
        int num = 1;
        foreach (int current in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
        {
            if (current == deckId)
            {
                return num;
            }
            num++;
        }
        return 0;
    }

    /// <summary>
    /// Returns the deck id of the page currently centred in the scroll view, or 0 when that
    /// position has no deck.
    /// </summary>
    public int GetCurrentDeckId()
    {
        int num = 1;
        foreach (int current in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys)
        {
            if (current == this.GetDeckId(this.GetCenterId()))
            {
                return current;
            }
            num++;
        }
        return 0;
    }

    /// <summary>
    /// Builds all lookup arrays from the inspector references before filling the data, because
    /// SetPartyData reads PartyUnitFrameList. The atlas cache is found by object name, and without
    /// it no sprite is changed.
    /// </summary>
    public void SetDeckInfo()
    {
        if (GameObject.Find("SUJAtlasCacheManager") != null)
        {
            this.atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        }
        this.currentPartyPos = new TMember().GetMainDeckPosition();
        // A main deck position of 0 is treated as the first party.
        if (this.currentPartyPos == 0)
        {
            this.currentPartyPos = 1;
        }
        this.PartyTweenPositionList = new TweenPosition[]
        {
            this.Party1.GetComponent<TweenPosition>(),
            this.Party2.GetComponent<TweenPosition>(),
            this.Party3.GetComponent<TweenPosition>(),
            this.Party4.GetComponent<TweenPosition>(),
            this.Party5.GetComponent<TweenPosition>()
        };
        this.PageDotSpriteList = new UISprite[]
        {
            this.SpritePosDot1.GetComponent<UISprite>(),
            this.SpritePosDot2.GetComponent<UISprite>(),
            this.SpritePosDot3.GetComponent<UISprite>(),
            this.SpritePosDot4.GetComponent<UISprite>(),
            this.SpritePosDot5.GetComponent<UISprite>()
        };
        this.PartyUnitFrameList = new GameObject[,]
        {
            {
                this.Party1UnitEdit_UnitInfo1,
                this.Party1UnitEdit_UnitInfo2,
                this.Party1UnitEdit_UnitInfo3,
                this.Party1UnitEdit_UnitInfo4,
                this.Party1UnitEdit_UnitInfo5,
                this.Party1UnitEdit_UnitInfo6,
                this.Party1UnitEdit_UnitInfo7
            },
            {
                this.Party2UnitEdit_UnitInfo1,
                this.Party2UnitEdit_UnitInfo2,
                this.Party2UnitEdit_UnitInfo3,
                this.Party2UnitEdit_UnitInfo4,
                this.Party2UnitEdit_UnitInfo5,
                this.Party2UnitEdit_UnitInfo6,
                this.Party2UnitEdit_UnitInfo7
            },
            {
                this.Party3UnitEdit_UnitInfo1,
                this.Party3UnitEdit_UnitInfo2,
                this.Party3UnitEdit_UnitInfo3,
                this.Party3UnitEdit_UnitInfo4,
                this.Party3UnitEdit_UnitInfo5,
                this.Party3UnitEdit_UnitInfo6,
                this.Party3UnitEdit_UnitInfo7
            },
            {
                this.Party4UnitEdit_UnitInfo1,
                this.Party4UnitEdit_UnitInfo2,
                this.Party4UnitEdit_UnitInfo3,
                this.Party4UnitEdit_UnitInfo4,
                this.Party4UnitEdit_UnitInfo5,
                this.Party4UnitEdit_UnitInfo6,
                this.Party4UnitEdit_UnitInfo7
            },
            {
                this.Party5UnitEdit_UnitInfo1,
                this.Party5UnitEdit_UnitInfo2,
                this.Party5UnitEdit_UnitInfo3,
                this.Party5UnitEdit_UnitInfo4,
                this.Party5UnitEdit_UnitInfo5,
                this.Party5UnitEdit_UnitInfo6,
                this.Party5UnitEdit_UnitInfo7
            }
        };
        this.PartyEquipFrameList = new GameObject[]
        {
            this.Party1UnitEditEquip,
            this.Party2UnitEditEquip,
            this.Party3UnitEditEquip,
            this.Party4UnitEditEquip,
            this.Party5UnitEditEquip
        };
        // Data is filled before the row is shifted and recentred to the main deck's page.
        this.SetPartyData();
        this.MovePartyWindowInit();
    }

    /// <summary>
    /// A true tutorial flag stops Update from polling. The companion is written first, then the
    /// dungeon and stage names for the selection in DungeonSelect.
    /// </summary>
    public void DispPartySelectPanel(bool tutorial)
    {
        DungeonSelect component = this.mRootDungeonSelect.GetComponent<DungeonSelect>();
        this.tutorialFlg = tutorial;
        this.SetFriendInfo();
        m_dungeons mDungeonList = SingletonMonoBehaviour<DataManager>.Instance.GetMDungeonList(component.dungeonType, component.GetSelectedDungeonId());
        this.LabelStageTitle.GetComponent<UILabel>().text = mDungeonList.name;
        m_stages mStageList = SingletonMonoBehaviour<DataManager>.Instance.GetMStageList(component.dungeonType, component.GetSelectedStageId());
        this.LabelStageSubTitle.GetComponent<UILabel>().text = mStageList.name;
        // The element icon sprite name is built from the dungeon's nature type.
        Utility.SetSprite(this.ccNatureIcon, null, string.Format("at_icon0{0}_s-hd", mDungeonList.nature_type), -1, true);
        // The unit panel and this panel are shown one at a time; HidePartySelectPanel reverses the
        // swap.
        this.mPanelUnit.SetActive(false);
        base.gameObject.SetActive(true);
    }

    public void HidePartySelectPanel()
    {
        this.mPanelUnit.SetActive(true);
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts from "Party" plus the stored position, then prefers the name of the object the
    /// ScrollView's centerer reports. The single character after "Party" is parsed, so "Party3"
    /// gives 3. Page names must follow this pattern, and only one digit is read.
    /// </summary>
    private int GetCenterId()
    {
        string text = "Party" + ((this.currentPartyPos == 0) ? "1" : this.currentPartyPos.ToString());
        Transform transform = base.transform.FindChild("ScrollView");
        if (transform != null)
        {
            UICenterOnChild component = transform.GetComponent<UICenterOnChild>();
            if (component != null && component.centeredObject != null)
            {
                text = component.centeredObject.name;
            }
        }
        return int.Parse(text.Substring(5, 1));
    }

    private void SetDraggableInfo()
    {
        int centerId = this.GetCenterId();
        // A change after the first sync plays the slide sound. The first sync, while preCenterId
        // is still 0, updates silently. For example, 0 to 2 is silent, and 2 to 3 plays the sound.
        if (this.preCenterId != 0 && this.preCenterId != centerId)
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE, 0f, false);
            this.preCenterId = centerId;
            this.SetArrowEnable(centerId);
            this.SetPageDot(centerId);
            this.mLabelPartyNum.GetComponent<UILabel>().text = string.Format("Party{0}", centerId);
            return;
        }
        // Reached only on the first sync or when nothing changed. Only the first case updates the
        // arrows, dots and label.
        if (this.preCenterId != centerId)
        {
            this.preCenterId = centerId;
            this.SetArrowEnable(centerId);
            this.SetPageDot(centerId);
            this.mLabelPartyNum.GetComponent<UILabel>().text = string.Format("Party{0}", centerId);
        }
    }

    /// <summary>
    /// In tutorial mode nothing updates. Otherwise the check runs, then waits three frames, so
    /// SetDraggableInfo runs once every fourth frame.
    /// </summary>
    private void Update()
    {
        if (this.tutorialFlg)
        {
            return;
        }
        if (this.wait > 0)
        {
            this.wait--;
            return;
        }
        this.SetDraggableInfo();
        this.wait = 3;
    }

    /// <summary>
    /// Page states for the panel. OnFinishMoveParty only ever moves between Edit and Detail.
    /// </summary>
    private enum eUnitEditPage
    {
        Edit,
        List,
        Detail
    }
}
