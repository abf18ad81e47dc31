// The quest sub-screen (home's quest button), loaded into MainMenu, and the QuestResult scene. Quest
// holds the top page (QuestTopManager: the navigator, the friends recruiting, the quest tutorial),
// the in-quest page of a request under way (QuestInManager), and the pages of the top's buttons:
// receive a request (QuestReceiveManager), join another's (QuestCoopManager), the clears
// (QuestConfirmManager), and their event versions (QuestEvent*Manager) for a running request
// event, chosen by InterFaceQuest; QuestManager shows the top or the in-quest page, QuestTitleBar
// steps back. QuestResult shows a request failed at its time-over (QuestFailureManager), whose
// panel the raid battle's result shows too; the battle's result shows a cleared request with
// ResultQuestManager's panel (QuestClear).
using UnityEngine;

public static partial class Scenes
{
	// ---- Quest: QuestManager, InterFaceQuest, QuestTitleBar and the pages --------------------------

	static void Quest()
	{
		GameObject contents = SubScreen("Quest");
		GameObject faceObject = Obj("InterFaceQuest", contents);
		InterFaceQuest face = faceObject.AddComponent<InterFaceQuest>();
		QuestManager quest = Obj("QuestManager", contents).AddComponent<QuestManager>();

		// The title bar: back to the top page from a page, home from the top.
		GameObject titleBar = Button("TitleBar", contents, null, "onPressGoQuestTitle");
		titleBar.AddComponent<UISprite>();
		titleBar.AddComponent<BoxCollider>();
		QuestTitleBar back = titleBar.AddComponent<QuestTitleBar>();

		GameObject topPage = QuestTop(contents, faceObject, titleBar);
		GameObject inPage = QuestIn(contents, titleBar);

		// The running request events, a banner each, when more than one runs.
		GameObject campaigns = Inactive("CampaignListPanel", contents);
		campaigns.AddComponent<UIPanel>();
		GameObject listBase = Obj("Base", Obj("ScrollPanel", Obj("WindowBase", campaigns)));
		Obj("Scroll View", listBase).AddComponent<UIPanel>();
		Obj("Scroll Bar", listBase).AddComponent<UIPanel>();
		GameObject banner = Obj("Banner");
		Inactive("Indicator", banner);
		Sprite("SpriteBanner", banner).AddComponent<UIButtonMessage>().functionName = "onPressBanner";
		Label("Label_Time", banner);

		GameObject receivePage = Inactive("ReceivePage", contents);
		QuestReceiveList<QuestReceiveManager>(receivePage, "QuestReceiveManager", faceObject);
		GameObject eventReceivePage = Inactive("EventReceivePage", contents);
		QuestReceiveList<QuestEventReceiveManager>(eventReceivePage, "MenusQuestReceiveManager", faceObject);
		GameObject coopPage = Inactive("CoopPage", contents);
		GameObject coop = QuestCoopList<QuestCoopManager>(coopPage);
		GameObject eventCoopPage = Inactive("EventCoopPage", contents);
		GameObject eventCoop = QuestCoopList<QuestEventCoopManager>(eventCoopPage);
		GameObject confirmPage = Inactive("ConfirmPage", contents);
		QuestClears<QuestConfirmManager>(confirmPage);
		GameObject eventConfirmPage = Inactive("EventConfirmPage", contents);
		QuestClears<QuestEventConfirmManager>(eventConfirmPage);

		// A player's leader in the in-quest page (its rows' faces and equipment).
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelUserDetail", UserDetail());

		Set(quest, "Top", topPage.transform.Find("Top").gameObject);
		Set(quest, "TopPage", topPage);
		Set(quest, "QuestInPage", inPage);
		GameObject top = topPage.transform.Find("Top").gameObject;
		GameObject bottom = topPage.transform.Find("Bottom").gameObject;
		Set(face, "TopPage", topPage);
		Set(face, "ConfirmPage", confirmPage);
		Set(face, "EventConfirmPage", eventConfirmPage);
		Set(face, "CoopPage", coopPage);
		Set(face, "EventCoopPage", eventCoopPage);
		Set(face, "ReceivePage", receivePage);
		Set(face, "EventReceivePage", eventReceivePage);
		Set(face, "Titlebar", titleBar);
		Set(face, "QuestCoopManager", coop);
		Set(face, "QuestEventCoopManager", eventCoop);
		Set(face, "LabelCharacterComment", top.transform.Find("LabelCharacterComment").gameObject);
		Set(face, "EventButton", bottom.transform.Find("ButtonEvent").gameObject);
		Set(face, "Button01Edit", bottom.transform.Find("ButtonReceive").gameObject);
		Set(face, "Button02Training", bottom.transform.Find("ButtonCoop").gameObject);
		Set(face, "Button03LimitBreak", bottom.transform.Find("ButtonConfirm").gameObject);
		Set(face, "CampaignListPanel", campaigns);
		Set(face, "BannerPrefab", Prefab(banner));
		Set(back, "TopPage", topPage);
		Set(back, "ConfirmPage", confirmPage);
		Set(back, "CoopPage", coopPage);
		Set(back, "ReceivePage", receivePage);
		Set(back, "QuestTopManager", topPage.transform.Find("QuestTopManager").gameObject);
		Set(back, "EventConfirmPage", eventConfirmPage);
		Set(back, "EventReceivePage", eventReceivePage);
		Set(back, "EventCoopPage", eventCoopPage);
		Set(back, "CampaignListPanel", campaigns);
	}

