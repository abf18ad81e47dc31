// The friends' sub-screens, loaded into MainMenu: Friend (MenusFriendManager) and Message (its
// other version, MenusMessageManager, on fields of the same names), with the friend list, the
// search by invite id and the requests received, their popups, and the panel that shows another
// player's leader unit or equipment (Detail, PanelDetailManager); and InviteMenu
// (MenusInviteManager): the player's invite id, another player's id entered, the rewards and the
// attention text.
using UnityEngine;

public static partial class Scenes
{
	static void Friend()
	{
		FriendScreen<MenusFriendManager>("Friend");
	}

	static void Message()
	{
		FriendScreen<MenusMessageManager>("Message");
	}

	// The friend screen: the menu's buttons (list, search, requests, invite, back) and the badges,
	// each part a panel shown by its button; the rows are prefabs named after the friend's key.
	static void FriendScreen<T>(string name) where T : MonoBehaviour
	{
		GameObject root = Obj(name);
		root.AddComponent<SceneRoot>();
		GameObject managerObject = Obj("FriendManager", root);
		T manager = managerObject.AddComponent<T>();

		GameObject top = Obj("Top", root);
		GameObject topLeft = Obj("TopLeft", root);
		Button("ButtonBack", topLeft, managerObject, "onPressBack");
		GameObject bottom = Obj("Bottom", root);
		Buttons(bottom, managerObject, new string[,] {
			{ "ButtonFriendList", "onPressFriendList" }, { "ButtonFriendSearch", "onPressFriendSearch" },
			{ "ButtonFriendAccept", "onPressFriendAccept" }, { "ButtonInvite", "onPressInvite" } });
		GameObject request = Inactive("FriendRequest", bottom);
		Label("LabelFriendRequestCount", request);
		Set(manager, "FriendRequest", request);
		Set(manager, "FriendSpriteInvite", Sprite("FriendSpriteInvite", bottom));
		Set(manager, "Top", top);
		Set(manager, "TopLeft", topLeft);

		// The friend list; a row opens the friend's popup, its icons the leader's details.
		GameObject list = Inactive("FriendList", root);
		GameObject row = FriendRow("FriendListRow", "onPressFriendListUnit", "onPressFriendListEquip");
		row.AddComponent<UIButtonMessage>().functionName = "onPressFriendSelect";
		Label("LabelLastPlay", row);
		SortedList(manager, list, "FriendList", "List", row, managerObject);
		Button("ButtonBack", list, managerObject, "onPressFriendListBack");
		GameObject normal = UserPopup("FriendListNormal", root, managerObject, "onPressFriendListUnit", "onPressFriendListEquip", new string[,] {
			{ "Sprite_ButtonRemove", "onPressFriendListNoramlRemove" }, { "Sprite_ButtonNo", "onPressFriendListNoramlBack" },
			{ "Sprite_ButtonOk", "onPressFriendListNoramlOk" }, { "Sprite_ButtonYes", "onPressFriendListNoramlYes" } });
		if (manager is MenusFriendManager) {
			Button("ButtonMessage", normal.transform.Find("Sprite_PopupBG").gameObject, managerObject, "onPressMessage");
		}
		Set(manager, "FriendListNormal", normal);

		// The search: the player's own invite id, another's typed in; the player found, or the
		// code's popups for no such player, oneself, and a refused request.
		GameObject search = Inactive("FriendSearch", root);
		GameObject searchBg = Obj("Sprite_PopupBG", search);
		Label("LabelId", searchBg);
		TextInput(searchBg);
		Button("ButtonSearch", searchBg, managerObject, "onPressSearch");
		Button("ButtonBack", searchBg, managerObject, "onPressFriendSearchBack");
		Set(manager, "FriendSearch", search);
		GameObject noUser = Inactive("FriendSearchNoUser", root);
		Button("ButtonBack", noUser, managerObject, "onPressFriendSearchNoUserBack");
		Set(manager, "FriendSearchNoUser", noUser);
		GameObject oneself = Inactive("FriendSearchOneself", root);
		Button("ButtonBack", oneself, managerObject, "onPressFriendSearchOneselfBack");
		Set(manager, "FriendSearchOneself", oneself);
		Set(manager, "FriendSearchNormal", UserPopup("FriendSearchNormal", root, managerObject, "onPressFriendSearchUnit", "onPressFriendSearchEquip", new string[,] {
			{ "Sprite_ButtonYes", "onPressFriendSearchNormalOk" }, { "Sprite_ButtonNo", "onPressFriendSearchNormalNo" },
			{ "Sprite_ButtonOk", "onPressFriendSearchNormalNo" } }));
		GameObject error = Inactive("FriendSearchError", root);
		GameObject errorBg = Obj("Sprite_PopupBG", error);
		Label("LabelError", errorBg);
		Button("ButtonOk", errorBg, managerObject, "onPressFriendSearchError");
		Set(manager, "FriendSearchError", error);

		// The requests received: a row's Ok and Ng open the popup, whose Yes the code aims at the
		// accept or the refusal.
		GameObject accept = Inactive("FriendAccept", root);
		GameObject acceptRow = FriendRow("FriendAcceptRow", "onPressFriendAcceptUnit", "onPressFriendAcceptEquip");
		Sprite("SpriteOk", acceptRow).AddComponent<UIButtonMessage>().functionName = "onPressFriendAcceptYes";
		Sprite("SpriteNg", acceptRow).AddComponent<UIButtonMessage>().functionName = "onPressFriendAcceptNg";
		SortedList(manager, accept, "FriendAccept", "Accept", acceptRow, managerObject);
		Button("ButtonBack", accept, managerObject, "onPressFriendAcceptBack");
		Set(manager, "FriendAcceptNormal", UserPopup("FriendAcceptNormal", root, managerObject, "onPressFriendAcceptUnit", "onPressFriendAcceptEquip", new string[,] {
			{ "Sprite_ButtonYes", "onPressFriendAcceptNormalOk" }, { "Sprite_ButtonNo", "onPressFriendAcceptNormalBack" },
			{ "Sprite_ButtonOk", "onPressFriendAcceptOk" } }));

		Set(Obj("PanelDetail", root).AddComponent<Detail>(), "PanelUserDetail", UserDetail());
	}

