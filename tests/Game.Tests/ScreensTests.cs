// Tests of the game's classes behind the screens, each through the screen that uses it as the start
// joins it (StartWorld: the scenes of Scenes.Register, the server stand-in, Program.Touch):
// BuildVersionCheck on the other menu's item PIN button.
using UnityEngine;

public class ScreensTests : StartWorld
{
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
}
