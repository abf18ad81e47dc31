// The sub-screens of the books, awakening and the Dekirumon event, loaded into MainMenu: OtherBooks
// (InterFaceBook, BookManager), KakuseiMenu (Kakusei, KakuseiList, KakuseiStatus) and
// EventDekirumon. Each builder makes the objects that the screen's own classes look up, in the
// style of Scenes.cs.
using UnityEngine;

public static partial class Scenes
{
	// The book: a tab for units and one for equipment, the rarity and sort tabs, a page of sixteen
	// entries (paged by a swipe read by the InputManager) and an entry's detail.
	static void OtherBooks()
	{
		GameObject root = Obj("OtherBooks");
		root.AddComponent<SceneRoot>();
		Obj("InputManager", root).AddComponent<InputManager>();
		GameObject managerObject = Obj("BookManager", root);
		BookManager manager = managerObject.AddComponent<BookManager>();
		GameObject faceObject = Obj("InterFaceBook", root);
		Set(faceObject.AddComponent<InterFaceBook>(), "BookManager", managerObject);

		// The tabs, each named after its handler.
		GameObject tabs = Obj("Tabs", root);
		foreach (string tab in new string[] { "UnitBook", "EquipBook", "AttributeAll", "AttributeFire", "AttributeWater", "AttributeEarth",
			"AttributeWind", "SortFirst", "Sort01", "Sort02", "Sort03", "Sort04", "Sort05", "SortLast", "Explain" }) {
			Button("Button" + tab, tabs, faceObject, "OnClick" + tab);
		}

		GameObject list = Obj("PanelList", root);
		for (int i = 1; i <= 16; i++) {
			string name = string.Format("ListItem{0:D2}", i);
			GameObject item = Button(name, list, faceObject, "OnClick" + name);
			item.AddComponent<UISprite>();
			Label("LabelNo", item);
			Label("LabelUnitId", item);
			RarityStars(item);
		}

		// The detail: a tap on the picture hides or shows the information over it.
		GameObject detail = Obj("PanelDetail", root);
		Button("SpriteImage", detail, faceObject, "OnClickUnitDetailImage").AddComponent<UISprite>();
		Inactive("Indicator", detail);
		GameObject info = Obj("Info", detail);
		foreach (string label in new string[] { "LabelNo", "LabelName", "LabelAtk", "LabelHp", "LabelCost", "LabelExplain" }) {
			Label(label, info);
		}
		RarityStars(info);
		Button("ButtonBack", detail, faceObject, "OnClickUnitDetailBack");

		// The explanation, closed by its button; a tap on its background does nothing.
		GameObject explain = Obj("PanelExplain", root);
		Button("SpriteBG", explain, faceObject, "OnClickBG");
		Button("ButtonClose", explain, faceObject, "OnClickExplain");

		Set(manager, "mPanelList", list);
		Set(manager, "mPanelDetail", detail);
		Set(manager, "mPanelExplain", explain);
	}

