// Tests of the quest as the start joins it (start/ScenesQuest.cs): home's quest button, the quest
// tutorial, a raid request received (its helpers, its in-quest page), the co-op list of the
// server's made-up others, the request events (gorgeous and quest_2, both running: their banners),
// the time-over result (QuestResult) and the error paths the requests rest on, through StartWorld
// (the scenes of Scenes.Register, the server stand-in in this process, Program.Touch).
using System.Collections.Generic;
using UnityEngine;

public class QuestTests : StartWorld
{
	const string Quest = "/Quest/Contents/";
	const string Top = Quest + "TopPage/";
	const string Receive = Quest + "ReceivePage/";
	const string ReceiveRows = Receive + "Top/Scroll/ScrollPanel/Base/Scroll View/";
	const string ReceivePopup = Receive + "PopupPanel/OptionPopUP/";
	const string In = Quest + "QuestInPage/";

	// A player at home past the quest tutorial (its row written), at the quest top; both request
	// events run, so their banners show over the top.
	void AtQuest()
	{
		PlayerAtHome();
		Execute("INSERT INTO t_tutorials (id, type, step) VALUES (4, 4, 1)");
		ToQuest();
	}

	static void ToQuest()
	{
		Tap("/HomeMenu/Contents/Bottom/ButtonQuest");
		SubScreenOpened("Quest");
	}

	// The request of row (0 to 9) of the receive page, received; the game goes to the raid battle.
	static void ReceiveRow(int row)
	{
		Tap(ReceiveRows + row + "/Detail/QuestDetail/Sprite_ButtonReceive");
		Tap(ReceivePopup + "ButtonOk");
	}

	// The game started again (a returning player at home) and back at the quest.
	void BackAtQuest()
	{
		StartAgainAtTitle();
		Tap("UI Root/Wall");
		SubScreenOpened("HomeMenu");
		ToQuest();
	}