	// A list panel: its scroll view (sprung back to the top on each answer), the row prefab, the
	// count, and the sort buttons whose sprites show the sort type and direction.
	static void SortedList(object manager, GameObject panel, string field, string sort, GameObject row, GameObject target)
	{
		GameObject scroll = Obj("ScrollView", panel);
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<SpringPanel>().enabled = false;
		Set(manager, field, panel);
		Set(manager, field + "ScrollView", scroll);
		Set(manager, field + "Prefab", Prefab(row));
		Set(manager, field + "CountLabel", Label("LabelCount", panel).GetComponent<UILabel>());
		GameObject type = Button("ButtonSortType", panel, target, "onPress" + sort + "SortType");
		Set(manager, field + "SortTypeSprite", type.AddComponent<UISprite>());
		GameObject highRow = Button("ButtonSortHighRow", panel, target, "onPress" + sort + "SortHighRow");
		Set(manager, field + "SortHighRowSprite", highRow.AddComponent<UISprite>());
	}

	// A row of the friend list or of the requests: the leader's face and equipment (clicks the
	// code aims at the manager), name, level and rank.
	static GameObject FriendRow(string name, string unit, string equip)
	{
		GameObject row = Obj(name);
		Sprite("SpriteFaceIcon", row).AddComponent<UIButtonMessage>().functionName = unit;
		Sprite("SpriteEquip", row).AddComponent<UIButtonMessage>().functionName = equip;
		foreach (string label in new string[] { "LabelName", "LabelLevel", "LabelRank" }) {
			Label(label, row);
		}
		return row;
	}

	// A popup about one player: name, level, rank, last login, the leader's face and equipment
	// with their names, a text and the buttons.
	static GameObject UserPopup(string name, GameObject parent, GameObject manager, string unit, string equip, string[,] buttons)
	{
		GameObject popup = Inactive(name, parent);
		GameObject bg = Obj("Sprite_PopupBG", popup);
		foreach (string label in new string[] { "LabelName", "LabelLv", "LabelRank", "LabelLastLogin", "LabelFixText" }) {
			Label(label, bg);
		}
		GameObject leader = Obj("SpriteBg", bg);
		Button("SpriteFaceIcon", leader, manager, unit).AddComponent<UISprite>();
		Button("SpriteEquipIcon", leader, manager, equip).AddComponent<UISprite>();
		Label("LabelLeaderUnit", leader);
		Label("LabelLeaderEquip", leader);
		Buttons(bg, manager, buttons);
		return popup;
	}

