// The screens that use up units and equipment, reached from the unit menu (and the gacha's full box
// popup): the training (UnitTraining: a base takes the materials' experience), the limit break
// (UnitLimitBreak: a base takes its materials for a higher level cap) and the sale (UnitSell). Each
// page holds its slots; a slot tapped fades to the list of the player's units or equipment (the
// frames' taps read by the screen's InputManager) and back. A training or limit break plays its
// effect (TrainingAnimationManager, LimitBreakAnimationManager: the clips' ends fired after a set
// time) before the base's result. Each builder makes what the screen's own classes look up.
using UnityEngine;

public static partial class Scenes
{
	// ---- UnitTraining: a base, up to ten materials, the cost and the experience they give ---------

	static void UnitTraining()
	{
		GameObject contents = SubScreen("UnitTraining");
		GameObject managerObject = Obj("MenusUnitTrainingManager", contents);
		UnitTrainingManager m = managerObject.AddComponent<UnitTrainingManager>();
		GameObject faceObject = Obj("InterfaceMenusUnitTraining", contents);
		InterfaceMenusUnitTraining face = faceObject.AddComponent<InterfaceMenusUnitTraining>();
		Set(face, "mTrainingManager", managerObject);
		Set(m, "mInterfaceMenusUnitTraining", faceObject);
		Obj("InputManager", contents).AddComponent<InputManager>();

		// The page: the base and material slots, the base's numbers, what the materials give
		// (experience, cost, skill-up chance, the player level's bonus) and the training button; the
		// alert of too little money.
		GameObject panel = SlotPanel("PanelTraining", contents, faceObject, m, true);
		Labels(panel.transform.Find("LabelPreResultParams").gameObject, "LabelTrainingExp", "LabelTrainingMoney", "LabelTrainingSkillUp", "LabelTrainingSkillUpPre", "LabelTrainingUp");
		Set(m, "mSpriteSozaiTitle", Sprite("SpriteSozaiTitle", panel));
		GameObject noMoney = Inactive("AlertNoMoney", contents);
		Button("ButtonNo", noMoney, managerObject, "OnPressButtonToNo");
		Set(m, "mAlertNoMoney", noMoney);

		// The lists with their bars: the count held, the materials' cost and experience, and OK.
		GameObject[] bars = TrainingBars(contents, face, m, "LabelUnitCountText", "LabelCost", "LabelExp");
		ListPanels(contents, face, m);
		// The detail of a frame held long (the frame found under the touch).
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelLocalUserDetail", LocalDetailPanel());

		GameObject anim = Obj("TrainingAnimationManager", contents);
		GameObject[] panels = MixEffect(contents, anim.AddComponent<TrainingAnimationManager>(), faceObject, bars[0]);
		Set(m, "mPanelEffect", panels[0]);
		Set(m, "mPanelResult", panels[1]);
	}

	// ---- UnitLimitBreak: a base, the materials that its kind and rarity take -----------------------

	// The manager is found by its name by the limit break's effect, and the effect hides the title
	// bar (ContentsLeft/GUIPanel/Top/Titlebar) while it plays.
	static void UnitLimitBreak()
	{
		GameObject contents = SubScreen("UnitLimitBreak");
		GameObject managerObject = Obj("UnitLimitBreakManager", contents);
		UnitLimitBreakManager m = managerObject.AddComponent<UnitLimitBreakManager>();
		GameObject faceObject = Obj("InterfaceMenusUnitLimitBreak", contents);
		InterfaceMenusUnitLimitBreak face = faceObject.AddComponent<InterfaceMenusUnitLimitBreak>();
		Set(face, "mLimitBreakManager", managerObject);
		Set(m, "mInterfaceMenusUnitTraining", faceObject);
		Obj("InputManager", contents).AddComponent<InputManager>();

		// The page: the base slot and the materials' slots (filled by the code), the base's numbers,
		// the experience, cost and limit count; the limit break button; the alerts of too few
		// materials and too little money.
		GameObject panel = SlotPanel("PanelLimitBreak", contents, faceObject, m, true);
		Labels(panel.transform.Find("LabelPreResultParams").gameObject, "LabelTrainingExp", "LabelTrainingMoney", "LabelLimitCount");
		foreach (string alert in new string[] { "AlertNoMaterial", "AlertNoMoney" }) {
			GameObject popup = Inactive(alert, contents);
			Button("ButtonNo", popup, managerObject, "OnPressButtonToNo");
			Set(m, "m" + alert, popup);
		}

		GameObject[] bars = TrainingBars(contents, face, m);
		ListPanels(contents, face, m);
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelLocalUserDetail", LocalDetailPanel());

		GameObject anim = Obj("LimitBreakAnimationManager", contents);
		GameObject[] panels = MixEffect(contents, anim.AddComponent<LimitBreakAnimationManager>(), faceObject, bars[0]);
		Set(m, "mPanelEffect", panels[0]);
		Set(m, "mPanelResult", panels[1]);
	}

