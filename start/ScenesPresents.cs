// The sub-screens of the presents, the missions, the notices, the ranking and help, loaded into
// MainMenu (home's present, mission and info buttons, the footer's ranking tab, the other menu's
// help). Each builder makes what the screen's own classes look up: the rows and pagers they fill,
// their popups and buttons (UIButtonMessages aimed at the handlers), and nothing more.
using UnityEngine;

public static partial class Scenes
{
	// ---- Present: MenusPresentManager and InterfacePresent --------------------------------------

	// The present box: ten presents a page from present/get_present, each with its receive button,
	// the receive-all button, the pager and the popups that tell what was received.
	static void Present()
	{
		GameObject contents = SubScreen("Present");
		GameObject managerObject = Obj("MenusPresentManager", contents);
		MenusPresentManager manager = managerObject.AddComponent<MenusPresentManager>();
		GameObject face = Obj("InterfacePresent", contents);
		face.AddComponent<InterfacePresent>();

		GameObject top = Obj("Top", contents);
		Button("ButtonReceiveAll", top, managerObject, "onPressReceiveAll");
		GameObject topLeft = Obj("TopLeft", contents);
		Button("ButtonBack", topLeft, face, "onPressBack");
		GameObject bottom = Obj("Bottom", contents);

		// A row: its receive button (aimed by the code), icon, name, message and date.
		GameObject row = Obj("Present");
		Button("SpriteReceive", row, null, "onPressReceive");
		Sprite("SpriteIcon", row);
		Label("LabelPresentName", row);
		Label("LabelPresentMessage", row);
		Label("LabelPresentTime", row);

		// The popups, each closed by its OK button, which fetches the page again.
		GameObject[] popups = new GameObject[5];
		string[] names = { "PopupAllReceive", "PopupAllReceiveError", "PopupReceive", "PopupReceiveError", "PopupAllReceiveNone" };
		for (int i = 0; i < names.Length; i++) {
			popups[i] = Inactive(names[i], contents);
			Button("ButtonOK", popups[i], managerObject, "onPressPopupBack");
			Set(manager, names[i], popups[i]);
		}
		Label("LabelReceiveCount", popups[0]);
		Label("LabelReceiveCount", popups[1]);
		Sprite("SpriteIcon", popups[2]);
		Label("LabelPresentMessage", popups[2]);
		Label("LabelPresentName", popups[2]);
		Label("LabelPresentTime", popups[2]);

		Set(manager, "labelStroageCount", Label("LabelStorageCount", top));
		Set(manager, "prefabPresent", Prefab(row));
		Set(manager, "ScrollView", ScrollList("ScrollView", contents));
		Set(manager, "m_SortButton", Pager(bottom, managerObject));
		Set(manager, "Top", top);
		Set(manager, "TopLeft", topLeft);
		Set(manager, "Bottom", bottom);
		Set(manager, "LabelNoPresent", Inactive("LabelNoPresent", contents));
	}

	// ---- Mission: MenusMissionManager and MissionSetWindowSize --------------------------------------