	// Buttons under parent, each a name and the handler it sends to target.
	static void Buttons(GameObject parent, GameObject target, string[,] buttons)
	{
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Button(buttons[i, 0], parent, target, buttons[i, 1]);
		}
	}

	// Another player's leader unit or equipment (PanelDetailManager, user_information/get), a
	// prefab that slides in from the right; its back button slides it out and removes it, the
	// explain buttons show or hide the description.
	static GameObject UserDetail()
	{
		GameObject panel = Obj("PanelUserDetail");
		Tween<TweenPosition>(panel);
		GameObject managerObject = Obj("PanelDetailManager", panel);
		managerObject.AddComponent<PanelDetailManager>();
		Button("ButtonBack", panel, managerObject, "MoveDetailLeft");
		GameObject header = Obj("Header", panel);
		GameObject nameRare = Obj("NameRare", header);
		Label("LabelUnitName", nameRare);
		for (int i = 1; i <= 6; i++) {
			Sprite("SpriteRare" + i, nameRare);
		}
		Sprite("SpriteAttribute", header);
		Inactive("Indicator", Sprite("UnitEdit_DetailUnit", panel));
		GameObject footer = Obj("Footer", panel);
		foreach (string kind in new string[] { "Unit", "Equip" }) {
			GameObject part = Obj(kind, footer);
			string[] labels = kind == "Unit"
				? new string[] { "LabelLevel", "LabelCost", "LabelHp", "LabelAtk", "LabelGenkaiToppa", "LabelSkillName", "LabelSkillExplain", "LabelSkillTurn", "LabelUnitExplain" }
				: new string[] { "LabelLevel", "LabelCost", "LabelGenkaiToppa", "LabelSkillName", "LabelSkillExplain", "LabelEquipExplain" };
			foreach (string label in labels) {
				Label(label, part);
			}
			GameObject exp = Obj("Exp", part);
			Sprite("GageOn", Obj("ExpGage", exp));
			Label("LabelFameNumber", exp);
			Sprite("Sprite" + kind + "ExplainBK", part);
			Button("ButtonViewExplain", part, managerObject, "Show" + kind + "DetailExplain").AddComponent<UISprite>();
		}
		return Prefab(panel);
	}

	// ---- InviteMenu: the player's invite id, another's entered once, rewards and attention ----

	static void InviteMenu()
	{
		GameObject root = Obj("InviteMenu");
		root.AddComponent<SceneRoot>();
		GameObject managerObject = Obj("MenusInviteManager", root);
		MenusInviteManager manager = managerObject.AddComponent<MenusInviteManager>();

		GameObject top = Obj("Top", root);
		GameObject title = Sprite("SpriteTitle", top);
		GameObject navi = Sprite("SpriteNavi", root);
		// The menu's buttons; the posts to the social sites (the code's debug buttons) among them.
		GameObject bottom = Obj("Bottom", root);
		Buttons(bottom, managerObject, new string[,] {
			{ "ButtonBack", "onPressBack" }, { "ButtonAttention", "onPressAttention" }, { "ButtonReward", "onPressReward" },
			{ "ButtonTwitter", "onPressDebugTwitter" }, { "ButtonLine", "onPressDebugLine" }, { "ButtonFacebook", "onPressDebugFacebook" } });

		// The window: the player's id and its copy, the count of players invited, and the button
		// to enter another's id (replaced by a note once one is entered).
		GameObject window = Obj("InviteWindow", root);
		Label("LabelInviteId", window);
		Label("LabelInviteCount", window);
		Button("SpriteInvite", window, managerObject, "onPressInvite");
		Inactive("LabelAlreadyInput", window).AddComponent<UILabel>();
		Button("ButtonCopyId", window, managerObject, "onPressCopyId");

		GameObject panelId = Inactive("PanelInviteId", root);
		GameObject bg = Obj("Sprite_PopupBG", panelId);
		TextInput(bg);
		Button("ButtonOk", bg, managerObject, "onPressInviteIdOk");
		Button("ButtonBack", bg, managerObject, "onPressPanelInviteBack");

		GameObject error = Inactive("InviteErrorPopup", root);
		GameObject errorBg = Obj("Sprite_PopupBG", error);
		Label("LabelError", errorBg);
		Button("ButtonOk", errorBg, managerObject, "onPressInvitErrorClose");

		GameObject attention = Inactive("PanelAttention", root);
		Button("ButtonBack", attention, managerObject, "onPressAttentionBack");
		GameObject copied = Inactive("IdCopyPopup", root);
		Button("ButtonOk", copied, managerObject, "onPressCopyIdClose");
		GameObject reward = Inactive("SpriteInviteReward", root);
		Button("ButtonBack", reward, managerObject, "onPressRewardBack");
		GameObject posted = Inactive("TwitterPopup", root);
		Label("LabelMessage", posted);
		Button("ButtonClose", posted, managerObject, "onPressTwitterPopupClose");

		Set(manager, "Top", top);
		Set(manager, "Bottom", bottom);
		Set(manager, "InviteWindow", window);
		Set(manager, "PanelInviteId", panelId);
		Set(manager, "PanelAttention", attention);
		Set(manager, "IdCopyPopup", copied);
		Set(manager, "InviteErrorPopup", error);
		Set(manager, "SpriteInviteReward", reward);
		Set(manager, "SpriteTitle", title);
		Set(manager, "SpriteNavi", navi);
		Set(manager, "TwitterPopup", posted);
	}
}
