// Tests of the dungeon select sub-screen as the start joins it (StartWorld): the first tutorial's
// way into the battle, the map and stages, companions and parties, and the door checks.
using System.Collections.Concurrent;
using System.Linq;
using UnityEngine;

public class DungeonSelectTests : StartWorld
{
	const string Root = "/DungeonSelect/";
	const string Stages = Root + "Contents/PanelStage/PanelWindow/";
	const string Units = Root + "Contents/PanelUnit/PanelWindow/";
	const string Party = Root + "PanelPartySelect/";
	const string Go = Party + "Background/BackGroundEditMain/SpriteButtonForward";

	readonly ConcurrentQueue<string> posts = new ConcurrentQueue<string>();

	public DungeonSelectTests()
	{
		ServerStandIn.GameServer.Log = line => posts.Enqueue(line);
	}

	// ---- the first tutorial ----------------------------------------------------------------------

	[Fact]
	public void ANewPlayerIsLedThroughTheMapIntoTheTutorialBattle()
	{
		NewPlayerThroughOp(0);
		SubScreenOpened("DungeonSelect");
		// The navigator's messages, each tapped on once typed, and between them the steps that
		// the cursor points at: the map's dungeon, its first stage, the companion, the party's go.
		Read(16);
		Tap(Root + "Background/PanelMap/ScrollView/1");
		Read(2);
		Tap(Stages + "Mid/ScrollView/1");
		Read(3);
		Tap(Units + "Mid/ScrollView/1");
		Read(2);
		Assert.Equal(1L, Count("SELECT step FROM t_tutorials WHERE type = 1"));
		Tap(Go);
		StepUntil(() => Application.loadedLevelName == "Dungeon", 300);
		// The tutorial's battle is the game's own: no dungeon/start.
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_battles"));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.StageId"));
	}

	[Fact]
	public void APlayerAtTheTutorialBattleGoesStraightIntoTheBattle()
	{
		NewPlayerThroughOp(0, 1);
		StepUntil(() => Application.loadedLevelName == "Dungeon", 600);
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.DungeonId"));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.StageId"));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.PartyId"));
	}

	// ---- a returning player ----------------------------------------------------------------------

	[Fact]
	public void TheMapOpensADungeonsStagesWithTheirMarksAndTheBackButtonsReturn()
	{
		AtTheMap();
		Assert.Equal("1/3", Text(Root + "Background/PanelMap/ScrollView/1/Panel/LabelClear"));
		Tap(Root + "Background/PanelMap/ScrollView/1");
		// Stage 1 cleared, stage 2 the next one, new.
		Assert.Equal("森の入口", Text(Stages + "Mid/ScrollView/1/Label/TextName"));
		Assert.True(Shown(Stages + "Mid/ScrollView/1/SpriteClear"));
		Assert.False(Shown(Stages + "Mid/ScrollView/2/SpriteClear"));
		Assert.True(Shown(Stages + "Mid/ScrollView/2/SpriteNew"));
		Assert.Null(GameObject.Find(Stages + "Mid/ScrollView/3"));
		Tap(Stages + "Under/Stage/ButtonBack");
		Assert.NotNull(GameObject.Find(Root + "Background/PanelMap"));
		Assert.Null(GameObject.Find(Root + "Contents/PanelStage"));

		Tap(Root + "Background/PanelMap/ScrollView/1");
		Tap(Stages + "Mid/ScrollView/2");
		Assert.Equal("森の小道", Text(Root + "Contents/PanelUnit/Description/LabelStage"));
		Tap(Units + "Under/Unit/ButtonBack");
		Assert.NotNull(GameObject.Find(Stages + "Mid/ScrollView/2"));
	}

	[Fact]
	public void TheEventsAltarRefusesAPartyAboveTwoStarsAndStartsOneEditedToItsRule()
	{
		AtTheMap();
		Tap(Root + "Background/PanelMap/ScrollView/2001");
		// The earth altar first; the others once it is cleared.
		Assert.Equal(new string[] { "2003" }, Children(Root + "PanelDekirumon/Window/Mid"));
		Tap(Root + "PanelDekirumon/Window/Mid/2003");
		Assert.Null(GameObject.Find(Root + "PanelDekirumon"));
		Tap(Stages + "Mid/ScrollView/3");
		// The event's own companions.
		Assert.Equal(new string[] { "200003" }, Children(Units + "Mid/ScrollView"));
		Tap(Units + "Mid/ScrollView/200003");

		// The first party's leader has three stars: the event's rule refuses it, with its edit button.
		Tap(Go);
		Assert.Contains(posts, line => line.StartsWith("POST events/dekirumon_dungeon/start") && line.Contains("current_deck_id=1") && line.EndsWith("-> 0222"));
		Assert.Equal("イベント参加条件発令！", Text(Root + "PanelEvent/LabelTitle"));
		Assert.Null(GameObject.Find(Root + "PanelEvent/SpriteClose"));
		Assert.NotNull(GameObject.Find(Root + "PanelEvent/SpriteClose2"));
		Play(Root + "PanelEvent/SpriteEdit");
		SubScreenOpened("UnitEdit");
		// The second party led by the first earth unit, プチスライム (one star), posted and made the main deck.
		Play("UnitEdit/Contents/PanelEditMain>-300,0", "UnitEdit/Contents/PanelEditMain/Party2/UnitEdit_UnitInfo1",
			"UnitEdit/Contents/GUIPanelBottom/GUIUnitList/SpriteAttribute_earth", "UnitEdit/Contents/PanelUnitList/UnitListScrollView/UnitEdit_ListedUnitInfo(Clone)");
		Assert.Equal(2L, Count("SELECT main_t_member_deck_second_id FROM t_members"));

		// Back at the altar, the party select opens on it, which the event lets in.
		Play("UI Root/GUIPanel/Footer/Panel/ButtonHome", "/HomeMenu/Contents/Bottom/ButtonDungeon", Root + "Background/PanelMap/ScrollView/2001",
			Root + "PanelDekirumon/Window/Mid/2003", Stages + "Mid/ScrollView/3", Units + "Mid/ScrollView/200003", Go);
		Assert.Equal("Dungeon", Application.loadedLevelName);
		Assert.Contains(posts, line => line.StartsWith("POST events/dekirumon_dungeon/start") && line.Contains("m_e_dekirumon_stage_id=3") && line.Contains("current_deck_id=2") && line.EndsWith("-> 0200"));
	}

	[Fact]
	public void ACompanionAndAPartyPickedGoIntoTheBattleWithDungeonStart()
	{
		AtTheMap();
		Tap(Root + "Background/PanelMap/ScrollView/1");
		Tap(Stages + "Mid/ScrollView/2");
		// dungeon/companion's players, the friend first.
		Transform list = GameObject.Find(Units + "Mid/ScrollView").transform;
		Assert.Equal("200001", list.GetChild(0).name);
		Assert.Equal("ルル", Text(Units + "Mid/ScrollView/200002/Label/TextName"));
		Tap(Units + "Mid/ScrollView/200002");
		Assert.Equal("200002", Text(Party + "ScrollView/Party1/DungeonSelect_UnitInfo8/LabelUnitId"));
		Tap(Party + "Background/BackGroundEditMain/SpriteButtonBack");
		Assert.Null(GameObject.Find(Party));

		Tap(Units + "Mid/ScrollView/200002");
		Program.Touch(Party + "ScrollView/Party1>-700,0");
		Host.Step(60);
		Assert.Equal("Party2", Text(Party + "LabelPartyNum"));
		Tap(Go);
		StepUntil(() => Application.loadedLevelName == "Dungeon", 300);
		string start = Assert.Single(posts, line => line.StartsWith("POST dungeon/start"));
		foreach (string field in new string[] { "partner_t_member_id=200002", "m_stage_id=2", "current_deck_id=2", "-> 0200" }) {
			Assert.Contains(field, start);
		}
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_member_battles"));
		Assert.Equal(2, PlayerPrefs.GetInt("Dungeon.StageId"));
		Assert.Equal(2, PlayerPrefs.GetInt("Dungeon.PartyId"));
	}

	[Fact]
	public void ThePartysFramesOpenTheDetailsOfItsUnitsTheCompanionAndTheirEquipment()
	{
		// The leader holds the starter's sword, as the next start reads it.
		PlayerAtHome();
		Execute("UPDATE t_member_deck_seconds SET t_equip_id_1_1 = 1 WHERE id = 1");
		StartAgainAtTitle();
		Tap("UI Root/Wall");
		SubScreenOpened("HomeMenu");
		Tap("/HomeMenu/Contents/Bottom/ButtonDungeon");
		SubScreenOpened("DungeonSelect");
		Tap(Root + "Background/PanelMap/ScrollView/1");
		Tap(Stages + "Mid/ScrollView/1");
		Tap(Units + "Mid/ScrollView/200001");
		string page = Party + "ScrollView/Party1/";
		string local = Root + "PanelDetail/PanelLocalUserDetail(Clone)/";
		string server = Root + "PanelDetail/PanelUserDetail(Clone)/";
		// The player's own, from the local tables; the companion's, asked of the server.
		string[,] details = {
			{ "DungeonSelect_UnitInfo1", local, "ホムラ", "Header/ButtonBack" }, { "UnitEditEquip/SpriteEquipBg1", local, "ブロンズソード", "Header/ButtonBack" },
			{ "DungeonSelect_UnitInfo8", server, "ココ", "ButtonBack" }, { "UnitEditEquip/SpriteEquipBg2", server, "レザーシールド", "ButtonBack" } };
		for (int i = 0; i < details.GetLength(0); i++) {
			Play(page + details[i, 0]);
			Assert.Equal(details[i, 2], Text(details[i, 1] + "Header/NameRare/LabelUnitName"));
			Play(details[i, 1] + details[i, 3]);
			Assert.Null(GameObject.Find(details[i, 1]));
		}
		Assert.Equal(2, posts.Count(line => line.StartsWith("POST user_information/get {user_id=200001} -> 0200")));
	}

	[Fact]
	public void ACompanionsRowHeldOnTheFaceOrTheEquipmentOpensThatDetail()
	{
		AtTheMap();
		Tap(Root + "Background/PanelMap/ScrollView/1");
		Tap(Stages + "Mid/ScrollView/1");
		string row = Units + "Mid/ScrollView/200001/";
		string detail = Root + "PanelDetail/PanelUserDetail(Clone)/";
		Play(row + "SpriteFace!");
		Assert.Equal("ココ", Text(detail + "Header/NameRare/LabelUnitName"));
		Play(detail + "ButtonBack");
		Play(row + "SpriteEquip!");
		Assert.Equal("レザーシールド", Text(detail + "Header/NameRare/LabelUnitName"));
		Play(detail + "ButtonBack");
		Assert.Null(GameObject.Find(detail));
		// A hold is no tap: the companion is not picked.
		Assert.Null(GameObject.Find(Party));
	}

	// ---- the door checks ---------------------------------------------------------------------------

	[Fact]
	public void TooLittleStaminaOffersARecoveryThatWithNoCrystalShowsTheCrystalPopup()
	{
		AtTheMap();
		// No stamina left, and no crystal.
		ServerStandIn.Player player = ServerStandIn.GameServer.Player;
		player.Members.Get(player.MemberId)["act_now"] = 0L;
		player.Members.Get(player.MemberId)["act_date"] = ServerStandIn.Player.Now();
		player.Crystals.Get(1)["num"] = 0L;
		Tap(Root + "Background/PanelMap/ScrollView/1");
		Tap(Stages + "Mid/ScrollView/1");
		Tap(Units + "Mid/ScrollView/200001");
		Tap(Go);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("体力が足りません", Text(Root + "PanelNoAct/LabelTitle"));
		Tap(Root + "PanelNoAct/ButtonYes");
		Assert.Contains(posts, line => line.StartsWith("POST item/act_recovery {} -> 1811"));
		Assert.Null(GameObject.Find(Root + "PanelNoAct"));
		Assert.NotNull(GameObject.Find(Root + "PanelCrystal"));
	}

	[Fact]
	public void TooManyUnitsOpenTheErrorPopupWhoseButtonsGoToTheirScreens()
	{
		PlayerAtHome();
		// As many units as the member may hold (100).
		for (int i = 0; i < 99; i++) {
			ServerStandIn.GameServer.Player.GiveUnit(175);
		}
		Tap("/HomeMenu/Contents/Bottom/ButtonDungeon");
		SubScreenOpened("DungeonSelect");
		Tap(Root + "Background/PanelMap/ScrollView/1");
		Tap(Stages + "Mid/ScrollView/1");
		Assert.NotNull(GameObject.Find(Root + "PanelError"));
		Assert.Null(GameObject.Find(Root + "Contents/PanelUnit"));
		Tap(Root + "PanelError/ButtonUnitSell");
		Assert.Equal("UnitSell", SceneLoader.instance.mNowSceneName);
		Assert.Equal(0, PlayerPrefs.GetInt("DungeonSelect.SellType"));
	}

	[Fact]
	public void TheEventButtonShowsTheDayDungeonWhoseStagesStartWithDayDungeonStart()
	{
		AtTheMap();
		// The button shows the open events in turn (the Dekirumon event's too), the day's first.
		StepUntil(() => GameObject.Find(Root + "Background/EventButton/SpritePeriodEvent") != null, 300);
		StepUntil(() => GameObject.Find(Root + "Background/EventButton/SpriteDayEvent") != null, 300);
		Tap(Root + "Background/EventButton/SpriteDayEvent");
		Assert.Equal("1001", GameObject.Find(Root + "Background/PanelMap/ScrollView").GetComponent<UICenterOnChild>().centeredObject.name);
		Tap(Root + "Background/PanelMap/ScrollView/1001");
		Assert.Equal("洞窟の入口", Text(Stages + "Mid/ScrollView/1/Label/TextName"));
		Tap(Stages + "Mid/ScrollView/1");
		Tap(Units + "Mid/ScrollView/200001");
		Tap(Go);
		StepUntil(() => Application.loadedLevelName == "Dungeon", 300);
		string start = Assert.Single(posts, line => line.StartsWith("POST days/day_dungeon/start"));
		Assert.Contains("m_day_stage_id=1", start);
		Assert.EndsWith("-> 0200", start);
		Assert.Equal((int)Dungeon.MAP_TYPE.DAY, PlayerPrefs.GetInt("Dungeon.Type"));
	}

	[Fact]
	public void InTheTutorialTheEventButtonSkipsItAsADebugBuildLets()
	{
		NewPlayerThroughOp(0);
		SubScreenOpened("DungeonSelect");
		Tap(Root + "Background/EventButton/SpriteDayEvent");
		// The tutorial recorded as played up to the downloads, the game starts again from Logo.
		StepUntil(() => Application.loadedLevelName == "MainMenu" && SceneLoader.instance.mNowSceneName == "HomeMenu", 1500);
		Assert.Equal(4L, Count("SELECT step FROM t_tutorials WHERE type = 1"));
	}

	// A player past the tutorial who has cleared the first stage, from home to the map.
	void AtTheMap()
	{
		PlayerAtHome();
		Execute("UPDATE t_member_stages SET clear_flg = 1 WHERE m_stage_id = 1");
		Tap("/HomeMenu/Contents/Bottom/ButtonDungeon");
		SubScreenOpened("DungeonSelect");
		Assert.Contains(posts, line => line.StartsWith("POST dungeon/companion {} -> 0200"));
	}

	// Taps on each of the navigator's next messages once it is typed out (its arrow shows).
	static void Read(int messages)
	{
		for (int i = 0; i < messages; i++) {
			StepUntil(() => GameObject.Find(Root + "FirstTutorial/39/Tutorial_message_01_in_yazirusi_on") != null, 300);
			Tap("/DungeonSelect");
		}
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static string[] Children(string path)
	{
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		foreach (Transform child in GameObject.Find(path).transform) {
			names.Add(child.name);
		}
		return names.ToArray();
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path).GetComponent<UISprite>().enabled;
	}
}
