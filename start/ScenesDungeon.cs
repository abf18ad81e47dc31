// The dungeon select sub-screen, loaded into MainMenu: DungeonSelect on its root with the map,
// stage and unit panels, the event button, the popups and the prefabs it makes (map icons, stage
// and companion rows, list windows); FirstTutorial, which plays the first tutorial on it (or sends
// a player at the battle's step straight into the battle); InterfaceMenusDungeon, which starts the
// dungeon; DungeonCompainion, which keeps the companions; DungeonPartySelect, the party pages.
using UnityEngine;

public static partial class Scenes
{
	static void DungeonSelect()
	{
		GameObject root = Obj("DungeonSelect");
		root.AddComponent<SceneRoot>();
		// The sub-screen is an interface of its own (the windows read its height).
		root.AddComponent<UIRoot>().manualHeight = 960;
		DungeonSelect select = root.AddComponent<DungeonSelect>();

		// The map: the dungeon icons in a scroll view, and the event button that scrolls to the
		// day (or event) dungeon's icon.
		GameObject background = Obj("Background", root);
		GameObject panelMap = Obj("PanelMap", background);
		GameObject scrollMap = Obj("ScrollView", panelMap);
		scrollMap.AddComponent<UIPanel>();
		scrollMap.AddComponent<UIScrollView>();
		scrollMap.AddComponent<UICenterOnChild>().enabled = false;
		GameObject eventButton = Obj("EventButton", background);
		Button("SpriteDayEvent", eventButton, root, "OnPressDayEvent");
		Button("SpritePeriodEvent", eventButton, root, "OnPressDayEvent");

		// The stage and unit panels: the dungeon's background and description; the list window
		// is made in them from the window prefab.
		GameObject contents = Obj("Contents", root);
		GameObject panelStage = DungeonPanel("PanelStage", contents, "LabelRank", "LabelProg");
		GameObject panelUnit = DungeonPanel("PanelUnit", contents, "LabelStage", "LabelAction");

		FirstTutorialObject(root);
		GameObject companions = Obj("DungeonCompanion", root);
		companions.AddComponent<DungeonCompainion>();
		GameObject faceObject = Obj("InterfaceMenusDungeon", root);
		InterfaceMenusDungeon face = faceObject.AddComponent<InterfaceMenusDungeon>();
		GameObject party = PartySelect(root, faceObject, panelUnit);
		Set(face, "mPanelDungeonPartySelect", party);
		Set(face, "mRootDungeonSelect", root);
		// The details that the party's frames open (the player's own units and equipment, and the
		// companion's, asked of the server), and the sub-screen's camera, through which a
		// companion's row reads where it is held.
		Detail detail = Obj("PanelDetail", root).AddComponent<Detail>();
		Set(detail, "PanelLocalUserDetail", LocalDetailPanel());
		Set(detail, "PanelUserDetail", UserDetail());
		InterfaceCamera("SubMenuCamera", root);

		// The popups; their buttons are direct children, which the handlers close by the parent.
		GameObject noAct = Popup("PanelNoAct", root, "LabelTitle", "LabelMsg1", "LabelMsg2", "LabelCrystal");
		Button("ButtonYes", noAct, root, "OnPressButtonToYes");
		Button("ButtonNo", noAct, root, "OnPressButtonToNo");
		GameObject crystal = Popup("PanelCrystal", root);
		Button("ButtonShop", crystal, root, "OnPressButtonToShop");
		Button("ButtonClose", crystal, root, "OnPressButtonToClose");
		GameObject error = Popup("PanelError", root);
		string[,] errorButtons = {
			{ "ButtonUnitSell", "OnPressButtonToUnitSell" }, { "ButtonEquipSell", "OnPressButtonToEquipSell" },
			{ "ButtonUnitMix", "OnPressButtonToUnitMix" }, { "ButtonEquipMix", "OnPressButtonToEquipMix" },
			{ "ButtonExtension", "OnPressButtonToExtension" }, { "ButtonClose", "OnPressButtonToClose" } };
		for (int i = 0; i < errorButtons.GetLength(0); i++) {
			Button(errorButtons[i, 0], error, root, errorButtons[i, 1]);
		}
		GameObject noRank = Popup("PanelNoRank", root);
		Button("ButtonClose", noRank, root, "OnPressButtonToClose");
		GameObject panelEvent = Popup("PanelEvent", root, "LabelTitle", "LabelMsg");
		Button("SpriteClose", panelEvent, root, "closePanelEvent");
		Button("SpriteClose2", panelEvent, root, "closePanelEvent");
		Button("SpriteEdit", panelEvent, root, "toEdit");
		// The event dungeon's sub-dungeons, listed in Window/Mid.
		GameObject dekirumon = Inactive("PanelDekirumon", root);
		GameObject window = Obj("Window", dekirumon);
		Label("LabelTitle", Obj("Top", window));
		Obj("Mid", window);
		Button("ButtonClose", dekirumon, root, "closeSubDungeon");

		// The campaign and boost marks, shown by the code.
		GameObject campaign = Inactive("Campaign", root);
		Label("Label", Obj("GameObject", Obj("SpriteCpnBg", campaign)));
		GameObject boost = Inactive("Boost", root);
		Label("LabelTime", boost);

		Set(select, "panelMap", panelMap);
		Set(select, "panelStage", panelStage);
		Set(select, "panelUnit", panelUnit);
		Set(select, "eventButton", eventButton);
		Set(select, "panelPanelPartySelect", party);
		Set(select, "panelCrystal", crystal);
		Set(select, "panelError", error);
		Set(select, "panelNoAct", noAct);
		Set(select, "panelNoRank", noRank);
		Set(select, "panelEvent", panelEvent);
		Set(select, "scrollMap", scrollMap);
		Set(select, "panelDekirumon", dekirumon);
		Set(select, "prefabWindow", ListWindow());
		Set(select, "prefabDungeon", MapIconPrefab());
		Set(select, "prefabStage", ListRow<StagePanel>(new string[] { "TextName", "TextBattle" }, new string[] { "SpriteClear", "SpriteNew" }));
		// A companion's row takes the touch over its cell; held, it opens the detail of what it
		// is held on: the leader's face, at its left, or the equipment beside it.
		GameObject unitRow = ListRow<UnitPanel>(new string[] { "TextName", "TextHP", "TextATK" },
			new string[] { "SpriteFriend", "FriendSkill", "SpriteFace", "SpriteEquip" });
		unitRow.AddComponent<BoxCollider>().size = new Vector3(536f, 140f, 0f);
		unitRow.transform.Find("SpriteFace").localPosition = new Vector3(-181f, 0f, 0f);
		unitRow.transform.Find("SpriteEquip").localPosition = new Vector3(-67f, 0f, 0f);
		Set(select, "prefabUnit", unitRow);
		Set(select, "campaign", campaign);
		Set(select, "boost", boost);
	}

