/*
 * Drives the friend screens: a friend list, a friend search that can send a request, and a list of
 * incoming requests to approve or reject. Each screen is opened by a button handler that posts to
 * a server endpoint, and its callback goes on only when the result code is "0200" and then
 * rebuilds the screen from the response or from the locally stored friend records. The sort type
 * and direction for the friend list and for the request list are kept in PlayerPrefs, restored in
 * Start, and changed by cycling handlers that re-request the data so the callback redraws in the
 * new order. The shared fields FriendSelectId and FriendMemberId carry the chosen entry from a row
 * press to its popup and on to the confirm buttons, so a popup action depends on the row handler
 * having run first. Start also shifts the top anchors for the screen height and shows an invite
 * badge while a matching campaign runs, and Update starts the loading outro once, after about one
 * second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// The onPress handlers are reached through UIButtonMessage components. Several of those components
/// get this object as their target in code when rows are built, so a press calls the handler and
/// passes the pressed GameObject.
/// </summary>
public class MenusFriendManager : MonoBehaviour {

	#region 定数定義
	/// <summary>
	/// Rows are placed at this base plus DISTANCE_Y times the row index, so the fourth row (index
	/// 3) sits at 0 + -140 * 3 = -420.
	/// </summary>
	private const float FRIEND_ACCEPT_BASE_POS_Y = 0.0f;    //!< 基準Ｙ座標
	private const float DISTANCE_Y = -140f;                  //!< ボタンとボタンの間隔
	/// <summary>
	/// HIGH reverses the ascending key order and ROW keeps it. MAX only marks the end of the cycle.
	/// The value is saved as an int, and Start falls back to 1, which is ROW.
	/// </summary>
	private enum FriendSortHighRow
	{
		HIGH,
		ROW,
		MAX
	}
	/// <summary>
	/// The order of the members is the order the sort button steps through, and reaching MAX wraps
	/// back to MODIFIED. The saved ints run from 0 to 3.
	/// </summary>
	private enum FriendSortType
	{
		MODIFIED,
		LEVEL,
		RANK,
		CREATED,
		MAX
	}
	#endregion
	[SerializeField] private GameObject GUIPanel;
	//フレンドリスト
	[SerializeField] private GameObject FriendList;
	[SerializeField] private GameObject FriendListScrollView;
	[SerializeField] private GameObject FriendListPrefab;
	[SerializeField] private GameObject FriendListNormal;
	[SerializeField] private UISprite FriendListSortTypeSprite;
	[SerializeField] private UISprite FriendListSortHighRowSprite;
	[SerializeField] private UILabel FriendListCountLabel;
	/// <summary>
	/// Holds MODIFIED until Start reads the saved value from PlayerPrefs.
	/// </summary>
	private FriendSortType currentListSortType;
	private FriendSortHighRow currentListSortHighRow = FriendSortHighRow.ROW;
	//フレンド検索申請
	[SerializeField] private GameObject FriendSearch;
	[SerializeField] private GameObject FriendSearchNoUser;
	[SerializeField] private GameObject FriendSearchOneself;
	[SerializeField] private GameObject FriendSearchNormal;
	[SerializeField] private GameObject FriendSearchError;
    [SerializeField] GameObject panelUserDetail;

	//フレンド承認
	[SerializeField] private GameObject FriendAccept;
	[SerializeField] private GameObject FriendAcceptScrollView;
	[SerializeField] private GameObject FriendAcceptPrefab;
	[SerializeField] private GameObject FriendAcceptNormal;
	[SerializeField] private UISprite FriendAcceptSortTypeSprite;
	[SerializeField] private UISprite FriendAcceptSortHighRowSprite;
	[SerializeField] private UILabel FriendAcceptCountLabel;
	[SerializeField] private GameObject FriendRequest;
	//招待
	[SerializeField] GameObject FriendSpriteInvite;//alert表示

	[SerializeField] GameObject Top;
	[SerializeField] GameObject TopLeft;
	[SerializeField] GameObject Bottom;

	private FriendSortType currentAcceptSortType;
	private FriendSortHighRow currentAcceptSortHighRow = FriendSortHighRow.ROW;

	/// <summary>
	/// True when the open request popup is confirming an approval and false for a rejection.
	/// CallBackFriendAcceptExec reads it to put back the matching prompt after a failure.
	/// </summary>
	private bool AcceptType = true;
	/// <summary>
	/// Server member id of the player being acted on. A friend-list row, a search result or a
	/// request row sets it, and it is sent as friend_t_member_id by the remove, request and
	/// accept_exec calls.
	/// </summary>
	private int FriendMemberId;
	/// <summary>
	/// 0 stands for no selection. On the friend list it holds a key of friends, and on the request
	/// screen it holds an index into friendStatusesDictionary.
	/// </summary>
	private int FriendSelectId;

	private SUJAtlasCacheManager atlasManager;

	private Hashtable AtlasListUnit = new Hashtable();
	private Hashtable AtlasListEquip = new Hashtable();

	/// <summary>
	/// Entries of the latest accept response, in response order. Request rows are named by their
	/// index here, and FriendSelectId indexes it on the request screen.
	/// </summary>
	private IDictionary[] friendStatusesDictionary;
	/// <summary>
	/// Keyed by friend record id. Reloaded from local storage in Start and at the start of the
	/// update and accept callbacks.
	/// </summary>
	private Dictionary<int, t_member_friends> friends;

	/// <summary>
	/// The friend_status object from the last successful search. The search Unit and Equip handlers
	/// read t_member_id from it.
	/// </summary>
	private IDictionary SearchFriendStatus;

    /// <summary>
    /// Seconds left before Update triggers the loading outro.
    /// </summary>
    float fWait = 1f;

	#region フレンドリストページ
	/// <summary>
	/// The panel is shown right away and filled later by CallBackFriendUpdate. The request body is
	/// empty.
	/// </summary>
	void onPressFriendList()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		FriendList.SetActive(true);

		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/update", requestData, CallBackFriendUpdate, false, false));
	}

	/// <summary>
	/// Rebuilds the friend list once the update call succeeds. It reloads friends from local
	/// storage, clears the old rows, shows the count, orders the ids by the chosen field and
	/// direction, then creates one row per friend. Any code other than "0200" leaves the list as it
	/// was.
	/// </summary>
	void CallBackFriendUpdate(string json, string resultCode)
	{
        if (resultCode != "0200") { return; }
		// Clears the selection so the row Unit and Equip handlers take the friend id from the
		// pressed row's name and not from an earlier popup.
		FriendSelectId = 0;
		friends = new TMemberFriends().getAllData();

		IDictionary dictionaryTotal = (IDictionary)MiniJSON.Json.Deserialize(json);

        // Destroy takes effect at the end of the frame, so the old rows still exist as children
        // while the new ones are added below.
        foreach (Transform child in FriendListScrollView.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }

		Dictionary<int, m_levels> dic_MLevel = DataManager.Instance.GetMLevelList();
		t_members tMembers = new TMember().getData();

		// For example, 12 friends and a friend_num of 30 for the player's level shows "12/30". A
		// level missing from the table throws a KeyNotFoundException from the dictionary indexer.
		FriendListCountLabel.text = friends.Count.ToString() + "/" + dic_MLevel[tMembers.lv].friend_num.ToString();
		setScrollTop(FriendListScrollView);

		// SortedList keeps its keys ascending. Each value is the friend id that the key was built
		// from.
		SortedList sortList = new SortedList();

		foreach (int key in friends.Keys)
		{
			Debug.Log("key:" + key);
			switch (currentListSortType)
			{
				case FriendSortType.MODIFIED:
					// The sort key is the field's digits followed by the id padded to ten digits,
					// e.g. created 1500000000 and id 7 gives 15000000000000000007. Keys stay unique
					// for any int id, and the field still dominates the order. A duplicate key
					// makes SortedList.Add throw.
					sortList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].created, friends[key].id)), friends[key].id);
					break;
				case FriendSortType.LEVEL:
					// Level 25 and id 7 give the text "25" + "0000000007" = 250000000007.
					sortList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].lv, friends[key].id)), friends[key].id);
					break;
				case FriendSortType.RANK:
					sortList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].rank, friends[key].id)), friends[key].id);
					break;
				case FriendSortType.CREATED:
					sortList.Add(decimal.Parse(string.Format("{0}{1:D10}", friends[key].last_login_date, friends[key].id)), friends[key].id);
					break;
				default:
					break;
			}
		}

		// Filled in ascending key order, so it holds the friend ids from the smallest field value
		// to the largest.
		ArrayList sortFriendList = new ArrayList();
		sortFriendList.Reverse();

		// Keys are unique here, so the value lookup by key finds exactly one id.
		foreach (decimal key in sortList.Keys)
		{
			Debug.Log("key:" + key);
			sortFriendList.Add(sortList[key]);
		}

		// HIGH turns the order descending. For example, levels 10, 25 and 40 are shown as 40, 25,
		// 10.
		if (currentListSortHighRow == FriendSortHighRow.HIGH)
		{
			sortFriendList.Reverse();
		}

		// Row position counter used for the y offset. It is not a rank value.
		int rankCount = 0;
		Dictionary<int, m_ranks> dic_m_ranks = DataManager.Instance.GetMRankList();

		foreach (int id in sortFriendList)
		{
			Debug.Log("id" + id);
			// Setting transform.parent keeps the world transform, so the local position and scale
			// are set again afterwards.
			GameObject friendList = (GameObject)Instantiate(FriendListPrefab, Vector3.zero, Quaternion.identity);
			friendList.transform.parent = FriendListScrollView.transform;

			// The row's name is the friend id. onPressFriendSelect and the row Unit and Equip
			// handlers parse it back with int.Parse.
			friendList.name = id.ToString();

			Vector3 pos = friendList.transform.localPosition;
			pos.x = -10.0f;
			pos.y = FRIEND_ACCEPT_BASE_POS_Y + DISTANCE_Y * rankCount;
			friendList.transform.localPosition = pos;
			friendList.transform.localScale = Vector3.one;
			// Routes the row's press to onPressFriendSelect on this component with the row as its
			// argument.
			friendList.GetComponent<UIButtonMessage>().target = base.gameObject;

			GameObject sprite_face = friendList.transform.FindChild("SpriteFaceIcon").gameObject;
			sprite_face.GetComponent<UIButtonMessage>().target = base.gameObject;

			int leaderUnitId = friends[id].leader_m_unit_id;
			StartCoroutine(atlasManager.SetUnitFaceAtlas(sprite_face, leaderUnitId));

			GameObject equip = friendList.transform.FindChild("SpriteEquip").gameObject;
			UISprite equip_Equip = equip.GetComponent<UISprite>();

			int equipId = friends[id].m_equip_id;
			// The equipment icon gets this object as its target only when the friend has equipment
			// (id not 0). The icon is still filled in either way.
			if (equipId != 0)
			{
				equip.GetComponent<UIButtonMessage>().target = base.gameObject;
			}
            StartCoroutine(atlasManager.SetEquipListAtlas(equip, equipId));
			GameObject LabelName = friendList.transform.FindChild("LabelName").gameObject;
			UILabel labelName = LabelName.GetComponent<UILabel>();
			labelName.text = friends[id].name;

			GameObject LabelLv = friendList.transform.FindChild("LabelLevel").gameObject;
			UILabel labelLv = LabelLv.GetComponent<UILabel>();
			labelLv.text = friends[id].lv.ToString();

			GameObject LabelRank = friendList.transform.FindChild("LabelRank").gameObject;
			UILabel labelRank = LabelRank.GetComponent<UILabel>();
			int rankId = friends[id].rank;

			// A rank id missing from the rank table throws here and stops the loop, so no rows are
			// built after that friend.
			labelRank.text = dic_m_ranks[rankId].rank;

			long lastLoginDate = friends[id].last_login_date;
			// The stored last_login_date is turned into a DateTime and then into display text by
			// the Utility helpers.
			DateTime modified = Utility.FromUnixTimeLocal(lastLoginDate);
			string diffTime = Utility.DiffTimeToText(modified);

			GameObject LabelLastPlay = friendList.transform.FindChild("LabelLastPlay").gameObject;
			UILabel labelLastPlay = LabelLastPlay.GetComponent<UILabel>();
			labelLastPlay.text = diffTime;

			rankCount++;
		}
	}

	void onPressFriendListBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		FriendList.SetActive(false);
	}

	/// <summary>
	/// Opens the detail popup for the pressed row. It parses the friend id from the row name, keeps
	/// it in FriendSelectId for the message, Unit and Equip handlers, and keeps the member id in
	/// FriendMemberId for removal. It fills the popup from friends[num] and finally resets the
	/// buttons to the first state.
	/// </summary>
	void onPressFriendSelect(GameObject go)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		int num = int.Parse(go.name);
		FriendSelectId = num;
		Debug.Log("id:" + num);
		FriendListNormal.SetActive(true);

		Dictionary<int, m_ranks> dic_m_ranks = DataManager.Instance.GetMRankList();

		// Removal and messaging use this server member id, not the local record id kept in
		// FriendSelectId.
		FriendMemberId = friends[num].t_member_id;

		UILabel labelName = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelName").GetComponent<UILabel>();
		labelName.text = friends[num].name;

		UILabel labelLv = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelLv").GetComponent<UILabel>();
		labelLv.text = friends[num].lv.ToString();

		UILabel labelRank = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelRank").GetComponent<UILabel>();
		labelRank.text = dic_m_ranks[friends[num].rank].rank;

		long lastLoginDate = friends[num].last_login_date;
		DateTime modified = Utility.FromUnixTimeLocal(lastLoginDate);
		string diffTime = Utility.DiffTimeToText(modified);

		UILabel labelLastLogin = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelLastLogin").GetComponent<UILabel>();
		labelLastLogin.text = diffTime;

		GameObject sprite_face = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteFaceIcon").gameObject;
		int leaderUnitId = friends[num].leader_m_unit_id;
		StartCoroutine(atlasManager.SetUnitFaceAtlas(sprite_face, leaderUnitId));

		GameObject sprite_Eauip = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteEquipIcon").gameObject;
		int equipId = friends[num].m_equip_id;
		StartCoroutine(atlasManager.SetEquipListAtlas(sprite_Eauip, equipId));

		GameObject labelLeaderUnit = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderUnit").gameObject;
		UILabel labelLeaderUnitName = labelLeaderUnit.GetComponent<UILabel>();
		// Looks the leader unit up in the unit master table by id.
		labelLeaderUnitName.text = new MUnit().getForId(leaderUnitId).name;

		GameObject labelLeaderEquip = FriendListNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").gameObject;
		UILabel labelLeaderEquitName = labelLeaderEquip.GetComponent<UILabel>();
		// An equipment id of 0 means no equipment, so a fixed text is shown instead of a table
		// lookup.
		if (equipId != 0)
		{
			labelLeaderEquitName.text = new MEquip().getForId(equipId).name;
		}
		else
		{
			labelLeaderEquitName.text = "装備なし";
		}

		SetFriendListNoramlInformation(string.Empty, 0);
	}
	/// <summary>
	/// Sets the popup text and which buttons are shown. Type 0 shows Remove and No, type 1
	/// (confirm) shows Yes and No, and type 2 (done) shows only Ok. Any other type changes only the
	/// text.
	/// </summary>
	void SetFriendListNoramlInformation(String text, int type)
	{
		GameObject labelFixText = FriendListNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").gameObject;
		UILabel labelFixTextUI = labelFixText.GetComponent<UILabel>();
		labelFixTextUI.text = text;

		switch (type)
		{
			case 0:
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonRemove").gameObject.SetActive(true);
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(true);
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(false);
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(false);
				break;
			case 1:
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonRemove").gameObject.SetActive(false);
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(true);
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(false);
				FriendListNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(true);
				break;
			case 2:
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
	/// Clearing the selection makes later row presses read the friend id from the row name again.
	/// </summary>
	void onPressFriendListNoramlBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		FriendSelectId = 0;
		FriendListNormal.SetActive(false);
	}

	/// <summary>
	/// Only switches the popup to the confirm state. No request is sent until Yes is pressed.
	/// </summary>
	void onPressFriendListNoramlRemove()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		SetFriendListNoramlInformation("本当にフレンドから外してよろしいですか？",
		1);
	}

	/// <summary>
	/// Closes the finished popup and requests the update again, so the list is rebuilt from local
	/// data.
	/// </summary>
	void onPressFriendListNoramlOk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		FriendSelectId = 0;
		FriendListNormal.SetActive(false);
		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/update", requestData, CallBackFriendUpdate, false, false));
	}

	/// <summary>
	/// Sends the removal for FriendMemberId, which onPressFriendSelect set when the popup was
	/// opened.
	/// </summary>
	void onPressFriendListNoramlYes()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Hashtable requestData = new Hashtable();
		requestData.Add("friend_t_member_id", FriendMemberId);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/remove", requestData, CallBackFriendRemove, false, false));
	}

	/// <summary>
	/// On success the popup moves to the done state with its Ok button. On failure nothing changes,
	/// so the confirm prompt stays open.
	/// </summary>
	void CallBackFriendRemove(string json, string resultCode)
	{
        if (resultCode != "0200") { return; }
		SetFriendListNoramlInformation("このユーザーをフレンドから外しました",
		2);
	}

	/// <summary>
	/// Picks the sort-type icon and a matching direction icon: the date-based types use the new and
	/// old icons, and level and rank use up and down. It then saves the type. Start calls it as
	/// well, which writes back the value it just read.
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
	/// Sets only the direction icon, choosing the set from the current list sort type, then saves
	/// the direction under its own PlayerPrefs key.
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
	/// Steps the sort type forward by enum arithmetic: MODIFIED, LEVEL, RANK, CREATED, then back to
	/// MODIFIED. It then updates the icons and requests the list again so the callback redraws it
	/// in the new order.
	/// </summary>
	void onPressListSortType(GameObject go)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		currentListSortType += 1;

		if (currentListSortType == FriendSortType.MAX)
		{
			currentListSortType = FriendSortType.MODIFIED;
		}
		Debug.Log("this.currentListSortType:" + currentListSortType);
		SetSpriteListSortType(currentListSortType);

		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/update", requestData, CallBackFriendUpdate, false, false));
	}

	/// <summary>
	/// A toggle in practice: ROW (1) + 1 reaches MAX and wraps to HIGH (0), and HIGH + 1 is ROW.
	/// </summary>
	void onPressListSortHighRow()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		currentListSortHighRow += 1;

		if (currentListSortHighRow == FriendSortHighRow.MAX)
		{
			currentListSortHighRow = FriendSortHighRow.HIGH;
		}
		SetSpriteListSortHighRow(currentListSortHighRow);

		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/update", requestData, CallBackFriendUpdate, false, false));
	}

	/// <summary>
	/// From the popup, FriendSelectId holds the friend id. From a row, the selection is 0 and the
	/// face icon's parent is the row, whose name is that id.
	/// </summary>
	void onPressFriendListUnit(GameObject go)
	{
		int num = FriendSelectId;
		if (FriendSelectId == 0)
		{
			num = int.Parse(go.transform.parent.name);
		}
		int member_id = friends[num].t_member_id;

        // Looks up the object named PanelDetail by name on every press, and throws if that object
        // or its Detail component is missing.
        Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detailScript.UnitServerDetail(member_id);
	}

	/// <summary>
	/// Returns early when the icon shows the fixed sprite name checked here. Otherwise it finds the
	/// friend the same way as the Unit handler and asks Detail for that member's equipment.
	/// </summary>
	void onPressFriendListEquip(GameObject go)
	{
		UISprite sprite = go.GetComponent<UISprite>();
		
		if (sprite.spriteName == "equip_s_0000-hd")
		{
			return;
		}

		int num = FriendSelectId;
		if (FriendSelectId == 0)
		{
			num = int.Parse(go.transform.parent.name);
		}
		int member_id = friends[num].t_member_id;

        Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detailScript.EquipServerDetail(member_id);
	}
	#endregion
	#region フレンド検索メソッド
	/// <summary>
	/// Opens the search panel and resets the result popup to its Yes and No state, because a
	/// successful request earlier left it showing only Ok. It then shows the player's own invite id
	/// and clears the input.
	/// </summary>
	void onPressFriendSearch()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		FriendSearch.SetActive(true);
		FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(false);
		FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(true);
		FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(true);
		FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = "このユーザーへフレンド申請を送りますか？";

		GameObject labelId = FriendSearch.transform.FindChild("Sprite_PopupBG/LabelId").transform.gameObject;
		UILabel labelIdNumber = labelId.GetComponent<UILabel>();

		// The player's own invite id, read from local member data so it can be shown to others.
		labelIdNumber.text = new TMember().getData().invite_id.ToString();

		GameObject input = FriendSearch.transform.FindChild("Sprite_PopupBG/Input/InputLabel").transform.gameObject;
		UILabel inputLabel = input.GetComponent<UILabel>();
		inputLabel.text = "こちらから入力してください";
		//入力しやすように置き換え
		inputLabel.color = new Color(0.5f, 0.5f, 0.5f, 1);
		//入力初期化
		UIInput uiInput = FriendSearch.transform.FindChild("Sprite_PopupBG/Input").transform.GetComponent<UIInput>();

		uiInput.value = string.Empty;
	}

	/// <summary>
	/// Sends the text shown in the input label, trimmed of surrounding whitespace, as invite_id.
	/// The result arrives in CallBackFriendSearch.
	/// </summary>
	void onPressSearch()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		GameObject input = FriendSearch.transform.FindChild("Sprite_PopupBG/Input/InputLabel").transform.gameObject;
		UILabel inputLabel = input.GetComponent<UILabel>();
		//半角全角文字削除
		Hashtable requestData = new Hashtable();
		requestData.Add("invite_id", inputLabel.text.Trim());
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/search", requestData, CallBackFriendSearch, false, false, true));
	}

	void CallBackFriendSearch(string json, string resultCode)
	{
        if (resultCode != "0200")
		{
			// 1404 means no such user and 1410 means the player's own code. Any other error code
			// ends here without opening the result popup.
			if (resultCode == "1404")
			{
				FriendSearchNoUser.SetActive(true);
				return;
			}
			else if (resultCode == "1410")
			{
				FriendSearchOneself.SetActive(true);
				return;
			}
			return;
		}
		// Success opens the result popup and fills it from the friend_status object of the
		// response.
		FriendSearchNormal.SetActive(true);
		IDictionary dictionaryTotal = (IDictionary)MiniJSON.Json.Deserialize(json);

		// Kept so the Unit and Equip handlers can read the member id later without searching
		// again.
		SearchFriendStatus = (IDictionary)dictionaryTotal["friend_status"];

		// Saved so that confirming the request sends it to this member.
		FriendMemberId = int.Parse(SearchFriendStatus["t_member_id"].ToString());

		GameObject playerName = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelName").gameObject;
		UILabel labelPlayerName = playerName.GetComponent<UILabel>();
		labelPlayerName.text = SearchFriendStatus["name"].ToString();

		GameObject playerRank = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelLv").transform.gameObject;
		UILabel labelRankNumber = playerRank.GetComponent<UILabel>();
		labelRankNumber.text = SearchFriendStatus["lv"].ToString();

		Dictionary<int, m_ranks> dic_m_ranks = DataManager.Instance.GetMRankList();

		GameObject playerRankName = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelRank").transform.gameObject;
		UILabel labelRankName = playerRankName.GetComponent<UILabel>();
		labelRankName.text = dic_m_ranks[int.Parse(SearchFriendStatus["rank"].ToString())].rank;

		// The modified field of the found player is shown as the last login text.
		long lastLoginDate = long.Parse(SearchFriendStatus["modified"].ToString());
		DateTime modified = Utility.FromUnixTimeLocal(lastLoginDate);
		string diffTime = Utility.DiffTimeToText(modified);

		GameObject playerLastLogin = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelLastLogin").transform.gameObject;
		UILabel labelLastLogin = playerLastLogin.GetComponent<UILabel>();
		labelLastLogin.text = diffTime;

		GameObject sprite_face = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteFaceIcon").gameObject;
		int leaderUnitId = int.Parse(SearchFriendStatus["leader_m_unit_id"].ToString());
		StartCoroutine(atlasManager.SetUnitFaceAtlas(sprite_face, leaderUnitId));

		GameObject sprite_Eauip = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteEquipIcon").gameObject;
		int equipId = int.Parse(SearchFriendStatus["m_equip_id"].ToString());

		StartCoroutine(atlasManager.SetEquipListAtlas(sprite_Eauip, equipId));

		GameObject labelLeaderUnit = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderUnit").gameObject;
		UILabel labelLeaderUnitName = labelLeaderUnit.GetComponent<UILabel>();
		labelLeaderUnitName.text = new MUnit().getForId(leaderUnitId).name;

		GameObject labelLeaderEquip = FriendSearchNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").gameObject;
		UILabel labelLeaderEquitName = labelLeaderEquip.GetComponent<UILabel>();
        if (equipId != 0)
        {
            labelLeaderEquitName.text = new MEquip().getForId(equipId).name;
        }
        else
        {
            labelLeaderEquitName.text = "装備なし";
        }
	}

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
	void onPressFriendSearchNormalNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		FriendSearchNormal.SetActive(false);
	}

	/// <summary>
	/// Sends a friend request to FriendMemberId, which CallBackFriendSearch set from the search
	/// result.
	/// </summary>
	void onPressFriendSearchNormalOk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Hashtable requestData = new Hashtable();
		requestData.Add("friend_t_member_id", FriendMemberId);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/request", requestData, CallBackFriendRequest, false, false, true));
	}

	/// <summary>
	/// On failure it opens the shared error popup and picks a message for codes 1404 to 1409. Any
	/// other code leaves the label with whatever text it had before. On success the result popup
	/// switches to its done state and the search panel behind it closes.
	/// </summary>
	void CallBackFriendRequest(string json, string resultCode)
	{
        if (resultCode != "0200")
		{
			//警告メッセージ作成
			FriendSearchError.SetActive(true);
			GameObject go_error = FriendSearchError.transform.FindChild("Sprite_PopupBG/LabelError").transform.gameObject;
			UILabel labelError = go_error.GetComponent<UILabel>();

			if (resultCode == "1404")
			{
				labelError.text = "入力されたIDのユーザーは\n存在しません";
			}
			if (resultCode == "1405")
			{
				labelError.text = "あなたのフレンド数が上限に\n達しています";
			}
			if (resultCode == "1406")
			{
				labelError.text = "相手のフレンド申請数が上限に\n達しています";

			}
			if (resultCode == "1407")
			{
				labelError.text = "すでにフレンドになっています";

			}
			if (resultCode == "1408")
			{
				labelError.text = "すでにフレンド申請しています";

			}
			if (resultCode == "1409")
			{
				labelError.text = "相手からフレンド申請が届いています";
			}
		}
		else
		{
			FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(true);
			FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(false);
			FriendSearchNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(false);
			FriendSearchNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = "フレンド申請を送りました";
			FriendSearch.SetActive(false);
		}
	}

	/// <summary>
	/// Closes the result popup and the error popup together, so the player is taken back to the
	/// search panel.
	/// </summary>
	void onPressFriendSearchError()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		FriendSearchNormal.SetActive(false);
		FriendSearchError.SetActive(false);
	}

	/// <summary>
	/// Reads the member id from the last search result, and throws if no search has succeeded yet.
	/// </summary>
	void onPressFriendSearchUnit(GameObject go)
	{
		int member_id = int.Parse(SearchFriendStatus["t_member_id"].ToString());
        Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detailScript.UnitServerDetail(member_id);
	}

	void onPressFriendSearchEquip(GameObject go)
	{
		UISprite sprite = go.GetComponent<UISprite>();

		if (sprite.spriteName == "equip_s_0000-hd")
		{
			return;
		}
        int member_id = int.Parse(SearchFriendStatus["t_member_id"].ToString());
        Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detailScript.EquipServerDetail(member_id);
	}

	#endregion
	#region フレンド承認メソッド
	/// <summary>
	/// Shows the request panel and fetches the pending requests. CallBackFriendAccept fills it in.
	/// </summary>
	void onPressFriendAccept()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		FriendAccept.SetActive(true);

		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/accept", requestData, CallBackFriendAccept, false, false));
	}

	/// <summary>
	/// Here friend_status is a list of request entries, not the single object returned by the
	/// search. It reloads friends from local storage, clears the old rows, sorts the entries by
	/// index, and builds one row per entry with OK and NG buttons.
	/// </summary>
	void CallBackFriendAccept(string json, string resultCode)
	{
        if (resultCode != "0200") { return; }
		friends = new TMemberFriends().getAllData();
		FriendSelectId = 0;
		IDictionary dictionaryTotal = (IDictionary)MiniJSON.Json.Deserialize(json);

		IList friendStatuses = (IList)dictionaryTotal["friend_status"];

        foreach (Transform child in FriendAcceptScrollView.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
		// The request count is shown against a fixed 50. For example, 3 requests show "3/50".
		FriendAcceptCountLabel.text = friendStatuses.Count.ToString() + "/" + 50.ToString();
		setScrollTop(FriendAcceptScrollView);

		int count = 0;
		SortedList sortList = new SortedList();
		// Holds the entries by their response index. The sort keys map to these indices, and each
		// row name is the index.
		friendStatusesDictionary = new IDictionary[friendStatuses.Count];
		foreach (IDictionary status in friendStatuses)
		{
			friendStatusesDictionary[count] = status;
			switch (currentAcceptSortType)
			{
				case FriendSortType.MODIFIED:
					int modified = int.Parse(status["modified"].ToString());
					// The key is the field's digits followed by the index padded to four digits.
					// For example, modified 1500000000 at index 3 gives 15000000000003, and the
					// index keeps equal values from clashing.
					sortList.Add(long.Parse(string.Format("{0}{1:D4}", modified, count)), count);
					break;
				case FriendSortType.LEVEL:
					int lv = int.Parse(status["lv"].ToString());
					// Level 25 at index 3 gives 250003, and level 25 at index 4 gives 250004.
					sortList.Add(long.Parse(string.Format("{0}{1:D4}", lv, count)), count);
					break;
				case FriendSortType.RANK:
					int rank = int.Parse(status["rank"].ToString());
					sortList.Add(long.Parse(string.Format("{0}{1:D4}", rank, count)), count);
					break;
				case FriendSortType.CREATED:
					int created = int.Parse(status["created"].ToString());
					sortList.Add(long.Parse(string.Format("{0}{1:D4}", created, count)), count);
					break;
				default:
					break;
			}
			count++;
		}
		ArrayList sortFriendList = new ArrayList();
		sortFriendList.Reverse();

		foreach (long key in sortList.Keys)
		{
			sortFriendList.Add(sortList[key]);
		}

		if (currentAcceptSortHighRow == FriendSortHighRow.HIGH)
		{
			sortFriendList.Reverse();
		}

		Dictionary<int, m_ranks> dic_m_ranks = DataManager.Instance.GetMRankList();

		int rankCount = 0;
		// Each key here is an index into friendStatusesDictionary, not a member id.
		foreach (int key in sortFriendList)
		{
			GameObject go = (GameObject)Instantiate(FriendAcceptPrefab, Vector3.zero, Quaternion.identity);
			go.transform.parent = FriendAcceptScrollView.transform;

			go.name = key.ToString();

			Vector3 pos = go.transform.localPosition;
			pos.x = -10.0f;
			pos.y = FRIEND_ACCEPT_BASE_POS_Y + DISTANCE_Y * rankCount;
			go.transform.localPosition = pos;
			go.transform.localScale = Vector3.one;

			GameObject sprite_face = go.transform.FindChild("SpriteFaceIcon").gameObject;
			UISprite sprite_Unit = sprite_face.GetComponent<UISprite>();
			sprite_face.GetComponent<UIButtonMessage>().target = base.gameObject;

			int leaderUnitId = int.Parse(friendStatusesDictionary[key]["leader_m_unit_id"].ToString());
			StartCoroutine(atlasManager.SetUnitFaceAtlas(sprite_face, leaderUnitId));

			GameObject equip = go.transform.FindChild("SpriteEquip").gameObject;

			int equipId = int.Parse(friendStatusesDictionary[key]["m_equip_id"].ToString());
			// As on the friend list, only equipment other than 0 gets this object as the press
			// target.
			if (equipId != 0)
			{
				equip.GetComponent<UIButtonMessage>().target = base.gameObject;
			}
            StartCoroutine(atlasManager.SetEquipListAtlas(equip, equipId));

			GameObject LabelName = go.transform.FindChild("LabelName").gameObject;
			UILabel labelName = LabelName.GetComponent<UILabel>();

			labelName.text = friendStatusesDictionary[key]["name"].ToString();

			GameObject LabelLv = go.transform.FindChild("LabelLevel").gameObject;
			UILabel labelLv = LabelLv.GetComponent<UILabel>();

			labelLv.text = friendStatusesDictionary[key]["lv"].ToString();

			GameObject LabelRank = go.transform.FindChild("LabelRank").gameObject;
			UILabel labelRank = LabelRank.GetComponent<UILabel>();
			int rankId = int.Parse(friendStatusesDictionary[key]["rank"].ToString());

			labelRank.text = dic_m_ranks[rankId].rank;


			// OK and NG send their press to onPressFriendAcceptYes and onPressFriendAcceptNg.
			// Those handlers read the row index from the button's parent, which is the row.
			GameObject SpriteOk = go.transform.FindChild("SpriteOk").gameObject;
			SpriteOk.GetComponent<UIButtonMessage>().target = base.gameObject;

			GameObject SpriteNg = go.transform.FindChild("SpriteNg").gameObject;
			SpriteNg.GetComponent<UIButtonMessage>().target = base.gameObject;

			rankCount++;
		}
	}

	/// <summary>
	/// Prepares the popup to approve the request in this row. It points the Yes button at the
	/// approve handler, records the index and member id, fills the popup, and shows the question
	/// with Yes and No.
	/// </summary>
	void onPressFriendAcceptYes(GameObject go)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		GameObject Parent = go.transform.parent.gameObject;

		//OnPressedYesのフラグによって処理を変える
		FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").GetComponent<UIButtonMessage>().functionName = "onPressFriendAcceptNormalOk";

		AcceptType = true;
		FriendSelectId = int.Parse(Parent.name);
		FriendMemberId = int.Parse(friendStatusesDictionary[FriendSelectId]["t_member_id"].ToString());
		FriendAcceptNormal.SetActive(true);
		SetFriendAcceptNormal();

		SetFriendAcceptNoramlInformation("このユーザーのフレンドを承認しますか？",
		true
);
	}

	/// <summary>
	/// True shows Yes and No for a question. False shows only Ok for a result.
	/// </summary>
	void SetFriendAcceptNoramlInformation(String text, bool type)
	{
		FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelFixText").GetComponent<UILabel>().text = text;
		FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonNo").gameObject.SetActive(type);
		FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonOk").gameObject.SetActive(!type);
		FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").gameObject.SetActive(type);
	}

	/// <summary>
	/// Mirrors onPressFriendAcceptYes, but points Yes at the reject handler and sets AcceptType to
	/// false.
	/// </summary>
	void onPressFriendAcceptNg(GameObject go)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		GameObject Parent = go.transform.parent.gameObject;
		//OnPressedYesのフラグによって処理を変える
		FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/Sprite_ButtonYes").GetComponent<UIButtonMessage>().functionName = "onPressFriendAcceptNormalNg";

		AcceptType = false;
		FriendSelectId = int.Parse(Parent.name);
		FriendMemberId = int.Parse(friendStatusesDictionary[FriendSelectId]["t_member_id"].ToString());
		FriendAcceptNormal.SetActive(true);
		SetFriendAcceptNormal();

		SetFriendAcceptNoramlInformation("このユーザーのフレンド申請を拒否しますか？",
		true
);
	}

	void onPressFriendAcceptNormalBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		FriendSelectId = 0;
		FriendAcceptNormal.SetActive(false);
	}

	/// <summary>
	/// Fills the request popup from the entry at FriendSelectId, which has to be a valid index into
	/// the latest response. Rank and level lookups throw on ids missing from their tables.
	/// </summary>
	void SetFriendAcceptNormal()
	{
		Dictionary<int, m_ranks> dic_m_ranks = DataManager.Instance.GetMRankList();
		GameObject playerName = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelName").gameObject;
		UILabel labelPlayerName = playerName.GetComponent<UILabel>();
		labelPlayerName.text = friendStatusesDictionary[FriendSelectId]["name"].ToString();

		GameObject playerRank = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelLv").gameObject;
		UILabel labelRankNumber = playerRank.GetComponent<UILabel>();
		labelRankNumber.text = friendStatusesDictionary[FriendSelectId]["lv"].ToString();

		GameObject playerRankName = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelRank").gameObject;
		UILabel labelRankName = playerRankName.GetComponent<UILabel>();
		int rankId = int.Parse(friendStatusesDictionary[FriendSelectId]["rank"].ToString());
		labelRankName.text = dic_m_ranks[rankId].rank;

		long lastLoginDate = long.Parse(friendStatusesDictionary[FriendSelectId]["modified"].ToString());
		DateTime modified = Utility.FromUnixTimeLocal(lastLoginDate);
		string diffTime = Utility.DiffTimeToText(modified);

		GameObject playerLastLogin = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/LabelLastLogin").gameObject;
		UILabel labelLastLogin = playerLastLogin.GetComponent<UILabel>();
		labelLastLogin.text = diffTime;

		GameObject sprite_face = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteFaceIcon").gameObject;
		int leaderUnitId = int.Parse(friendStatusesDictionary[FriendSelectId]["leader_m_unit_id"].ToString());
		StartCoroutine(atlasManager.SetUnitFaceAtlas(sprite_face, leaderUnitId));

		GameObject sprite_Eauip = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/SpriteEquipIcon").gameObject;
		int equipId = int.Parse(friendStatusesDictionary[FriendSelectId]["m_equip_id"].ToString());

		StartCoroutine(atlasManager.SetEquipListAtlas(sprite_Eauip, equipId));

		GameObject labelLeaderUnit = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderUnit").gameObject;
		UILabel labelLeaderUnitName = labelLeaderUnit.GetComponent<UILabel>();
		labelLeaderUnitName.text = new MUnit().getForId(leaderUnitId).name;

		GameObject labelLeaderEquip = FriendAcceptNormal.transform.FindChild("Sprite_PopupBG/SpriteBg/LabelLeaderEquip").gameObject;
		UILabel labelLeaderEquitName = labelLeaderEquip.GetComponent<UILabel>();
		if (equipId != 0)
		{
			labelLeaderEquitName.text = new MEquip().getForId(equipId).name;
		}
		else
		{
			labelLeaderEquitName.text = "装備なし";
		}
	}

	/// <summary>
	/// The popup shows the success text before the server answers. If the call fails,
	/// CallBackFriendAcceptExec puts the question back.
	/// </summary>
	void onPressFriendAcceptNormalOk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetFriendAcceptNoramlInformation("このユーザーとフレンドになりました",
		false
);
		Hashtable requestData = new Hashtable();
		requestData.Add("friend_t_member_id", FriendMemberId);
		// The approve call sends accept_flg as true, and the reject call below sends 0.
		requestData.Add("accept_flg", true);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/accept_exec", requestData, CallBackFriendAcceptExec, false, false, true));
	}

	void onPressFriendAcceptNormalNg()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetFriendAcceptNoramlInformation("フレンド申請を拒否しました",
		false
);
		Hashtable requestData = new Hashtable();
		requestData.Add("friend_t_member_id", FriendMemberId);
		requestData.Add("accept_flg", 0);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/accept_exec", requestData, CallBackFriendAcceptExec, false, false, true));
	}

	/// <summary>
	/// On failure the prompt for the action that was tried is restored. On success the request
	/// badge is refreshed from locally stored member data.
	/// </summary>
	void CallBackFriendAcceptExec(string json, string resultCode)
	{
        if (resultCode != "0200")
		{
			//警告メッセージ作成
			FriendSearchError.SetActive(true);
			GameObject go_error = FriendSearchError.transform.FindChild("Sprite_PopupBG/LabelError").gameObject;
			UILabel labelError = go_error.GetComponent<UILabel>();

			SetFriendAcceptNoramlInformation(AcceptType ? "このユーザーのフレンドを承認しますか？" : "このユーザーのフレンド申請を拒否しますか？",
			true
	);

			// Codes 1402, 1403, 1405 and 1413 get their own text. Any other code shows the error
			// popup with the label left as it was. This is the same error popup that the search
			// flow uses.
			if (resultCode == "1402")
			{
				labelError.text = "1402\n申請者が存在しない";
			}
			if (resultCode == "1403")
			{
				labelError.text = "1403\nフレンド申請情報が削除されている";

			}
			if (resultCode == "1405")
			{
				labelError.text = "あなたのフレンド数が上限に\n達しています";

			}
			if (resultCode == "1413")
			{
				labelError.text = "相手のフレンド数が上限に\n達しています";
			}
		}
		else
		{
			// Updates the request badge from locally stored member data. The response body is not
			// read.
			SetFriendRequest();
		}
	}

	void onPressFriendAcceptBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);

		FriendAccept.SetActive(false);
	}

	/// <summary>
	/// Closes the finished popup and fetches the pending requests again so the list is redrawn.
	/// </summary>
	void onPressFriendAcceptOk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		FriendAcceptNormal.SetActive(false);

		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/accept", requestData, CallBackFriendAccept, false, false));
	}

	/// <summary>
	/// Steps the request sort type through the same cycle as the friend list, saves it, and fetches
	/// again.
	/// </summary>
	void onPressAcceptSortType(GameObject go)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		currentAcceptSortType += 1;

		if (currentAcceptSortType == FriendSortType.MAX)
		{
			currentAcceptSortType = FriendSortType.MODIFIED;
		}
		SetSpriteAcceptSortType(currentAcceptSortType);


		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/accept", requestData, CallBackFriendAccept, false, false));
	}

	/// <summary>
	/// Toggles the request list direction between HIGH and ROW and fetches again.
	/// </summary>
	void onPressAcceptSortHighRow()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		currentAcceptSortHighRow += 1;

		if (currentAcceptSortHighRow == FriendSortHighRow.MAX)
		{
			currentAcceptSortHighRow = FriendSortHighRow.HIGH;
		}
		SetSpriteAcceptSortHighRow(currentAcceptSortHighRow);

		Hashtable requestData = new Hashtable();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/accept", requestData, CallBackFriendAccept, false, false));
	}

	/// <summary>
	/// From the popup, FriendSelectId is not 0 and the member id comes from FriendMemberId. From a
	/// row, the parent's name is parsed as an index. If parsing fails, num_1 becomes 0, the entry
	/// at index 0 is read, and then FriendMemberId replaces the result.
	/// </summary>
	void onPressFriendAcceptUnit(GameObject go)
	{
		int num_1 = FriendSelectId;
		int member_id = 0;
		if (FriendSelectId == 0)
		{
			bool ret_bool = int.TryParse(go.transform.parent.name, out num_1);
			member_id = int.Parse(friendStatusesDictionary[num_1]["t_member_id"].ToString());

			if (!ret_bool)
			{
				member_id = FriendMemberId;
			}
		}
		else
		{
			member_id = FriendMemberId;
		}

        Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detailScript.UnitServerDetail(member_id);
	}

	/// <summary>
	/// Returns early on the fixed sprite name, then picks the member id the same way as
	/// onPressFriendAcceptUnit.
	/// </summary>
	void onPressFriendAcceptEquip(GameObject go)
	{
		UISprite sprite = go.GetComponent<UISprite>();

		if (sprite.spriteName == "equip_s_0000-hd")
		{
			return;
		}

		int num_1 = FriendSelectId;
		int member_id = 0;
		if (FriendSelectId == 0)
		{
			bool ret_bool = int.TryParse(go.transform.parent.name, out num_1);
			member_id = int.Parse(friendStatusesDictionary[num_1]["t_member_id"].ToString());

			if (!ret_bool)
			{
				member_id = FriendMemberId;
			}
		}
		else
		{
			member_id = FriendMemberId;
		}

        Detail detailScript = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detailScript.EquipServerDetail(member_id);
	}
	#endregion 
	#region 生成と削除
	/// <summary>
	/// The switch to the home sub-scene is requested only when the scene loader is not already
	/// loading.
	/// </summary>
	void onPressBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		if (!SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
	}
	#endregion 生成と削除

	/// <summary>
	/// Sets the panel's SpringPanel target y to 0 and enables it, so the list springs back to the
	/// top with strength 100.
	/// </summary>
	void setScrollTop(GameObject scrollView)
	{
		SpringPanel scrollViewBar = scrollView.transform.GetComponent<SpringPanel>();
		scrollViewBar.target.y = 0f;
		scrollViewBar.strength = 100;
		scrollViewBar.enabled = true;
	}
	/// <summary>
	/// The request-list version of SetSpriteListSortType. It updates the request sort icons and
	/// saves under the Friend.Accept keys.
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
	/// Sets the request direction icon based on the current request sort type, then saves the
	/// direction.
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
	/// Shows the badge with the stored pending request count when it is above 0, and hides it
	/// otherwise.
	/// </summary>
	void SetFriendRequest()
	{
		t_members member = new TMember().getData();

		if (member.friend_request_count > 0)
		{
		FriendRequest.SetActive(true);
		FriendRequest.transform.FindChild("LabelFriendRequestCount").GetComponent<UILabel>().text = member.friend_request_count.ToString();

		}
		else
		{
		FriendRequest.SetActive(false);
		}
	}
	#region 招待
	/// <summary>
	/// Like onPressBack, it switches sub-scenes only when no scene load is already running.
	/// </summary>
	void onPressInvite()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		if (!SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "InviteMenu");
		}
	}
    #endregion
	#region メッセージ
	/// <summary>
	/// Works only after a friend has been picked in the popup, which makes FriendSelectId non-zero.
	/// It passes the member id, the name encoded by Utility.ToBase64 and the leader unit id through
	/// PlayerPrefs, then switches to the message sub-scene.
	/// </summary>
	void onPressMessage()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		int num = FriendSelectId;
		//未選択の場合

		if (FriendSelectId == 0)
		{
			return;
		}
		PlayerPrefs.SetInt("Message.SelectUserId", friends[num].t_member_id);
		PlayerPrefs.SetString("Message.SelectUserName", Utility.ToBase64(friends[num].name));
		PlayerPrefs.SetInt("Message.SelectUserUnitId", friends[num].leader_m_unit_id);
		PlayerPrefs.Save();
		Debug.Log(PlayerPrefs.GetString("Message.SelectUserName"));
		if (!SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "Message");
		}
	}
	#endregion

	// Use this for initialization
	void Start()
	{
		// atlasManager is set before anything else because every row and popup build starts an
		// icon coroutine on it.
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		// The defaults 1 (ROW) and 0 (MODIFIED) apply when nothing has been saved yet.
		currentListSortHighRow = (FriendSortHighRow)PlayerPrefs.GetInt("Friend.ListSortHighRow", 1);
		currentListSortType = (FriendSortType)PlayerPrefs.GetInt("Friend.ListSortType", 0);

		SetSpriteListSortType(currentListSortType);
		SetSpriteListSortHighRow(currentListSortHighRow);

		currentAcceptSortHighRow = (FriendSortHighRow)PlayerPrefs.GetInt("Friend.AcceptSortHighRow", 1);
		currentAcceptSortType = (FriendSortType)PlayerPrefs.GetInt("Friend.AcceptSortType", 0);

		SetSpriteAcceptSortType(currentAcceptSortType);
		SetSpriteAcceptSortHighRow(currentAcceptSortHighRow);

		// The badge and friends come from local data, so they are ready before any screen is
		// opened.
		SetFriendRequest();

		friends = new TMemberFriends().getAllData();

		// The badge starts hidden and is shown if any type 1 campaign is currently running. A
		// start or end date that DateTime.Parse cannot read throws.
		FriendSpriteInvite.SetActive(false);
		Dictionary<int, m_campaigns> dic_m_campaign = DataManager.Instance.GetMCampaign();
		foreach (int key in dic_m_campaign.Keys)
		{
			if (dic_m_campaign[key].type == 1)
			{
				System.DateTime now = DateTime.Now;
				System.DateTime begin = DateTime.Parse(dic_m_campaign[key].start_date);
				System.DateTime end = DateTime.Parse(dic_m_campaign[key].end_date);

				//alert表示機能を削除
				if (dic_m_campaign[key].build_version == "3.3.1") continue;

				if (begin < now && end > now)
				{
					FriendSpriteInvite.SetActive(true);
				}
			}
		}


		// Falls back to this object when no UI Root is found. The shift is half the height
		// difference above 960, using integer division: 1136 gives (1136 - 960) / 2 = 88 units up,
		// 1137 also gives 88, and 960 gives no shift.
		int manualHeight = (GameObject.Find("UI Root")??gameObject).transform.GetComponent<UIRoot>().manualHeight;
		Vector3 pos = Top.transform.localPosition;
		pos.y += (manualHeight - 960) / 2;
		Top.transform.localPosition = pos;

		pos = TopLeft.transform.localPosition;
		pos.y += (manualHeight - 960) / 2;
		TopLeft.transform.localPosition = pos;

	}

    /// <summary>
    /// Counts fWait down by frame time. On the first frame it reaches 0 or less, it calls PlayOutro
    /// on the SceneLoader object and sets fWait to 0 so the call is not repeated.
    /// </summary>
    void Update()
    {
        if (this.fWait > 0)
        {
            this.fWait -= Time.deltaTime;
            if (this.fWait <= 0)
            {
                GameObject loading = GameObject.Find("SceneLoader");
                loading.GetComponent<LoadingCardManager>().PlayOutro();
                this.fWait = 0;
            }
        }
    }
}
