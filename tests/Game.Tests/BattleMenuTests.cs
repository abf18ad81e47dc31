// Tests of the battle's side paths as the start joins them (StartWorld): the menu over the paused
// battle and its option, the surrender, the continue after a defeat with and without a crystal, the
// battle left midway and offered again at Title, and the friend request and message to a companion
// after the result. Each line is given as the start gives it and followed by the start's rest.
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;
using UnityEngine;

public class BattleMenuTests : StartWorld
{
	const string Card = "UI Root/PanelMain/PanelCard/ccMyCard/";
	const string Popup = "UI Root/PanelPopup/";
	const string Menu = "UI Root/PanelMain/AnchorTop/Panel/ButtonMenu";
	const string Partner = "UI Root/PanelResult/ResultEffect/PARTNER/PartnerLayer/";
	const string Message = "UI Root/PanelResult/ResultEffect/MESSAGE/";
	const string Select = "/DungeonSelect/";

	readonly ConcurrentQueue<string> posts = new ConcurrentQueue<string>();

	public BattleMenuTests()
	{
		ServerStandIn.GameServer.Log = line => posts.Enqueue(line);
		Host.Log = Program.Log;
	}

	[Fact]
	public void TheMenuPausesTheBattleAndItsOptionIsSaved()
	{
		PlayerAtHome();
		IntoTheFirstStage("200001");
		Play(Menu);
		global::Dungeon dungeon = GameObject.Find("UI Root").GetComponent<global::Dungeon>();
		Assert.True(dungeon.pause);
		Assert.Equal("森の入口 (1/3)", Text(Popup + "PopupMenu/Normal/LabelStage"));
		Play(Popup + "PopupMenu/ButtonOption", Popup + "PopupOption/BGM/ccOptionBgmOff");
		Assert.True(PlayerPrefsBool.GetBool("Sound.BGM"));
		Assert.Equal("on_btn_bl-hd", GameObject.Find(Popup + "PopupOption/BGM/ccOptionBgmOn").GetComponent<UISprite>().spriteName);
		Play(Popup + "PopupOption/ButtonBack", Popup + "PopupMenu/ButtonClose");
		Assert.Null(GameObject.Find(Popup + "PopupMenu"));
		Assert.False(dungeon.pause);
		Assert.Equal("Dungeon", Application.loadedLevelName);
	}

	[Fact]
	public void SurrenderFromTheMenuDropsTheBattleAndGoesBackToMainMenu()
	{
		PlayerAtHome();
		IntoTheFirstStage("200001");
		Play(Card + "0");
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_member_resume"));
		// No goes back to the menu; Yes gives up.
		Play(Menu, Popup + "PopupMenu/ButtonSurrender", Popup + "PopupSurrender/ButtonNo");
		Assert.NotNull(GameObject.Find(Popup + "PopupMenu"));
		Play(Popup + "PopupMenu/ButtonSurrender", Popup + "PopupSurrender/ButtonYes");
		SubScreenOpened("HomeMenu");
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_resume"));
		Assert.DoesNotContain(posts, line => line.StartsWith("POST dungeon/clear"));
	}

	[Fact]
	public void ContinueSpendsACrystalAndThePartyRevivedPlaysOn()
	{
		DefeatedInTheFirstStage();
		Assert.Equal(0f, Party().hpAtTeamStatus);
		Assert.Equal("5", Text(Popup + "PopupContinue/LabelCrystal"));
		Play(Popup + "PopupContinue/ButtonYes");
		Assert.Single(posts, line => line.StartsWith("POST item/dungeon_retry") && line.EndsWith("-> 0200"));
		Assert.Equal(4L, Count("SELECT num FROM t_member_crystals"));
		Assert.Equal(Party().hpAtTeamMaxStatus, Party().hpAtTeamStatus);
		Assert.Null(GameObject.Find(Popup + "PopupContinue"));
		// The next turn is played, and the party falls again.
		Play(Card + "0");
		Assert.NotNull(GameObject.Find(Popup + "PopupContinue"));
	}

	[Fact]
	public void ContinueWithNoCrystalLeftShowsTheCrystalPopupWhoseShopLeadsBackToTheOffer()
	{
		DefeatedInTheFirstStage();
		// The crystals spent elsewhere: the game still counts five, the server none.
		while (Post("item/dungeon_retry")) { }
		Play(Popup + "PopupContinue/ButtonYes");
		Assert.Contains(posts, line => line.StartsWith("POST item/dungeon_retry") && line.EndsWith("-> 1811"));
		Assert.NotNull(GameObject.Find(Popup + "PopupCrystal"));
		Assert.Equal(0f, Party().hpAtTeamStatus);
		Play(Popup + "PopupCrystal/ButtonOK");
		Assert.NotNull(GameObject.Find(Popup + "PopupShopWindow/ShopWindow/Window"));
		Play(Popup + "PopupShopWindow/ShopWindow/Window/Under/ButtonClose");
		Assert.NotNull(GameObject.Find(Popup + "PopupContinue"));
	}