	// A stage or unit panel, hidden until the map gives way to it: the dungeon's background, its
	// nature icon and two lines of description, and its name at the top-left anchor.
	static GameObject DungeonPanel(string name, GameObject parent, string line1, string line2)
	{
		GameObject panel = Inactive(name, parent);
		Sprite("BgDungeon", panel);
		GameObject description = Obj("Description", panel);
		Sprite("ccNatureIcon", description);
		Label(line1, description);
		Label(line2, description);
		Label("LabelName", Obj("DungeonName", Obj("Anchor", panel)));
		return panel;
	}

	static GameObject Popup(string name, GameObject parent, params string[] labels)
	{
		GameObject popup = Inactive(name, parent);
		foreach (string label in labels) {
			Label(label, popup);
		}
		return popup;
	}

	// The party select: five party pages side by side (700 apart) in a scroll view that centres
	// on one, each with the seven units of its deck, the companion in the eighth frame and the
	// leaders' equipment, each a button to its detail (the tutorial turns their colliders off);
	// page dots, arrows and the party's number; go and back buttons.
	static GameObject PartySelect(GameObject root, GameObject face, GameObject panelUnit)
	{
		GameObject panel = Inactive("PanelPartySelect", root);
		DungeonPartySelect party = panel.AddComponent<DungeonPartySelect>();
		GameObject main = Obj("BackGroundEditMain", Obj("Background", panel));
		Button("SpriteButtonForward", main, face, "OnClickGoToDungeon");
		Button("SpriteButtonBack", main, face, "OnClickSelectBack");

		GameObject scroll = Obj("ScrollView", panel);
		scroll.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 700f, 600f);
		UIScrollView view = scroll.AddComponent<UIScrollView>();
		scroll.AddComponent<UICenterOnChild>();
		for (int page = 1; page <= 5; page++) {
			GameObject partyPage = Obj("Party" + page, scroll);
			partyPage.transform.localPosition = new Vector3(700f * (page - 1), 0f, 0f);
			Tween<TweenPosition>(partyPage);
			// A swipe on the page drags the scroll view.
			partyPage.AddComponent<UIDragScrollView>().scrollView = view;
			for (int slot = 1; slot <= 8; slot++) {
				GameObject frame = SpriteButton("DungeonSelect_UnitInfo" + slot, partyPage, face, slot < 8 ? "OnClickUnitButton" : "OnClickFriendUnitButton");
				frame.AddComponent<BoxCollider>();
				Label("LabelUnitId", frame);
				Label("LabelLv", frame);
				for (int star = 1; star <= 6; star++) {
					Obj("SpriteRare" + star, frame);
				}
				Set(party, "Party" + page + "UnitEdit_UnitInfo" + slot, frame);
			}
			GameObject equip = Obj("UnitEditEquip", partyPage);
			for (int n = 1; n <= 2; n++) {
				GameObject bg = SpriteButton("SpriteEquipBg" + n, equip, face, n == 1 ? "OnClickEquipButton" : "OnClickFriendEquipButton");
				bg.AddComponent<BoxCollider>();
				Label("LabelUnitId", bg);
				Label("LabelSkillId", bg);
				if (n == 2) {
					Label("LabelMemberId", bg);
				}
				Label("Label_SkillName" + n, equip);
				Label("Label_SkillExplain" + n, equip);
			}
			Set(party, "Party" + page + "UnitEditEquip", equip);
			Set(party, "Party" + page, partyPage);
			Set(party, "SpritePosDot" + page, Sprite("SpritePosDot" + page, panel));
		}
		Set(party, "ArrowLeft", Obj("ArrowLeft", panel));
		Set(party, "ArrowRight", Obj("ArrowRight", panel));
		Set(party, "mPanelUnit", panelUnit);
		Set(party, "mRootDungeonSelect", root);
		Set(party, "LabelStageTitle", Label("LabelStageTitle", panel));
		Set(party, "LabelStageSubTitle", Label("LabelStageSubTitle", panel));
		Set(party, "ccNatureIcon", Sprite("ccNatureIcon", panel));
		Set(party, "mLabelPartyNum", Label("LabelPartyNum", panel));
		return panel;
	}

	// The list window of the stage and unit panels: a title, a scroll view with its bar, and the
	// button rows (back and training for stages, back for units) whose clicks init sets.
	static GameObject ListWindow()
	{
		GameObject window = Obj("PanelWindow");
		window.AddComponent<DungeonSelectWindow>();
		Label("LabelTitle", Obj("Top", window));
		GameObject mid = Obj("Mid", window);
		BlankAtlasSprite("Mid", mid);
		Obj("ScrollView", mid).AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 536f, 540f);
		GameObject bar = Obj("ScrollBar", mid);
		bar.AddComponent<UIScrollBar>();
		GameObject barBackground = Obj("Background", bar);
		Sprite("sc_base", barBackground);
		Obj("sc_under", barBackground);
		Sprite("Foreground", bar);
		GameObject under = Obj("Under", window);
		GameObject stage = Obj("Stage", under);
		Obj("ButtonBack", stage).AddComponent<UIEventTrigger>();
		Sprite("ButtonUnit", stage).AddComponent<UIEventTrigger>();
		Obj("ButtonBack", Obj("Unit", under)).AddComponent<UIEventTrigger>();
		return Prefab(window);
	}

	// A dungeon's icon on the map (MapIcon, named by the code after the dungeon): its picture,
	// the line to the next dungeon, and its name, rank and clears.
	static GameObject MapIconPrefab()
	{
		GameObject icon = Obj("MapIcon");
		icon.AddComponent<UIPanel>();
		icon.AddComponent<MapIcon>();
		Tween<TweenAlpha>(icon);
		Sprite("SpriteIcon", icon);
		BlankAtlasSprite("SpriteLine", icon);
		GameObject panel = Obj("Panel", icon);
		foreach (string label in new string[] { "LabelName", "TitleRank", "TitleClear", "LabelRank", "LabelClear" }) {
			Label(label, panel);
		}
		return Prefab(icon);
	}

	// A row of a list window: a stage's (StagePanel: its name and battles, the cleared and new
	// marks) or a companion's (UnitPanel, named by the code after the member: name, HP and ATK of
	// the leader, the friend marks, the leader's face and equipment).
	static GameObject ListRow<T>(string[] labels, string[] sprites) where T : Component
	{
		GameObject row = Obj(typeof(T).Name);
		row.AddComponent<T>();
		GameObject text = Obj("Label", row);
		foreach (string label in labels) {
			Label(label, text);
		}
		foreach (string sprite in sprites) {
			Sprite(sprite, row);
		}
		return Prefab(row);
	}

	// A sprite whose atlas data the code reads (borders): it shows a sprite of a blank atlas.
	static GameObject BlankAtlasSprite(string name, GameObject parent)
	{
		GameObject go = Sprite(name, parent);
		UISprite sprite = go.GetComponent<UISprite>();
		sprite.atlas = Resources.Load<UIAtlas>("Atlases/" + name);
		sprite.spriteName = sprite.atlas.spriteList[0].name;
		return go;
	}

	// ---- the first tutorial (FirstTutorial), on the screen that plays it -------------------------

	// FirstTutorial and its table of clips (eANIM order), each named by its number when the code
	// makes it. A clip's end event (FirstTutorialAnimation.animationFinished) marks an in-clip
	// played or removes an out-clip; the navigator pictures of the home tutorial (0 to 7) carry it
	// on a named child, and the cursors (16 to 35) and pointers (71 to 74) loop. The message
	// windows hold the label that the text types into and its arrow; the navigator windows a
	// "menu"; the bonus window its three texts; the battle cursors the arrows taken away one by one.
	static GameObject FirstTutorialObject(GameObject parent)
	{
		GameObject go = Obj("FirstTutorial", parent);
		FirstTutorial tutorial = go.AddComponent<FirstTutorial>();
		string[] navis = { "Tutorial_15-01_navi002", "Tutorial_15-02_navi006", "Tutorial_15-03_navi004", "Tutorial_15-04_navi005" };
		GameObject[] table = new GameObject[82];
		for (int i = 0; i < table.Length; i++) {
			GameObject clip = Obj(i.ToString());
			if (i <= 7) {
				TutorialClipEnd(Obj(navis[i / 2] + (i % 2 == 0 ? "_in" : "_out"), clip));
			} else if ((i < 16 || i > 35) && (i < 71 || i > 74)) {
				TutorialClipEnd(clip);
			}
			if (i <= 7 || i == 79 || i == 80) {
				Obj("menu", clip);
			}
			if (i == 8 || i == 39 || i == 41) {
				Label("Label", clip);
				Inactive("Tutorial_message_01_in_yazirusi_on", clip);
			}
			if (i == 77 || i == 78) {
				GameObject bonus = Obj("Tutorial_window_15_10_bonus_" + (i == 77 ? "in" : "out"), clip);
				for (int n = 1; n <= 3; n++) {
					Label("txt0" + n, bonus);
				}
			}
			if (i == 17 || i == 21) {
				for (int n = 1; n <= 5; n++) {
					Obj(string.Format("Tutorial_cursol_battle_{0:D2}-0{1}", i == 17 ? 1 : 5, n), clip);
				}
			}
			table[i] = Prefab(clip);
		}
		Set(tutorial, "animTable", table);
		return go;
	}

	static void TutorialClipEnd(GameObject clip)
	{
		clip.AddComponent<FirstTutorialAnimation>();
		ClipEnd(clip, "animationFinished", 0.5f);
	}
}
