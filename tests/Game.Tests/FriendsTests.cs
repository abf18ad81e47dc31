// Tests of the friends' screens as the start joins them (start/ScenesFriends.cs): Friend's list,
// search and requests, Message (the same screen's other version) and InviteMenu, reached from
// home's buttons, through StartWorld (the scenes of Scenes.Register, the server stand-in in this
// process, touches given as Program.Touch gives them). The server's made-up players: ココ (a
// friend, level 12, invite id 200001007), ルル (another player, level 8, 200002007) and ミナ (who
// asks to be a friend, level 5).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each test starts a player at home through StartWorld and then works the friend and invite
/// screens only by taps and typed input, checking labels, which scene objects exist, and the
/// database's tables.
/// </summary>
public class FriendsTests : StartWorld
{
	/// <summary>
	/// Path prefix of the search popup's panel, which holds the player's own id label, the input
	/// field and the search button.
	/// </summary>
	const string Search = "/Friend/FriendSearch/Sprite_PopupBG/";
	/// <summary>
	/// Path prefix of the result popup that a successful search opens in place of the search popup.
	/// </summary>
	const string Found = "/Friend/FriendSearchNormal/Sprite_PopupBG/";

	/// <summary>
	/// Every test but the invite one begins here: home first, then the friend button, waiting until
	/// the Friend sub-screen is open.
	/// </summary>
	void AtFriend()
	{
		PlayerAtHome();
		Tap("/HomeMenu/Contents/Bottom/ButtonFriend");
		SubScreenOpened("Friend");
	}

	/// <summary>
	/// The search popup must already be open (ButtonFriendSearch tapped), or neither path under
	/// Search exists.
	/// </summary>
	void SearchFor(string inviteId)
	{
		// The "Input=" form of a touch gives the text to the input at that path rather than
		// tapping it.
		Program.Touch(Search + "Input=" + inviteId);
		Tap(Search + "ButtonSearch");
	}

	[Fact]
	public void AFriendFoundByInviteIdIsRequestedOnce()
	{
		AtFriend();
		Tap("/Friend/Bottom/ButtonFriendSearch");
		// Count reads the single invite_id value of the one member row, not a row count, and the
		// popup shows it as the player's own id.
		Assert.Equal(Count("SELECT invite_id FROM t_members").ToString(), Text(Search + "LabelId"));
		SearchFor("200002007");
		Assert.Equal("ルル", Text(Found + "LabelName"));
		Assert.Equal("8", Text(Found + "LabelLv"));
		Assert.Equal("ミドリ", Text(Found + "SpriteBg/LabelLeaderUnit"));
		Assert.Equal("装備なし", Text(Found + "SpriteBg/LabelLeaderEquip"));
		Tap(Found + "Sprite_ButtonYes");
		Assert.Equal("フレンド申請を送りました", Text(Found + "LabelFixText"));
		// Once the request is sent the search popup is gone, so the repeat below has to reopen it
		// before searching again.
		Assert.Null(GameObject.Find("/Friend/FriendSearch"));
		Tap(Found + "Sprite_ButtonOk");

		// Asked again: the request is already there.
		Tap("/Friend/Bottom/ButtonFriendSearch");
		// The same id requested a second time is refused, and the error popup replaces the result;
		// after its OK no result popup is left.
		SearchFor("200002007");
		Tap(Found + "Sprite_ButtonYes");
		Assert.Equal("すでにフレンド申請しています", Text("/Friend/FriendSearchError/Sprite_PopupBG/LabelError"));
		Tap("/Friend/FriendSearchError/Sprite_PopupBG/ButtonOk");
		Assert.Null(GameObject.Find("/Friend/FriendSearchNormal"));
	}

	[Fact]
	public void AnUnknownIdShowsTheNoUserPopupAndTheOwnIdTheOneselfPopup()
	{
		AtFriend();
		Tap("/Friend/Bottom/ButtonFriendSearch");
		// "999" matches no member and opens the no-user popup, whose Back returns to the search
		// popup; that popup's own-id label is then searched.
		SearchFor("999");
		Tap("/Friend/FriendSearchNoUser/ButtonBack");
		SearchFor(Text(Search + "LabelId"));
		// The popups exclude each other: the no-user popup has closed, and searching one's own id
		// opens the oneself popup, not a result.
		Assert.Null(GameObject.Find("/Friend/FriendSearchNoUser"));
		Assert.NotNull(GameObject.Find("/Friend/FriendSearchOneself"));
		Assert.Null(GameObject.Find("/Friend/FriendSearchNormal"));

		// No answer: no result opens.
		ServerOutOfReach();
		// With the server out of reach nothing answers, and the test checks only that no result
		// popup appears.
		SearchFor("200002007");
		Assert.Null(GameObject.Find("/Friend/FriendSearchNormal"));
	}