	// ---- UnitSell: up to ten units or equipment, their price, the sale and its notice --------------

	// The page's unit and equipment buttons are in the top bar (ContentsLeft/GUIPanel/Top/GUISell),
	// where a long press on a slot reads which is shown.
	static void UnitSell()
	{
		GameObject contents = SubScreen("UnitSell");
		GameObject managerObject = Obj("UnitSellManager", contents);
		UnitSellManager m = managerObject.AddComponent<UnitSellManager>();
		GameObject faceObject = Obj("InterfaceMenusUnitSell", contents);
		InterfaceMenusUnitSell face = faceObject.AddComponent<InterfaceMenusUnitSell>();
		Set(face, "mSellManager", managerObject);
		Set(m, "mInterfaceMenusUnitSell", faceObject);
		Obj("InputManager", contents).AddComponent<InputManager>();

		GameObject[] bars = TrainingBars(contents, face, m, "LabelUnitCountText", "LabelCost", "LabelSellAttension");
		GameObject sell = Inactive("GUISell", bars[0]);
		Set(m, "mSpriteButtonUnit", SpriteButton("SpriteButtonUnit", sell, faceObject, "OnClickUnit"));
		Set(m, "mSpriteButtonEquip", SpriteButton("SpriteButtonEquip", sell, faceObject, "OnClickEquip"));

		// The page: the ten slots, the explanation, the total with its notices, the sell button and
		// the notice of the sale (its OK starts the page again).
		GameObject panel = Obj("PanelSell", contents);
		Slots(panel, faceObject, m, false);
		Set(m, "mLabelSellExplain", Label("LabelSellExplain", panel));
		GameObject result = Obj("Result", Obj("PageText", panel));
		Label("LabelSellGold", result);
		Inactive("LabelTrainingAttension", result);
		Inactive("LabelMaxAlert", result);
		GameObject button = SpriteButton("SpriteButtonSell", panel, faceObject, "OnClickSell");
		button.AddComponent<BoxCollider>();
		Set(m, "mSpriteButtonSell", button);
		GameObject popup = Inactive("PopUp", panel);
		Labels(popup, "LabelText1", "LabelText2");
		Button("ButtonOK", popup, faceObject, "OnClickPopUpOK");
		Set(m, "mPanelSell", panel);
		ListPanels(contents, face, m);

		// The detail of a unit or equipment held long: on the page through PanelDetail, on a list
		// made beside the manager.
		GameObject detail = LocalDetailPanel();
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelLocalUserDetail", detail);
		Set(m, "panelLocalUserDetail", detail);
	}

	// ---- what the three screens hold -----------------------------------------------------------------

	// A page's slots (DungeonSelect_UnitInfo00, the base, if withBase; 01 to 10 the materials or the
	// sale), their press sent to face (the screen's Update reads a tap or a hold on the pressed
	// one), set in the manager's fields.
	static void Slots(GameObject panel, GameObject face, object manager, bool withBase)
	{
		GameObject units = Obj("Units", panel);
		for (int i = withBase ? 0 : 1; i <= 10; i++) {
			GameObject slot = Frame("DungeonSelect_UnitInfo" + i.ToString("D2"), units);
			Press(slot, face, "OnClickUnitButton");
			Set(manager, i == 0 ? "mObjectTargetFrame" : "mObjectSozaiFrame" + i.ToString("D2"), slot);
		}
	}

