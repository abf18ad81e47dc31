// The battle's side paths (the Dungeon scene of ScenesBattle.cs): the top menu's button and
// PanelMain's menu over the paused battle (close, option, surrender, return, unit training, party
// edit), the option popup, the quest battle's revive popup, and the crystal shop that the crystal
// popup opens. The Dungeon builder makes the popups that PanelMain lists; this fills those of the
// menu, the option and the revive.
using UnityEngine;

public static partial class Scenes
{
	static void BattleMenu(PanelMain panMain, GameObject popups)
	{
		GameObject main = panMain.gameObject;
		Button("ButtonMenu", main.transform.Find("AnchorTop/Panel").gameObject, main, "OnPressButtonToMenu");

		// The menu: the dungeon, the stage and its round (a quest battle's name instead), and its
		// buttons; the quest battle's return is dimmed while its turn is played.
		GameObject menu = Filled(popups, "PopupMenu", "LabelTitle");
		GameObject normal = Obj("Normal", menu);
		Label("LabelDungeon", normal);
		Label("LabelStage", normal);
		GameObject quest = Obj("Quest", menu);
		Label("LabelQuest", quest);
		Button("ButtonReturn", quest, main, "OnPressButtonToReturn").AddComponent<UISprite>();
		string[,] buttons = {
			{ "ButtonClose", "OnPressButtonToCloseMenu" }, { "ButtonOption", "OnPressButtonToOption" },
			{ "ButtonSurrender", "OnPressButtonToSurrender" }, { "ButtonTraining", "OnPressButtonToTraining" },
			{ "ButtonUEdit", "OnPressButtonToUEdit" } };
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Button(buttons[i, 0], menu, main, buttons[i, 1]);
		}
		Button("ButtonReturn", normal, main, "OnPressButtonToReturn");

		// The options: each setting's label and its on and off buttons, whose sprites show the
		// saved state; back to the menu.
		GameObject option = popups.transform.Find("PopupOption").gameObject;
		Label("LabelTitle", option);
		string[,] settings = { { "BGM", "Bgm" }, { "SE", "Se" }, { "VOICE", "Voice" }, { "EASY", "Easy" }, { "AUTO", "Auto" } };
		for (int i = 0; i < settings.GetLength(0); i++) {
			GameObject setting = Obj(settings[i, 0], option);
			Label("Label" + settings[i, 0], setting);
			foreach (string state in new string[] { "On", "Off" }) {
				Button("ccOption" + settings[i, 1] + state, setting, main, "OnPressButtonTo" + settings[i, 1] + state).AddComponent<UISprite>();
			}
		}
		Button("ButtonBack", option, main, "OnPressButtonToBackMenu");

		// The quest battle's revive: the wait, the crystals, yes and no.
		GameObject revive = Filled(popups, "PopupQBGameOver", "LabelTitle", "LabelMsg1", "LabelMsg2", "LabelMsg3", "LabelCrystal", "LabelTime");
		Button("ButtonYes", revive, main, "OnPressRebornYes");
		Button("ButtonNo", revive, main, "OnPressRebornNo");

		// The crystal shop, made in its popup when the battle starts (ScenesGacha.cs).
		Set(panMain, "prefabShopWindow", ShopWindowPrefab());
	}

	// One of PanelMain's popups, given the scale in and out (its first and second TweenScale) and
	// its labels.
	static GameObject Filled(GameObject popups, string name, params string[] labels)
	{
		GameObject popup = popups.transform.Find(name).gameObject;
		Tween<TweenScale>(popup);
		Tween<TweenScale>(popup);
		foreach (string label in labels) {
			Label(label, popup);
		}
		return popup;
	}
}