	[Fact]
	public void AReceivedRequestAcceptedAddsAFriendToTheSortedList()
	{
		AtFriend();
		// The badge counts the one pending request in the server's data.
		Assert.Equal("1", Text("/Friend/Bottom/FriendRequest/LabelFriendRequestCount"));
		Tap("/Friend/Bottom/ButtonFriendAccept");
		Assert.Equal("1/50", Text("/Friend/FriendAccept/LabelCount"));
		Assert.Equal("ミナ", Text("/Friend/FriendAccept/ScrollView/0/LabelName"));
		Tap("/Friend/FriendAccept/ScrollView/0/SpriteOk");
		Tap("/Friend/FriendAcceptNormal/Sprite_PopupBG/Sprite_ButtonYes");
		Assert.Equal("このユーザーとフレンドになりました", Text("/Friend/FriendAcceptNormal/Sprite_PopupBG/LabelFixText"));
		// With no requests left, the badge object is removed, not set to 0.
		Assert.Null(GameObject.Find("/Friend/Bottom/FriendRequest"));
		Tap("/Friend/FriendAcceptNormal/Sprite_PopupBG/Sprite_ButtonOk");
		Assert.Equal("0/50", Text("/Friend/FriendAccept/LabelCount"));
		Tap("/Friend/FriendAccept/ButtonBack");

		// Two friends of the level's room (level 3, after the first battle), by registration then
		// id, by level up, then down.
		Tap("/Friend/Bottom/ButtonFriendList");
		Assert.Equal("2/13", Text("/Friend/FriendList/LabelCount"));
		Assert.Equal(new[] { "ココ", "ミナ" }, Rows());
		Tap("/Friend/FriendList/ButtonSortType");
		Assert.Equal("selection_lv_btn", GameObject.Find("/Friend/FriendList/ButtonSortType").GetComponent<UISprite>().spriteName);
		// Level ascending puts the level-5 player above the level-12 friend; ButtonSortHighRow
		// then turns the order back.
		Assert.Equal(new[] { "ミナ", "ココ" }, Rows());
		Tap("/Friend/FriendList/ButtonSortHighRow");
		Assert.Equal(new[] { "ココ", "ミナ" }, Rows());
	}

	[Fact]
	public void AFriendsLeaderAndEquipmentAreShownAndTheFriendRemoved()
	{
		AtFriend();
		Tap("/Friend/Bottom/ButtonFriendList");
		// Friend rows are named by member id (200001), while accept-list rows are named by index
		// (0); the face icon opens the leader unit's detail.
		Tap("/Friend/FriendList/ScrollView/200001/SpriteFaceIcon");
		Assert.Equal("ココ", Text("/Friend/PanelDetail/PanelUserDetail(Clone)/Header/NameRare/LabelUnitName"));
		Assert.Equal("5/30", Text("/Friend/PanelDetail/PanelUserDetail(Clone)/Footer/Unit/LabelLevel"));
		Tap("/Friend/PanelDetail/PanelUserDetail(Clone)/ButtonBack");
		// Back destroys the detail clone, so the next Find on the same clone path reaches the
		// equipment's detail and not a leftover.
		Assert.Equal(0, GameObject.Find("/Friend/PanelDetail").transform.childCount);
		Tap("/Friend/FriendList/ScrollView/200001/SpriteEquip");
		Assert.Equal("レザーシールド", Text("/Friend/PanelDetail/PanelUserDetail(Clone)/Header/NameRare/LabelUnitName"));
		Tap("/Friend/PanelDetail/PanelUserDetail(Clone)/ButtonBack");

		// Tapping the row itself, not its icons, opens the popup with the remove and message
		// buttons.
		Tap("/Friend/FriendList/ScrollView/200001");
		Tap("/Friend/FriendListNormal/Sprite_PopupBG/Sprite_ButtonRemove");
		Tap("/Friend/FriendListNormal/Sprite_PopupBG/Sprite_ButtonYes");
		Assert.Equal("このユーザーをフレンドから外しました", Text("/Friend/FriendListNormal/Sprite_PopupBG/LabelFixText"));
		Tap("/Friend/FriendListNormal/Sprite_PopupBG/Sprite_ButtonOk");
		// The list, its count and t_member_friends all show that the removed friend was the only
		// one.
		Assert.Empty(Rows());
		Assert.Equal("0/13", Text("/Friend/FriendList/LabelCount"));
		Assert.Equal(0, Count("SELECT COUNT(*) FROM t_member_friends"));
	}