	// The top page: the navigator and her line (the friends recruiting, request/index), the boost
	// and the campaign flip, the buttons to the pages (receive, co-op, clears) and to the running
	// request event, the error popup and, until its row is stored, the quest tutorial.
	static GameObject QuestTop(GameObject contents, GameObject face, GameObject titleBar)
	{
		GameObject page = Inactive("TopPage", contents);
		GameObject managerObject = Obj("QuestTopManager", page);
		QuestTopManager manager = managerObject.AddComponent<QuestTopManager>();

		GameObject top = Obj("Top", page);
		GameObject comment = Label("LabelCharacterComment", top);
		GameObject recruiting = Label("LabelCharacterCommentRequestCount", top);
		recruiting.SetActive(false);
		GameObject count = Inactive("RequestCount", top);
		Label("LabelRequestCount", count);
		GameObject commentBg = Sprite("CharacterCommentBg", top);
		Tween<TweenScale>(commentBg);
		GameObject character = Sprite("CharacterSprite", top);
		Tween<TweenPosition>(character);
		Tween<TweenAlpha>(character);
		GameObject questBg = Sprite("QuestBg", top);
		Tween<TweenScale>(questBg);
		GameObject boost = Inactive("Boost", top);
		Label("LabelTime", boost);
		GameObject campaign = QuestCampaign(top, manager);

		GameObject bottom = Obj("Bottom", page);
		string[,] buttons = {
			{ "ButtonReceive", "onPressQuestReceive" }, { "ButtonCoop", "onPressQuestCoop" },
			{ "ButtonConfirm", "onPressQuestConfirm" }, { "ButtonEvent", "onPressQuestEventReceive" } };
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Button(buttons[i, 0], bottom, face, buttons[i, 1]).AddComponent<UISprite>();
		}
		GameObject eventButton = bottom.transform.Find("ButtonEvent").gameObject;
		eventButton.SetActive(false);