	static List<string> ServerCalls()
	{
		List<string> calls = new List<string>();
		ServerStandIn.GameServer.Log = line => { lock (calls) calls.Add(line); };
		return calls;
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheQuestTutorialShowsOnceAndStoresItsRow()
	{
		PlayerAtHome();
		ToQuest();
		Assert.NotNull(GameObject.Find(Top + "Tutorial"));
		for (int i = 0; i < 3; i++) {
			Tap(Top + "Tutorial/BG");
		}
		StepUntil(() => GameObject.Find(Top + "Tutorial") == null, 120);
		Assert.Equal(1, Count("SELECT COUNT(*) FROM t_tutorials WHERE type = 4"));

		// The title bar closes the events' banners, then goes home; the quest again has no tutorial.
		Tap(Quest + "TitleBar");
		Tap(Quest + "TitleBar");
		SubScreenOpened("HomeMenu");
		ToQuest();
		Assert.Null(GameObject.Find(Top + "Tutorial"));
	}

	[Fact]
	public void WithNoAnswerTheQuestTopShowsTheErrorCodeAndItsLoadingEnds()
	{
		// The quest seen once (its art kept), home, and the quest again with no answer.
		AtQuest();
		Tap(Quest + "TitleBar");
		Tap(Quest + "TitleBar");
		SubScreenOpened("HomeMenu");
		List<string> log = new List<string>();
		Host.Log = log.Add;
		string address = ServerOutOfReach();
		ToQuest();
		Assert.Equal("ErrorCode：0800", Text(Top + "ErrorPopup/Sprite_PopupBG/LabelFix"));
		Assert.Contains("play outro:MainMenu", log);
		Host.GameServer = address;
		Tap(Top + "ErrorPopup/Sprite_PopupBG/SpriteButtonOk");
		SubScreenOpened("HomeMenu");
	}

	[Fact]
	public void ARequestIsReceivedFoughtAndClearedAndItsClearRecorded()
	{
		AtQuest();
		List<string> log = new List<string>();
		Host.Log = line => {
			log.Add(line);
			Program.Log(line);
		};
		List<string> calls = ServerCalls();
		Tap(Top + "Bottom/ButtonReceive");
		Assert.Equal("スライムキング討伐", Text(ReceiveRows + "0/Detail/QuestDetail/Label_Title"));
		ReceiveRow(0);
		Program.Rest();
		// The raid battle: its members first (everyone may join: the friend and the other player help).
		Assert.Equal("Dungeon", Application.loadedLevelName);
		Assert.Equal(3, GameObject.Find("UI Root/PanelMain/PopupQBMember/QBWindow/Mid/ScrollView").transform.childCount);
		Play("UI Root/PanelMain/PopupQBMember/QBWindow/Under/ButtonClose", "UI Root/PanelMain/PanelCard/ccFieldCard/ccAuto/btnAuto");
		// Each attack's answer gives the boss's HP: the master's less the damage posted so far.
		List<string> attacks = calls.FindAll(line => line.StartsWith("POST request_battle/attack"));
		List<string> hps = log.FindAll(line => line.StartsWith("BossHP:"));
		Assert.True(attacks.Count > 1);
		int hp = 1500;
		for (int i = 0; i < attacks.Count; i++) {
			hp -= int.Parse(attacks[i].Substring(attacks[i].IndexOf("damage_enemy=") + 13).Split('&', '}')[0]);
			Assert.Equal("BossHP:" + hp, hps[i + 1]);
		}
		Assert.Equal(0, hp);
		Assert.Contains(calls, line => line.StartsWith("POST request_battle/clear") && line.EndsWith("-> 0200"));
		Assert.Equal(1, Count("SELECT m_request_id FROM t_member_request_clears"));
		Assert.Equal(0, Count("SELECT COUNT(*) FROM t_member_requests"));
		// The clear's panel, the first clear's item, the other player's friend request declined,
		// the message; the result goes back to the quest.
		string result = "UI Root/PanelResult/";
		Play("UI Root/PanelPopup/PopupTips/ButtonOK");
		Assert.Equal("10", GameObject.Find(result + "QuestClear/LabelFame").GetComponent<UILabel>().text);
		Play(result + "QuestClear/ButtonHome", "UI Root/PanelResult", "UI Root/PanelResult", "UI Root/PanelResult",
			result + "ResultEffect/PARTNER/PartnerLayer/PanelButton/SpriteNo", result + "ResultEffect/MESSAGE/PanelButton/SpriteClose",
			result + "ResultWindow/ButtonSelect");
		SubScreenOpened("Quest");
		Assert.NotNull(GameObject.Find(Top));
	}

	[Fact]
	public void AReceivedRequestIsShownInTheQuestWithItsHelpers()
	{
		AtQuest();
		Tap(Top + "Bottom/ButtonReceive");
		ReceiveRow(0);
		BackAtQuest();
		Assert.NotNull(GameObject.Find(In));
		Assert.Equal("1500 / 1500", Text(In + "Boss/Label_HP"));
		Assert.Equal("ココ", Text(In + "ScrollView/1/Label_Name"));
		Assert.Equal("ルル", Text(In + "ScrollView/2/Label_Name"));
		// With helpers the request can't be given up.
		Assert.Null(GameObject.Find(In + "SpriteButtonEscape"));
	}

	[Fact]
	public void AFallenPlayerRisesAgainForAGemFromTheQuest()
	{
		PlayerAtHome();
		Execute("INSERT INTO t_tutorials (id, type, step) VALUES (4, 4, 1)");
		// A boss too strong for the party, as the game reads the master data when it starts again.
		Execute("UPDATE m_request_bosses SET atk = 100000");
		BackAtQuest();
		Host.Log = Program.Log;
		List<string> calls = ServerCalls();
		Tap(Top + "Bottom/ButtonReceive");
		ReceiveRow(0);
		Program.Rest();
		Play("UI Root/PanelMain/PopupQBMember/QBWindow/Under/ButtonClose", "UI Root/PanelMain/PanelCard/ccMyCard/0");
		Assert.Contains(calls, line => line.StartsWith("POST request_battle/die_update") && line.EndsWith("-> 0200"));
		Assert.Equal(0, Count("SELECT hp FROM t_member_requests"));
		// Given up, home; the quest's go button asks for a gem, which raises the player.
		Play("UI Root/PanelPopup/PopupQBGameOver/ButtonNo");
		SubScreenOpened("HomeMenu");
		ToQuest();
		Tap(In + "ButtonGo");
		Assert.Equal("5", Text(In + "PanelRecovery/LabelCrystal"));
		Tap(In + "PanelRecovery/ButtonYes");
		Assert.Equal(4, Count("SELECT num FROM t_member_crystals"));
		Assert.Equal(Count("SELECT max_hp FROM t_member_requests"), Count("SELECT hp FROM t_member_requests"));
		// The page read again shows each member once, and the status lists them.
		Assert.Equal(3, GameObject.Find(In + "ScrollView").transform.childCount);
		Tap(In + "ButtonStatus");
		Assert.Equal(3, GameObject.Find(In + "PopupPanel/UserStatus/ScrollView").transform.childCount);
		Tap(In + "PopupPanel/ButtonOk");
		Tap(In + "ButtonGo");
		StepUntil(() => Application.loadedLevelName == "Dungeon", 300);
	}

	[Fact]
	public void TheCoopListShowsTheOthersRequestsAndOneIsJoined()
	{
		AtQuest();
		Tap(Top + "Bottom/ButtonCoop");
		string rows = Quest + "CoopPage/Top/Scroll/ScrollPanel/Base/Scroll View/";
		Assert.Equal("ココ", Text(rows + "0/Detail/QuestDetail/Label_Recipient"));
		Assert.NotNull(GameObject.Find(rows + "0/Sprite_Friend"));
		Assert.Equal("ウッドゴーレム討伐", Text(rows + "1/Detail/QuestDetail/Label_Title"));
		Assert.Null(GameObject.Find(rows + "1/Sprite_Friend"));
		Assert.Null(GameObject.Find(rows + "2"));

		Tap(rows + "0/Detail/QuestDetail/Sprite_ButtonCooperate");
		Assert.Equal("1/4人", Text(Quest + "CoopPage/PopupPanel/OptionPopUP/QuestStatus/LabelJoinPeople"));
		Tap(Quest + "CoopPage/PopupPanel/OptionPopUP/ButtonOk");
		Assert.Equal(200001, Count("SELECT t_member_id FROM t_member_requests"));
		Assert.Equal(Count("SELECT id FROM t_members"), Count("SELECT t_member_id FROM t_member_request_coops"));
	}

	[Fact]
	public void AnEventRequestGoesThroughTheEventsUrlAndItsCodeIsMappedBack()
	{
		AtQuest();
		Tap(Quest + "CampaignListPanel/WindowBase/ScrollPanel/Base/Scroll View/0/SpriteBanner");
		Assert.Null(GameObject.Find(Quest + "CampaignListPanel"));
		// The navigator's line (hidden while friends recruit) tells of the event.
		Assert.StartsWith("[FF0000]『討伐イベント：海賊の襲来』", GameObject.Find(Top + "Top").transform.Find("LabelCharacterComment").GetComponent<UILabel>().text);

		// The event's co-op list, its first call too, comes from the event's URL.
		List<string> calls = ServerCalls();
		Tap(Top + "Bottom/ButtonCoop");
		Assert.Equal(2, calls.FindAll(line => line.StartsWith("POST events/gorgeous_request/rank_list")).Count);
		Assert.DoesNotContain(calls, line => line.StartsWith("POST request/rank_list"));
		Assert.Equal("ココ", Text(Quest + "EventCoopPage/Top/Scroll/ScrollPanel/Base/Scroll View/0/Detail/QuestDetail/Label_Recipient"));
		Tap(Quest + "TitleBar");

		Tap(Top + "Bottom/ButtonReceive");
		string rows = Quest + "EventReceivePage/Top/Scroll/ScrollPanel/Base/Scroll View/";
		string popup = Quest + "EventReceivePage/PopupPanel/OptionPopUP/";
		Assert.Equal("海賊王の挑戦", Text(rows + "2/Detail/QuestDetail/Label_Title"));

		// The event's rank error (3203) is the normal one's (1503) to the screen.
		Tap(rows + "2/Detail/QuestDetail/Sprite_ButtonReceive");
		Tap(popup + "ButtonOk");
		Assert.Contains(calls, line => line.StartsWith("POST events/gorgeous_request/receive") && line.Contains("m_e_gorgeous_request_id=3") && line.EndsWith("-> 3203"));
		Assert.Equal("ランクが足りません", Text(Quest + "EventReceivePage/ErrorPopup/Sprite_PopupBG/LabelFix"));
		Tap(Quest + "EventReceivePage/ErrorPopup/Sprite_PopupBG/SpriteButtonOk");
		Assert.Null(GameObject.Find(Quest + "EventReceivePage/ErrorPopup"));

		Tap(rows + "0/Detail/QuestDetail/Sprite_ButtonReceive");
		Tap(popup + "ButtonOk");
		Assert.Equal(1, Count("SELECT m_e_gorgeous_request_id FROM t_member_e_gorgeous_requests"));
		Assert.Equal(0, Count("SELECT COUNT(*) FROM t_member_requests"));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.EventId"));
	}

	[Fact]
	public void TheGorgeousEventsRequest7ShowsItsMissionWhoseCloseGoesOnWithTheBattle()
	{
		AtQuest();
		Tap(Quest + "CampaignListPanel/WindowBase/ScrollPanel/Base/Scroll View/0/SpriteBanner");
		Tap(Top + "Bottom/ButtonReceive");
		Tap(Quest + "EventReceivePage/Top/Scroll/ScrollPanel/Base/Scroll View/6/Detail/QuestDetail/Sprite_ButtonReceive");
		List<string> calls = ServerCalls();
		Tap(Quest + "EventReceivePage/PopupPanel/OptionPopUP/ButtonOk");
		Program.Rest();
		Assert.Contains(calls, line => line.StartsWith("POST events/gorgeous_request/receive") && line.Contains("m_e_gorgeous_request_id=7") && line.EndsWith("-> 0200"));
		// The members' window closed, the event's mission scales in over the paused battle.
		string mission = "UI Root/PanelMain/PopupMission/";
		Play("UI Root/PanelMain/PopupQBMember/QBWindow/Under/ButtonClose");
		Assert.Equal("【条件】", Text(mission + "LabelMsg1"));
		Assert.Equal(Vector3.one, GameObject.Find("UI Root/PanelMain/PopupMission").transform.localScale);
		Play(mission + "ButtonClose");
		Assert.Null(GameObject.Find("UI Root/PanelMain/PopupMission"));
		// The battle goes on: the turn's attack is posted.
		Play("UI Root/PanelMain/PanelCard/ccMyCard/0", "UI Root/PanelMain/PanelCard/ccMyCard/1");
		Assert.Contains(calls, line => line.StartsWith("POST events/gorgeous_request_battle/attack") && line.EndsWith("-> 0200"));
	}

	[Fact]
	public void ARequestWhoseTimeRunsOutInTheQuestEndsInQuestResultAndGoesHome()
	{
		AtQuest();
		Tap(Top + "Bottom/ButtonReceive");
		ReceiveRow(0);
		// The request's time has run out (its end written in the past).
		Execute("UPDATE t_member_requests SET request_end_time = 1");
		BackAtQuest();
		StepUntil(() => GameObject.Find(In + "EndPopupPanel") != null, 120);
		Assert.Equal("期限切れ", Text(In + "Top/Label_Time"));

		List<string> calls = ServerCalls();
		Tap(In + "EndPopupPanel/ButtonOk");
		StepUntil(() => GameObject.Find("UI Root/QuestFailure/PanelFailure") != null, 600);
		Assert.Contains(calls, line => line.StartsWith("POST request_battle/time_over") && line.EndsWith("-> 0200"));
		string panel = "UI Root/QuestFailure/PanelFailure/";
		Assert.Equal("スライムキング討伐", Text(panel + "Boss/Label_Title"));
		Assert.Equal("依頼者", Text(panel + "Top/Scroll/ScrollPanel/Base/Scroll View/0/Label_Type"));
		Assert.Equal("ココ", Text(panel + "Top/Scroll/ScrollPanel/Base/Scroll View/1/Label_Name"));
		Assert.Equal(0, Count("SELECT COUNT(*) FROM t_member_requests"));

		Tap(panel + "ButtonHome");
		StepUntil(() => Application.loadedLevelName == "MainMenu", 300);
		SubScreenOpened("HomeMenu");
	}

	[Fact]
	public void ASoloRequestIsGivenUpAndTooLittleStaminaIsRecoveredByAGem()
	{
		AtQuest();
		Tap(Top + "Bottom/ButtonReceive");
		// Request 2 takes no helper: it can be given up (its stamina stays spent).
		ReceiveRow(1);
		BackAtQuest();
		Tap(In + "SpriteButtonEscape");
		Tap(In + "CancelPopupPanel/ButtonYes");
		SubScreenOpened("HomeMenu");
		Assert.Equal(0, Count("SELECT COUNT(*) FROM t_member_requests"));

		// Request 9 asks 18 of the 15 left: the recovery takes a gem and fills the stamina.
		ToQuest();
		Tap(Top + "Bottom/ButtonReceive");
		ReceiveRow(8);
		Assert.Equal("5", Text(Receive + "PanelNoAct/LabelCrystal"));
		Tap(Receive + "PanelNoAct/ButtonYes");
		Assert.Null(GameObject.Find(Receive + "PanelNoAct"));
		Assert.Equal(4, Count("SELECT num FROM t_member_crystals"));
		Tap(ReceivePopup + "ButtonOk");
		Assert.Equal(9, Count("SELECT m_request_id FROM t_member_requests"));
	}

	[Fact]
	public void ARequestAboveThePlayersRankIsRefusedAndTheNextRankIsOutOfReach()
	{
		AtQuest();
		Tap(Top + "Bottom/ButtonReceive");
		Assert.False(GameObject.Find(Receive + "Sprite_ButtonNext").GetComponent<BoxCollider>().enabled);
		ReceiveRow(9);
		Assert.Equal("ランクが足りません", Text(Receive + "ErrorPopup/Sprite_PopupBG/LabelFix"));
		Tap(Receive + "ErrorPopup/Sprite_PopupBG/SpriteButtonOk");
		Assert.Null(GameObject.Find(Receive + "ErrorPopup"));
		Assert.Equal(0, Count("SELECT COUNT(*) FROM t_member_requests"));
	}
}
