// What HomeMenu's builder (in Scenes.cs) holds besides its own objects: the no-rank balloon that
// InterFaceHome closes, and the talk prefab (Prefabs/Dungeon/MissionComment) that its strategy
// support button instantiates, with the objects that MissionCommentManager looks up.
using UnityEngine;

public static partial class Scenes
{
	// The balloon that tells of the ranking's move: a tap on its background fades and shrinks it
	// (onPressNoRankBG plays the tweens back to their from).
	static GameObject NoRankPanel(GameObject parent, GameObject face)
	{
		GameObject panel = Obj("NoRankPanel", parent);
		Button("NoRankBG", panel, face, "onPressNoRankBG");
		GameObject balloon = Sprite("SpriteFukidashi", panel);
		Tween<TweenAlpha>(balloon).from = 0f;
		Tween<TweenScale>(balloon).from = Vector3.zero;
		Tween<TweenAlpha>(Sprite("SpriteNavi", panel)).from = 0f;
		return panel;
	}

	// The talk: the balloon with its line, the navigator's and the unit's pictures (each a back and
	// a front that cross-fade), a tap anywhere for the next line, the skip button and its popup, and
	// the boss mission's popups (in a battle's talk); at its end the whole talk fades out and goes.
	static GameObject MissionComment()
	{
		GameObject root = Obj("MissionComment");
		MissionCommentManager talk = root.AddComponent<MissionCommentManager>();
		TweenColorAll fade = Tween<TweenColorAll>(root);
		fade.to = new Color(1f, 1f, 1f, 0f);
		fade.onFinished.Add(new EventDelegate(talk, "Delete"));

		GameObject balloon = Obj("Hukidashi", root);
		Tween<TweenScale>(balloon);
		Label("Label_Serif", balloon);
		Sprite("Sprite_Hukidashi", balloon);
		foreach (string picture in new string[] { "Sprite_Navi_Back", "Sprite_Navi_Front", "Sprite_Unit_Back", "Sprite_Unit_Front" }) {
			GameObject sprite = Sprite(picture, root);
			Tween<TweenAlpha>(sprite);
			Inactive("Indicator", sprite);
		}
		Button("Wall", root, root, "onPressClick");
		Button("ButtonSkip", root, root, "onPressSkip");

		GameObject skip = ScaledPopup("MenuPopUP", root);
		Button("ButtonYes", skip, root, "onPressSkipOk");
		Button("ButtonNo", skip, root, "onPressSkipCancel");
		GameObject term = ScaledPopup("BossMissionClearTermPopUP", root);
		Label("Label_Text3", term);
		Label("Label_Text4", term);
		Button("ButtonOK", term, root, "onPressBossMissionClearTermPopupOk");
		GameObject after = ScaledPopup("BossMissionClearAfterPopup", root);
		Label("Label_Text2", after);
		Label("Label_Text3", after);
		Button("ButtonOK", after, root, "onPressBossMissionClearTermPopupOk");
		Set(talk, "BossMissionClearTermPopUP", term);
		Set(talk, "BossMissionClearAfterPopup", after);
		return root;
	}
}
