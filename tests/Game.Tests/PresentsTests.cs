// Tests of the presents, missions, notices, ranking and help sub-screens as the start joins them
// (home's present, mission and info buttons, the footer's ranking tab, the other menu's help),
// through StartWorld: the scenes of Scenes.Register, the server stand-in, touches as Program.Touch.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PresentsTests : StartWorld
{
	const string Presents = "/Present/Contents/";
	const string Missions = "/Mission/Contents/GUIPanel/";
	const string MissionRows = Missions + "Top/ScrollPanel/Base/Scroll View/";

	// ---- Present ---------------------------------------------------------------------------------

	[Fact]
	public void AReceivedPresentAddsItsGemsAndLeavesTheList()
	{
		PlayerWithPresents();
		Assert.Equal(3, Rows(Presents + "ScrollView"));
		Assert.Equal("3", Text(Presents + "Top/LabelStorageCount"));

		// The welcome present: five gems.
		Tap(Presents + "ScrollView/1/1");
		Assert.Equal(10L, Count("SELECT num FROM t_member_crystals"));
		Assert.Equal("クリスタル ×5個", Text(Presents + "PopupReceive/LabelPresentName"));
		Tap(Presents + "PopupReceive/ButtonOK");
		Assert.Equal(2, Rows(Presents + "ScrollView"));
		Assert.Null(GameObject.Find(Presents + "ScrollView/1"));
		Assert.Equal(2L, Count("SELECT present_count FROM t_members"));
	}

	[Fact]
	public void ReceiveAllEmptiesTheList()
	{
		PlayerWithPresents();
		Tap(Presents + "Top/ButtonReceiveAll");
		Assert.Equal("3", Text(Presents + "PopupAllReceive/LabelReceiveCount"));
		// The player's five gems, and the presents' five, three and three.
		Assert.Equal(5L + 5 + 3 + 3, Count("SELECT num FROM t_member_crystals"));
		Tap(Presents + "PopupAllReceive/ButtonOK");
		Assert.Equal(0, Rows(Presents + "ScrollView"));
		Assert.NotNull(GameObject.Find(Presents + "LabelNoPresent"));

		// Nothing is left to receive.
		Tap(Presents + "Top/ButtonReceiveAll");
		Assert.NotNull(GameObject.Find(Presents + "PopupAllReceiveNone"));

		// No answer: the receive error shows.
		Tap(Presents + "PopupAllReceiveNone/ButtonOK");
		ServerOutOfReach();
		Tap(Presents + "Top/ButtonReceiveAll");
		Assert.NotNull(GameObject.Find(Presents + "PopupReceiveError"));
	}

	// ---- Mission ---------------------------------------------------------------------------------

	[Fact]
	public void AClearedMissionsRewardGoesToThePresentsAndAnUnclearedOneHasNoReceiveButton()
	{
		PlayerAtHome();
		// The server's record of mission 101 cleared (as the game reports a mission done).
		Serve("mission/clear", new Hashtable { { "m_mission_id", 101 } });
		Tap("/HomeMenu/Contents/Bottom/ButtonMission");
		SubScreenOpened("Mission");
		Tap(Missions + "TitleBar/ButtonExpert");

		// 101 cleared comes first, 102 not yet cleared after it, without its receive button.
		Assert.Equal("1", Text(MissionRows + "0/Label_Number"));
		Assert.Null(GameObject.Find(MissionRows + "1/Sprite_Get"));
		Tap(MissionRows + "0/Sprite_Get");
		Assert.Equal(1L, Count("SELECT receive_flg FROM t_member_missions WHERE m_mission_id = 101"));
		Assert.Equal("1000G", Text("/Mission/Contents/MenuPopUP/Label_Reward"));
		Assert.Equal(2L, Count("SELECT present_count FROM t_members"));
		// Received, 101 goes after the missions still to clear.
		Tap("/Mission/Contents/MenuPopUP/ButtonOK");
		Assert.Equal("1", Text(MissionRows + "1/Label_Number"));
		Assert.NotNull(GameObject.Find(MissionRows + "1/Sprite_Stamp"));

		Tap(Missions + "Bottom/ButtonPresent");
		SubScreenOpened("Present");
		Assert.Equal("1000G", Text(Presents + "ScrollView/2/LabelPresentName"));
	}

	[Fact]
	public void TodaysLoginMissionIsReceivedAndTheDungeonOneIsNotYet()
	{
		PlayerAtHome();
		long points = Count("SELECT gacha_point FROM t_members");
		Tap("/HomeMenu/Contents/Bottom/ButtonMission");
		SubScreenOpened("Mission");
		Assert.Null(GameObject.Find(MissionRows + "1/Sprite_Get"));
		Tap(MissionRows + "0/Sprite_Get");
		Assert.Equal(points + 50, Count("SELECT gacha_point FROM t_members"));
		Tap("/Mission/Contents/MenuPopUP/ButtonOK");
		Assert.Null(GameObject.Find(MissionRows + "0/Sprite_Get"));
		Assert.NotNull(GameObject.Find(MissionRows + "0/Sprite_Stamp"));
	}

	// ---- Info ------------------------------------------------------------------------------------

	[Fact]
	public void ANoticesDetailShowsItsTextAndCountsItRead()
	{
		PlayerAtHome();
		Tap("/HomeMenu/Contents/Bottom/ButtonInfo");
		SubScreenOpened("Info");
		Assert.Equal(3, Rows("/Info/Contents/ScrollView"));
		Tap("/Info/Contents/ScrollView/2-2/2-2");
		Assert.Equal("メンテナンスのお知らせ", Text("/Info/Contents/DetailPanel/Top/LabelTitle"));
		Assert.StartsWith("毎週水曜日", Text("/Info/Contents/DetailPanel/Top/ScrollPanel/Base/Scroll View/LabelBody"));
		Assert.Equal(2L, Count("SELECT unread_count FROM t_members"));
		Tap("/Info/Contents/DetailPanel/Top/ButtonBack");
		Assert.Null(GameObject.Find("/Info/Contents/DetailPanel"));
		Assert.Equal("2", Text("/Info/Contents/Top/LabelStorageCount"));
	}

	[Fact]
	public void TheLinkCampaignOpensTheAndroidAddressOnThisBuild()
	{
		PlayerAtHome();
		Tap("/HomeMenu/Contents/Bottom/ButtonInfo");
		SubScreenOpened("Info");
		// The campaign's page_url holds the Android address, then the iOS one; the build is Android's.
		List<string> log = new List<string>();
		Host.Log = log.Add;
		Tap("/Info/Contents/Top/SpriteZenvono");
		Assert.Contains("[open url] http://apps.example/android", log);
	}

	// ---- RankingMenu -----------------------------------------------------------------------------

	[Fact]
	public void TheRankingOfARecordListsThePlayersBestFirst()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonRanking");
		SubScreenOpened("RankingMenu");
		Tap("/RankingMenu/Contents/TitleBar/ButtonMaxAttack");

		// The three made-up players, then the player, who has no record yet.
		const string rows = "/RankingMenu/Contents/ScrollView/";
		long last = long.MaxValue;
		for (int i = 1; i <= 4; i++) {
			long record = long.Parse(Text(rows + i + "/max_attack/LabelNum"));
			Assert.True(record <= last);
			last = record;
		}
		Assert.Null(GameObject.Find(rows + "5"));
		Assert.Equal("Hero", Text(rows + "4/name"));
		Assert.Equal("4位", Text(rows + "4/rank"));
		Assert.Equal("4位", Text("/RankingMenu/Contents/Top/MyInformation/Rank/Label"));
		Assert.Equal("0", Text("/RankingMenu/Contents/Top/MyInformation/max_attack/LabelNum"));
		// The first player's face shows that player's leader.
		Tap(rows + "1/Face");
		StepUntil(() => Text("/RankingMenu/Contents/PanelDetail/PanelUserDetail(Clone)/Header/NameRare/LabelUnitName") != "", 60);
	}

	[Fact]
	public void WithNoAnswerTheRankingsLoadingStillEnds()
	{
		// The ranking seen once (its art kept), home, and the ranking again with no answer.
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonRanking");
		SubScreenOpened("RankingMenu");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonHome");
		SubScreenOpened("HomeMenu");
		List<string> log = new List<string>();
		Host.Log = log.Add;
		ServerOutOfReach();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonRanking");
		SubScreenOpened("RankingMenu");
		Assert.Contains("play outro:MainMenu", log);
	}

	[Fact]
	public void TheFriendsRankingOpensNoEquipmentForAnEmptySlot()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonRanking");
		SubScreenOpened("RankingMenu");
		// The all list by attack has ミナ, with her equipment, second; the friends' list the friend
		// ココ, then the player, who has no record yet and no equipment.
		Tap("/RankingMenu/Contents/TitleBar/ButtonMaxAttack");
		Tap("/RankingMenu/Contents/TitleBar/ButtonFriend");
		const string rows = "/RankingMenu/Contents/ScrollView/";
		Assert.Equal("Hero", Text(rows + "2/name"));
		Tap(rows + "2/Equip");
		Assert.Null(GameObject.Find("/RankingMenu/Contents/PanelDetail/PanelUserDetail(Clone)"));
	}

	// ---- OtherHelp -------------------------------------------------------------------------------

	[Fact]
	public void AHelpTopicsDetailShowsItsText()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonHelp");
		SubScreenOpened("OtherHelp");
		Tap("/OtherHelp/Contents/Panel/ButtonBattle");
		Tap("/OtherHelp/Contents/PopupPanel/Base/2/3");
		Assert.Equal("バトルの基本", Text("/OtherHelp/Contents/HelpDetail/title"));
		Assert.Equal("ユニットをなぞってつなげると攻撃します。\nたくさんつなげるとコンボになります。\n", Text("/OtherHelp/Contents/HelpDetail/Scroll View/Label"));
		Tap("/OtherHelp/Contents/HelpDetail/ButtonBack");
		Assert.Null(GameObject.Find("/OtherHelp/Contents/HelpDetail"));
	}

	// ---- helpers ---------------------------------------------------------------------------------

	// A player at home with the welcome present and the presents of the two made-up item PINs,
	// at the present box.
	void PlayerWithPresents()
	{
		PlayerAtHome();
		Serve("pin/exec", new Hashtable { { "pin", "WELCOMEGIFT000000001" } });
		Serve("pin/exec", new Hashtable { { "pin", "WELCOMEGIFT000000002" } });
		Tap("/HomeMenu/Contents/Bottom/ButtonPresent");
		SubScreenOpened("Present");
	}

	// Posts to the server stand-in through the game's own HTTP layer (the local rows are written).
	static void Serve(string endpoint, Hashtable form)
	{
		string code = null;
		SceneLoader.instance.StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/" + endpoint, form, (json, result) => code = result));
		StepUntil(() => code != null, 300);
		Assert.Equal("0200", code);
	}

	static int Rows(string path)
	{
		int n = 0;
		foreach (Transform row in GameObject.Find(path).transform) {
			if (row.gameObject.activeSelf) n++;
		}
		return n;
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}
}