	// The missions: the daily ones (daily_mission/get_mission_list), the expert and boss ones of the
	// master data with the player's progress; ten rows a page, laid in the scene, each with its
	// receive button; the reward popup, and the button to the presents.
	static void Mission()
	{
		GameObject contents = SubScreen("Mission");
		// The screen is an interface of its own: MissionSetWindowSize stretches the window to it.
		GameObject root = contents.transform.parent.gameObject;
		root.AddComponent<UIRoot>().manualHeight = 960;
		MissionSetWindowSize window = root.AddComponent<MissionSetWindowSize>();
		GameObject gui = Obj("GUIPanel", contents);
		GameObject top = Obj("Top", gui);
		Sprite("Window_Middle", top);
		Sprite("Window_Under_1", top);
		Sprite("Window_Under_2", top);
		GameObject bottom = Obj("Bottom", gui);
		GameObject titleBar = Obj("TitleBar", gui);
		GameObject managerObject = Obj("MenusMissionManager", contents);
		MenusMissionManager manager = managerObject.AddComponent<MenusMissionManager>();

		// The list and its scroll bar.
		GameObject scrollPanel = Obj("ScrollPanel", top);
		GameObject listBase = Obj("Base", scrollPanel);
		GameObject scroll = ScrollList("Scroll View", listBase);
		GameObject bar = Obj("Scroll Bar", listBase);
		GameObject barBack = Sprite("Background", bar);
		Obj("sc_under1", barBack);
		Sprite("Foreground", bar);
		for (int i = 0; i < 10; i++) {
			GameObject row = Sprite(i.ToString(), scroll);
			foreach (string label in new string[] { "Label_Number", "Label_Title", "Label_Reward", "Label_Description" }) {
				Label(label, row);
			}
			Sprite("Sprite_Reward", row);
			// The receive button, aimed at the daily or the master mission's receive by the code.
			Button("Sprite_Get", row, managerObject, "OnClickReceiveButton");
			Inactive("Sprite_Stamp", row);
		}

		// The category buttons, each with its count of rewards not yet received.
		string[,] categories = {
			{ "spriteBeginnerButton", "ButtonDaily", "ChangeButtonBeginner" }, { "spriteExpertButton", "ButtonExpert", "ChangeButtonExpert" },
			{ "spriteBossButton", "ButtonBoss", "ChangeButtonBoss" } };
		for (int i = 0; i < categories.GetLength(0); i++) {
			GameObject button = Button(categories[i, 1], titleBar, managerObject, categories[i, 2]);
			Label("LabelUnreceiveCount", Obj("UnreceiveCount", button));
			Set(manager, categories[i, 0], button.AddComponent<UISprite>());
		}
		Button("ButtonBack", bottom, managerObject, "onPressBack");
		Button("ButtonPresent", bottom, managerObject, "onPressPresent");

		// The reward popup, scaled in over the black background once a reward is received.
		GameObject blackBG = Inactive("BlackBG", contents);
		GameObject popup = ScaledPopup("MenuPopUP", contents);
		Button("Sprite_Reward", popup, managerObject, "onPressPopupReward").AddComponent<UISprite>();
		Label("Label_Reward", popup);
		Button("ButtonOK", popup, managerObject, "OnClickBack");

		Set(window, "m_ScrollPanel", scrollPanel);
		Set(manager, "scrollView", scroll);
		Set(manager, "m_SortButton", Pager(bottom, managerObject));
		Set(manager, "mBlackBG", blackBG);
		Set(manager, "mMenuPopUP", popup);
		Set(manager, "Top", top);
		Set(manager, "Bottom", bottom);
		Set(manager, "TitleBar", titleBar);
	}

	// ---- Info: MenusInfoManager ------------------------------------------------------------------

	// The notices of info/get_info, each row's button posting info/detail and showing the notice in
	// the detail panel.
	static void Info()
	{
		GameObject contents = SubScreen("Info");
		GameObject managerObject = Obj("MenusInfoManager", contents);
		MenusInfoManager manager = managerObject.AddComponent<MenusInfoManager>();

		GameObject top = Obj("Top", contents);
		GameObject topLeft = Obj("TopLeft", contents);
		// The campaign link, shown while a link campaign (type 19) is open.
		GameObject link = Button("SpriteZenvono", top, managerObject, "onPressZenvono");

		// A row: the title, the new mark, the date and the button to the detail (aimed by the code).
		GameObject row = Obj("Info");
		Label("LabelInfoTitle", row);
		Sprite("SpriteNew", row);
		Label("LabelInfoTime", row);
		Button("SpriteReceive", row, null, "onPressDetail");

		// The detail: the title, the date and the body in a scroll view; its back button.
		GameObject detail = Inactive("DetailPanel", contents);
		GameObject detailTop = Obj("Top", detail);
		Label("LabelTitle", detailTop);
		Label("LabelCreate", detailTop);
		GameObject body = ScrollList("Scroll View", Obj("Base", Obj("ScrollPanel", detailTop)));
		Label("LabelBody", body);
		Button("ButtonBack", detailTop, managerObject, "onPressDetailBack");

		Set(manager, "labelStroageCount", Label("LabelStorageCount", top));
		Set(manager, "prefabInfo", Prefab(row));
		Set(manager, "labelNoInformation", Inactive("LabelNoInformation", contents));
		Set(manager, "ScrollView", ScrollList("ScrollView", contents));
		Set(manager, "Top", top);
		Set(manager, "TopLeft", topLeft);
		Set(manager, "TopDetail", detailTop);
		Set(manager, "DetailPanel", detail);
		Set(manager, "labelAttention", Label("LabelAttention", top).GetComponent<UILabel>());
		Set(manager, "SpriteZenvono", link);
	}

	// ---- RankingMenu: InterfaceRanking and MenusRankingManager --------------------------------------

