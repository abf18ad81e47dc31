/*
 * Runs the friends menu: a sorted list of current friends with a detail and removal popup, a
 * search by invite id that can send a friend request, and a sorted list of incoming requests to
 * accept or reject. Server actions post through WwwUtility and continue in a CallBack method,
 * which returns early unless the result code is "0200", except where known error codes open
 * popups. On success each list callback destroys the old rows, orders entries through a SortedList
 * with a composite numeric key, and lays the rows out 140 units apart. Sort choices persist in
 * PlayerPrefs. FriendSelectId and FriendMemberId link a pressed row to its popup and to the next
 * server call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// The onPress methods receive clicks from UIButtonMessage components. Rows built here point their
/// buttons' target at this object, and the accept popup's Yes button has its functionName rewritten
/// at run time to choose between the accept and reject handlers.
/// </summary>
public class MenusMessageManager : MonoBehaviour
{
    [SerializeField]
    GameObject GUIPanel;

    const float FRIEND_ACCEPT_BASE_POS_Y = 0.0f;
    /// <summary>
    /// Vertical step between rows: row i sits at y = -140 * i, so the fourth row (i = 3) is at
    /// -420.
    /// </summary>
    const float DISTANCE_Y = -140.0f;

    /// <summary>
    /// Base for every endpoint; each request appends a path such as friend/update or friend/accept.
    /// </summary>
    const string API_URL = "http://game.example/public_html/ArcanaFiling/index.php/";

    /// <summary>
    /// Sort direction. ROW keeps the ascending order the SortedList yields, and HIGH reverses it.
    /// MAX only marks the wrap point when the button cycles.
    /// </summary>
    enum FriendSortHighRow
    {
        HIGH = 0,
        ROW = 1,
        MAX = 2,
    }

    /// <summary>
    /// Sort keys, cycled in declaration order by the sort buttons, which wrap from MAX back to
    /// MODIFIED.
    /// </summary>
    enum FriendSortType
    {
        MODIFIED = 0,
        LEVEL = 1,
        RANK = 2,
        CREATED = 3,
        MAX = 4,
    }

	// Use this for initialization
	void Start()
	{
        // Looked up by object name; every face and equip icon in this menu is filled through this
        // manager's coroutines.
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

        // フレンド一覧ソート
        currentListSortHighRow = (FriendSortHighRow)PlayerPrefs.GetInt("Friend.ListSortHighRow", (int)FriendSortHighRow.ROW);
        currentListSortType = (FriendSortType)PlayerPrefs.GetInt("Friend.ListSortType", (int)FriendSortType.MODIFIED);
        // The direction is loaded before these setters run because SetSpriteListSortType picks the
        // direction icon from currentListSortHighRow. Both setters also write the values straight
        // back to PlayerPrefs. A stored number outside the enum reaches no case and leaves the
        // sprites unchanged.
        SetSpriteListSortType(currentListSortType);
        SetSpriteListSortHighRow(currentListSortHighRow);
        // フレンド申請一覧ソート
        currentAcceptSortHighRow = (FriendSortHighRow)PlayerPrefs.GetInt("Friend.AcceptSortHighRow", (int)FriendSortHighRow.ROW);
        currentAcceptSortType = (FriendSortType)PlayerPrefs.GetInt("Friend.AcceptSortType", (int)FriendSortType.MODIFIED);
        // Same sequence for the request list, with its own PlayerPrefs keys and sprites.
        SetSpriteAcceptSortType(currentAcceptSortType);
        SetSpriteAcceptSortHighRow(currentAcceptSortHighRow);

        // Shows or hides the pending request badge from the locally stored member data.
        SetFriendRequest();

        // Local friend table keyed by friend id; the list callbacks reload it whenever they
        // succeed.
        friends = new TMemberFriends().getAllData();

        // The invite button stays hidden unless some type 1 campaign is running right now.
        FriendSpriteInvite.SetActive(false);
        Dictionary<int, m_campaigns> dic_paramdrop = DataManager.Instance.GetMCampaign();
        foreach (int key in dic_paramdrop.Keys)
        {
            if (dic_paramdrop[key].type == 1)
            {
                DateTime now = System.DateTime.Now;
                // DateTime.Parse reads the stored strings with the current culture and throws on
                // text it cannot read.
                DateTime start_date = System.DateTime.Parse(dic_paramdrop[key].start_date);
                DateTime end_date = System.DateTime.Parse(dic_paramdrop[key].end_date);
                //unison version
                if (dic_paramdrop[key].build_version == "3.3.1") continue;
                // Both bounds are exclusive, so a campaign whose start equals the current moment
                // does not count yet.
                if (start_date < now && end_date > now)
                    FriendSpriteInvite.SetActive(true);
            }
        }

        // Falls back to a UIRoot on this object when no object named UI Root exists.
        int manualHeight = (GameObject.Find("UI Root") == null ? gameObject : GameObject.Find("UI Root")).transform.GetComponent<UIRoot>().manualHeight;
        Vector3 vec_tmp = Top.transform.localPosition;
        // Shifts the top-anchored groups by half the height beyond a 960 reference, using integer
        // division. A manualHeight of 1136 gives (1136 - 960) / 2 = 88, so Top moves up 88 units.
        // A height below 960 moves the groups down instead.
        vec_tmp.y = vec_tmp.y + ((manualHeight - 960) / 2);
        Top.transform.localPosition = vec_tmp;
        vec_tmp = TopLeft.transform.localPosition;
        vec_tmp.y = vec_tmp.y + ((manualHeight - 960) / 2);
        TopLeft.transform.localPosition = vec_tmp;
    }

    // Update is called once per frame
	float fWait = 1.0f;
	/// <summary>
	/// Counts fWait down from one second by frame time, then asks the LoadingCardManager on the
	/// SceneLoader object to play its outro. Setting fWait to 0 afterwards makes the first test
	/// fail on every later frame, so the outro call happens a single time. At 60 frames per second
	/// it lands about 60 frames after the scene starts.
	/// </summary>
	private void Update()
	{
		if (0.0f < fWait)
		{
			if (0.0f < (fWait -= Time.deltaTime))
			{
				return;
			}
			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
			fWait = 0.0f;
		}
	}

    /// <summary>
    /// Friend list panel; its rows are created from FriendListPrefab as children of
    /// FriendListScrollView.
    /// </summary>
    [SerializeField]
    GameObject FriendList;
    [SerializeField]
    GameObject FriendListScrollView;
    [SerializeField]
    GameObject FriendListPrefab;
    /// <summary>
    /// Detail popup for one friend. SetFriendListNoramlInformation toggles its Remove, No, Ok and
    /// Yes buttons by step.
    /// </summary>
    [SerializeField]
    GameObject FriendListNormal;
    [SerializeField]
    UISprite FriendListSortTypeSprite;
    [SerializeField]
    UISprite FriendListSortHighRowSprite;
    /// <summary>
    /// Shows the friend count over the cap taken from the level table for the player's level.
    /// </summary>
    [SerializeField]
    UILabel FriendListCountLabel;

    /// <summary>
    /// Friend list sort choice, loaded from PlayerPrefs in Start; the direction field's initializer
    /// is overwritten there.
    /// </summary>
    FriendSortType currentListSortType;
    FriendSortHighRow currentListSortHighRow = FriendSortHighRow.ROW;

    /// <summary>
    /// Opens the list panel at once and fills it only when the friend/update reply arrives in
    /// CallBackFriendUpdate. The request carries no arguments.
    /// </summary>
    void onPressFriendList()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendList.SetActive(true);
        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/update", args, CallBackFriendUpdate, false, false));
    }

    /// <summary>
    /// Rebuilds the friend list. Rows come from the local friend table reloaded here, not from the
    /// reply body, and a code other than "0200" leaves the panel as it was. FriendSelectId is
    /// cleared because no popup row is chosen after a rebuild.
    /// </summary>
    void CallBackFriendUpdate(string json, string resultCode)
    {
        if (resultCode != "0200") return;
        FriendSelectId = 0;
        friends = new TMemberFriends().getAllData();

        IDictionary jsonDic = (IDictionary)Json.Deserialize(json);

        //----------------------
        //ゲーム開始時のフレンドリストをオブジェクト化
        //----------------------
        foreach (Transform n in FriendListScrollView.transform)
        {
            // Old rows are all removed before new ones are made. Unity's Destroy takes effect at
            // the end of the frame, so the old children still exist while the new rows are added.
            Destroy(n.gameObject);
        }

        Dictionary<int, m_levels> mLevelList = DataManager.Instance.GetMLevelList();

        t_members mm = new TMember().getData();

        // For example, 12 friends at a level whose friend_num is 30 shows "12/30".
        FriendListCountLabel.text = friends.Count.ToString() + "/" + mLevelList[mm.lv].friend_num.ToString();
        // Springs the scroll view back to the top before the new rows appear.
        setScrollTop(FriendListScrollView);

        // SortedList always sorts its keys ascending and throws if a key is added twice. Each key
        // is therefore made unique by appending the friend id as ten digits after the sort value.
        // For example, lv 25 with id 7 gives "250000000007", which becomes 250000000007. Friends
        // with equal values end up ordered by id.
        SortedList sortedList = new SortedList();
        // Each friend adds one key under the current sort type. A sort type outside the four cases
        // adds nothing, which leaves the list empty.
        foreach (var key in friends.Keys)
        {
            Debug.Log("key:" + key);
            switch (currentListSortType)
            {
                case FriendSortType.MODIFIED:
                    sortedList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].created, friends[key].id)), friends[key].id);
                    break;
                case FriendSortType.LEVEL:
                    sortedList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].lv, friends[key].id)), friends[key].id);
                    break;
                case FriendSortType.RANK:
                    sortedList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].rank, friends[key].id)), friends[key].id);
                    break;
                case FriendSortType.CREATED:
                    // CREATED sorts by last login time and MODIFIED sorts by created, which
                    // matches the login and register icons set in SetSpriteListSortType. A
                    // ten-digit Unix time plus ten digits is 20 digits, which fits in a decimal.
                    sortedList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].last_login_date, friends[key].id)), friends[key].id);
                    break;
                default:
                    break;
            }
        }
        ArrayList sortedListFriendStatusesDictionaryArray = new ArrayList();
        sortedListFriendStatusesDictionaryArray.Reverse();
        foreach (decimal key in sortedList.Keys)
        {
            Debug.Log("key:" + key);
            sortedListFriendStatusesDictionaryArray.Add(sortedList[key]);
        }
        // HIGH flips the order to highest value first, and ROW keeps it ascending. For example,
        // levels 10, 25 and 40 show as 40, 25, 10 under HIGH.
        if (currentListSortHighRow == FriendSortHighRow.HIGH) sortedListFriendStatusesDictionaryArray.Reverse();
        int i = 0;

        Dictionary<int, m_ranks> mrankList = DataManager.Instance.GetMRankList();

        // Rows are named by friend id so later presses can find the friend through go.name. The
        // lookups use friends[id], which relies on each dictionary key matching its entry's id.
        foreach (int id in sortedListFriendStatusesDictionaryArray)
        {
            Debug.Log("id" + id);
            GameObject ui_friend = (GameObject)Instantiate(FriendListPrefab, Vector3.zero, Quaternion.identity);
            ui_friend.transform.parent = FriendListScrollView.transform;
            ui_friend.name = id.ToString();

            Vector3 vec = ui_friend.transform.localPosition;
            vec.x = -10;
            // Stacks rows downward from y = 0 in 140-unit steps; every row gets the same x of -10.
            vec.y = DISTANCE_Y * i;

            ui_friend.transform.localPosition = vec;
            ui_friend.transform.localScale = Vector3.one;
            // Presses on the row itself are sent to this object.
            ui_friend.GetComponent<UIButtonMessage>().target = gameObject;

            GameObject SpriteFaceIcon = ui_friend.transform.FindChild("SpriteFaceIcon").gameObject;
            // The face icon also reports here; its handler finds the friend from this row's name.
            SpriteFaceIcon.GetComponent<UIButtonMessage>().target = gameObject;

            int leader_unit = friends[id].leader_m_unit_id;
            StartCoroutine(atlasManager.SetUnitFaceAtlas(SpriteFaceIcon, leader_unit));

            GameObject SpriteEquip = ui_friend.transform.FindChild("SpriteEquip").gameObject;
            UISprite sst = SpriteEquip.GetComponent<UISprite>();
            int leader_equip = friends[id].m_equip_id;
            // Only a nonzero equip id routes its press here, but the icon is still loaded when the
            // id is 0.
            if (leader_equip != 0) // equip_s_0000-hd
            {
                SpriteEquip.GetComponent<UIButtonMessage>().target = gameObject;
            }
            StartCoroutine(atlasManager.SetEquipListAtlas(SpriteEquip, leader_equip));

            ui_friend.transform.FindChild("LabelName").GetComponent<UILabel>().text = friends[id].name;
            UILabel label_lv = ui_friend.transform.FindChild("LabelLevel").GetComponent<UILabel>();
            label_lv.text = friends[id].lv.ToString();

            int rank = friends[id].rank;
            // The rank number maps to its display text through the rank table; a rank missing from
            // the table makes the Dictionary indexer throw.
            ui_friend.transform.FindChild("LabelRank").GetComponent<UILabel>().text = mrankList[rank].rank;

            long friendLastLoginUnixTime = friends[id].last_login_date;
            // Last login is stored as a Unix time, converted to local time, then turned into text
            // relative to now by Utility.DiffTimeToText.
            DateTime friendLastLogin = Utility.FromUnixTimeLocal(friendLastLoginUnixTime);
            string friendLastLoginText = Utility.DiffTimeToText(friendLastLogin);
            ui_friend.transform.FindChild("LabelLastPlay").GetComponent<UILabel>().text = friendLastLoginText;

            i++;
        }
    }
    /// <summary>
    /// Closes the panel but keeps the rows; they are rebuilt the next time the list opens.
    /// </summary>
    void onPressFriendListBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendList.SetActive(false);
    }
    /// <summary>
    /// Id of the friend whose popup is open, or 0 when none is. The request list stores a row index
    /// here instead, so on that panel the first row's index 0 looks the same as no selection.
    /// </summary>
    int FriendSelectId;
    /// <summary>
    /// Opens the detail popup for the pressed row, whose name holds the friend id set when the row
    /// was built. It records FriendMemberId for a later friend/remove and resets the popup to its
    /// first step.
    /// </summary>
    void onPressFriendSelect(GameObject go)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        int tmpId = int.Parse(go.name);
        FriendSelectId = tmpId;
        Debug.Log("id:" + tmpId);

        FriendListNormal.SetActive(true);

        Dictionary<int, m_ranks> mrankList = DataManager.Instance.GetMRankList();

        // The server calls and detail views use t_member_id, not the friend id.
        FriendMemberId = friends[tmpId].t_member_id;
        UILabel name = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelName").GetComponent<UILabel>();
        name.text = friends[tmpId].name;
        UILabel lv = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelLv").GetComponent<UILabel>();
        lv.text = friends[tmpId].lv.ToString();
        UILabel rank = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelRank").GetComponent<UILabel>();
        rank.text = mrankList[friends[tmpId].rank].rank;

        long friendLastLoginUnixTime = friends[tmpId].last_login_date;
        DateTime friendLastLogin = Utility.FromUnixTimeLocal(friendLastLoginUnixTime);
        string friendLastLoginText = Utility.DiffTimeToText(friendLastLogin);
        UILabel time = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelLastLogin").GetComponent<UILabel>();
        time.text = friendLastLoginText;

        GameObject SpriteFaceIcon = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteFaceIcon").gameObject;
        int leader_unit = friends[tmpId].leader_m_unit_id;
        StartCoroutine(atlasManager.SetUnitFaceAtlas(SpriteFaceIcon, leader_unit));

        GameObject SpriteEquipIcon = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteEquipIcon").gameObject;
        int leader_equip = friends[tmpId].m_equip_id;
        StartCoroutine(atlasManager.SetEquipListAtlas(SpriteEquipIcon, leader_equip));

        // The leader unit name comes from the unit table. Equip id 0 shows a fixed no-equipment
        // label instead of a table lookup.
        FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderUnit").GetComponent<UILabel>().text = new MUnit().getForId(leader_unit).name;
        UILabel LabelLeaderEquip = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").GetComponent<UILabel>();
        if (leader_equip != 0)
        {
            LabelLeaderEquip.text = new MEquip().getForId(leader_equip).name;
        }
        else
        {
            LabelLeaderEquip.text = "装備なし";
        }

        // Step 0 clears the message and shows only Remove and No.
        SetFriendListNoramlInformation(string.Empty, 0);
    }
    /// <summary>
    /// Sets the popup message and the visible buttons for one step of the removal flow. 0 shows
    /// Remove and No; 1 shows No and Yes for the confirm question; 2 shows only Ok once removal is
    /// done. Any other type changes the text and leaves the buttons as they were.
    /// </summary>
    void SetFriendListNoramlInformation(string text, int type)
    {
        FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = text;

        switch (type)
        {
            case 0: /* 問い合わせ */
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonRemove").gameObject.SetActive(true);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(true);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(false);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(false);
                break;
            case 1: /* 削除前の確認 */
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonRemove").gameObject.SetActive(false);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(true);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(false);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(true);
                break;
            case 2: /* 完了 */
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonRemove").gameObject.SetActive(false);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(false);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(true);
                FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Clearing FriendSelectId makes later row icon presses look up their friend from the row name
    /// again.
    /// </summary>
    void onPressFriendListNoramlBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendSelectId = 0;
        FriendListNormal.SetActive(false);
    }
    /// <summary>
    /// Moves the popup to the confirm step; nothing is sent to the server yet.
    /// </summary>
    void onPressFriendListNoramlRemove()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SetFriendListNoramlInformation("本当にフレンドから外してよろしいですか？", 1);
    }
    /// <summary>
    /// Used after a completed removal. It closes the popup and refetches, so the removed friend
    /// drops out of the rebuilt list.
    /// </summary>
    void onPressFriendListNoramlOk()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendSelectId = 0;
        FriendListNormal.SetActive(false);

        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/update", args, CallBackFriendUpdate, false, false));
    }

    /// <summary>
    /// Sends the removal for FriendMemberId. The popup stays on the confirm step until the reply
    /// comes back.
    /// </summary>
    void onPressFriendListNoramlYes()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        Hashtable args = new Hashtable();

        args.Add("friend_t_member_id", FriendMemberId);

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/remove", args, CallBackFriendRemove, false, false));
    }
    /// <summary>
    /// Only a success moves the popup to the done step. A failure code leaves the confirm step
    /// showing, so Yes can be pressed again.
    /// </summary>
    void CallBackFriendRemove(string json, string resultCode)
    {
        if (resultCode != "0200") return;

        SetFriendListNoramlInformation("このユーザーをフレンドから外しました", 2);
    }

    /// <summary>
    /// Sets the icon for a sort type and also the direction icon, since that icon depends on the
    /// type. MODIFIED and CREATED use new/old, while LEVEL and RANK use up/down. It reads
    /// currentListSortHighRow, so that field must already be current. The type is saved to
    /// PlayerPrefs straight away.
    /// </summary>
    void SetSpriteListSortType(FriendSortType fst)
    {
        switch (fst)
        {
            case FriendSortType.MODIFIED:
                FriendListSortTypeSprite.spriteName = "selection_register_btn";
                if (currentListSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendListSortHighRowSprite.spriteName = "selection_new_btn";
                }
                else
                {
                    FriendListSortHighRowSprite.spriteName = "selection_old_btn";
                }
                break;
            case FriendSortType.LEVEL:
                FriendListSortTypeSprite.spriteName = "selection_lv_btn";
                if (currentListSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendListSortHighRowSprite.spriteName = "selection_up_btn";
                }
                else
                {
                    FriendListSortHighRowSprite.spriteName = "selection_down_btn";
                }
                break;
            case FriendSortType.RANK:
                FriendListSortTypeSprite.spriteName = "selection_rank_btn";
                if (currentListSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendListSortHighRowSprite.spriteName = "selection_up_btn";
                }
                else
                {
                    FriendListSortHighRowSprite.spriteName = "selection_down_btn";
                }
                break;
            case FriendSortType.CREATED:
                FriendListSortTypeSprite.spriteName = "selection_login_btn";
                if (currentListSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendListSortHighRowSprite.spriteName = "selection_new_btn";
                }
                else
                {
                    FriendListSortHighRowSprite.spriteName = "selection_old_btn";
                }
                break;
            default:
                break;
        }
        PlayerPrefs.SetInt("Friend.ListSortType", (int)fst);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Direction counterpart of SetSpriteListSortType. It picks new/old or up/down by reading
    /// currentListSortType, then saves the direction.
    /// </summary>
    void SetSpriteListSortHighRow(FriendSortHighRow fshr)
    {
        switch (fshr)
        {
            case FriendSortHighRow.HIGH:

                if (currentListSortType == FriendSortType.MODIFIED || currentListSortType == FriendSortType.CREATED)
                {
                    FriendListSortHighRowSprite.spriteName = "selection_new_btn";
                }
                else
                {
                    FriendListSortHighRowSprite.spriteName = "selection_up_btn";
                }
                break;
            case FriendSortHighRow.ROW:
                if (currentListSortType == FriendSortType.MODIFIED || currentListSortType == FriendSortType.CREATED)
                {
                    FriendListSortHighRowSprite.spriteName = "selection_old_btn";
                }
                else
                {
                    FriendListSortHighRowSprite.spriteName = "selection_down_btn";
                }
                break;
            default:
                break;
        }
        PlayerPrefs.SetInt("Friend.ListSortHighRow", (int)fshr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Cycles MODIFIED, LEVEL, RANK, CREATED and back to MODIFIED, saves the choice, and refetches
    /// so CallBackFriendUpdate re-sorts with the new key.
    /// </summary>
    void onPressListSortType(GameObject go)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

        // Enum increment: CREATED (3) plus one is MAX (4), which wraps to MODIFIED (0).
        currentListSortType++;
        if (currentListSortType == FriendSortType.MAX)
        {
            currentListSortType = FriendSortType.MODIFIED;
        }
        Debug.Log("this.currentListSortType:" + this.currentListSortType);
        SetSpriteListSortType(currentListSortType);

        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/update", args, CallBackFriendUpdate, false, false));
    }

    /// <summary>
    /// Toggles between HIGH and ROW. ROW (1) plus one is MAX (2), which wraps to HIGH (0), and HIGH
    /// plus one is ROW. It then saves the direction and refetches.
    /// </summary>
    void onPressListSortHighRow()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        currentListSortHighRow++;
        if (currentListSortHighRow == FriendSortHighRow.MAX)
        {
            currentListSortHighRow = FriendSortHighRow.HIGH;
        }

        SetSpriteListSortHighRow(currentListSortHighRow);

        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/update", args, CallBackFriendUpdate, false, false));
    }

    /// <summary>
    /// Opens the server unit detail for a friend. With a popup open, FriendSelectId names the
    /// friend; otherwise the pressed icon's parent is a list row whose name is the friend id. An
    /// object named PanelDetail with a Detail component must exist.
    /// </summary>
    void onPressFriendListUnit(GameObject go)
    {
        int n = FriendSelectId;
        if (FriendSelectId == 0)
        {
            n = int.Parse(go.transform.parent.name);
        }
        int t_member_id = friends[n].t_member_id;
        GameObject go_detail = GameObject.Find("PanelDetail");
        Detail detail = go_detail.GetComponent<Detail>();
        detail.UnitServerDetail(t_member_id);
    }
    /// <summary>
    /// Equip counterpart of onPressFriendListUnit. It returns early for the equip_s_0000-hd sprite,
    /// the name noted beside the equip id 0 check when rows are built, so an empty slot opens
    /// nothing.
    /// </summary>
    void onPressFriendListEquip(GameObject go)
    {
        UISprite sst = go.GetComponent<UISprite>();
        if (sst.spriteName == "equip_s_0000-hd") return;
        int n = FriendSelectId;
        if (FriendSelectId == 0)
        {
            n = int.Parse(go.transform.parent.name);
        }
        int t_member_id = friends[n].t_member_id;
        GameObject go_detail = GameObject.Find("PanelDetail");
        Detail detail = go_detail.GetComponent<Detail>();
        detail.EquipServerDetail(t_member_id);
    }

    /// <summary>
    /// Search input popup, which also shows the player's own invite id.
    /// </summary>
    [SerializeField]
    GameObject FriendSearch;
    /// <summary>
    /// Popups for the search outcomes: no such user, the player's own id, a found user, and errors.
    /// The request list's accept and reject failures reuse FriendSearchError.
    /// </summary>
    [SerializeField]
    GameObject FriendSearchNoUser;
    [SerializeField]
    GameObject FriendSearchOneself;
    [SerializeField]
    GameObject FriendSearchNormal;
    [SerializeField]
    GameObject FriendSearchError;

    /// <summary>
    /// Resets the found-user popup to its Yes/No question, because a previous request may have left
    /// it showing only Ok. It also fills in the player's invite id, puts gray prompt text in the
    /// input label and empties the input value.
    /// </summary>
    void onPressFriendSearch()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendSearch.SetActive(true);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(false);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(true);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(true);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = "このユーザーへフレンド申請を送りますか？";
        FriendSearch.transform.FindChild("Sprite_PopupBG/LabelId").transform.GetComponent<UILabel>().text = new TMember().getData().invite_id.ToString();
        UILabel InputLabel = FriendSearch.transform.FindChild("Sprite_PopupBG/Input/InputLabel").transform.GetComponent<UILabel>();
        InputLabel.text = "こちらから入力してください";
        InputLabel.color = new Color(0.5f, 0.5f, 0.5f);
        UIInput Input = FriendSearch.transform.FindChild("Sprite_PopupBG/Input").transform.GetComponent<UIInput>();
        Input.value = string.Empty;
    }

    /// <summary>
    /// Sends the input label's text, with surrounding spaces trimmed, as invite_id.
    /// </summary>
    void onPressSearch()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        UILabel InputLabel = FriendSearch.transform.FindChild("Sprite_PopupBG/Input/InputLabel").transform.GetComponent<UILabel>();

        Hashtable args = new Hashtable();
        args.Add("invite_id", InputLabel.text.Trim());

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/search", args, CallBackFriendSearch, false, false, true));
    }
    /// <summary>
    /// Codes 1404 (no such user) and 1410 (the player's own ID) each open their own popup. On
    /// success the result popup is filled from the "friend_status" object in the response.
    /// </summary>
    void CallBackFriendSearch(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            if (resultCode == "1404")
            {
                FriendSearchNoUser.SetActive(true);
                return;
            }
            if (resultCode == "1410")
            {
                FriendSearchOneself.SetActive(true);
                return;
            }
            return;
        }
        FriendSearchNormal.SetActive(true);

        IDictionary jsonDic = (IDictionary)Json.Deserialize(json);
        // Kept for the search detail handlers, while FriendMemberId is what friend/request will
        // send.
        SearchFriendStatus = (IDictionary)jsonDic["friend_status"];
        FriendMemberId = int.Parse(SearchFriendStatus["t_member_id"].ToString());
        UILabel name = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelName").GetComponent<UILabel>();
        name.text = SearchFriendStatus["name"].ToString();
        UILabel lv = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelLv").GetComponent<UILabel>();
        lv.text = SearchFriendStatus["lv"].ToString();
        UILabel rank = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelRank").GetComponent<UILabel>();
        Dictionary<int, m_ranks> mrankList = DataManager.Instance.GetMRankList();
        rank.text = mrankList[int.Parse(SearchFriendStatus["rank"].ToString())].rank;

        // For a searched user, the last login label is read from the modified field.
        long friendLastLoginUnixTime = long.Parse(SearchFriendStatus["modified"].ToString());
        DateTime friendLastLogin = Utility.FromUnixTimeLocal(friendLastLoginUnixTime);
        string friendLastLoginText = Utility.DiffTimeToText(friendLastLogin);
        UILabel time = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelLastLogin").GetComponent<UILabel>();
        time.text = friendLastLoginText;

        GameObject SpriteFaceIcon = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteFaceIcon").gameObject;
        int leader_unit = int.Parse(SearchFriendStatus["leader_m_unit_id"].ToString());
        StartCoroutine(atlasManager.SetUnitFaceAtlas(SpriteFaceIcon, leader_unit));

        GameObject SpriteEquipIcon = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteEquipIcon").gameObject;
        int leader_equip = int.Parse(SearchFriendStatus["m_equip_id"].ToString());
        StartCoroutine(atlasManager.SetEquipListAtlas(SpriteEquipIcon, leader_equip));

        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderUnit").GetComponent<UILabel>().text = new MUnit().getForId(leader_unit).name;
        if (leader_equip != 0)
        {
            FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").GetComponent<UILabel>().text = new MEquip().getForId(leader_equip).name;
        }
        else
        {
            FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").GetComponent<UILabel>().text = "装備なし";
        }
    }
    /// <summary>
    /// Closes only the no-user popup, leaving the search input open for another try.
    /// </summary>
    void onPressFriendSearchNoUserBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendSearchNoUser.SetActive(false);
    }
    void onPressFriendSearchBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendSearch.SetActive(false);
    }
    void onPressFriendSearchOneselfBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendSearchOneself.SetActive(false);
    }
    /// <summary>
    /// Declines to send a request by closing the found-user popup.
    /// </summary>
    void onPressFriendSearchNormalNo()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendSearchNormal.SetActive(false);
    }
    /// <summary>
    /// Sends a request to the member found by the last successful search.
    /// </summary>
    void onPressFriendSearchNormalOk()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        Hashtable args = new Hashtable();
        args.Add("friend_t_member_id", FriendMemberId);

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/request", args, CallBackFriendRequest, false, false, true));
    }
    /// <summary>
    /// On failure the shared error popup opens with a message chosen by code. 1404: no such user;
    /// 1405: own friend cap reached; 1406: the other side's request cap reached; 1407: already
    /// friends; 1408: already requested; 1409: a request from them is waiting. Any other code keeps
    /// the label's previous text. Success switches the found-user popup to an Ok-only done message
    /// and closes the search input.
    /// </summary>
    void CallBackFriendRequest(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            FriendSearchError.SetActive(true);
            UILabel FriendSearchErrorLabel = FriendSearchError.transform.FindChild("Sprite_PopupBG/LabelError").GetComponent<UILabel>();
            if (resultCode == "1404")
            {
                FriendSearchErrorLabel.text = "入力されたIDのユーザーは\n存在しません";
            }
            if (resultCode == "1405")
            {
                FriendSearchErrorLabel.text = "あなたのフレンド数が上限に\n達しています";
            }
            if (resultCode == "1406")
            {
                FriendSearchErrorLabel.text = "相手のフレンド申請数が上限に\n達しています";
            }
            if (resultCode == "1407")
            {
                FriendSearchErrorLabel.text = "すでにフレンドになっています";
            }
            if (resultCode == "1408")
            {
                FriendSearchErrorLabel.text = "すでにフレンド申請しています";
            }
            if (resultCode == "1409")
            {
                FriendSearchErrorLabel.text = "相手からフレンド申請が届いています";
            }
            return;
        }

        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(true);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(false);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(false);
        FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = "フレンド申請を送りました";
        FriendSearch.SetActive(false);
    }
    /// <summary>
    /// Closes the found-user popup and the error popup together.
    /// </summary>
    void onPressFriendSearchError()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendSearchNormal.SetActive(false);
        FriendSearchError.SetActive(false);
    }
    /// <summary>
    /// Uses the member from the last successful search, whichever popup the press came from.
    /// </summary>
    void onPressFriendSearchUnit(GameObject go)
    {
        int t_member_id = int.Parse(SearchFriendStatus["t_member_id"].ToString());
        GameObject go_detail = GameObject.Find("PanelDetail");
        Detail detail = go_detail.GetComponent<Detail>();
        detail.UnitServerDetail(t_member_id);
    }
    /// <summary>
    /// Equip counterpart of onPressFriendSearchUnit, with the same early return for the
    /// equip_s_0000-hd sprite.
    /// </summary>
    void onPressFriendSearchEquip(GameObject go)
    {
        UISprite sst = go.GetComponent<UISprite>();
        if (sst.spriteName == "equip_s_0000-hd") return;
        int t_member_id = int.Parse(SearchFriendStatus["t_member_id"].ToString());
        GameObject go_detail = GameObject.Find("PanelDetail");
        Detail detail = go_detail.GetComponent<Detail>();
        detail.EquipServerDetail(t_member_id);
    }

    /// <summary>
    /// Request list panel, its rows, and the confirm popup shared by accepting and rejecting.
    /// </summary>
    [SerializeField]
    GameObject FriendAccept;
    [SerializeField]
    GameObject FriendAcceptScrollView;
    [SerializeField]
    GameObject FriendAcceptPrefab;
    [SerializeField]
    GameObject FriendAcceptNormal;
    [SerializeField]
    UISprite FriendAcceptSortTypeSprite;
    [SerializeField]
    UISprite FriendAcceptSortHighRowSprite;
    [SerializeField]
    UILabel FriendAcceptCountLabel;
    /// <summary>
    /// Badge for the pending request count, toggled by SetFriendRequest.
    /// </summary>
    [SerializeField]
    GameObject FriendRequest;

    FriendSortType currentAcceptSortType;
    FriendSortHighRow currentAcceptSortHighRow = FriendSortHighRow.ROW;
    /// <summary>
    /// Member id that the next friend/remove, friend/request or friend/accept_exec call sends;
    /// whichever popup opened last sets it.
    /// </summary>
    int FriendMemberId;

    /// <summary>
    /// Opens the request panel and fills it when the friend/accept reply arrives.
    /// </summary>
    void onPressFriendAccept()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendAccept.SetActive(true);
        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/accept", args, CallBackFriendAccept, false, false));
    }
    /// <summary>
    /// Requests from the last friend/accept reply, by position. Row names and FriendSelectId on
    /// this panel index into it.
    /// </summary>
    IDictionary[] friendStatusesDictionary;
    /// <summary>
    /// Unlike the friend list, these rows come from the reply's friend_status array. Each entry's
    /// position j becomes both its row name and the tie breaker in its sort key.
    /// </summary>
    void CallBackFriendAccept(string json, string resultCode)
    {
        if (resultCode != "0200") return;
        friends = new TMemberFriends().getAllData();
        FriendSelectId = 0;

        IDictionary jsonDic = (IDictionary)Json.Deserialize(json);

        IList friendStatuses = (IList)jsonDic["friend_status"];

        //----------------------
        //ゲーム開始時のフレンド申請一覧リストをオブジェクト化
        //----------------------
        foreach (Transform n in FriendAcceptScrollView.transform)
        {
            Destroy(n.gameObject);
        }

        // The limit shown is a fixed 50, not read from any table.
        FriendAcceptCountLabel.text = friendStatuses.Count.ToString() + "/" + "50";
        setScrollTop(FriendAcceptScrollView);

        SortedList sortedList = new SortedList();
        int j = 0;
        friendStatusesDictionary = new IDictionary[friendStatuses.Count];
        foreach (IDictionary friendStatus in friendStatuses)
        {
            friendStatusesDictionary[j] = friendStatus;
            switch (currentAcceptSortType)
            {
                case FriendSortType.MODIFIED:
                    {
                        int modifiedtmp = int.Parse(friendStatus["modified"].ToString());
                        // The key is the value followed by the index padded to four digits, read
                        // as a long. For example, lv 25 at index 3 gives "250003", which is
                        // 250003. Entries with equal values end up in index order.
                        sortedList.Add(long.Parse(string.Format("{0}{1:D4}", modifiedtmp, j)), j);
                    }
                    break;
                case FriendSortType.LEVEL:
                    {
                        int leveltmp = int.Parse(friendStatus["lv"].ToString());
                        sortedList.Add(long.Parse(string.Format("{0}{1:D4}", leveltmp, j)), j);
                    }
                    break;
                case FriendSortType.RANK:
                    {
                        int ranktmp = int.Parse(friendStatus["rank"].ToString());
                        sortedList.Add(long.Parse(string.Format("{0}{1:D4}", ranktmp, j)), j);
                    }
                    break;
                // On this list CREATED sorts by the created field and MODIFIED by the modified
                // field.
                case FriendSortType.CREATED:
                    {
                        int createdtmp = int.Parse(friendStatus["created"].ToString());
                        sortedList.Add(long.Parse(string.Format("{0}{1:D4}", createdtmp, j)), j);
                    }
                    break;
                default:
                    break;
            }
            j++;
        }
        ArrayList sortedListFriendStatusesDictionaryArray = new ArrayList();
        sortedListFriendStatusesDictionaryArray.Reverse();
        foreach (long key in sortedList.Keys)
        {
            sortedListFriendStatusesDictionaryArray.Add(sortedList[key]);
        }
        // Same direction rule as the friend list: HIGH reverses to highest value first.
        if (currentAcceptSortHighRow == FriendSortHighRow.HIGH) sortedListFriendStatusesDictionaryArray.Reverse();

        Dictionary<int, m_ranks> mrankList = DataManager.Instance.GetMRankList();
        int i = 0;
        foreach (int n in sortedListFriendStatusesDictionaryArray)
        {
            GameObject ui_friend_accept = (GameObject)Instantiate(FriendAcceptPrefab, Vector3.zero, Quaternion.identity);
            ui_friend_accept.transform.parent = FriendAcceptScrollView.transform;
            // The row name is the entry's index in friendStatusesDictionary, not a member id.
            ui_friend_accept.name = n.ToString();

            Vector3 vec = ui_friend_accept.transform.localPosition;
            vec.x = -10;
            vec.y = DISTANCE_Y * i;

            ui_friend_accept.transform.localPosition = vec;
            ui_friend_accept.transform.localScale = Vector3.one;

            GameObject SpriteFaceIcon = ui_friend_accept.transform.FindChild("SpriteFaceIcon").gameObject;
            UISprite sst = SpriteFaceIcon.GetComponent<UISprite>();
            SpriteFaceIcon.GetComponent<UIButtonMessage>().target = gameObject;
            int leader_unit = int.Parse(friendStatusesDictionary[n]["leader_m_unit_id"].ToString());
            StartCoroutine(atlasManager.SetUnitFaceAtlas(SpriteFaceIcon, leader_unit));

            GameObject SpriteEquip = ui_friend_accept.transform.FindChild("SpriteEquip").gameObject;
            int leader_equip = int.Parse(friendStatusesDictionary[n]["m_equip_id"].ToString());

            // Only a nonzero equip id routes its press here; the icon is loaded either way.
            if (leader_equip != 0) // equip_s_0000-hd
            {
                SpriteEquip.GetComponent<UIButtonMessage>().target = gameObject;
            }
            StartCoroutine(atlasManager.SetEquipListAtlas(SpriteEquip, leader_equip));

            ui_friend_accept.transform.FindChild("LabelName").GetComponent<UILabel>().text = friendStatusesDictionary[n]["name"].ToString();
            ui_friend_accept.transform.FindChild("LabelLevel").GetComponent<UILabel>().text = friendStatusesDictionary[n]["lv"].ToString();

            int rank = int.Parse(friendStatusesDictionary[n]["rank"].ToString());
            ui_friend_accept.transform.FindChild("LabelRank").GetComponent<UILabel>().text = mrankList[rank].rank;

            // The accept and reject buttons on each row report to this object, and their handlers
            // read the row index from the button's parent name.
            ui_friend_accept.transform.FindChild("SpriteOk").GetComponent<UIButtonMessage>().target = gameObject;
            ui_friend_accept.transform.FindChild("SpriteNg").GetComponent<UIButtonMessage>().target = gameObject;

            i++;
        }
    }

    /// <summary>
    /// Opens the confirm popup to accept the pressed row's request. The shared Yes button is
    /// repointed at onPressFriendAcceptNormalOk and AcceptType is set to true, so both the button
    /// and any failure reply follow the accept path. FriendSelectId takes the row index, which
    /// SetFriendAcceptNormal then reads.
    /// </summary>
    void onPressFriendAcceptYes(GameObject go)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        GameObject go_parent = go.transform.parent.gameObject;
        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").GetComponent<UIButtonMessage>().functionName = "onPressFriendAcceptNormalOk";
        AcceptType = true;
        FriendSelectId = int.Parse(go_parent.name);

        FriendMemberId = int.Parse(friendStatusesDictionary[FriendSelectId]["t_member_id"].ToString());

        FriendAcceptNormal.SetActive(true);
        // Must run after FriendSelectId is set, since it reads the selected entry.
        SetFriendAcceptNormal();
        SetFriendAcceptNoramlInformation("このユーザーのフレンドを承認しますか？", true);
    }
    /// <summary>
    /// true shows the No and Yes question buttons; false shows only Ok for a finished action.
    /// </summary>
    void SetFriendAcceptNoramlInformation(string text, bool type)
    {
        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = text;

        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(type);
        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(!type);
        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(type);
    }
    /// <summary>
    /// Records which question the confirm popup last asked: true for accept, false for reject. The
    /// failure path in CallBackFriendAcceptExec uses it to put the same question back.
    /// </summary>
    bool AcceptType = true;
    /// <summary>
    /// Reject counterpart of onPressFriendAcceptYes: Yes is repointed at
    /// onPressFriendAcceptNormalNg and AcceptType is set to false.
    /// </summary>
    void onPressFriendAcceptNg(GameObject go)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        GameObject go_parent = go.transform.parent.gameObject;
        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").GetComponent<UIButtonMessage>().functionName = "onPressFriendAcceptNormalNg";
        AcceptType = false;
        FriendSelectId = int.Parse(go_parent.name);

        FriendMemberId = int.Parse(friendStatusesDictionary[FriendSelectId]["t_member_id"].ToString());

        FriendAcceptNormal.SetActive(true);
        SetFriendAcceptNormal();

        SetFriendAcceptNoramlInformation("このユーザーのフレンド申請を拒否しますか？", true);
    }
    /// <summary>
    /// Closing the popup also clears the selected index.
    /// </summary>
    void onPressFriendAcceptNormalBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendSelectId = 0;
        FriendAcceptNormal.SetActive(false);
    }
    /// <summary>
    /// Fills the confirm popup from friendStatusesDictionary at FriendSelectId. The last login
    /// label comes from the modified field.
    /// </summary>
    void SetFriendAcceptNormal()
    {
        Dictionary<int, m_ranks> mrankList = DataManager.Instance.GetMRankList();

        UILabel name = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelName").GetComponent<UILabel>();
        name.text = friendStatusesDictionary[FriendSelectId]["name"].ToString();
        UILabel lv = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelLv").GetComponent<UILabel>();
        lv.text = friendStatusesDictionary[FriendSelectId]["lv"].ToString();
        UILabel rank = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelRank").GetComponent<UILabel>();
        int i = int.Parse(friendStatusesDictionary[FriendSelectId]["rank"].ToString());
        rank.text = mrankList[i].rank;

        long friendLastLoginUnixTime = long.Parse(friendStatusesDictionary[FriendSelectId]["modified"].ToString());
        DateTime friendLastLogin = Utility.FromUnixTimeLocal(friendLastLoginUnixTime);
        string friendLastLoginText = Utility.DiffTimeToText(friendLastLogin);
        UILabel time = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelLastLogin").GetComponent<UILabel>();
        time.text = friendLastLoginText;

        GameObject SpriteFaceIcon = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteFaceIcon").gameObject;
        int leader_unit = int.Parse(friendStatusesDictionary[FriendSelectId]["leader_m_unit_id"].ToString());
        StartCoroutine(atlasManager.SetUnitFaceAtlas(SpriteFaceIcon, leader_unit));

        GameObject SpriteEquipIcon = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteEquipIcon").gameObject;
        int leader_equip = int.Parse(friendStatusesDictionary[FriendSelectId]["m_equip_id"].ToString());
        StartCoroutine(atlasManager.SetEquipListAtlas(SpriteEquipIcon, leader_equip));

        FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderUnit").GetComponent<UILabel>().text = new MUnit().getForId(leader_unit).name;
        if (leader_equip != 0)
        {
            FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").GetComponent<UILabel>().text = new MEquip().getForId(leader_equip).name;
        }
        else
        {
            FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").GetComponent<UILabel>().text = "装備なし";
        }
    }
    /// <summary>
    /// Shows the done message and the Ok button before the server answers; CallBackFriendAcceptExec
    /// restores the question if the reply is a failure. accept_flg is sent as true.
    /// </summary>
    void onPressFriendAcceptNormalOk()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SetFriendAcceptNoramlInformation("このユーザーとフレンドになりました", false);

        Hashtable args = new Hashtable();
        args.Add("friend_t_member_id", FriendMemberId);
        args.Add("accept_flg", true);

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/accept_exec", args, CallBackFriendAcceptExec, false, false, true));
    }
    /// <summary>
    /// Reject path: the same flow, with accept_flg sent as 0.
    /// </summary>
    void onPressFriendAcceptNormalNg()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SetFriendAcceptNoramlInformation("フレンド申請を拒否しました", false);

        Hashtable args = new Hashtable();
        args.Add("friend_t_member_id", FriendMemberId);
        args.Add("accept_flg", 0);

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/accept_exec", args, CallBackFriendAcceptExec, false, false, true));
    }
    /// <summary>
    /// On failure the error popup opens and the confirm popup goes back to the question of the
    /// action that was tried. On success the request badge is refreshed.
    /// </summary>
    void CallBackFriendAcceptExec(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            FriendSearchError.SetActive(true);
            SetFriendAcceptNoramlInformation(AcceptType ? "このユーザーのフレンドを承認しますか？" : "このユーザーのフレンド申請を拒否しますか？", true);
            UILabel FriendSearchErrorLabel = FriendSearchError.transform.FindChild("Sprite_PopupBG/LabelError").GetComponent<UILabel>();
            // Codes 1402 and 1403 show the code number with the message, while 1405 and 1413 show
            // only a message. Any other code keeps the label's previous text.
            if (resultCode == "1402")
            {
                FriendSearchErrorLabel.text = "1402\n申請者が存在しない";
            }
            if (resultCode == "1403")
            {
                FriendSearchErrorLabel.text = "1403\nフレンド申請情報が削除されている";
            }
            if (resultCode == "1405")
            {
                FriendSearchErrorLabel.text = "あなたのフレンド数が上限に\n達しています";
            }
            if (resultCode == "1413")
            {
                FriendSearchErrorLabel.text = "相手のフレンド数が上限に\n達しています";
            }
            return;
        }

        // Refreshes the badge from the locally stored member data.
        SetFriendRequest();
    }

    void onPressFriendAcceptBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        FriendAccept.SetActive(false);
    }
    /// <summary>
    /// Closes the confirm popup and refetches so the handled request leaves the list.
    /// </summary>
    void onPressFriendAcceptOk()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        FriendAcceptNormal.SetActive(false);
        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/accept", args, CallBackFriendAccept, false, false));
    }

    /// <summary>
    /// Same cycling as onPressListSortType, applied to the request list, followed by a
    /// friend/accept refetch.
    /// </summary>
    void onPressAcceptSortType(GameObject go)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

        currentAcceptSortType++;
        if (currentAcceptSortType == FriendSortType.MAX)
        {
            currentAcceptSortType = FriendSortType.MODIFIED;
        }

        SetSpriteAcceptSortType(currentAcceptSortType);

        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/accept", args, CallBackFriendAccept, false, false));
    }

    /// <summary>
    /// Toggles the request list direction the same way as onPressListSortHighRow, then refetches.
    /// </summary>
    void onPressAcceptSortHighRow()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        currentAcceptSortHighRow++;
        if (currentAcceptSortHighRow == FriendSortHighRow.MAX)
        {
            currentAcceptSortHighRow = FriendSortHighRow.HIGH;
        }

        SetSpriteAcceptSortHighRow(currentAcceptSortHighRow);

        Hashtable args = new Hashtable();

        StartCoroutine(new WwwUtility().PostRequest(API_URL + "friend/accept", args, CallBackFriendAccept, false, false));
    }

    /// <summary>
    /// Unit detail from the request list. With no selection, the pressed icon's parent name is
    /// parsed as the row index. If that name is not a number, TryParse leaves n at 0, entry 0 is
    /// read, and FriendMemberId replaces the result. With a selection, FriendMemberId, set when the
    /// popup opened, is used.
    /// </summary>
    void onPressFriendAcceptUnit(GameObject go)
    {
        int t_member_id = 0;
        int n = FriendSelectId;
        if (FriendSelectId == 0)
        {
            bool parsed = int.TryParse(go.transform.parent.name, out n);
            t_member_id = int.Parse(friendStatusesDictionary[n]["t_member_id"].ToString());
            if (!parsed)
            {
                t_member_id = FriendMemberId;
            }
        }
        else
        {
            t_member_id = FriendMemberId;
        }
        GameObject go_detail = GameObject.Find("PanelDetail");
        Detail detail = go_detail.GetComponent<Detail>();
        detail.UnitServerDetail(t_member_id);
    }
    /// <summary>
    /// Equip counterpart of onPressFriendAcceptUnit, with the early return for the equip_s_0000-hd
    /// sprite.
    /// </summary>
    void onPressFriendAcceptEquip(GameObject go)
    {
        UISprite sst = go.GetComponent<UISprite>();
        if (sst.spriteName == "equip_s_0000-hd") return;
        int t_member_id = 0;
        int n = FriendSelectId;
        if (FriendSelectId == 0)
        {
            bool parsed = int.TryParse(go.transform.parent.name, out n);
            t_member_id = int.Parse(friendStatusesDictionary[n]["t_member_id"].ToString());
            if (!parsed)
            {
                t_member_id = FriendMemberId;
            }
        }
        else
        {
            t_member_id = FriendMemberId;
        }
        GameObject go_detail = GameObject.Find("PanelDetail");
        Detail detail = go_detail.GetComponent<Detail>();
        detail.EquipServerDetail(t_member_id);
    }

    /// <summary>
    /// The sound plays first; the scene switch is skipped while SceneLoader reports a load already
    /// under way, and otherwise it asks for HomeMenu.
    /// </summary>
    void onPressBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        if (SceneLoader.instance.sceanLoaderStart) return;
        SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
    }

    /*
     *	スクロールビューを一番上に移動させる
     */
    private void setScrollTop(GameObject scrollView)
    {
        // The scroll view object must carry a SpringPanel. Setting its target and enabling it
        // starts the spring toward y = 0.
        SpringPanel spr = scrollView.transform.GetComponent<SpringPanel>();
        spr.target.y = 0;
        spr.strength = 100;
        spr.enabled = true;
    }

    /// <summary>
    /// Last successful search result; the search detail handlers read t_member_id from it.
    /// </summary>
    IDictionary SearchFriendStatus;
    /// <summary>
    /// Request list counterpart of SetSpriteListSortType, using the accept sprites and the
    /// Friend.AcceptSortType key.
    /// </summary>
    void SetSpriteAcceptSortType(FriendSortType fst)
    {
        switch (fst)
        {
            case FriendSortType.MODIFIED:
                FriendAcceptSortTypeSprite.spriteName = "selection_register_btn";
                if (currentAcceptSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_new_btn";
                }
                else
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_old_btn";
                }
                break;
            case FriendSortType.LEVEL:
                FriendAcceptSortTypeSprite.spriteName = "selection_lv_btn";
                if (currentAcceptSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_up_btn";
                }
                else
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_down_btn";
                }
                break;
            case FriendSortType.RANK:
                FriendAcceptSortTypeSprite.spriteName = "selection_rank_btn";
                if (currentAcceptSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_up_btn";
                }
                else
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_down_btn";
                }
                break;
            case FriendSortType.CREATED:
                FriendAcceptSortTypeSprite.spriteName = "selection_login_btn";
                if (currentAcceptSortHighRow == FriendSortHighRow.HIGH)
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_new_btn";
                }
                else
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_old_btn";
                }
                break;
            default:
                break;
        }
        PlayerPrefs.SetInt("Friend.AcceptSortType", (int)fst);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Request list counterpart of SetSpriteListSortHighRow, saving under Friend.AcceptSortHighRow.
    /// </summary>
    void SetSpriteAcceptSortHighRow(FriendSortHighRow fshr)
    {
        switch (fshr)
        {
            case FriendSortHighRow.HIGH:
                if (currentAcceptSortType == FriendSortType.MODIFIED || currentAcceptSortType == FriendSortType.CREATED)
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_new_btn";
                }
                else
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_up_btn";
                }
                break;
            case FriendSortHighRow.ROW:
                if (currentAcceptSortType == FriendSortType.MODIFIED || currentAcceptSortType == FriendSortType.CREATED)
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_old_btn";
                }
                else
                {
                    FriendAcceptSortHighRowSprite.spriteName = "selection_down_btn";
                }
                break;
            default:
                break;
        }
        PlayerPrefs.SetInt("Friend.AcceptSortHighRow", (int)fshr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The badge shows the stored friend_request_count when it is above zero and is hidden for zero
    /// or less.
    /// </summary>
    void SetFriendRequest()
    {
        t_members mm = new TMember().getData();
        if (mm.friend_request_count > 0)
        {
            FriendRequest.SetActive(true);
            UILabel FriendRequestCount = FriendRequest.transform.FindChild("LabelFriendRequestCount").GetComponent<UILabel>();
            FriendRequestCount.text = mm.friend_request_count.ToString();
        }
        else
        {
            FriendRequest.SetActive(false);
        }
    }

    /// <summary>
    /// Invite button, shown by Start only while a matching campaign runs.
    /// </summary>
    [SerializeField]
    GameObject FriendSpriteInvite;
    /// <summary>
    /// Start moves Top and TopLeft to follow the screen height.
    /// </summary>
    [SerializeField]
    GameObject Top;
    [SerializeField]
    GameObject TopLeft;
    [SerializeField]
    GameObject Bottom;

    /// <summary>
    /// Same guard as onPressBack, switching to InviteMenu instead.
    /// </summary>
    void onPressInvite()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (SceneLoader.instance.sceanLoaderStart) return;
        SceneLoader.instance.SendMessage("SwitchSubScene", "InviteMenu");
    }

    [SerializeField]
    GameObject panelUserDetail;

    /// <summary>
    /// Found in Start; fills the unit face and equip icons for rows and popups.
    /// </summary>
    private SUJAtlasCacheManager atlasManager;

    System.Collections.Hashtable AtlasListUnit = new System.Collections.Hashtable();
    System.Collections.Hashtable AtlasListEquip = new System.Collections.Hashtable();

    /// <summary>
    /// Local friend table keyed by friend id, loaded in Start and reloaded by both list callbacks.
    /// </summary>
    System.Collections.Generic.Dictionary<int, t_member_friends> friends;
}