	[Fact]
	public void ABattleLeftMidwayIsOfferedAtTitleAndYesGoesOnFromWhereItWas()
	{
		float hp = LeftAfterATurn();
		Play("UI Root/PopupResume/ButtonYes");
		Assert.Equal("Dungeon", Application.loadedLevelName);
		Assert.Equal(hp, Party().hpAtTeamStatus);
		Assert.Single(posts, line => line.StartsWith("POST dungeon/start"));
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_member_resume"));
	}

	[Fact]
	public void NoAtTitleDropsTheBattleLeftMidwayAndGoesToMainMenu()
	{
		LeftAfterATurn();
		Play("UI Root/PopupResume/ButtonNo");
		SubScreenOpened("HomeMenu");
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_resume"));
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_resume_card"));
	}

	[Fact]
	public void TheCompanionWhoIsNoFriendIsAskedAfterTheResultAndSentAMessage()
	{
		PlayerAtHome();
		WonWith("200002");
		Play(Partner + "PanelButton/SpriteYes");
		Assert.Single(posts, line => line.StartsWith("POST dungeon/friend_request {partner_t_member_id=200002} -> 0200"));
		Assert.NotNull(GameObject.Find(Partner + "PanelMessage/FriendMsg3"));
		Play(Partner + "PanelButton/SpriteOK");
		// The message to the companion: checked, typed and sent; OK closes it.
		Play(Message + "PanelPartner/0/SpriteCheck", Message + "PanelMessage/Input=Thanks!");
		Assert.Single(posts, line => line.StartsWith("POST message/send") && line.Contains("target_person_id_0=200002") && line.EndsWith("-> 0200"));
		Assert.NotNull(GameObject.Find(Message + "PanelMessage/Label1"));
		Play(Message + "PanelButton/SpriteOk", "UI Root/PanelResult/ResultWindow/ButtonClose");
		SubScreenOpened("HomeMenu");

		// Asked again after the next battle: the request already sent.
		WonWith("200002");
		Play(Partner + "PanelButton/SpriteYes");
		Assert.Contains(posts, line => line.StartsWith("POST dungeon/friend_request") && line.EndsWith("-> 0211"));
		Assert.Equal("すでにフレンド申請を送っています", Text(Partner + "PanelMessage/FriendMsg4"));
	}

	// From home into the first stage with the companion and the first party (dungeon/start).
	void IntoTheFirstStage(string companion)
	{
		Play("/HomeMenu/Contents/Bottom/ButtonDungeon", Select + "Background/PanelMap/ScrollView/1", Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/1",
			Select + "Contents/PanelUnit/PanelWindow/Mid/ScrollView/" + companion, Select + "PanelPartySelect/Background/BackGroundEditMain/SpriteButtonForward");
		Assert.Equal("Dungeon", Application.loadedLevelName);
	}

	// The first stage played by the auto battle to its result, whose taps reach the companion.
	void WonWith(string companion)
	{
		IntoTheFirstStage(companion);
		Play("UI Root/PanelMain/PanelCard/ccFieldCard/ccAuto/btnAuto", Popup + "PopupTips/ButtonOK", "UI Root/PanelResult", "UI Root/PanelResult", "UI Root/PanelResult");
	}

	// A turn played with a card, the start left there and begun again: Title, tapped, offers the
	// battle. Returns the party's HP at the turn's end.
	float LeftAfterATurn()
	{
		PlayerAtHome();
		IntoTheFirstStage("200002");
		Play(Card + "0");
		float hp = Party().hpAtTeamStatus;
		Assert.True(hp < Party().hpAtTeamMaxStatus);
		// The HP gauge's number has fallen with the damage.
		Assert.Equal(Mathf.FloorToInt(hp) + "/" + Party().hpAtTeamMaxStatus, Text("UI Root/PanelMain/PanelGage/Hp/ccHpNum"));
		AtTitleAgain();
		Assert.NotNull(GameObject.Find("UI Root/PopupResume"));
		return hp;
	}

	// Monsters too strong for the party (read when the game starts again): the first turn ends in
	// the game over's offer to continue.
	void DefeatedInTheFirstStage()
	{
		PlayerAtHome();
		Execute("UPDATE m_monsters SET atk = 100000");
		AtTitleAgain();
		SubScreenOpened("HomeMenu");
		IntoTheFirstStage("200001");
		Play(Card + "0");
		Assert.NotNull(GameObject.Find(Popup + "PopupContinue"));
	}

	void AtTitleAgain()
	{
		StartAgainAtTitle();
		Play("UI Root/Wall");
	}

	static bool Post(string api)
	{
		using (HttpClient http = new HttpClient()) {
			StringContent body = new StringContent("", Encoding.UTF8, "application/x-www-form-urlencoded");
			return http.PostAsync("http://" + Host.GameServer + "/index.php/" + api, body).Result.Content.ReadAsStringAsync().Result.Contains("\"result_code\":\"0200\"");
		}
	}

	static Battle Party()
	{
		return GameObject.Find("UI Root/PanelMain/PanelBattle").GetComponent<Battle>();
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}
}
