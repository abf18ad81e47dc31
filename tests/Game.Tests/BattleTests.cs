// Tests of the battle (the Dungeon scene) as the start joins it (StartWorld): a stage won with the
// auto battle to its result and back to MainMenu, a day dungeon's stage won, a stage lost to the
// game over, and the first tutorial's battle and home tutorial up to HomeMenu. Each line is given
// as the start gives it (Program.Touch) and followed by the start's rest until the game waits for
// the player.
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

public class BattleTests : StartWorld
{
	const string Card = "UI Root/PanelMain/PanelCard/ccMyCard/";
	const string Shuffle = "UI Root/PanelMain/PanelShuffle/Button/ccShuffleButton";
	const string TapAnywhere = "UI Root";
	const string Result = "UI Root/PanelResult";
	const string Select = "/DungeonSelect/";

	readonly ConcurrentQueue<string> posts = new ConcurrentQueue<string>();

	public BattleTests()
	{
		ServerStandIn.GameServer.Log = line => posts.Enqueue(line);
		// The game's log, counted as the start counts it while it rests.
		Host.Log = Program.Log;
	}

	[Fact]
	public void AStageWonWithTheAutoBattleIsClearedAndItsResultLeadsBackToTheStages()
	{
		PlayerAtHome();
		long exp = Count("SELECT exp FROM t_members");
		long money = Count("SELECT money FROM t_members");
		IntoTheFirstStage();
		Play("UI Root/PanelMain/PanelCard/ccFieldCard/ccAuto/btnAuto");
		// The three rounds played by themselves, the stage is clear: its tips, then the result.
		Assert.Single(posts, line => line.StartsWith("POST dungeon/clear") && line.Contains("m_stage_id=1") && line.EndsWith("-> 0200"));
		Play("UI Root/PanelPopup/PopupTips/ButtonOK", Result, Result, Result);
		Assert.Equal(1L, Count("SELECT clear_flg FROM t_member_stages WHERE m_stage_id = 1"));
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_member_units WHERE m_unit_id = 9001"));
		Assert.True(Count("SELECT exp FROM t_members") > exp);
		Assert.True(Count("SELECT money FROM t_members") > money);
		Assert.Equal("0/129", GameObject.Find("UI Root/PanelResult/ResultWindow/ccExp").GetComponent<UILabel>().text);
		// The message to the companion, closed; the result's buttons.
		Play("UI Root/PanelResult/ResultEffect/MESSAGE/PanelButton/SpriteClose", "UI Root/PanelResult/ResultWindow/ButtonSelect");
		SubScreenOpened("DungeonSelect");
		Assert.Equal("", PlayerPrefs.GetString("MainMenu.NextScene"));
	}

	[Fact]
	public void TheAttributeChartPausesTheBattleUntilItsClose()
	{
		PlayerAtHome();
		IntoTheFirstStage();
		List<string> log = new List<string>();
		Host.Log = line => {
			log.Add(line);
			Program.Log(line);
		};
		// A card played starts the turn's time (10.3 s); a second on, the top menu's chart pauses
		// the battle: the time stands, the cards are out of reach and the chart's back is hidden.
		Tap(Card + "0");
		Play("UI Root/PanelMain/AnchorTop/Panel/ButtonAttribute");
		Assert.DoesNotContain(log, line => line.StartsWith("[BATTLE] EnemyAttack"));
		Assert.True(GameObject.Find("UI Root/PanelMain/PanelGage").GetComponent<PanelGage>().atTimer > 9f);
		Assert.False(GameObject.Find(Card + "1").GetComponent<BoxCollider>().enabled);
		Assert.Null(GameObject.Find("UI Root/PanelPopup/PopupAttribute/ButtonBack"));
		// Closed, the battle goes on: the turn's time runs out and the enemies attack.
		Play("UI Root/PanelPopup/PopupAttribute/ButtonClose");
		Assert.Null(GameObject.Find("UI Root/PanelPopup/PopupAttribute"));
		Assert.Contains(log, line => line.StartsWith("[BATTLE] EnemyAttack"));
	}