	[Fact]
	public void MessageIsTheSameScreenAndLeadsToInviteAndHome()
	{
		AtFriend();
		Tap("/Friend/Bottom/ButtonFriendList");
		Tap("/Friend/FriendList/ScrollView/200001");
		Tap("/Friend/FriendListNormal/Sprite_PopupBG/ButtonMessage");
		SubScreenOpened("Message");
		// The chosen friend reaches the Message screen through this PlayerPrefs key, holding the
		// member id of the tapped row.
		Assert.Equal(200001, PlayerPrefs.GetInt("Message.SelectUserId"));
		Tap("/Message/Bottom/ButtonFriendAccept");
		Assert.Equal("ミナ", Text("/Message/FriendAccept/ScrollView/0/LabelName"));
		// InviteMenu's Back goes home, not back to Message, and Message opened from home also
		// returns home.
		Tap("/Message/Bottom/ButtonInvite");
		SubScreenOpened("InviteMenu");
		Tap("/InviteMenu/Bottom/ButtonBack");
		SubScreenOpened("HomeMenu");
		Tap("/HomeMenu/Contents/Bottom/ButtonMessage");
		SubScreenOpened("Message");
		Tap("/Message/TopLeft/ButtonBack");
		SubScreenOpened("HomeMenu");
	}

	[Fact]
	public void AnInviteIdIsAcceptedOnceAndTheOwnOrAnUnknownOneRefused()
	{
		PlayerAtHome();
		List<string> logs = new List<string>();
		// Host.Log is swapped to capture the clipboard line and restored in finally, even when an
		// assertion fails.
		System.Action<string> log = Host.Log;
		Host.Log = logs.Add;
		try {
			Tap("/HomeMenu/Contents/Bottom/ButtonInvite");
			SubScreenOpened("InviteMenu");
			string own = Text("/InviteMenu/InviteWindow/LabelInviteId");
			Tap("/InviteMenu/InviteWindow/ButtonCopyId");
			Assert.Contains("ClipBoard: " + own, logs);
		} finally {
			Host.Log = log;
		}
		Tap("/InviteMenu/IdCopyPopup/ButtonOk");

		// Only the accepted entry adds a present, so the count must rise by exactly one across all
		// three tries.
		long presents = Count("SELECT present_count FROM t_members");
		Tap("/InviteMenu/InviteWindow/SpriteInvite");
		// Rows are typed id and expected message; the accepted id comes last, since after it the
		// entry panel is gone.
		string[,] tries = {
			{ Text("/InviteMenu/InviteWindow/LabelInviteId"), "自分の招待コードです\nもう一度入力し直してください" },
			{ "123", "招待IDが間違っています\nもう一度入力し直してください" },
			{ "200002007", "招待IDの入力を受け付けました\n報酬はプレゼントに贈られます" } };
		// GetLength(0) is the row count, 3.
		for (int i = 0; i < tries.GetLength(0); i++) {
			Program.Touch("/InviteMenu/PanelInviteId/Sprite_PopupBG/Input=" + tries[i, 0]);
			Tap("/InviteMenu/PanelInviteId/Sprite_PopupBG/ButtonOk");
			// Every try, the accepted one included, reports in the same error popup's label.
			Assert.Equal(tries[i, 1], Text("/InviteMenu/InviteErrorPopup/Sprite_PopupBG/LabelError"));
			Tap("/InviteMenu/InviteErrorPopup/Sprite_PopupBG/ButtonOk");
		}
		Assert.Equal(presents + 1, Count("SELECT present_count FROM t_members"));
		Assert.Null(GameObject.Find("/InviteMenu/PanelInviteId"));

		// Entered once: the window, opened again, offers no second entry.
		Tap("/InviteMenu/Bottom/ButtonBack");
		SubScreenOpened("HomeMenu");
		Tap("/HomeMenu/Contents/Bottom/ButtonInvite");
		SubScreenOpened("InviteMenu");
		Assert.Null(GameObject.Find("/InviteMenu/InviteWindow/SpriteInvite"));
		Assert.NotNull(GameObject.Find("/InviteMenu/InviteWindow/LabelAlreadyInput"));
	}

	// The names on the friend list's rows, top to bottom.
	static string[] Rows()
	{
		// Sorting by localPosition.y, highest first, gives the rows' on-screen order, which the
		// child order need not follow after a re-sort.
		return GameObject.Find("/Friend/FriendList/ScrollView").transform.Cast<Transform>()
			.OrderByDescending(row => row.localPosition.y)
			.Select(row => row.Find("LabelName").GetComponent<UILabel>().text).ToArray();
	}

	static string Text(string path)
	{
		// A missing path makes Find return null and this line throw, which fails the test.
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}
}
