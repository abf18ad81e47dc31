// Tests of the books, awakening and the Dekirumon event as the start joins them (StartWorld): the
// book from the other menu, awakening with the points of the event's battles, and the event screen
// from home, with the server stand-in's master data and answers.
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

public class BooksTests : StartWorld
{
	const string Book = "/OtherBooks/";
	const string Home = "/HomeMenu/Contents/Bottom/";
	const string Status = "/KakuseiMenu/StatusPanel/";
	const string Mana = Status + "ManaKakuseiStatus/Mana/";
	const string Select = "/DungeonSelect/";

	readonly ConcurrentQueue<string> posts = new ConcurrentQueue<string>();

	public BooksTests()
	{
		ServerStandIn.GameServer.Log = line => posts.Enqueue(line);
	}

	void OpenTheBook()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonBook");
		SubScreenOpened("OtherBooks");
	}

	// The book numbers of the entries shown on the page.
	static List<string> Numbers()
	{
		List<string> numbers = new List<string>();
		for (int i = 1; i <= 16; i++) {
			GameObject item = GameObject.Find(Book + string.Format("PanelList/ListItem{0:D2}", i));
			if (item != null) numbers.Add(Text(item, "LabelNo"));
		}
		return numbers;
	}

	static string Text(GameObject go, string path)
	{
		return go.transform.Find(path).GetComponent<UILabel>().text;
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static int Stars(string path)
	{
		int count = 0;
		for (int i = 1; i <= 6; i++) {
			if (GameObject.Find(path + "/SpriteRare" + i) != null) count++;
		}
		return count;
	}

	[Fact]
	public void BookSortsTheUnitBookAndOpensOnlyGotUnits()
	{
		OpenTheBook();

		// Every master unit by book number, sixteen a page; only the units got (the leader and the
		// starter units 1 to 3) show their stars and carry their ids.
		Assert.Equal(new[] { "No.1", "No.2", "No.3", "No.96", "No.175", "No.176" }, Numbers().GetRange(0, 6));
		Assert.Equal(16, Numbers().Count);
		Assert.Equal(0, Stars(Book + "PanelList/ListItem04"));
		Assert.Equal(0, UnitUtil.GetUnitId(GameObject.Find(Book + "PanelList/ListItem04")));
		Assert.Equal(3, Stars(Book + "PanelList/ListItem05"));
		Assert.Equal(175, UnitUtil.GetUnitId(GameObject.Find(Book + "PanelList/ListItem05")));

		// The attack tab: high first; got ones first; the 2-star tab keeps the sort.
		Tap(Book + "Tabs/ButtonSort03");
		Assert.Equal(new[] { "No.10005", "No.10010", "No.178", "No.10004" }, Numbers().GetRange(0, 4));
		Tap(Book + "Tabs/ButtonSortLast");
		Assert.Equal(new[] { "No.1", "No.2", "No.3", "No.175", "No.96" }, Numbers().GetRange(0, 5));
		Tap(Book + "Tabs/ButtonAttributeWind");
		Assert.Equal(new[] { "No.3", "No.10002", "No.10007" }, Numbers());
		Tap(Book + "Tabs/ButtonAttributeAll");

		// A unit not got opens nothing; the got one opens its detail, and back shows the list.
		Tap(Book + "PanelList/ListItem05");
		Assert.Null(GameObject.Find(Book + "PanelDetail"));
		Tap(Book + "PanelList/ListItem04");
		Assert.Null(GameObject.Find(Book + "PanelList"));
		Assert.Equal("ホムラ", Text(Book + "PanelDetail/Info/LabelName"));
		Assert.Equal("420", Text(Book + "PanelDetail/Info/LabelAtk"));
		Assert.Equal(3, Stars(Book + "PanelDetail/Info"));
		Tap(Book + "PanelDetail/ButtonBack");
		Assert.Null(GameObject.Find(Book + "PanelDetail"));

		// The equipment tab shows the equipment book.
		Tap(Book + "Tabs/ButtonEquipBook");
		Assert.Equal(new[] { "No.1", "No.2", "No.9001" }, Numbers());
	}

	[Fact]
	public void BookPagesByASwipeWhenItHasMoreThanSixteenUnits()
	{
		OpenTheBook();
		Program.Touch(Book + "PanelList>-300,0");
		Host.Step(2);
		Assert.Equal("No.10001", Numbers()[0]);
		Assert.Equal(10, Numbers().Count);
		// No page after the last.
		Program.Touch(Book + "PanelList>-300,0");
		Host.Step(2);
		Assert.Equal(10, Numbers().Count);
		Program.Touch(Book + "PanelList>300,0");
		Host.Step(2);
		Assert.Equal("No.1", Numbers()[0]);
	}

	// An altar of the event from DungeonSelect: its stage with the event's companion ミナ and the
	// second party, still empty (the event lets in units of one and two stars only, and the first
	// party's leader has three), the auto battle, the clear (events/dekirumon_dungeon/clear adds the
	// altar's points) and its result, tapped on until the result's buttons show.
	static void FightAtTheAltar(int altar, int stage, int resultTaps)
	{
		Play(Select + "Background/PanelMap/ScrollView/2001", Select + "PanelDekirumon/Window/Mid/" + altar,
			Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/" + stage, Select + "Contents/PanelUnit/PanelWindow/Mid/ScrollView/200003",
			Select + "PanelPartySelect/ScrollView/Party1>-700,0",
			Select + "PanelPartySelect/Background/BackGroundEditMain/SpriteButtonForward", "UI Root/PanelMain/PanelCard/ccFieldCard/ccAuto/btnAuto",
			"UI Root/PanelPopup/PopupTips/ButtonOK");
		for (int i = 0; i < resultTaps; i++) {
			Play("UI Root/PanelResult");
		}
	}

	// A player at home; the event's dungeon from its screen: the earth altar (300 earth points), back
	// to the altars by the result's stage button, then the altar of a group (300 of its points; its
	// boss drops the group's first unit), whose result's units button goes to awakening, where the
	// unit's page opens with its points. Returns the unit's id.
	long AltarsUnitAtItsAwakening(int altar, int stage, int masterUnit, string gauge)
	{
		PlayerAtHome();
		Play(Home + "ButtonDekirumon", "/EventDekirumon/Bottom/ButtonToEventDungeon");
		FightAtTheAltar(2003, 3, 1);
		Play("UI Root/PanelResult/ResultWindow/ButtonSelect");
		FightAtTheAltar(altar, stage, 3);
		Play("UI Root/PanelResult/ResultWindow/ButtonUnits");
		SubScreenOpened("KakuseiMenu");
		long unit = Count("SELECT id FROM t_member_units WHERE m_unit_id = " + masterUnit);
		Tap("/KakuseiMenu/ListPanel/ScrollView/" + unit);
		StepUntil(() => GameObject.Find(Mana) != null && Text(Mana + gauge + "/LabelNum") == "300", 60);
		return unit;
	}

	[Fact]
	public void AnAwakeningSpendsThePointsOfTheEventsBattlesAndStoresTheUnitsNewValues()
	{
		Host.Log = Program.Log;
		// The fire altar's unit, ホノモン.
		long unit = AltarsUnitAtItsAwakening(2001, 1, 10001, "ManaFire");
		Assert.Equal("300", Text(Mana + "ManaLand/LabelNum"));
		Assert.Equal("0/200", Text(Mana + "ManaFire/LabelStatus"));

		// A long press on fire's plus spends points on the attack (more the longer it is held).
		Program.Touch(Mana + "ManaFire/SpriteButtonPlus!");
		Host.Step(5);
		int spent = int.Parse(Text(Mana + "ManaFire/LabelStatus").Split('/')[0]);
		Assert.InRange(spent, 2, 199);
		Assert.Equal((300 - spent).ToString(), Text(Mana + "ManaFire/LabelNum"));
		Assert.Equal((50 + spent / 2).ToString(), Text(Status + "ManaKakuseiStatus/Unit/LabelAtk"));
		// The earth gauge filled raises the rarity.
		for (int i = 0; i < 10 && Text(Mana + "ManaLand/LabelStatus") != "100/100"; i++) {
			Program.Touch(Mana + "ManaLand/SpriteButtonPlus!");
			Host.Step(5);
		}
		Assert.Equal("100/100", Text(Mana + "ManaLand/LabelStatus"));

		// No answer: nothing changes, and the page keeps the rarity it would raise once.
		string address = ServerOutOfReach();
		Tap(Status + "ManaKakuseiStatus/BottomButton/SpriteKakusei");
		Tap(Status + "PopupConfirm/ButtonYes");
		Assert.Equal(1L, Count("SELECT rare FROM t_member_units WHERE id = " + unit));
		Host.GameServer = address;

		// kakusei/exec: the unit takes the new attack and becomes its group's 2-star unit.
		Tap(Status + "ManaKakuseiStatus/BottomButton/SpriteKakusei");
		Tap(Status + "PopupConfirm/ButtonYes");
		StepUntil(() => Count("SELECT rare FROM t_member_units WHERE id = " + unit) == 2, 120);
		Assert.Equal(10002L, Count("SELECT m_unit_id FROM t_member_units WHERE id = " + unit));
		Assert.Equal(50L + spent / 2, Count("SELECT atk FROM t_member_units WHERE id = " + unit));
		// The gauges fill, the picture swells, the rarity clip plays and the page is read again:
		// the points left, and the earth gauge of the next rarity.
		StepUntil(() => Text(Mana + "ManaLand/LabelStatus") == "0/200", 900);
		Assert.Equal((300 - spent).ToString(), Text(Mana + "ManaFire/LabelNum"));
		Assert.Equal("200", Text(Mana + "ManaLand/LabelNum"));
		Assert.Equal(2, Stars(Status + "ManaKakuseiStatus/Unit/Rare"));
	}

	[Fact]
	public void TheGreyAwakenButtonOfAPageWithNoPointsMovedTakesNoTouch()
	{
		PlayerAtHome();
		Tap(Home + "ButtonAwake");
		SubScreenOpened("KakuseiMenu");
		// The water group's unit, not got: no points moved, the button grey and its collider off,
		// so a touch opens no confirmation.
		Tap("/KakuseiMenu/ListPanel/ScrollView/10006");
		StepUntil(() => GameObject.Find(Mana) != null, 60);
		string button = Status + "ManaKakuseiStatus/BottomButton/SpriteKakusei";
		Assert.Equal("kakusei_start_gray", GameObject.Find(button).GetComponent<UISprite>().spriteName);
		Tap(button);
		Assert.Null(GameObject.Find(Status + "PopupConfirm"));
	}

	[Fact]
	public void AnAwakeningOfTheWaterGroupStartsFromItsOwnBaseUnit()
	{
		// The water altar's unit, シズモン, the second group's first unit (ATK 40, HP 120).
		long unit = AltarsUnitAtItsAwakening(2002, 2, 10006, "ManaWater");

		// Water points raise the HP from シズモン's own values, not the fire group's unit's.
		Program.Touch(Mana + "ManaWater/SpriteButtonPlus!");
		Host.Step(5);
		int spent = int.Parse(Text(Mana + "ManaWater/LabelStatus").Split('/')[0]);
		Assert.Equal("40", Text(Status + "ManaKakuseiStatus/Unit/LabelAtk"));
		Assert.Equal((120 + spent / 2).ToString(), Text(Status + "ManaKakuseiStatus/Unit/LabelHp"));
		Tap(Status + "ManaKakuseiStatus/BottomButton/SpriteKakusei");
		Tap(Status + "PopupConfirm/ButtonYes");
		StepUntil(() => Count("SELECT hp FROM t_member_units WHERE id = " + unit) != 120, 120);
		Assert.Equal(120L + spent / 2, Count("SELECT hp FROM t_member_units WHERE id = " + unit));
		Assert.Equal(40L, Count("SELECT atk FROM t_member_units WHERE id = " + unit));
	}

	[Fact]
	public void TheEventScreenShowsTheRecordsOfItsOwnBattlesOnlyAndReachesTheEventDungeon()
	{
		Host.Log = Program.Log;
		PlayerAtHome();
		// A stage of the forest won: its records are not the event's.
		Play(Home + "ButtonDungeon", Select + "Background/PanelMap/ScrollView/1", Select + "Contents/PanelStage/PanelWindow/Mid/ScrollView/1",
			Select + "Contents/PanelUnit/PanelWindow/Mid/ScrollView/200001", Select + "PanelPartySelect/Background/BackGroundEditMain/SpriteButtonForward",
			"UI Root/PanelMain/PanelCard/ccFieldCard/ccAuto/btnAuto", "UI Root/PanelPopup/PopupTips/ButtonOK", "UI Root/PanelResult", "UI Root/PanelResult",
			"UI Root/PanelResult", "UI Root/PanelResult/ResultEffect/MESSAGE/PanelButton/SpriteClose", "UI Root/PanelResult/ResultWindow/ButtonClose");
		Assert.Contains(posts, line => line.StartsWith("POST dungeon/clear") && line.EndsWith("-> 0200"));
		Tap(Home + "ButtonDekirumon");
		SubScreenOpened("EventDekirumon");

		// No record of the event yet: the last of four places, the third place's record above it.
		Assert.Equal("0", Text("/EventDekirumon/ScrollView/Ranking/MaxCombo/Now/LabelNum"));
		Assert.Equal("4位", Text("/EventDekirumon/ScrollView/Ranking/MaxCombo/Now/LabelRank"));
		Assert.Equal("3", Text("/EventDekirumon/ScrollView/Ranking/MaxCombo/Next/LabelNext"));
		Assert.Equal("15", Text("/EventDekirumon/ScrollView/Ranking/MaxCombo/Next/LabelNextNum"));

		// An altar's battle, and the event's screen again: its record is the altar's.
		Tap("/EventDekirumon/Bottom/ButtonToEventDungeon");
		SubScreenOpened("DungeonSelect");
		FightAtTheAltar(2003, 3, 1);
		Play("UI Root/PanelResult/ResultWindow/ButtonClose", Home + "ButtonDekirumon");
		SubScreenOpened("EventDekirumon");
		string clear = Assert.Single(posts, line => line.StartsWith("POST events/dekirumon_dungeon/clear"));
		string combo = System.Text.RegularExpressions.Regex.Match(clear, "max_combo=([0-9]+)").Groups[1].Value;
		Assert.Equal(combo, Text("/EventDekirumon/ScrollView/Ranking/MaxCombo/Now/LabelNum"));
	}
}
