// The unit screens reached from MainMenu: the unit menu (UnitMenu) with its tutorial, the party
// edit (UnitEdit), the unit and equipment lists (UnitList from the unit menu, OtherList from the
// other menu), and the detail panel of an owned unit or equipment that they open. Each builder
// makes what the screen's own classes look up, as Scenes.cs does for the start chain.
using UnityEngine;

public static partial class Scenes
{
	// ---- UnitMenu: the unit hub, its buttons and the unit tutorial --------------------------------

	static void UnitMenu()
	{
		GameObject contents = SubScreen("UnitMenu");
		GameObject faceObject = Obj("InterfaceMenusUnitMenu", contents);
		InterfaceMenusUnitMenu face = faceObject.AddComponent<InterfaceMenusUnitMenu>();

		// The title bar, which UnitMenu moves for the screen's height.
		GameObject gui = Obj("GUIPanel", contents);
		Label("Label", gui);
		Set(contents.AddComponent<global::UnitMenu>(), "GUIPanel", gui);

		// The background and the navigator, who come in as the menu opens; her line changes in a
		// training campaign, whose notice shows then.
		GameObject bg = Sprite("UnitMenuBg", contents);
		Tween<TweenScale>(bg);
		GameObject character = Sprite("CharacterSprite", contents);
		Tween<TweenPosition>(character);
		Tween<TweenAlpha>(character);
		character.AddComponent<UnitMenuCharacter>();
		GameObject comment = Sprite("CharacterCommentBg", character);
		Tween<TweenScale>(comment);
		Label("CharacterComment", comment);
		GameObject campaign = Inactive("TrainingCampaign", contents);
		Label("Label", Obj("GameObject", campaign));

		// The menu's buttons, each switching to its sub-screen.
		GameObject buttons = Obj("ButtonList", contents);
		string[,] names = {
			{ "ButtonEdit", "OnClickButtonEdit" }, { "ButtonTraining", "OnClickButtonTraining" }, { "ButtonLimitBreak", "OnClickButtonLimitBreak" },
			{ "ButtonSell", "OnClickButtonSell" }, { "ButtonList", "OnClickButtonList" }, { "ButtonBack", "OnClickButtonBack" } };
		for (int i = 0; i < names.GetLength(0); i++) {
			Button(names[i, 0], buttons, faceObject, names[i, 1]);
		}

		// The unit tutorial, shown until its row (t_tutorials type 3) is stored; its end shows the
		// buttons again.
		GameObject tutorial = Tutorial(contents, "EndUnitTutorial", "Tutorial/UnitMenu");
		Set(tutorial.GetComponent<TutorialManager>(), "ButtonList", buttons);

		Set(face, "m_Tutorial", tutorial);
		Set(face, "UnitMenuBg", bg);
		Set(face, "CharacterSprite", character);
		Set(face, "CharacterCommentBg", comment);
		Set(face, "TrainingCampaign", campaign);
		Set(face, "ButtonList", buttons);
	}

	// ---- UnitEdit: the five parties, the lists to pick from, the detail --------------------------