		Set(manager, "InterFaceQuest", face);
		Set(manager, "m_Tutorial", Tutorial(page, "EndQuestTutorial", "Tutorial/Quest"));
		Set(manager, "m_RequestCount", count);
		Set(manager, "m_LabelCharacterComment", comment);
		Set(manager, "m_LabelCharacterCommentRequestCount", recruiting);
		Set(manager, "Top", top);
		Set(manager, "Bottom", bottom);
		Set(manager, "TitleBar", titleBar);
		Set(manager, "ErrorPopup", QuestError(page, managerObject));
		Set(manager, "EventButton", eventButton);
		Set(manager, "CharacterCommentBg", commentBg);
		Set(manager, "CharacterSprite", character);
		Set(manager, "QuestBg", questBg);
		Set(manager, "QuestReceive", campaign);
		Set(manager, "boost", boost);
		return page;
	}

	// The campaign flip: its card turns half-way (TweenRotation) and, turned, shows the next text.
	static GameObject QuestCampaign(GameObject parent, MonoBehaviour manager)
	{
		GameObject campaign = Obj("QuestCampaign", parent);
		GameObject card = Obj("GameObject", campaign);
		Tween<TweenRotation>(card).onFinished.Add(new EventDelegate(manager, "ChangeViewQuestCampaign"));
		Label("Label", card);
		return campaign;
	}

	// A page's error popup: its text, and the OK that the code aims at going home or at closing.
	static GameObject QuestError(GameObject parent, GameObject target)
	{
		GameObject popup = Inactive("ErrorPopup", parent);
		GameObject bg = Obj("Sprite_PopupBG", popup);
		Label("LabelTitle", bg);
		Label("LabelFix", bg);
		Button("SpriteButtonOk", bg, target, "onPressErrorPopupOk");
		return popup;
	}

	// A list of requests (the receive and co-op pages): rows named 0 to 9 in a scroll view sprung
	// to its top, each flipping (two TweenScales) between the request's detail and its rewards.
	static GameObject QuestRow(string name, string button, string handler, GameObject target)
	{
		GameObject row = Obj(name);
		GameObject detail = Obj("Detail", row);
		TweenScale shrink = Tween<TweenScale>(detail);
		shrink.to = Vector3.zero;
		shrink.duration = 0.2f;
		TweenScale grow = Tween<TweenScale>(detail);
		grow.from = Vector3.zero;
		grow.duration = 0.2f;
		GameObject quest = Obj("QuestDetail", detail);
		Labels(quest, "Label_Title", "Label_GetFame", "Label_Reward");
		Button(button, quest, target, handler).AddComponent<UISprite>();
		GameObject reward = Inactive("RewardDetail", detail);
		foreach (string sprite in new string[] { "Sprite_First_Reward", "Sprite_Reward1", "Sprite_Reward2", "Sprite_Reward3" }) {
			Sprite(sprite, reward);
		}
		Sprite("Sprite_Attribute", row);
		Sprite("Sprite_Enemy", row);
		Sprite("Sprite_Stamp", row);
		return row;
	}

	// The list's frame: "Top/Scroll" with the detail and reward switches and the scroll view.
	static GameObject QuestScroll(GameObject page, GameObject manager)
	{
		GameObject scroll = Obj("Scroll", Obj("Top", page));
		Button("Sprite_Detail", scroll, manager, "OnPressButtonReward").AddComponent<UISprite>();
		Button("Sprite_Reward", scroll, manager, "OnPressButtonDetail").AddComponent<UISprite>();
		GameObject listBase = Obj("Base", Obj("ScrollPanel", scroll));
		Obj("Scroll Bar", listBase).AddComponent<UIScrollBar>();
		return ScrollList("Scroll View", listBase);
	}

	// The previous and next rank of a list, greyed and without collider when out of reach.
	static void QuestPager(GameObject parent, GameObject manager, MonoBehaviour component)
	{
		foreach (string name in new string[] { "Sprite_ButtonBack", "Sprite_ButtonNext" }) {
			GameObject button = Button(name, parent, manager, name == "Sprite_ButtonBack" ? "onPressButtonBack" : "onPressButtonNext");
			button.AddComponent<UISprite>();
			button.AddComponent<BoxCollider>();
			Set(component, name, button);
		}
	}

	// A request's popup: its title, rewards, boss, clear status and the page's buttons.
	static GameObject QuestPopup(GameObject parent, GameObject manager, string[,] buttons)
	{
		GameObject popup = Inactive("PopupPanel", parent);
		GameObject window = Obj("OptionPopUP", popup);
		GameObject status = Obj("QuestStatus", window);
		Labels(Obj("QuestDetail", Obj("Detail", status)), "Label_Title", "Label_GetFame", "Label_Reward");
		Sprite("Sprite_Attribute", status);
		Sprite("Sprite_Enemy", status);
		Sprite("Sprite_Stamp", status);
		Labels(status, "Label_ClearStatus", "LabelJoinPeople", "Label_RequireRank");
		Labels(window, "LabelLimitPeople", "LabelLimitTime");
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Button(buttons[i, 0], window, manager, buttons[i, 1]).AddComponent<UISprite>();
		}
		return popup;
	}

	// The receive pages: the requests of a rank (rows laid in the scene) or of the running event
	// (rows of a prefab); a row's receive button opens its popup, whose OK posts request/receive,
	// with everyone or friends only told; too little stamina offers the recovery (a gem) or the
	// shop.
	static void QuestReceiveList<T>(GameObject page, string name, GameObject face) where T : MonoBehaviour
	{
		GameObject managerObject = Obj(name, page);
		T manager = managerObject.AddComponent<T>();
		GameObject scroll = QuestScroll(page, managerObject);
		if (manager is QuestReceiveManager) {
			for (int i = 0; i < 10; i++) {
				QuestRow(i.ToString(), "Sprite_ButtonReceive", "onPressReceipt", managerObject).transform.parent = scroll.transform;
			}
			QuestPager(page, managerObject, manager);
		} else {
			Set(manager, "EventQuestPrefab", Prefab(QuestRow("Quest", "Sprite_ButtonReceive", "onPressReceipt", null)));
		}
		GameObject popup = QuestPopup(page, managerObject, new string[,] {
			{ "ButtonOk", "onPressPopupOk" }, { "ButtonBack", "onPressPopupBack" },
			{ "Sprite_Button_All", "onPressAll" }, { "Sprite_Button_Friend", "onPressFriend" } });
		GameObject noAct = Inactive("PanelNoAct", page);
		Label("LabelCrystal", noAct);
		Buttons(noAct, managerObject, new string[,] { { "ButtonYes", "OnPressButtonToYes" }, { "ButtonNo", "OnPressButtonToNo" } });
		GameObject crystal = Inactive("PanelCrystal", page);
		Buttons(crystal, managerObject, new string[,] { { "ButtonShop", "OnPressButtonToShop" }, { "ButtonClose", "OnPressButtonToClose" } });
		Button("ButtonBack", page, managerObject, "onPressBack");

		Set(manager, "ScrollView", scroll);
		Set(manager, "Lavel_Title", Label("Lavel_Title", page).GetComponent<UILabel>());
		Set(manager, "PopupPanel", popup);
		Set(manager, "Sprite_Button_All", popup.transform.Find("OptionPopUP/Sprite_Button_All").gameObject);
		Set(manager, "Sprite_Button_Friend", popup.transform.Find("OptionPopUP/Sprite_Button_Friend").gameObject);
		Set(manager, "Top", page.transform.Find("Top").gameObject);
		Set(manager, "ErrorPopup", QuestError(page, managerObject));
		Set(manager, "PanelNoAct", noAct);
		Set(manager, "PanelCrystal", crystal);
		Set(manager, "QuestCampaign", QuestCampaign(page, manager));
	}

	// The co-op pages: the others' requests of a band of ranks (request/rank_list), ten rows with
	// who recruits, the rank asked, who may join and the time left; a row's button opens its
	// popup, whose OK joins (request/cooperation).
	static GameObject QuestCoopList<T>(GameObject page) where T : MonoBehaviour
	{
		GameObject managerObject = Obj(typeof(T).Name, page);
		T manager = managerObject.AddComponent<T>();
		GameObject scroll = QuestScroll(page, managerObject);
		for (int i = 0; i < 10; i++) {
			GameObject row = QuestRow(i.ToString(), "Sprite_ButtonCooperate", "onPressCooperate", managerObject);
			row.transform.parent = scroll.transform;
			GameObject quest = row.transform.Find("Detail/QuestDetail").gameObject;
			Labels(quest, "Label_Recipient", "Label_RequireRank", "Label_JoinLimit");
			Label("Label_LimitTime", quest).AddComponent<CountDown>();
			Inactive("Sprite_Friend", row);
			Inactive("Sprite_Boost", row);
		}
		if (manager is QuestCoopManager) {
			QuestPager(page, managerObject, manager);
		}
		Button("ButtonBack", page, managerObject, "onPressBack");
		Set(manager, "Label_NoRequest", Inactive("Label_NoRequest", page));
		Set(manager, "ScrollView", scroll);
		Set(manager, "PopupPanel", QuestPopup(page, managerObject, new string[,] { { "ButtonOk", "onPressOk" }, { "ButtonBack", "onPressPopupBack" } }));
		Set(manager, "Top", page.transform.Find("Top").gameObject);
		Set(manager, "ErrorPopup", QuestError(page, managerObject));
		return managerObject;
	}

	// The clears' pages: the ranks (or the running events) with their count of clears, and a
	// rank's (or event's) requests, each stamped once cleared.
	static void QuestClears<T>(GameObject page) where T : MonoBehaviour
	{
		GameObject managerObject = Obj(typeof(T).Name, page);
		T manager = managerObject.AddComponent<T>();
		GameObject anchor = Obj("TopAnchor", Obj("GUIPanel", page));
		GameObject[] scrolls = { Obj("Scroll1", anchor), Inactive("Scroll2", anchor) };
		GameObject[] views = new GameObject[2];
		for (int s = 0; s < 2; s++) {
			views[s] = ScrollList("Scroll View", Obj("Base", Obj("ScrollPanel", scrolls[s])));
			for (int i = 0; i < 10; i++) {
				GameObject row = Obj(i.ToString(), views[s]);
				if (s == 0) {
					row.SetActive(false);
					Labels(row, "Label_Title", "Label_Clear", "Label_Percent", "Label_All");
					Button("ButtonReceipt", row, managerObject, "onPressReceipt");
				} else {
					Labels(row, "Label_Title", "Label_GetFame", "Label_Reward");
					Sprite("Sprite_Attribute", row);
					Sprite("Sprite_Enemy", row);
					Sprite("Sprite_Stamp", row);
				}
			}
		}
		Button("ButtonBack", page, managerObject, "onPressBack");
		Set(manager, "Scroll1", scrolls[0]);
		Set(manager, "Scroll2", scrolls[1]);
		Set(manager, "ScrollView", views[0]);
		Set(manager, "ScrollView2", views[1]);
		if (manager is QuestConfirmManager) {
			Set(manager, "LabelQuestClearCount", Label("LabelQuestClearCount", anchor).GetComponent<UILabel>());
			Set(manager, "Label_Title", Label("Label_Title", anchor).GetComponent<UILabel>());
			QuestPager(scrolls[1], managerObject, manager);
		} else {
			Set(manager, "Label_Title1", Label("Label_Title1", scrolls[0]).GetComponent<UILabel>());
			Set(manager, "Label_Title2", Label("Label_Title2", scrolls[1]).GetComponent<UILabel>());
		}
	}

	// The in-quest page: the time left, the boss with its HP, the requester's row ("0") and the
	// helpers' rows (a prefab), their status and the battle log in a popup; the go button (into
	// the raid battle, or the rising again), the escape (request/cancel), the recovery by a gem,
	// and the popup of the time run out, whose OK goes to QuestResult.
	static GameObject QuestIn(GameObject contents, GameObject titleBar)
	{
		GameObject page = Inactive("QuestInPage", contents);
		GameObject managerObject = Obj("QuestInManager", page);
		QuestInManager manager = managerObject.AddComponent<QuestInManager>();

		GameObject top = Obj("Top", page);
		Label("Label_Time", top);
		GameObject boss = Obj("Boss", page);
		Sprite("Sprite_Enemy", boss);
		Sprite("Sprite_Attribute", boss);
		Labels(boss, "Label_Title", "Label_GetFame", "Label_Reward", "Label_HP");
		Sprite("Sprite_HPGage", boss);

		GameObject scroll = ScrollList("ScrollView", page);
		GameObject row = QuestMember("0", managerObject);
		row.transform.parent = scroll.transform;
		GameObject helper = QuestMember("QuestInCooper", null);

		// The popup of the members' status and of the battle log.
		GameObject popup = Inactive("PopupPanel", page);
		GameObject status = Obj("UserStatus", popup);
		GameObject statusView = Obj("ScrollView", status);
		statusView.AddComponent<UIScrollView>();
		GameObject battleLog = Obj("BattleLog", popup);
		GameObject logView = Obj("ScrollView", battleLog);
		Button("ButtonOk", popup, managerObject, "onPressBattleLogPopupWindowOk");
		string[][] logs = {
			new string[] { "QuestInBattleLogNormalDamage", "Label_Combo", "Label_Damage", "Label_MonsterName", "Label_Name", "Label_Time" },
			new string[] { "QuestInBattleLogSkillDamage", "Label_Name", "Label_Damage", "Label_SkillName" },
			new string[] { "QuestInBattleLogSkillRecovery", "Label_Name", "Label_Damage", "Label_SkillName" },
			new string[] { "QuestInBattleLogSkillDescription", "Label_Name", "Label_SkillName", "Label_Description" },
			new string[] { "QuestInBattleLogSkillLeader", "Label_Name", "Label_SkillName", "Label_Description" } };
		foreach (string[] log in logs) {
			GameObject entry = Obj(log[0]);
			Sprite("Sprite_Unitface", entry);
			for (int i = 1; i < log.Length; i++) {
				Label(log[i], entry);
			}
			Set(manager, log[0], Prefab(entry));
		}

		Buttons(page, managerObject, new string[,] {
			{ "ButtonStatus", "onPressUserStatus" }, { "ButtonBattleLog", "onPressBattleLog" }, { "ButtonGo", "onPressGo" } });
		GameObject escape = Button("SpriteButtonEscape", page, managerObject, "onPressEscape");
		GameObject cancel = Inactive("CancelPopupPanel", page);
		Buttons(cancel, managerObject, new string[,] { { "ButtonYes", "onPressEscapeYes" }, { "ButtonNo", "onPressEscapeNo" } });
		GameObject end = Inactive("EndPopupPanel", page);
		Button("ButtonOk", end, managerObject, "onPressEndPopupOk");
		GameObject recovery = Inactive("PanelRecovery", page);
		Label("LabelCrystal", recovery);
		Buttons(recovery, managerObject, new string[,] { { "ButtonYes", "onPressRecoveryYes" }, { "ButtonNo", "onPressRecoveryNo" } });
		GameObject crystal = Inactive("PanelCrystal", page);
		Button("ButtonOk", crystal, managerObject, "onPressCrystalOk");

		Set(manager, "Top", top);
		Set(manager, "PopupPanel", popup);
		Set(manager, "CancelPopupPanel", cancel);
		Set(manager, "EndPopupPanel", end);
		Set(manager, "Boss", boss);
		Set(manager, "ScrollView", scroll);
		Set(manager, "QuestInCooperPrefab", Prefab(helper));
		Set(manager, "PopupBattleLogScrollView", logView);
		Set(manager, "PopupUserStatusScrollView", statusView);
		Set(manager, "UserStatus", status);
		Set(manager, "BattleLog", battleLog);
		Set(manager, "SpriteButtonEscape", escape);
		Set(manager, "PanelRecovery", recovery);
		Set(manager, "ErrorPopup", QuestError(page, managerObject));
		Set(manager, "TitleBar", titleBar);
		Set(manager, "PanelCrystal", crystal);
		return page;
	}

	// A member's row in the quest: the leader's face and equipment (their first child takes the
	// member's id, which a tap on them shows), name, HP, damage, power and the wait to rise again.
	static GameObject QuestMember(string name, GameObject manager)
	{
		GameObject row = Obj(name);
		row.AddComponent<UIDragScrollView>();
		Obj("Id", Button("Sprite_Unitface", row, manager, "onPressUnit").AddComponent<UISprite>().gameObject);
		Obj("Id", Button("Sprite_Equip", row, manager, "onPressEquip").AddComponent<UISprite>().gameObject);
		Labels(row, "Label_Name", "Label_Hp", "Label_TotalDamage", "Label_TotalPower", "Label_Type");
		Label("Label_Reborn", Obj("Reborn", row)).AddComponent<QuestInCountDown>();
		return row;
	}

	// ---- QuestResult: a request failed at its time-over -------------------------------------------

	static void QuestResult()
	{
		SceneLoaderObject();
		GameObject root = UIRootObject();
		QuestFailure().transform.parent = root.transform;
		Set(Obj("PanelDetail", root).AddComponent<Detail>(), "PanelUserDetail", UserDetail());
	}

	// The failure's panel (QuestFailureManager under "Top", which the scene's height moves): shown
	// once the time_over answer (or the battle's result) is in, the player's row and a row a helper
	// (a prefab that slides in), the boss, and the buttons home, to the party edit and to training.
	// The scene holds it; the raid battle's result makes it a prefab.
	static GameObject QuestFailure()
	{
		GameObject root = Obj("QuestFailure");
		GameObject managerObject = Obj("QuestFailureManager", Obj("Top", root));
		QuestFailureManager manager = managerObject.AddComponent<QuestFailureManager>();
		GameObject panel = Inactive("PanelFailure", root);
		GameObject scroll = Obj("Scroll View", Obj("Base", Obj("ScrollPanel", Obj("Scroll", Obj("Top", panel)))));
		QuestResultRow("0", scroll);
		GameObject helper = QuestResultRow("QuestResult", null);
		helper.transform.Find("Sprite_Unitface").gameObject.AddComponent<UIButtonMessage>().functionName = "onPressUnit";
		Buttons(panel, managerObject, new string[,] {
			{ "ButtonHome", "onPressBackHome" }, { "ButtonEdit", "onPressToEdit" }, { "ButtonTraining", "onPressToTraining" } });
		Set(manager, "PanelFailure", panel);
		Set(manager, "QuestResultPrefab", Prefab(helper));
		Set(manager, "Boss", QuestResultBoss(panel));
		return root;
	}

	// The clear's panel of a raid battle's result (ResultQuestManager): the rows, the boss, the
	// fame, money and gacha points got; its home button hands on to the result's rewards.
	static GameObject QuestClear()
	{
		GameObject root = Obj("QuestClear");
		ResultQuestManager manager = root.AddComponent<ResultQuestManager>();
		GameObject scroll = Obj("Scroll View", Obj("Base", Obj("ScrollPanel", Obj("Scroll", root))));
		QuestResultRow("0", scroll);
		Button("ButtonHome", root, root, "onPressBackHome");
		GameObject alert = Obj("BossAlert");
		Sprite("Boss_Alert_Boss_Alert_01", alert);
		Sprite("Boss_Alert_Boss_Alert_02", alert);
		Set(manager, "QuestResultPrefab", Prefab(QuestResultRow("QuestResult", null)));
		Set(manager, "Boss", QuestResultBoss(root));
		Set(manager, "LabelFame", Label("LabelFame", root).GetComponent<UILabel>());
		Set(manager, "LabelMoney", Label("LabelMoney", root).GetComponent<UILabel>());
		Set(manager, "LabelGacha", Label("LabelGacha", root).GetComponent<UILabel>());
		Set(manager, "Quest_Result_Win_00", Obj("Quest_Result_Win_00", root));
		Set(manager, "animBossAlert", Prefab(alert));
		return Prefab(root);
	}

	// A member's row of a result, sliding in (TweenPosition).
	static GameObject QuestResultRow(string name, GameObject parent)
	{
		GameObject row = Obj(name, parent);
		Tween<TweenPosition>(row);
		Sprite("Sprite_Unitface", row);
		Labels(row, "Label_Name", "Label_TotalDamage", "Label_Contribution", "Label_MaxCombo", "Label_Type");
		return row;
	}

	static GameObject QuestResultBoss(GameObject parent)
	{
		GameObject boss = Obj("Boss", parent);
		Sprite("Sprite_Enemy", boss);
		Labels(boss, "Label_Title", "Label_GetFame", "Label_Reward");
		return boss;
	}

	// ---- the raid battle's parts, in the Dungeon scene (ScenesBattle.cs) --------------------------

	// The raid battle's windows (Battle): before the first fight the members' (popupQBMember: the
	// request's name, boss, HP and rewards over a window of member rows), during it the situation or
	// the log (popupQBLog, from the shuffle panel's buttons); a row's leader opens its detail.
	static void QuestBattleWindows(GameObject main)
	{
		Battle battle = main.transform.Find("PanelBattle").GetComponent<Battle>();
		GameObject shuffle = main.transform.Find("PanelShuffle").gameObject;
		GameObject member = Inactive("PopupQBMember", main);
		GameObject memberBase = Obj("PanelBase", member);
		Labels(memberBase, "TitleHP", "TitleGold", "TitleFame", "TextTitle", "TextHP", "TextGold", "TextFame");
		Sprite("SpriteBoss", memberBase);
		GameObject log = Inactive("PopupQBLog", main);
		Label("LabelTitle", Obj("PanelBase", log));
		Button("ccBattleLog", shuffle, battle.gameObject, "OnPressToBattleLog");
		Button("ccBattleUser", shuffle, battle.gameObject, "OnPressToBattleUser");
		Set(main.transform.Find("../PanelPopup/PanelDetail").GetComponent<Detail>(), "PanelUserDetail", UserDetail());

		// The window: its tabs (the situation, the log), its close, and its rows' list with a bar.
		GameObject window = Obj("QBWindow");
		window.AddComponent<QBWindow>();
		GameObject tabs = Obj("Top", window);
		foreach (string name in new string[] { "ButtonUser", "ButtonLog" }) {
			GameObject tab = Sprite(name, tabs);
			tab.AddComponent<UIEventTrigger>();
			tab.AddComponent<BoxCollider>();
		}
		Obj("ButtonClose", Obj("Under", window)).AddComponent<UIEventTrigger>();
		GameObject mid = Obj("Mid", window);
		Sprite("Mid", mid).GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlases/Quest");
		Obj("ScrollView", mid).AddComponent<UIPanel>();
		GameObject bar = Obj("ScrollBar", mid);
		bar.AddComponent<UIScrollBar>();
		GameObject barBack = Obj("Background", bar);
		Sprite("sc_base", barBack);
		Obj("sc_under", barBack);
		Sprite("Foreground", bar);
		Prefab(window);

		Set(battle, "popupQBMember", member);
		Set(battle, "popupQBLog", log);
		Set(battle, "prefabQBWMember", window);
		Set(battle, "prefabQBWLog", window);
		Set(battle, "prefabQBPMenber", QuestBattleRow<QBPMember>("TitleHP", "TitleAtk", "TitleRank", "TextName", "TextHP", "TextAtk", "TextRank"));
		Set(battle, "prefabQBPUser", QuestBattleRow<QBPUser>("TitleHP", "TitleAtk", "TitleDmg", "TextName", "TextHP", "TextAtk", "TextDmg"));
		Set(battle, "prefabQBPLog", QuestBattleRow<QBPLog>("TextName", "TextTime", "TextTitle", "TextMessage"));
	}

	// A row of the raid battle's windows: the member's leader face (and equipment, but in the log),
	// each opening its detail, and its labels.
	static GameObject QuestBattleRow<T>(params string[] labels) where T : MonoBehaviour
	{
		GameObject row = Obj(typeof(T).Name);
		row.AddComponent<T>();
		Button("SpriteFace", row, row, "onPressUnitIcon").AddComponent<UISprite>();
		if (typeof(T) != typeof(QBPLog)) {
			Button("SpriteEquip", row, row, "onPressEquipIcon").AddComponent<UISprite>();
		}
		Labels(row, labels);
		return Prefab(row);
	}

	// PanelMain's popups of the raid battle (its popupPanelList's 10 to 12): the party fallen (its
	// revive filled by BattleMenu), the boss down (who struck last; OK goes to the result) and the
	// time over (its clip, then OK goes to the failure's result).
	static GameObject[] QuestBattlePopups(GameObject popups, GameObject main)
	{
		GameObject gameOver = Inactive("PopupQBGameOver", popups);
		GameObject complete = ScalePopup("PopupQBComplete", popups, "LabelTitle", "TitleName", "LabelName");
		Sprite("SpriteFace", complete);
		Button("ButtonOK", complete, main, "OnPressQBComplete").AddComponent<BoxCollider>();
		GameObject timeOver = Popup("PopupQBTimeOver", popups);
		Button("ButtonOK", timeOver, main, "OnPressQBReturn").AddComponent<BoxCollider>();
		// Its clip (after the battle's time-over check) ends in the popup.
		GameObject clip = Obj("TimeOver");
		DungeonClip(clip, 1f);
		Set(main.GetComponent<PanelMain>(), "animTimeOver", Prefab(clip));
		return new GameObject[] { gameOver, complete, timeOver };
	}
}