	// The training's or limit break's page (name): the unit and equipment buttons on its
	// background, the slots, the explanation, the base's title and numbers (name, level, cost, HP,
	// ATK, experience and its bar), what the materials give (LabelPreResultParams, labels added
	// by the caller) and the button that posts.
	static GameObject SlotPanel(string name, GameObject contents, GameObject face, object manager, bool withBase)
	{
		GameObject panel = Obj(name, contents);
		GameObject background = Obj("Background", panel);
		Set(manager, "mSpriteButtonUnit", SpriteButton("SpriteButtonUnit", background, face, "OnClickChangeUnitPanel"));
		Set(manager, "mSpriteButtonEquip", SpriteButton("SpriteButtonEquip", background, face, "OnClickChangeEquipPanel"));
		Slots(panel, face, manager, withBase);
		Set(manager, "mLabelTrainingExplain", Label("LabelTrainingExplain", panel));
		Set(manager, "mSpriteTargetTitle", Sprite("SpriteTargetTitle", panel));
		GameObject bar = Obj("SpriteTargetParams", panel);
		Sprite("SpriteUnitExpBar", bar);
		Set(manager, "mSpriteTargetParams", bar);
		GameObject target = Obj("LabelTargetParams", panel);
		Labels(target, "LabelUnitName", "LabelUnitLevel", "LabelUnitCost", "LabelUnitHp", "LabelUnitAtk", "LabelUnitExp");
		Set(manager, "mLabelTargetParams", target);
		Set(manager, "mLabelPreResultParams", Obj("LabelPreResultParams", panel));
		GameObject power = SpriteButton("SpriteButtonTraining", panel, face, "OnClickPowerUp");
		power.AddComponent<BoxCollider>();
		Set(manager, "mSpriteButtonTraining", power);
		Set(manager, "mPanelTraining", panel);
		return panel;
	}

	// The bars (ContentsLeft/GUIPanel/Top and Bottom) with the unit screens' sorts and filters (the
	// filters' groups set in face's fields), the title bar (a tap goes back), and under each list's
	// filters the labels given and its OK (the picks taken to the page), greyed by the code until
	// something is picked.
	static GameObject[] TrainingBars(GameObject contents, MonoBehaviour face, object manager, params string[] labels)
	{
		GameObject gui = Obj("GUIPanel", Obj("ContentsLeft", contents.transform.parent.gameObject));
		GameObject[] bars = ListBars(gui, face.gameObject, manager);
		bars[0].name = "Top";
		bars[1].name = "Bottom";
		UIButtonMessage title = bars[0].transform.Find("Titlebar").gameObject.AddComponent<UIButtonMessage>();
		title.target = face.gameObject;
		title.functionName = "OnClickTitleBar";
		foreach (string kind in new string[] { "Unit", "Equip" }) {
			GameObject list = bars[1].transform.Find("GUI" + kind + "List").gameObject;
			Set(face, "mGroup" + kind + "AttributeList", list);
			if (labels.Length > 0) {
				Labels(list, labels);
				SpriteButton("SpriteButtonOK", list, face.gameObject, "OnClickSozaiOK").AddComponent<BoxCollider>();
			}
		}
		return bars;
	}

	// The unit and equipment lists, hidden until a slot is tapped: each a scroll view of frames
	// made from a prefab (a party member marked, a pick numbered; the code aims the frame's press
	// at the screen; its collider, the size of its cell, is what a long press finds under the
	// touch), and the fade between the page and a list, whose end is OnFinishTweenBlind.
	static void ListPanels(GameObject contents, MonoBehaviour face, object manager)
	{
		foreach (string kind in new string[] { "Unit", "Equip" }) {
			GameObject panel = Inactive("Panel" + kind + "List", contents);
			GameObject frame = Frame("Training_ListedUnitInfo", null);
			Press(frame, null, null);
			frame.AddComponent<BoxCollider>().size = new Vector3(140f, 140f, 0f);
			Inactive("SpriteParty", frame);
			Inactive("LabelNumber", frame).AddComponent<UILabel>();
			Inactive("SpriteNumber", frame);
			Set(manager, "mPanel" + kind + "List", panel);
			Set(manager, kind + "ListScrollView", ScrollList("ScrollView", panel));
			Set(manager, kind + "FramePrefab", Prefab(frame));
		}
		GameObject fade = Inactive("PanelFade", contents);
		fade.AddComponent<UISprite>();
		TweenAlpha blind = Tween<TweenAlpha>(fade);
		blind.duration = 0.3f;
		blind.onFinished.Add(new EventDelegate(face, "OnFinishTweenBlind"));
		Set(manager, "mPanelFade", fade);
	}