	// The ranking of one record (ranking/get_ranking, or the friends' ranking/get_friend_ranking),
	// twenty rows a page laid in the scene: the player's own place and record, the record buttons,
	// all or friends, the jump to the player's own place and its popup past rank 1000.
	static void RankingMenu()
	{
		GameObject contents = SubScreen("RankingMenu");
		GameObject faceObject = Obj("InterfaceRanking", contents);
		faceObject.AddComponent<UIPanel>();
		InterfaceRanking face = faceObject.AddComponent<InterfaceRanking>();
		MenusRankingManager layout = Obj("MenusRankingManager", contents).AddComponent<MenusRankingManager>();

		GameObject top = Obj("Top", contents);
		GameObject bottom = Obj("Bottom", contents);
		GameObject titleBar = Obj("TitleBar", contents);
		string[] records = { "max_attack", "max_combo", "total_combo", "total_overkill" };

		// The player: name, leader and equipment, place and the record shown.
		GameObject mine = Obj("MyInformation", top);
		foreach (string record in records) {
			Label("LabelNum", Obj(record, mine));
		}
		GameObject place = Sprite("Rank", mine);
		Label("Label", place);

		// The rows: the four records (one shown), name, place (a medal for the first three), the
		// leader's face and the equipment, each holding the player's id in its child's name.
		GameObject scroll = ScrollList("ScrollView", contents);
		for (int i = 1; i <= 20; i++) {
			GameObject row = Obj(i.ToString(), scroll);
			foreach (string record in records) {
				Label("LabelNum", Inactive(record, row));
			}
			Label("name", row);
			Sprite("Sprite", Label("rank", row));
			// A tap on the face or the equipment shows that player's leader or its equipment.
			GameObject faceButton = Button("Face", row, faceObject, "getUnitInformation");
			faceButton.AddComponent<UISprite>();
			Obj("Id", faceButton);
			GameObject equipButton = Button("Equip", row, faceObject, "getEquipInformation");
			equipButton.AddComponent<UISprite>();
			Obj("Id", equipButton);
		}
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelUserDetail", UserDetail());

		// The record buttons, all or friends, the jump to the player's place.
		string[,] buttons = {
			{ "spriteMaxCombo", "ButtonMaxCombo", "onClickMaxCombo" }, { "spriteTotalCombo", "ButtonTotalCombo", "onClickTotalCombo" },
			{ "spriteMaxDamage", "ButtonMaxAttack", "onClickMaxAttack" }, { "spriteTotalOverkill", "ButtonTotalOverkill", "onClickTotalOverkill" },
			{ "spriteAll", "ButtonAll", "ChangeAll" } };
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Set(face, buttons[i, 0], Button(buttons[i, 1], titleBar, faceObject, buttons[i, 2]).AddComponent<UISprite>());
		}
		Button("ButtonFriend", titleBar, faceObject, "onPressFriend");
		GameObject around = Button("ButtonPosition", top, faceObject, "ChangeRankAround");
		Button("ButtonUpdate", top, faceObject, "onPressUpdate");
		Button("ButtonHomeBack", bottom, faceObject, "onPressHomeBack");

		// The popup past rank 1000, scaled in by the code; the panel of a player out of the list.
		GameObject aroundError = ScaledPopup("AroundErrorPopUP", contents);
		Label("Label", aroundError);
		Button("ButtonClose", aroundError, faceObject, "onPressAroundErrorPopUPClose");