	// Each party page shows seven unit slots and the leader's equipment; a slot tapped opens the
	// unit list (its equipment, the equipment list) behind a fade, a frame picked there goes into
	// the slot and the party is posted (formation/exec_select_main). A swipe pages the parties,
	// a long press opens the detail. Taps, holds and swipes are read by the screen's InputManager;
	// the frames' press (UIButtonMessage on OnPress) tells the manager which frame it was.
	static void UnitEdit()
	{
		GameObject contents = SubScreen("UnitEdit");
		GameObject managerObject = Obj("MenusUnitEditManager", contents);
		UnitEditManager m = managerObject.AddComponent<UnitEditManager>();
		GameObject faceObject = Obj("InterfaceMenusUnitEdit", contents);
		InterFaceMenusUnitEdit face = faceObject.AddComponent<InterFaceMenusUnitEdit>();
		Obj("InputManager", contents).AddComponent<InputManager>();

		// The page dots, the party's name and the arrows.
		GameObject page = Obj("PageScroll", contents);
		for (int i = 1; i <= 5; i++) {
			Sprite("SpriteDot" + i, page).GetComponent<UISprite>().spriteName = "unitmake_pageposion_1";
		}
		GameObject partyNum = Label("LabelPartyNum", page);
		GameObject arrowLeft = Sprite("SpriteArrowLeft", page);
		GameObject arrowRight = Sprite("SpriteArrowRight", page);
		Set(m, "mObjectPageScroll", page);
		Set(m, "mLabelPartyNum", partyNum);
		Set(m, "mSpriteArrowLeft", arrowLeft);
		Set(m, "mSpriteArrowRight", arrowRight);

		// The parties, one page each: the shown one at 0, the others off to the right; a page slides
		// with its TweenPosition, whose end lets the next swipe in.
		GameObject editMain = Obj("PanelEditMain", contents);
		for (int p = 1; p <= 5; p++) {
			GameObject party = Obj("Party" + p, editMain);
			party.transform.localPosition = new Vector3(700f, 0f, 0f);
			Tween<TweenPosition>(party).onFinished.Add(new EventDelegate(m, "OnFinishMoveParty"));
			for (int s = 1; s <= 7; s++) {
				Press(Frame("UnitEdit_UnitInfo" + s, party), faceObject, "OnClickTapOrTapAndHoldButton");
			}
			GameObject equip = Obj("UnitEdit_EquipX", party);
			Label("Label_SkillName1", equip);
			Label("Label_SkillExplain1", equip);
			Sprite("SpriteLock", equip);
			GameObject equipBg = Sprite("SpriteEquipBg1", equip);
			Label("LabelUnitId", equipBg);
			Press(equipBg, faceObject, "OnClickTapOrTapAndHoldButton");
			Set(m, "mObjectParty" + p, party);
		}
		Set(m, "mPanelEditMain", editMain);

		GameObject status = Obj("PartyStatus", contents);
		Labels(status, "LabelCost", "LabelHp", "LabelRare", "LabelAtkFire", "LabelAtkWater", "LabelAtkEarth", "LabelAtkWind");
		Set(m, "mObjectPartyStatus", status);

		// The lists to pick from, hidden until a slot is tapped; the fade between the pages ends in
		// OnFinishTweenBlind.
		GameObject unitPanel = Inactive("PanelUnitList", contents);
		GameObject unitScroll = ScrollList("UnitListScrollView", unitPanel);
		GameObject equipPanel = Inactive("PanelEquipList", contents);
		GameObject equipScroll = ScrollList("EquipListScrollView", equipPanel);
		GameObject fade = Inactive("SpriteFade", contents);
		fade.AddComponent<UISprite>();
		TweenAlpha blind = Tween<TweenAlpha>(fade);
		blind.duration = 0.3f;
		blind.onFinished.Add(new EventDelegate(face, "OnFinishTweenBlind"));
		GameObject listed = Frame("UnitEdit_ListedUnitInfo", null);
		Press(listed, null, null);
		Set(m, "UnitFramePrefab", Prefab(listed));
		Set(m, "mPanelUnitList", unitPanel);
		Set(m, "mPanelEquipList", equipPanel);
		Set(m, "UnitListScrollView", unitScroll);
		Set(m, "EquipListScrollView", equipScroll);
		Set(m, "mSpriteFade", fade);
		Set(m, "InterfaceMenusUnitEdit", faceObject);

		// The bars, with the title and back, the decide button, and on a list page its sorts, its
		// attribute or skill filters and the remove button.
		GameObject[] bars = ListBars(contents, faceObject, m);
		Button("ButtonBack", bars[0], faceObject, "OnClickBack");
		Button("ButtonDecide", bars[1], faceObject, "OnClickPartyDecide");
		Button("ButtonRemove", bars[1].transform.Find("GUIUnitList").gameObject, faceObject, "OnClickRemoveButton");
		Button("ButtonRemove", bars[1].transform.Find("GUIEquipList").gameObject, faceObject, "OnClickRemoveButton");
		Set(face, "mMenusUnitEditManager", managerObject);
		Set(face, "mUnitListGui", bars[1].transform.Find("GUIUnitList").gameObject);
		Set(face, "mEquipListGui", bars[1].transform.Find("GUIEquipList").gameObject);

		// The detail of a unit or equipment (a long press), and the question asked on leaving when
		// the party changed and was not posted.
		GameObject detail = LocalDetailPanel();
		Set(m, "panelLocalUserDetail", detail);
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelLocalUserDetail", detail);
		GameObject popup = Obj("Popup", contents);
		GameObject decide = Inactive("PanelDecide", popup);
		Button("ButtonYes", decide, managerObject, "OnClickButtonToYes");
		Button("ButtonNo", decide, managerObject, "OnClickButtonToNo");
	}