	// The effect of a training or limit break (anim, a TrainingAnimationManager or
	// LimitBreakAnimationManager, whose fields have the same names) and the result it ends on.
	// The effect's panel keeps its background (a tap ends the effect) and the experience gauge
	// (Gage/GageBar, TrainingGageBar); the clips put in it: the navigator's intro, the materials'
	// frames and their lights flying to the base, the level-up, the base before and after, the
	// success. The result: the base's name, stars and attribute, its numbers before and after,
	// and OK back to the page. Returns the effect's panel and the result's.
	static GameObject[] MixEffect(GameObject contents, MonoBehaviour anim, GameObject face, GameObject top)
	{
		GameObject effect = Inactive("PanelEffect", contents);
		Button("BackGround", effect, face, "OnClickEffectPanel");
		GameObject gage = Inactive("Gage", effect);
		GameObject bar = Sprite("GageBar", gage);
		TrainingGageBar gauge = bar.AddComponent<TrainingGageBar>();
		Set(gauge, "PrefabLvUp", Clip("Training_UnitMixStageLvup_Unit_Skillup_Intro_levelup", 0.5f));
		Set(gauge, "PrefabLvSkillUp", Clip("Training_UnitMixStageLvup_Unit_Skillup_Intro", 0.5f));

		GameObject intro = Clip("UnitLimitStage_Mix_Intro", 1f);
		Inactive("LabelNaviComment", intro).AddComponent<UILabel>();
		Obj("UnitLimitStage_Mix_Intro_05", intro);
		Set(anim, "PrefabInitFlush", intro);
		GameObject frames = Obj("UnitMixStage02");
		for (int i = 1; i <= 10; i++) {
			Sprite("UnitMixStage02_" + i.ToString("D2"), frames);
			Set(anim, "PrefabUnitMove" + i, Clip("UnitMixStage02_light" + i.ToString("D2"), 0.5f));
		}
		Set(anim, "PrefabUnitSetFrame", Prefab(frames));
		GameObject start = Obj("Training_UnitMixStageLvup_Unit_Start");
		Sprite("Training_UnitMixStageLvup_Unit_Start_Intro", start);
		Set(anim, "PrefabTrainingBase", Prefab(start));
		GameObject status = Obj("Training_UnitMixStageLvup_Unit_Status");
		Sprite("Training_UnitMixStageLvup_Unit_Status_Intro_01", status);
		GameObject after = Obj("Training_UnitMixStageLvup_Unit_Status_Intro_02", status);
		Sprite("SpriteGageBar", after);
		Labels(Obj("LabelList", after), "LabelLevel", "LabelLevelPost", "LabelExp", "LabelCost", "LabelHp", "LabelHpPost", "LabelAtk", "LabelAtkPost", "LabelSkillName", "LabelSkillTurn", "LabelSkillExplain");
		Set(anim, "PrefabTrainingBase2", Prefab(status));
		Set(anim, "PrefabMixSuccess", Prefab(Obj("Training_UnitMixStage_Success")));
		Set(anim, "PrefabMixSuccessGreat", Prefab(Obj("Training_UnitMixStage_GreatSuccess")));

		GameObject result = Inactive("PanelResult", contents);
		GameObject header = Obj("Header", result);
		Label("LabelUnitName", header);
		Stars(header);
		Sprite("SpriteAttribute", header);
		GameObject footer = Obj("Footer", result);
		Labels(footer, "LabelLevel", "LabelLevelArrow", "LabelLevelPost", "LabelExp", "LabelGenkaiToppa", "LabelCost", "LabelHp", "LabelHpPost", "LabelAtk", "LabelAtkPost",
			"LabelSkillName", "LabelSkillTurn", "LabelSkillExplain", "LabelUnitExplain");
		Sprite("SpriteUnitExpGage2", footer);
		Sprite("UnitEdit_DetailUnit", result);
		Button("ButtonOK", result, face, "OnClickGotoTraining");

		Set(anim, "PanelEffect", effect);
		Set(anim, "PanelResult", result);
		Set(anim, "ObjectGage", gage);
		Set(anim, "GUIPanelTop", top);
		return new GameObject[] { effect, result };
	}

	// A clip of the effect, a prefab that removes itself (SpriteAnimataionManager.Delete) once its
	// length has passed.
	static GameObject Clip(string name, float length)
	{
		GameObject go = Obj(name);
		go.AddComponent<SpriteAnimataionManager>();
		ClipEnd(go, "Delete", length);
		return Prefab(go);
	}
}