	[Fact]
	public void ADayDungeonStageWonIsClearedAndItsNextStageOpens()
	{
		PlayerAtHome();
		// The day dungeon's first stage with the friend's company and the first party.
		Play("/HomeMenu/Contents/Bottom/ButtonDungeon", Select + "Background/PanelMap/ScrollView/1001", Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/1",
			Select + "Contents/PanelUnit/PanelWindow/Mid/ScrollView/200001", Select + "PanelPartySelect/Background/BackGroundEditMain/SpriteButtonForward",
			"UI Root/PanelMain/PanelCard/ccFieldCard/ccAuto/btnAuto");
		Assert.Single(posts, line => line.StartsWith("POST days/day_dungeon/clear") && line.Contains("m_day_stage_id=1") && line.EndsWith("-> 0200"));
		Play("UI Root/PanelPopup/PopupTips/ButtonOK", Result, Result, Result);
		Assert.Equal(1L, Count("SELECT clear_flg FROM t_member_day_stages WHERE m_day_stage_id = 1"));
		Play("UI Root/PanelResult/ResultEffect/MESSAGE/PanelButton/SpriteClose", "UI Root/PanelResult/ResultWindow/ButtonSelect");
		SubScreenOpened("DungeonSelect");
		// The stage cleared, and the second one open.
		Play(Select + "Background/PanelMap/ScrollView/1001");
		Assert.True(GameObject.Find(Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/1/SpriteClear").GetComponent<UISprite>().enabled);
		Assert.NotNull(GameObject.Find(Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/2"));
	}

	[Fact]
	public void ThreeCardsPlayedByHandWhileTheTurnsTimeRunsMakeOneTurn()
	{
		ConcurrentQueue<string> log = new ConcurrentQueue<string>();
		Host.Log = line => { log.Enqueue(line); Program.Log(line); };
		PlayerAtHome();
		IntoTheFirstStage();
		// The first card starts the turn's time; the next two are played before it runs out, and
		// the turn sums the three.
		Play(Card + "0", Card + "1", Card + "1");
		Assert.Single(log, line => line.Contains("MAXCOMBO:"));
		Assert.Contains(log, line => line.Contains("MAXCOMBO:3=>"));
	}

	[Fact]
	public void AStageLostEndsInTheGameOverWhoseSurrenderGoesBackToMainMenu()
	{
		PlayerAtHome();
		// Monsters too strong for the party, as the game reads the master data when it starts again.
		Execute("UPDATE m_monsters SET atk = 100000");
		StartAgainAtTitle();
		Play("UI Root/Wall");
		SubScreenOpened("HomeMenu");
		IntoTheFirstStage();
		Play(Card + "0");
		Assert.NotNull(GameObject.Find("UI Root/PanelPopup/PopupContinue"));
		Play("UI Root/PanelPopup/PopupContinue/ButtonNo", "UI Root/PanelPopup/PopupSurrender/ButtonYes");
		SubScreenOpened("HomeMenu");
		Assert.DoesNotContain(posts, line => line.StartsWith("POST dungeon/clear"));
		Assert.Equal(0L, Count("SELECT clear_flg FROM t_member_stages WHERE m_stage_id = 1"));
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_resume"));
	}

	[Fact]
	public void TheTutorialBattleAndTheHomeTutorialLeadToHomeAtTheLastStep()
	{
		NewPlayerThroughOp(0, 1);
		StepUntil(() => Application.loadedLevelName == "Dungeon", 600);
		Program.Rest();
		Play(TutorialBattle());
		// The battle tutorial's end: step 2, and a result of the game's own (no dungeon/clear).
		Assert.Equal(2L, Count("SELECT step FROM t_tutorials WHERE type = 1"));
		Assert.DoesNotContain(posts, line => line.StartsWith("POST dungeon/clear"));
		Play("UI Root/PanelResult/ResultWindow/ButtonClose");
		Assert.Equal("HomeMenu", SceneLoader.instance.mNowSceneName);
		Assert.Equal(2, GameObject.Find("/HomeMenu/Contents/FirstTutorial").GetComponent<FirstTutorial>().tutorialType);
		Assert.DoesNotContain(posts, line => line.StartsWith("POST mypage/index"));
		// The home tutorial's ten messages; its end goes through Downloader to HomeMenu.
		Play(Taps(10));
		SubScreenOpened("HomeMenu");
		Assert.Equal(4L, Count("SELECT step FROM t_tutorials WHERE type = 1"));
		Assert.Contains(posts, line => line.StartsWith("POST mypage/index") && line.EndsWith("-> 0200"));
	}

	// From home to the first stage with the friend's company and the first party (dungeon/start).
	void IntoTheFirstStage()
	{
		Play("/HomeMenu/Contents/Bottom/ButtonDungeon", Select + "Background/PanelMap/ScrollView/1", Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/1",
			Select + "Contents/PanelUnit/PanelWindow/Mid/ScrollView/200001", Select + "PanelPartySelect/Background/BackGroundEditMain/SpriteButtonForward");
		Assert.Equal("Dungeon", Application.loadedLevelName);
		Assert.Single(posts, line => line.StartsWith("POST dungeon/start") && line.EndsWith("-> 0200"));
	}

	// The battle tutorial's lines: its messages tapped on, and the moves it asks for.
	static string[] TutorialBattle()
	{
		List<string> lines = new List<string>();
		lines.AddRange(Taps(9));
		lines.Add(Shuffle);
		lines.AddRange(Taps(2));
		lines.Add(Card + "1>-100,300");
		lines.AddRange(Taps(4));
		lines.AddRange(new string[] { Card + "2>0,300", Card + "3>0,300", Card + "4>0,300", TapAnywhere, Card + "3>0,-200" });
		lines.AddRange(Taps(7));
		lines.Add(Shuffle);
		lines.AddRange(Taps(3));
		lines.Add(Card + "1>-120,0");
		lines.AddRange(Taps(2));
		lines.Add(Card + "0>0,300");
		lines.AddRange(Taps(13));
		lines.AddRange(new string[] { Shuffle, TapAnywhere, Card + "1>-120,0", Card + "2>-240,0", Card + "3>-360,0", Card + "4>-480,0", TapAnywhere, Card + "0>0,300" });
		lines.AddRange(Taps(7));
		lines.Add(Card + "0>0,300");
		lines.AddRange(Taps(3));
		lines.AddRange(new string[] { "UI Root/PanelMain/SkillWindow/Icons/4", "UI Root/PanelPopup/PanelSkillDetail/ButtonYes" });
		lines.AddRange(Taps(3));
		lines.AddRange(new string[] { "UI Root/PanelMain/SkillWindow/Icons/5", "UI Root/PanelPopup/PanelSkillDetail/ButtonYes" });
		lines.AddRange(Taps(2));
		lines.AddRange(new string[] { "UI Root/PanelPopup/PopupTips/ButtonOK", Result, Result, Result, Result });
		return lines.ToArray();
	}

	static string[] Taps(int count)
	{
		string[] taps = new string[count];
		for (int i = 0; i < count; i++) {
			taps[i] = TapAnywhere;
		}
		return taps;
	}
}