	// ---- UnitList and OtherList: every owned unit or equipment on its frame -----------------------

	// The unit menu's list: UnitListManager sorts and filters the frames as its buttons say (through
	// InterfaceMenusUnitList), and a frame tapped opens its detail, where the lock is posted.
	static void UnitList()
	{
		ListContents(SubScreen("UnitList"));
	}

	// The other menu's list: the same list, with the two groups of MenusListManager and InterFaceList
	// (its attribute buttons, which filter the list too, and its sort window), one shown as
	// LISTDECISION says. The equipment group holds the list's blind: its fade plays as the group
	// shows and ends in OnFinishTweenBlind, which turns the list to the equipment.
	static void OtherList()
	{
		GameObject contents = SubScreen("OtherList");
		UnitListManager list = ListContents(contents);
		GameObject listFace = contents.transform.Find("InterfaceMenusUnitList").gameObject;
		GameObject faceObject = Obj("InterFaceList", contents);
		InterFaceList face = faceObject.AddComponent<InterFaceList>();
		MenusListManager groups = Obj("MenusListManager", contents).AddComponent<MenusListManager>();

		GameObject unitGroup = Obj("GroupUnitList", contents);
		string[] attributes = { "all", "fire", "water", "earth", "wind" };
		foreach (string attribute in attributes) {
			string name = char.ToUpper(attribute[0]) + attribute.Substring(1);
			GameObject button = SpriteButton("property_" + attribute, unitGroup, faceObject, "OnClickProperty" + name);
			UIButtonMessage filter = button.AddComponent<UIButtonMessage>();
			filter.target = listFace;
			filter.functionName = "OnClickAttribute" + name;
			Set(face, "mProperty" + name, button);
		}
		GameObject sortButton = SpriteButton("SortButton", unitGroup, faceObject, "OnClickSortButton");
		GameObject sortWindow = Obj("SortWindow", unitGroup);
		Tween<TweenPosition>(sortWindow);
		string[] sorts = { "New", "Old", "RareHigh", "RareLow", "CostHigh", "CostLow", "AtkHigh", "AtkLow", "HPHigh", "HPLow" };
		foreach (string sort in sorts) {
			Button("Sort" + sort, sortWindow, faceObject, "OnClickSortButton" + sort);
		}

		GameObject equipGroup = Inactive("GroupEquipList", contents);
		GameObject blind = Sprite("PanelFade", equipGroup);
		TweenAlpha fade = blind.AddComponent<TweenAlpha>();
		fade.duration = 0.3f;
		fade.onFinished.Add(new EventDelegate(listFace.GetComponent<InterfaceMenusUnitList>(), "OnFinishTweenBlind"));
		Set(list, "mPanelFade", blind);

		Set(groups, "mGroupUnitList", unitGroup);
		Set(groups, "mGroupEquipList", equipGroup);
		Set(face, "mGroupUnitList", unitGroup);
		Set(face, "mGroupEquipList", equipGroup);
		Set(face, "mSortWindow", sortWindow);
		Set(face, "mSortButton", sortButton);
		Set(face, "mBlack", Inactive("Black", contents));
	}