	// Awakening: the list of the awakening units (a row a group, the player's units or the group's
	// first one, not got) and a unit's status page, where the player's points by attribute are
	// spent on its attack (fire), HP (water), rarity (earth) and skill (wind).
	static void KakuseiMenu()
	{
		GameObject root = Obj("KakuseiMenu");
		root.AddComponent<SceneRoot>();
		GameObject kakuseiObject = Obj("Kakusei", root);
		Kakusei kakusei = kakuseiObject.AddComponent<Kakusei>();
		GameObject titleBar = Obj("TitleBar", root);
		Label("Label", titleBar).GetComponent<UILabel>().text = "覚醒ユニット選択";
		Button("ButtonBack", titleBar, kakuseiObject, "onPressBack");

		GameObject listPanel = Obj("ListPanel", root);
		KakuseiList list = listPanel.AddComponent<KakuseiList>();
		GameObject scroll = Obj("ScrollView", listPanel);
		scroll.AddComponent<UIGrid>();
		// A row, named by the code after its unit; its click goes to Kakusei (set by the code).
		GameObject row = Obj("KakuseiListItem");
		row.AddComponent<UIButtonMessage>().functionName = "onPressUnit";
		Sprite("SpriteFaceIcon", row);
		Label("LabelName", row);
		Label("LabelNotGet", row);
		Label("LabelHp", Sprite("SpriteHp", row));
		Label("LabelAtk", Sprite("SpriteAtk", row));
		Label("LabelSkill", Sprite("SpriteSkill", row));
		RarityStars(Obj("Rare", row));
		Set(list, "kakuseiListPrefab", Prefab(row));
		Set(list, "ScrollView", scroll);
		Set(list, "KakuseiObject", kakuseiObject);

		GameObject statusPanel = Inactive("StatusPanel", root);
		KakuseiStatus status = statusPanel.AddComponent<KakuseiStatus>();
		GameObject page = Obj("ManaKakuseiStatus", statusPanel);
		GameObject unit = Obj("Unit", page);
		GameObject picture = Sprite("SpriteUnit", unit);
		Inactive("Mask", picture);
		Inactive("Indicator", picture);
		// After the gauges fill, the picture swells; its end goes on to the rarity and skill clips.
		TweenScale swell = Tween<TweenScale>(picture);
		swell.from = Vector3.one;
		swell.to = new Vector3(1.2f, 1.2f, 1f);
		swell.duration = 0.5f;
		swell.onFinished.Add(new EventDelegate(status, "statusScaleAnimeEnd"));
		RarityStars(Obj("Rare", unit));
		foreach (string label in new string[] { "LabelName", "LabelAtk", "LabelHp" }) {
			Label(label, unit);
		}
		Sprite("SpriteAttribute", unit);
		GameObject skill = Obj("Skill", unit);
		foreach (string label in new string[] { "LabelSkillName", "LabelSkillLv", "LabelSkillDescription" }) {
			Label(label, skill);
		}

		// A row a point type: the points held, the gauge (used/max) and the buttons, which send
		// their press and release with the row.
		GameObject mana = Obj("Mana", page);
		foreach (string type in new string[] { "ManaFire", "ManaWater", "ManaLand", "ManaWind" }) {
			GameObject points = Obj(type, mana);
			Label("LabelNum", points);
			Label("LabelStatus", points);
			Sprite("SpriteGageGreen", points);
			Sprite("SpriteGageBlue", points);
			foreach (string sign in new string[] { "Plus", "Minus" }) {
				GameObject button = Sprite("SpriteButton" + sign, points);
				button.AddComponent<BoxCollider>();
				PressMessage press = button.AddComponent<PressMessage>();
				press.target = statusPanel;
				press.argument = points;
				press.pressFunction = "onPress" + sign;
				press.releaseFunction = "onReleasePlusMinus";
			}
		}
		GameObject bottomButton = Obj("BottomButton", page);
		Button("SpriteCancel", bottomButton, statusPanel, "onPressCancel").AddComponent<UISprite>();
		Button("SpriteKakusei", bottomButton, statusPanel, "onPressKakuseiButton").AddComponent<UISprite>();
		foreach (Transform button in bottomButton.transform) {
			button.gameObject.AddComponent<BoxCollider>();
		}

		// The confirmation with the old and new values, and the other popups.
		GameObject confirm = Inactive("PopupConfirm", statusPanel);
		GameObject values = Obj("Status", confirm);
		foreach (string value in new string[] { "Atk", "Hp", "Rarity", "Skill" }) {
			GameObject line = Obj(value, values);
			Label("LabelMana", line);
			Label("LabelOld", line);
			Label("LabelNew", line);
		}
		Button("ButtonYes", confirm, statusPanel, "onPressKakuseiButtonYes");
		Button("ButtonNo", confirm, statusPanel, "onPressKakuseiButtonNo");
		GameObject cancel = Inactive("PopupCancel", statusPanel);
		Button("ButtonYes", cancel, statusPanel, "onPressCancelYes");
		Button("ButtonNo", cancel, statusPanel, "onPressCancelNo");
		GameObject overCost = Inactive("PopupOverCost", statusPanel);
		Button("ButtonEdit", overCost, statusPanel, "onPressOverCostToEdit");
		Button("ButtonCancel", overCost, statusPanel, "onPressOverCostCacnel");

		// The sparkles over the gauges, and the rarity and skill clips, which end by deleting themselves.
		foreach (string effect in new string[] { "EffectATK", "EffectHP", "EffectRarity", "EffectSkill" }) {
			Set(status, effect, Inactive(effect, page));
		}
		foreach (string up in new string[] { "RareUp", "SkillUp" }) {
			Set(status, up + "Animation", Obj(up + "Animation", statusPanel));
			GameObject clip = Obj(up + "_Intro");
			clip.AddComponent<AutoDelete>();
			ClipEnd(clip, "Delete", 1f);
			Set(status, up + "_Intro", Prefab(clip));
		}

		Set(status, "KakuseiObject", kakuseiObject);
		Set(status, "PopupConfirm", confirm);
		Set(status, "PopupCancel", cancel);
		Set(status, "PopupOverCost", overCost);
		Set(kakusei, "Top", Obj("Top", root));
		Set(kakusei, "Bottom", Obj("Bottom", root));
		Set(kakusei, "TitleBar", titleBar);
		Set(kakusei, "ListPanel", listPanel);
		Set(kakusei, "StatusPanel", statusPanel);
	}