		Set(face, "m_labelName", Label("LabelName", mine).GetComponent<UILabel>());
		Set(face, "m_SpriteFace", Sprite("SpriteFace", mine).GetComponent<UISprite>());
		Set(face, "m_SpriteEquip", Sprite("SpriteEquip", mine).GetComponent<UISprite>());
		Set(face, "m_ScrollView", scroll);
		Set(face, "m_RankObject", place);
		Set(face, "m_MyInformation", mine);
		Set(face, "m_SortButton", Pager(bottom, faceObject));
		Set(face, "m_RankingType", Sprite("RankingType", titleBar).GetComponent<UISprite>());
		Set(face, "m_RankingType2", Sprite("RankingType2", titleBar).GetComponent<UISprite>());
		// The weekly ranking's reward list and arrows; the screen opens the overall ranking.
		Set(face, "spriteReward", Inactive("SpriteReward", top));
		Set(face, "SpriteBtnRight", Inactive("SpriteBtnRight", titleBar));
		Set(face, "SpriteBtnLeft", Inactive("SpriteBtnLeft", titleBar));
		Set(face, "RankingBtnPosition", around);
		Set(face, "AroundErrorPopUP", aroundError);
		Set(face, "NoUserErrorPanel", Inactive("NoUserErrorPanel", contents));
		Set(face, "labelTitle", Label("LabelTitle", titleBar).GetComponent<UILabel>());
		Set(layout, "Top", top);
		Set(layout, "Bottom", bottom);
		Set(layout, "TitleBar", titleBar);
	}

	// ---- OtherHelp: InterfaceHelp ----------------------------------------------------------------

	// Help: four categories, each a page of topics (a button named after its m_help_smalls id,
	// titled as its m_help_middles row), a topic's text in the detail, and the inquiry page.
	static readonly int[][] HelpTopics = { new int[] { 1, 2 }, new int[] { 3, 4 }, new int[] { 5 }, new int[] { 6 } };
	static readonly string[] HelpTitles = { "", "ゲームの進め方", "スタミナについて", "バトルの基本", "スキルについて", "パーティの組み方", "ステータスの見方" };

	static void OtherHelp()
	{
		GameObject contents = SubScreen("OtherHelp");
		GameObject faceObject = Obj("InterfaceHelp", contents);
		InterfaceHelp face = faceObject.AddComponent<InterfaceHelp>();

		// The first panel: the categories, the inquiry and the way home.
		GameObject panel = Obj("Panel", contents);
		string[] categories = { "onPressButtonToBase", "onPressButtonToBattle", "onPressButtonToFormation", "onPressButtonToParameter" };
		foreach (string category in categories) {
			Button("Button" + category.Substring("onPressButtonTo".Length), panel, faceObject, category);
		}
		Button("ButtonInquiry", panel, faceObject, "onPressInquiry");
		Button("ButtonHomeBack", panel, faceObject, "onPressHomeBack");

		// The category pages, one shown at a time.
		GameObject popup = Inactive("PopupPanel", contents);
		GameObject pages = Obj("Base", popup);
		for (int i = 0; i < HelpTopics.Length; i++) {
			GameObject page = Inactive((i + 1).ToString(), pages);
			foreach (int topic in HelpTopics[i]) {
				GameObject button = Button(topic.ToString(), page, faceObject, "onPressHelpDetail");
				Label("Label", button).GetComponent<UILabel>().text = HelpTitles[topic];
			}
		}
		Button("ButtonBack", popup, faceObject, "onPressBack");

		// A topic's text: its title, the scroll bar and the scrolled label.
		GameObject detail = Inactive("HelpDetail", contents);
		Label("title", detail);
		Obj("Scroll Bar", detail).AddComponent<UIScrollBar>();
		GameObject text = Label("Label", ScrollList("Scroll View", detail));
		text.AddComponent<BoxCollider>();
		Button("ButtonBack", detail, faceObject, "onPressHelpDetailBack");

		// The inquiry page: the support page, the ID copy and its popup.
		GameObject inquiry = Inactive("InquiryPopupPanel", contents);
		Button("ButtonSupport", inquiry, faceObject, "onPressInsuiryPlay");
		Button("ButtonIdCopy", inquiry, faceObject, "onPressIdCopy");
		Button("ButtonBack", inquiry, faceObject, "onPressInquiryBack");
		GameObject copied = Inactive("IDCopyPopup", contents);
		Button("ButtonOK", copied, faceObject, "onPressButtonToCopyOk");

		Set(face, "mPanel", panel);
		Set(face, "mPopupPanel", popup);
		Set(face, "mHelpDetail", detail);
		Set(face, "mInquiryPopupPanel", inquiry);
		Set(face, "IDCopyPopup", copied);
	}

	// ---- what several of these screens hold ---------------------------------------------------------

	// A sub-screen's root, named after its scene (the cache destroys it by that name when the next
	// sub-screen opens), and its contents.
	static GameObject SubScreen(string name)
	{
		GameObject root = Obj(name);
		root.AddComponent<SceneRoot>();
		return Obj("Contents", root);
	}

	// A scrolled list: its panel, and the spring that the code aims to scroll it to the top.
	static GameObject ScrollList(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UIPanel>();
		go.AddComponent<UIScrollView>();
		go.AddComponent<SpringPanel>().enabled = false;
		return go;
	}

	// The pager under a list: five page buttons (their labels say the page), first and last.
	static GameObject Pager(GameObject parent, GameObject target)
	{
		GameObject pager = Obj("SortButton", parent);
		for (int i = 1; i <= 5; i++) {
			GameObject page = Button(i.ToString(), pager, target, "onPressPage");
			page.AddComponent<UISprite>();
			Label("LabelPageNum", page);
		}
		Button("FirstSortButton", pager, target, "onPressFirstPage").AddComponent<UISprite>();
		Button("LastSortButton", pager, target, "onPressLastPage").AddComponent<UISprite>();
		return pager;
	}
}