	// The list screen in contents, its buttons and frames sending to InterfaceMenusUnitList.
	static UnitListManager ListContents(GameObject contents)
	{
		GameObject managerObject = Obj("MenusUnitListManager", contents);
		UnitListManager m = managerObject.AddComponent<UnitListManager>();
		GameObject faceObject = Obj("InterfaceMenusUnitList", contents);
		InterfaceMenusUnitList face = faceObject.AddComponent<InterfaceMenusUnitList>();
		Obj("InputManager", contents).AddComponent<InputManager>();

		// The bars: the title (back to the unit menu), the tabs, the sorts and the filters.
		GameObject[] bars = ListBars(contents, faceObject, m);
		Button("ButtonTitle", bars[0], faceObject, "OnClickTitleBar");
		Button("ButtonUnit", bars[0], faceObject, "OnClickUnit");
		Button("ButtonEquip", bars[0], faceObject, "OnClickEquip");
		Set(face, "mUnitManager", managerObject);
		Set(face, "mGroupUnitAttributeList", bars[1].transform.Find("GUIUnitList").gameObject);
		Set(face, "mGroupEquipAttributeList", bars[1].transform.Find("GUIEquipList").gameObject);

		// The two lists, each a scroll view that UnitListPanelManager fits to the screen; the frames
		// (one prefab for units, one for equipment) mark a party's member.
		string[] kinds = { "Unit", "Equip" };
		foreach (string kind in kinds) {
			GameObject panel = Obj("Panel" + kind + "List", contents);
			panel.AddComponent<UnitListPanelManager>();
			GameObject scroll = ScrollList("ScrollView", panel);
			GameObject frame = Frame("Training_ListedUnitInfo", null);
			Press(frame, null, null);
			Inactive("SpriteParty", frame);
			Set(m, "mPanel" + kind + "List", panel);
			Set(m, kind + "ListScrollView", scroll);
			Set(m, kind + "FramePrefab", Prefab(frame));
		}
		Set(m, "mInterfaceMenusUnitSell", faceObject);
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelLocalUserDetail", LocalDetailPanel());
		return m;
	}

	// The top and bottom bars of a unit screen's lists, in contents, with the fields of manager (a
	// UnitEditManager or UnitListManager) that name them: the title, each list's sort and order
	// buttons (top), its attribute or skill filters and the count held (bottom); buttons send to face.
	static GameObject[] ListBars(GameObject contents, GameObject face, object manager)
	{
		GameObject top = Obj("GUIPanelTop", contents);
		Label("Label", Obj("Titlebar", top));
		GameObject bottom = Obj("GUIPanelBottom", contents);
		string[] kinds = { "Unit", "Equip" };
		foreach (string kind in kinds) {
			string suffix = kind == "Unit" ? "" : "Equip";
			GameObject sorts = Inactive("GUI" + kind + "List", top);
			Set(manager, "mSprite" + kind + "SortOption", SpriteButton("SpriteSortOprion", sorts, face, "OnClickSortOption" + suffix));
			Set(manager, "mSprite" + kind + "HighRow", SpriteButton("SpriteHightRow", sorts, face, "OnClickHighRow" + suffix));
			GameObject filters = Inactive("GUI" + kind + "List", bottom);
			string[] names = kind == "Unit" ? new string[] { "All", "Fire", "Water", "Earth", "Wind" } : new string[] { "All", "Def", "Atk", "Heal", "Help" };
			foreach (string name in names) {
				string sprite = (kind == "Unit" ? "SpriteAttribute_" : "SpriteSkill_") + name.ToLower();
				GameObject button = SpriteButton(sprite, filters, face, (kind == "Unit" ? "OnClickAttribute" : "OnClickSkill") + name);
				Set(manager, "mSprite" + kind + "Attribute" + name, button);
			}
			Set(manager, "mLabel" + kind + "HavingText", Label("Label" + kind + "Having", filters));
		}
		Set(manager, "GUIPanelTop", top);
		Set(manager, "GUIPanelBottom", bottom);
		return new GameObject[] { top, bottom };
	}

