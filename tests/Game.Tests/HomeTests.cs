// Tests of the home screen (HomeMenu) as the start joins it: its buttons, the campaign banners and
// the web view, the login bonus, the version update after mypage/index, the ID copy and the
// strategy support's talk, through StartWorld (the start's scenes, the server stand-in,
// Program.Touch).
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeTests : StartWorld
{
	const string Home = "HomeMenu/Contents/";
	const string Talk = Home + "MissionComment(Clone)/";

	// The path of the banner that shows the campaign (its sprite is named cb and the id).
	static string BannerOf(int campaign)
	{
		Transform scroll = GameObject.Find(Home + "Banner/ScrollView").transform;
		for (int i = 0; i < scroll.childCount; i++) {
			Transform sprite = scroll.GetChild(i).FindChild("SpriteBanner");
			if (sprite != null && sprite.GetComponent<UISprite>().spriteName == string.Format("cb{0:D4}", campaign)) {
				return Home + "Banner/ScrollView/" + scroll.GetChild(i).name + "/SpriteBanner";
			}
		}
		throw new InvalidOperationException("no banner of campaign " + campaign);
	}

	// The page whose light is on, and the number of pages.
	static int LitPage(out int pages)
	{
		Transform lights = GameObject.Find(Home + "Banner/Lights").transform;
		pages = lights.childCount;
		for (int i = 0; i < pages; i++) {
			if (lights.GetChild(i).GetComponent<UISprite>().spriteName == "unitmake_pageposion_2") return i;
		}
		return -1;
	}

	static List<string> Logged(Action touches)
	{
		Action<string> saved = Host.Log;
		List<string> lines = new List<string>();
		Host.Log = lines.Add;
		try {
			touches();
		} finally {
			Host.Log = saved;
		}
		return lines;
	}

	[Fact]
	public void TheDungeonButtonSwitchesToDungeonSelect()
	{
		PlayerAtHome();
		Tap(Home + "Bottom/ButtonDungeon");
		SubScreenOpened("DungeonSelect");
	}

	[Fact]
	public void TheButtonsAndADragPageTheBanners()
	{
		PlayerAtHome();
		int pages;
		// A button resets the banners' own paging timer (3 seconds), so the pages below are the
		// buttons' and the drag's.
		Tap(Home + "Banner/ButtonNext");
		int page = LitPage(out pages);
		Assert.True(pages >= 3);
		Tap(Home + "Banner/ButtonPrev");
		Assert.Equal((page + pages - 1) % pages, LitPage(out pages));
		Tap(Home + "Banner/ButtonNext");
		Assert.Equal(page, LitPage(out pages));

		// Dragged one banner to the left and let go, the view centres on the next one.
		Program.Touch(Home + "Banner/ScrollView/Banner" + page + "/SpriteBanner>-600,0");
		Host.Step(30);
		Assert.Equal((page + 1) % pages, LitPage(out pages));
	}

	[Theory]
	[InlineData(3, "InviteMenu")]		// type 1
	[InlineData(4, "EventDekirumon")]	// type 3 of battle event 2
	[InlineData(5, "GachaMenu")]		// type 5
	public void AnEventBannerSwitchesToItsScreen(int campaign, string screen)
	{
		PlayerAtHome();
		Tap(BannerOf(campaign));
		Assert.Equal(screen, SceneLoader.instance.mNowSceneName);
	}

	[Fact]
	public void AWebBannerOpensItsPageWhichClosesOrGoesToTheEvent()
	{
		PlayerAtHome();
		UIPanel view = GameObject.Find(Home + "WebView").GetComponent<UIPanel>();
		List<string> log = Logged(() => Tap(BannerOf(2)));
		Assert.Contains("[web view] http://web.example/campaign/2", log);
		Assert.True(view.enabled);
		Tap(Home + "WebView/Under/ButtonClose1");
		Assert.False(view.enabled);

		// An event dungeon's page (type 3, no battle event) has the button to the event.
		Tap(BannerOf(6));
		Assert.True(GameObject.Find(Home + "WebView/Under/ButtonToEvent").GetComponent<UISprite>().enabled);
		Tap(Home + "WebView/Under/ButtonToEvent");
		SubScreenOpened("DungeonSelect");
	}

	[Fact]
	public void OnTheEleventhLoginDayTheFirstDaysBonusShowsAndItsTapEndsIt()
	{
		// A member who came on ten days, the last one yesterday.
		PlayerAtHome(() => {
			ServerStandIn.Player player = ServerStandIn.GameServer.Player;
			player.Logins.Get(1)["login_count"] = 10L;
			player.Logins.Get(1)["last_login_date"] = ServerStandIn.Player.Now() - 86400;
		});
		// The bonus shows with the header and footer hidden, until a tap ends it.
		StepUntil(() => GameObject.Find(Home + "LoginBonus/LoginBonusAnimation_1(Clone)") != null, 300);
		Assert.Equal(11L, Count("SELECT login_count FROM t_member_logins"));
		Assert.Null(GameObject.Find("UI Root/GUIPanel/Footer"));
		Tap(Home + "LoginBonus/LoginBonusAnimation_1(Clone)");
		Assert.Null(GameObject.Find(Home + "LoginBonus"));
		Assert.NotNull(GameObject.Find("UI Root/GUIPanel/Footer"));
	}

	[Fact]
	public void AStaleCampaignMasterIsUpdatedAndTheRefusalShowsTheVersionError()
	{
		PlayerAtHome();
		// The local master is older than the member's version, which the server's update keeps;
		// the home, opened again, posts mypage/index and then the update.
		Execute("UPDATE m_campaigns SET version = 0 WHERE id = 1");
		Tap(Home + "Bottom/ButtonDungeon");
		SubScreenOpened("DungeonSelect");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonHome");
		SubScreenOpened("HomeMenu");
		Assert.NotNull(GameObject.Find(Home + "VersionErrorPopup"));
		Tap(Home + "VersionErrorPopup/ButtonBack");
		Assert.Null(GameObject.Find(Home + "VersionErrorPopup"));
	}

	[Fact]
	public void TheIdCopyGivesTheInviteIdToTheClipboardAndTheSupportPageOpensOutside()
	{
		PlayerAtHome();
		List<string> log = Logged(() => {
			Tap(Home + "Top/ButtonIdCopy");
			Tap(Home + "Top/ButtonInquiry");
		});
		Assert.Contains("ClipBoard: " + Count("SELECT invite_id FROM t_members"), log);
		Assert.Contains("[open url] http://support.example/support/index.aspx", log);
	}

	[Fact]
	public void TheStrategySupportTalksEvent2007AndIsSkipped()
	{
		PlayerAtHome();
		Tap(Home + "Bottom/ButtonComment");
		UILabel line = GameObject.Find(Talk + "Hukidashi/Label_Serif").GetComponent<UILabel>();
		Assert.Equal("攻略サポートだよ！バトルのコツを教えるね。", line.text);
		Tap(Talk + "Wall");
		Assert.Equal("よろしくお願いします！", line.text);

		Transform skip = GameObject.Find(Talk + "MenuPopUP").transform;
		Tap(Talk + "ButtonSkip");
		Assert.Equal(1f, skip.localScale.x);
		Tap(Talk + "MenuPopUP/ButtonNo");
		Assert.Equal(0f, skip.localScale.x);
		Tap(Talk + "ButtonSkip");
		Tap(Talk + "MenuPopUP/ButtonYes");
		StepUntil(() => GameObject.Find(Home + "MissionComment(Clone)") == null, 120);
	}
}
