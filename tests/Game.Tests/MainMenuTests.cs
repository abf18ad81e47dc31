// Tests of MainMenu's frame as the start joins it (start/Scenes.cs): the footer tabs and the other
// menu, the name change, the item PIN and the options, through StartWorld (the scenes of
// Scenes.Register, the server stand-in in this process, touches given as Program.Touch gives them).
using System.Collections.Generic;
using UnityEngine;

public class MainMenuTests : StartWorld
{
	[Fact]
	public void TheHomeTabSwitchesBackAndTheOtherMenuOpensAndCloses()
	{
		PlayerAtHome();
		Tap("/HomeMenu/Contents/Bottom/ButtonDungeon");
		SubScreenOpened("DungeonSelect");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonHome");
		SubScreenOpened("HomeMenu");
		// The switch destroys the previous sub-screen by its cached root, which leaves the cache.
		Assert.Null(GameObject.Find("/DungeonSelect"));
		Assert.False(SceneCache.instance.IsCached("DungeonSelect"));
		Assert.Equal(1, SceneCache.instance.count);

		Transform other = GameObject.Find("UI Root/MenuPopUP").transform;
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Assert.NotNull(GameObject.Find("UI Root/BlackBG"));
		Assert.Equal(Vector3.one, other.localScale);
		Tap("UI Root/MenuPopUP/ButtonBack");
		Assert.Null(GameObject.Find("UI Root/BlackBG"));
		Assert.Equal(Vector3.zero, other.localScale);
	}

	[Fact]
	public void ANameChangeRefusedThenAcceptedReachesTheHeader()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonUserInfo");
		Assert.Equal("Hero", Text("UI Root/UserInfoPopUP/Name/LabelName"));
		Tap("UI Root/UserInfoPopUP/ButtonNameChange");

		Program.Touch("UI Root/InputName/InfoNameChangePopUP/Input=" + RefusedName);
		Tap("UI Root/InputName/InfoNameChangePopUP/ButtonOK");
		Tap("UI Root/InputName/ChangeNameError/ButtonOK");
		Assert.NotNull(GameObject.Find("UI Root/InputName/InfoNameChangePopUP"));
		Assert.Equal("Hero", Text("UI Root/GUIPanel/Header/LabelName"));

		Program.Touch("UI Root/InputName/InfoNameChangePopUP/Input=Hero2");
		Tap("UI Root/InputName/InfoNameChangePopUP/ButtonOK");
		Assert.Equal("「Hero2」に変更しました", Text("UI Root/InputName/InfoNameChangeCompPopUP/Label1"));
		GameObject header = GameObject.Find("UI Root/GUIPanel/Header");
		Tap("UI Root/InputName/InfoNameChangeCompPopUP/ButtonOK");
		// MainMenu loads again and its header shows the new name.
		StepUntil(() => header == null, 300);
		SubScreenOpened("HomeMenu");
		Assert.Equal("Hero2", Text("UI Root/GUIPanel/Header/LabelName"));
	}

	[Fact]
	public void APinOfTheWrongLengthIsRefusedLocallyAndAServedOneGivesItsPresentOnce()
	{
		PlayerAtHome();
		List<string> calls = new List<string>();
		ServerStandIn.GameServer.Log = line => calls.Add(line);
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonCode");

		Program.Touch("UI Root/PopupCode/Input=WELCOMEGIFT00000001");
		Tap("UI Root/PopupCode/ButtonOK");
		Assert.Empty(calls.FindAll(line => line.Contains("pin/exec")));
		Assert.StartsWith("アイテムPINが正しくありません", Text("UI Root/PopupCodeResult/LabelMessage"));
		Tap("UI Root/PopupCodeResult/ButtonOK");

		long presents = Count("SELECT present_count FROM t_members");
		Program.Touch("UI Root/PopupCode/Input=welcomegift000000001");
		Tap("UI Root/PopupCode/ButtonOK");
		Assert.StartsWith("アイテムPINの入力が完了しました", Text("UI Root/PopupCodeResult/LabelMessage"));
		Assert.Null(GameObject.Find("UI Root/PopupCode"));
		Assert.Equal(presents + 1, Count("SELECT present_count FROM t_members"));
		Tap("UI Root/PopupCodeResult/ButtonOK");
		Assert.True(GameObject.Find("UI Root/MenuPopUP/ButtonCode").GetComponent<BoxCollider>().enabled);

		// The same PIN again: used.
		Tap("UI Root/MenuPopUP/ButtonCode");
		Program.Touch("UI Root/PopupCode/Input=WELCOMEGIFT000000001");
		Tap("UI Root/PopupCode/ButtonOK");
		Assert.Equal("このアイテムPINは既に使用されています", Text("UI Root/PopupCodeResult/LabelMessage"));
		Assert.Equal(presents + 1, Count("SELECT present_count FROM t_members"));
	}

	// The server gives the member a version older than the build (3.3.1): the build is still under
	// store review, and the other menu has no PIN button; the server's version caught up, the next
	// start shows it.
	[Fact]
	public void PinButtonShowsOnlyWhenTheServersVersionHasCaughtUpWithTheBuild()
	{
		PlayerAtHome(() => ServerStandIn.GameServer.Player.Member["version"] = "3.3.0");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Assert.Null(GameObject.Find("UI Root/MenuPopUP/ButtonCode"));

		ServerStandIn.GameServer.Player.Member["version"] = "3.10.0";
		StartAgainAtTitle();
		Tap("UI Root/Wall");
		SubScreenOpened("HomeMenu");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Assert.NotNull(GameObject.Find("UI Root/MenuPopUP/ButtonCode"));
	}

	[Fact]
	public void AnOptionIsSavedAndShownWhenThePopupOpensAgain()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonOption");
		Assert.Equal("off_btn_bl-hd", SpriteName("UI Root/OptionPopUP/SEButtonOff"));
		Tap("UI Root/OptionPopUP/SEButtonOff");
		Tap("UI Root/OptionPopUP/ButtonBack");
		Assert.True(PlayerPrefsBool.GetBool("Sound.SE"));
		Assert.False(PlayerPrefsBool.GetBool("Sound.BGM"));

		Tap("UI Root/MenuPopUP/ButtonOption");
		Assert.Equal("on_btn_bl-hd", SpriteName("UI Root/OptionPopUP/SEButtonOn"));
		Assert.Equal("off_btn-hd", SpriteName("UI Root/OptionPopUP/SEButtonOff"));
		Assert.Equal("on_btn-hd", SpriteName("UI Root/OptionPopUP/BGMButtonOn"));
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static string SpriteName(string path)
	{
		return GameObject.Find(path).GetComponent<UISprite>().spriteName;
	}
}