	// The detail panel of an owned unit or equipment, a prefab: PanelLocalDetailManager, on its
	// child, fills it and slides it in; its header holds the name and stars, the lock (posted on a
	// tap) and its notices, the ways to training and limit break and the back button, its footer
	// the numbers of a unit (Footer/Unit) or of an equipment (Footer/Equip).
	static GameObject LocalDetailPanel()
	{
		GameObject panel = DetailPanel<PanelLocalDetailManager>("PanelLocalUserDetail");
		GameObject managerObject = panel.transform.Find("PanelLocalDetailManager").gameObject;
		GameObject header = panel.transform.Find("Header").gameObject;
		SpriteButton("SpriteLock", header, managerObject, "onPressLock");
		SpriteButton("SpriteUnLock", header, managerObject, "onPressLock");
		foreach (string notice in new string[] { "LabelLock", "LabelUnLock" }) {
			GameObject label = Inactive(notice, header);
			label.AddComponent<UILabel>();
			Tween<TweenAlpha>(label);
			Tween<TweenPosition>(label);
		}
		SpriteButton("SpriteToTraining", header, managerObject, "onPressTraining");
		SpriteButton("SpriteToLimitBreak", header, managerObject, "onPressToLimitbreak");
		Button("ButtonBack", header, managerObject, "MoveDetailLeft");
		Inactive("Indicator", Sprite("UnitEdit_DetailUnit", panel));
		GameObject footer = Obj("Footer", panel);
		string[] kinds = { "Unit", "Equip" };
		foreach (string kind in kinds) {
			GameObject part = Obj(kind, footer);
			Labels(part, "LabelLevel", "LabelCost", "LabelGenkaiToppa", "LabelSkillName", "LabelSkillExplain", "Label" + kind + "Explain");
			Sprite("Sprite" + kind + "ExplainBK", part);
			GameObject exp = Obj("Exp", part);
			Sprite("GageOn", Obj("ExpGage", exp));
			Label("LabelFameNumber", exp);
			SpriteButton("ButtonViewExplain", part, managerObject, "Show" + kind + "DetailExplain");
		}
		Labels(footer.transform.Find("Unit").gameObject, "LabelHp", "LabelAtk", "LabelSkillTurn");
		return Prefab(panel);
	}

	// ---- helpers of the unit screens ---------------------------------------------------------------

	// A unit or equipment frame as UnitUtil fills it: the face, the level, the stars, the lock, the
	// parameter and the id it stands for.
	static GameObject Frame(string name, GameObject parent)
	{
		GameObject frame = Sprite(name, parent);
		Labels(frame, "LabelLv", "LabelParam", "LabelUnitId");
		Stars(frame);
		Sprite("SpriteLock", frame);
		return frame;
	}

	// A detail panel that slides in (its TweenPosition), its manager T on a child of T's name, and
	// its header's name, stars and attribute (the gacha's detail of a master unit, the unit screens'
	// detail of an owned one).
	static GameObject DetailPanel<T>(string name) where T : Component
	{
		GameObject panel = Obj(name);
		Tween<TweenPosition>(panel);
		Obj(typeof(T).Name, panel).AddComponent<T>();
		GameObject header = Obj("Header", panel);
		GameObject nameRare = Obj("NameRare", header);
		Label("LabelUnitName", nameRare);
		Stars(nameRare);
		Sprite("SpriteAttribute", header);
		return panel;
	}

	static GameObject SpriteButton(string name, GameObject parent, GameObject target, string function)
	{
		GameObject go = Button(name, parent, target, function);
		go.AddComponent<UISprite>();
		return go;
	}

	// A frame's press sent to target's function (the frames' target and function are set by the
	// code for the frames it makes).
	static void Press(GameObject go, GameObject target, string function)
	{
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.trigger = UIButtonMessage.Trigger.OnPress;
		message.target = target;
		message.functionName = function;
	}
}