	// The Dekirumon event: its awakening unit and reward, the player's records and places in the
	// event's ranking (from events/dekirumon_ranking/index), and the ways to its dungeon and to
	// awakening.
	static void EventDekirumon()
	{
		GameObject root = Obj("EventDekirumon");
		root.AddComponent<SceneRoot>();
		GameObject faceObject = Obj("Event", root);
		EventDekirumon face = faceObject.AddComponent<EventDekirumon>();
		GameObject scroll = Obj("ScrollView", root);
		scroll.AddComponent<UIPanel>();

		GameObject unit = Obj("Unit", scroll);
		foreach (string picture in new string[] { "SpriteUnitSmall", "SpriteUnitNormal" }) {
			Inactive("Indicator", Sprite(picture, unit));
		}
		GameObject reward = Sprite("SpriteRewardUnit", Obj("Reward1", scroll));
		Inactive("Indicator", reward);
		GameObject reward2 = Obj("Reward2", scroll);
		GameObject status = Obj("Unit", Obj("ManaKakuseiStatus", reward2));
		foreach (string label in new string[] { "LabelName", "LabelAtk", "LabelHp" }) {
			Label(label, status);
		}
		Label("LabelSkillName", Obj("Skill", status));
		Label("Label3", Obj("2", reward2));

		// A record: now (the number and the place) and the next place up (hidden when none).
		GameObject ranking = Obj("Ranking", scroll);
		foreach (string record in new string[] { "MaxCombo", "TotalCombo", "MaxDamage", "TotalOverkill" }) {
			GameObject box = Obj(record, ranking);
			GameObject now = Obj("Now", box);
			Label("LabelNum", now);
			Label("LabelRank", now);
			GameObject next = Obj("Next", box);
			Label("LabelNext", next);
			Label("LabelNextNum", next);
		}

		GameObject bottom = Obj("Bottom", root);
		Button("ButtonToEventDungeon", bottom, faceObject, "OnPressToEventDungeon");
		Button("ButtonToKakusei", bottom, faceObject, "OnPressToKakusei");
		Set(face, "Top", Obj("Top", root));
		Set(face, "Bottom", bottom);
		Set(face, "ScrollView", scroll);
		Set(face, "rewardUnit", reward);
	}

	// The six rarity stars of a unit frame (SpriteRare1 to SpriteRare6).
	static void RarityStars(GameObject parent)
	{
		for (int i = 1; i <= 6; i++) {
			Sprite("SpriteRare" + i, parent);
		}
	}
}
