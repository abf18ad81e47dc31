// Tests of the game's classes behind the screens (UnitUtil, SceneCache with SceneRoot and
// SceneLoader, InputManager), each through a screen that uses them: the test builds
// the GameObjects that the screen's code looks up, as the scene would hold them, and steps frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class ScreensTests : IDisposable
{
	readonly string dataPath;

	public ScreensTests()
	{
		Host.Reset();
		dataPath = Path.Combine(Path.GetTempPath(), "screens-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Host.PersistentDataPath = dataPath;
		// A whole scene switch clears the cache of sub-screen roots; a test starts a new world.
		SceneCache.instance.ClearCache();
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	// ---- the database --------------------------------------------------------------------------

	// Columns of the tables as the row classes read them.
	const string UnitColumns = "id, sort, name, nature_type, rare, cost, sell_point, m_skill_id, max_lv_min, max_lv_max, hp_default, atk_default, hp_max, atk_max, equip_slot, mix_flg, sell_flg, evo_type, anim_type, description, kakusei_id";
	const string EquipColumns = "id, sort, name, skill_group, type, rare, cost, sell_point, max_lv_min, max_lv_max, hp_default, atk_default, hp_max, atk_max, mix_flg, sell_flg, evo_type, description";
	const string MemberUnitColumns = "id, m_unit_id, rare, cost, lv, max_lv, exp, limit_count, hp, atk, skill_lv, deck_flg, t_equip_id_1, t_equip_id_2, t_equip_id_3, t_equip_id_4, t_equip_id_5, t_equip_id_6, equip_cost, created, lock_flg";
	const string MemberEquipColumns = "id, m_equip_id, m_equip_skill_id, rare, cost, lv, max_lv, exp, limit_count, hp, atk, equip_flg, lock_flg";
	const string MemberColumns = "id, name, exp, lv, fair_name, rank, money, gacha_point, main_t_member_deck_id, main_t_member_deck_second_id, act_now, act_max, act_date, gp, gp_max, gp_date, unit_max, equip_max, cost_max, last_login_date, login_gacha_status, m_gacha_status, l_gacha_status, a_gacha_status, f_gacha_status, tutorial, invite_id, secret_key, seed, friend_request_count, present_count, unread_count, version, data_version, last_charge_date, platform, campaign_version, gacha_version, message_count, daily_mission_count";

	static string DeckColumns()
	{
		var cols = new List<string> { "id", "t_member_id", "total_power", "total_hp" };
		for (int u = 1; u <= 7; u++)
		{
			cols.Add("t_unit_id_" + u);
			for (int e = 1; e <= 6; e++) cols.Add("t_equip_id_" + u + "_" + e);
			cols.Add("equip_cost_" + u);
			cols.Add("total_hp_" + u);
			cols.Add("total_atk_" + u);
		}
		cols.Add("created");
		return string.Join(", ", cols);
	}

	// The game's database file (DatabaseManager.DB_FILE) with the tables these screens read, and
	// the DatabaseManager that opens it.
	void CreateDatabase(string rows)
	{
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(dataPath, DatabaseManager.DB_FILE) + ";Pooling=False"))
		{
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText =
				"CREATE TABLE m_units (" + UnitColumns + ");" +
				"CREATE TABLE m_equips (" + EquipColumns + ");" +
				"CREATE TABLE t_member_units (" + MemberUnitColumns + ");" +
				"CREATE TABLE t_member_equips (" + MemberEquipColumns + ");" +
				"CREATE TABLE t_members (" + MemberColumns + ");" +
				"CREATE TABLE t_member_deck_seconds (" + DeckColumns() + ");" +
				rows;
			cmd.ExecuteNonQuery();
		}
		new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
		new GameObject("DataManager").AddComponent<DataManager>();
	}

	// ---- building the screens ------------------------------------------------------------------

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}

	static UISprite Sprite(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UISprite>();
	}

	// A unit or equipment frame as the unit screens fill it.
	static void FrameParts(GameObject frame)
	{
		frame.AddComponent<UISprite>();
		Label(frame, "LabelLv");
		for (int i = 1; i <= 6; i++) Sprite(frame, "SpriteRare" + i);
		Sprite(frame, "SpriteLock");
		Label(frame, "LabelParam");
		Label(frame, "LabelUnitId");
	}

	static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new ArgumentException("no field " + field);
	}

	static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	static string Text(GameObject go, string path)
	{
		return go.transform.Find(path).GetComponent<UILabel>().text;
	}

	static int Stars(GameObject frame)
	{
		int count = 0;
		for (int i = 1; i <= 6; i++)
		{
			if (frame.transform.Find("SpriteRare" + i).gameObject.activeSelf) count++;
		}
		return count;
	}

	// The persistent "SceneLoader" with its loading cards, and the sound manager that the screens
	// play their sounds through.
	static SceneLoader CreateSceneLoader()
	{
		var loaderObj = new GameObject("SceneLoader");
		SceneLoader loader = loaderObj.AddComponent<SceneLoader>();
		LoadingCardManager cards = loaderObj.AddComponent<LoadingCardManager>();
		var intro = new GameObject("LoadingIntro");
		intro.AddComponent<AutoDelete>();
		Set(cards, "mPrefabIntro", intro);
		var outro = new GameObject("LoadingOutro");
		outro.AddComponent<AutoDelete>();
		Set(cards, "mPrefabOutro", outro);

		var sound = new GameObject("SoundManager");
		sound.AddComponent<SoundManager>().SE = new AudioClip[0];
		return loader;
	}

	// ---- the party edit screen (UnitEditManager) ----------------------------------------------

	// Units 101..104 of masters 1..4 (fire, water, earth, wind); parties 1 to 5, the first holding
	// units 101 and 102, the second unit 103; no equipment.
	const string EditRows =
		"INSERT INTO m_units (id, name, nature_type, rare, cost, atk_max, hp_max, description) VALUES" +
		" (1, 'Fire', 1, 3, 5, 900, 1500, ''), (2, 'Water', 2, 4, 7, 800, 1600, ''), (3, 'Earth', 3, 2, 4, 700, 1700, ''), (4, 'Wind', 4, 5, 9, 600, 1800, '');" +
		"INSERT INTO t_member_units (id, m_unit_id, rare, cost, lv, hp, atk, lock_flg, created) VALUES" +
		" (101, 1, 3, 5, 10, 1200, 450, 0, 1), (102, 2, 4, 7, 20, 1300, 520, 1, 2), (103, 3, 2, 4, 5, 900, 300, 0, 3), (104, 4, 5, 9, 30, 1600, 610, 0, 4);" +
		"INSERT INTO t_members (id, name, main_t_member_deck_second_id, unit_max, equip_max, cost_max) VALUES (1, 'player', 11, 100, 100, 40);" +
		"INSERT INTO t_member_deck_seconds (id, t_unit_id_1, t_unit_id_2, t_unit_id_3, t_unit_id_4, t_unit_id_5, t_unit_id_6, t_unit_id_7, t_equip_id_1_1) VALUES" +
		" (11, 101, 102, 0, 0, 0, 0, 0, 0), (12, 103, 0, 0, 0, 0, 0, 0, 0), (13, 0, 0, 0, 0, 0, 0, 0, 0), (14, 0, 0, 0, 0, 0, 0, 0, 0), (15, 0, 0, 0, 0, 0, 0, 0, 0);";

	class EditScreen
	{
		public UnitEditManager manager;
		public GameObject pageScroll, partyStatus, unitList;
		public GameObject[] parties = new GameObject[5];
	}

	// The UnitEdit sub-screen as its scene holds it, with the fields of UnitEditManager set.
	EditScreen CreateEditScreen()
	{
		CreateDatabase(EditRows);
		CreateSceneLoader();
		var uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>().manualHeight = 960;

		var screen = new EditScreen();
		var root = new GameObject("UnitEdit");
		root.AddComponent<SceneRoot>();
		var managerObj = Child(root, "MenusUnitEditManager");
		managerObj.SetActive(false);
		UnitEditManager m = screen.manager = managerObj.AddComponent<UnitEditManager>();
		var interfaceObj = Child(root, "InterfaceMenusUnitEdit");

		screen.pageScroll = Child(root, "PageScroll");
		for (int i = 1; i <= 5; i++) Sprite(screen.pageScroll, "SpriteDot" + i).spriteName = "unitmake_pageposion_1";
		Label(screen.pageScroll, "LabelPartyNum");
		Sprite(screen.pageScroll, "SpriteArrowLeft");
		Sprite(screen.pageScroll, "SpriteArrowRight");
		Set(m, "mObjectPageScroll", screen.pageScroll);

		var editMain = Child(root, "PanelEditMain");
		for (int p = 1; p <= 5; p++)
		{
			GameObject party = screen.parties[p - 1] = Child(editMain, "Party" + p);
			party.AddComponent<TweenPosition>().enabled = false;
			for (int s = 1; s <= 7; s++) FrameParts(Child(party, "UnitEdit_UnitInfo" + s));
			var equip = Child(party, "UnitEdit_EquipX");
			Label(equip, "Label_SkillName1");
			Label(equip, "Label_SkillExplain1");
			Sprite(equip, "SpriteLock");
			var equipBg = Child(equip, "SpriteEquipBg1");
			equipBg.AddComponent<UISprite>();
			Label(equipBg, "LabelUnitId");
			Set(m, "mObjectParty" + p, party);
		}
		Set(m, "mPanelEditMain", editMain);

		screen.partyStatus = Child(root, "PartyStatus");
		foreach (string name in new[] { "LabelCost", "LabelHp", "LabelRare", "LabelAtkFire", "LabelAtkWater", "LabelAtkEarth", "LabelAtkWind" })
			Label(screen.partyStatus, name);
		Set(m, "mObjectPartyStatus", screen.partyStatus);

		var unitFrame = new GameObject("UnitEdit_ListedUnitInfo");
		FrameParts(unitFrame);
		Set(m, "UnitFramePrefab", unitFrame);
		screen.unitList = Child(root, "UnitListScrollView");
		screen.unitList.AddComponent<UIScrollView>();
		Set(m, "UnitListScrollView", screen.unitList);
		var equipList = Child(root, "EquipListScrollView");
		equipList.AddComponent<UIScrollView>();
		Set(m, "EquipListScrollView", equipList);
		Set(m, "InterfaceMenusUnitEdit", interfaceObj);

		var top = Child(root, "GUIPanelTop");
		Label(Child(top, "Titlebar"), "Label");
		foreach (string list in new[] { "GUIUnitList", "GUIEquipList" })
		{
			var gui = Child(top, list);
			Sprite(gui, "SpriteSortOprion");
			Sprite(gui, "SpriteHightRow");
		}
		Set(m, "GUIPanelTop", top);
		Set(m, "GUIPanelBottom", Child(root, "GUIPanelBottom"));
		Set(m, "mLabelUnitHavingText", Label(root, "LabelUnitHaving").gameObject);
		Set(m, "mLabelEquipHavingText", Label(root, "LabelEquipHaving").gameObject);
		foreach (string field in new[] { "mSpriteUnitHighRow", "mSpriteUnitSortOption", "mSpriteUnitAttributeAll", "mSpriteUnitAttributeFire", "mSpriteUnitAttributeWater", "mSpriteUnitAttributeWind", "mSpriteUnitAttributeEarth", "mSpriteEquipHighRow", "mSpriteEquipSortOption", "mSpriteEquipAttributeAll", "mSpriteEquipAttributeDef", "mSpriteEquipAttributeAtk", "mSpriteEquipAttributeHeal", "mSpriteEquipAttributeHelp", "mSpriteArrowLeft", "mSpriteArrowRight" })
			Set(m, field, Sprite(root, field).gameObject);
		Set(m, "mLabelPartyNum", Label(root, "LabelPartyNumber").gameObject);

		managerObj.SetActive(true);
		return screen;
	}

	// The frames of the unit list, in list order.
	static List<GameObject> ListedUnits(EditScreen screen)
	{
		var frames = new List<GameObject>();
		foreach (GameObject frame in Get<GameObject[]>(screen.manager, "MemberUnitFrameList")) frames.Add(frame);
		return frames;
	}

	[Fact]
	public void UnitEditListShowsEachUnitsIdAndParametersOnItsFrame()
	{
		EditScreen screen = CreateEditScreen();
		Host.Step();

		// The unit list: every owned unit, ATK high first, each frame showing the unit's id, level,
		// stars, lock and attack.
		List<GameObject> frames = ListedUnits(screen);
		Assert.Equal(4, frames.Count);
		Assert.Equal(new[] { "104", "102", "101", "103" }, frames.ConvertAll(f => Text(f, "LabelUnitId")).ToArray());
		GameObject unit102 = frames[1];
		Assert.Equal(102, UnitUtil.GetUnitId(unit102));
		Assert.Equal("Lv20", Text(unit102, "LabelLv"));
		Assert.Equal(4, Stars(unit102));
		Assert.True(unit102.transform.Find("SpriteLock").gameObject.activeSelf);
		Assert.Equal("ATK:520", Text(unit102, "LabelParam"));
		Assert.Equal(2, Stars(frames[3]));
		Assert.False(frames[3].transform.Find("SpriteLock").gameObject.activeSelf);

		// The units of the shown party are read back by their ids: dimmed in the list, and summed in
		// the party status (cost "total/max").
		Assert.Equal(0.25f, unit102.GetComponent<UIWidget>().color.r, 3);
		Assert.Equal(1f, frames[0].GetComponent<UIWidget>().color.r, 3);
		GameObject party1 = screen.parties[0];
		Assert.Equal(101, UnitUtil.GetUnitId(party1.transform.Find("UnitEdit_UnitInfo1").gameObject));
		Assert.Equal(0, UnitUtil.GetUnitId(party1.transform.Find("UnitEdit_UnitInfo3").gameObject));
		Assert.Equal("12/40", Text(screen.partyStatus, "LabelCost"));
		Assert.Equal("2500", Text(screen.partyStatus, "LabelHp"));
		Assert.Equal("7", Text(screen.partyStatus, "LabelRare"));
		Assert.Equal("450", Text(screen.partyStatus, "LabelAtkFire"));
		Assert.Equal("520", Text(screen.partyStatus, "LabelAtkWater"));
		Assert.Equal("0", Text(screen.partyStatus, "LabelAtkWind"));

		// Filtering fire rebuilds the list and saves the sort for every unit screen.
		screen.manager.OnClickAttributeFire();
		Host.Step();
		frames = ListedUnits(screen);
		Assert.Single(frames);
		Assert.Equal(101, UnitUtil.GetUnitId(frames[0]));
		Assert.Equal(1, PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute"));
		Assert.Equal(0, PlayerPrefs.GetInt("UnitEdit.UnitSortType"));
	}

	// One stroke of the pointer, from a press at one point to a release at another.
	static void Stroke(Vector3 from, Vector3 to)
	{
		Input.SetMouse(from, true);
		Host.Step();
		Input.SetMouse(to, true);
		Host.Step();
		Input.SetMouse(to, false);
		Host.Step();
		Host.Step();
	}

	[Fact]
	public void SwipeOnThePartyEditPagesToTheNextParty()
	{
		EditScreen screen = CreateEditScreen();
		var input = new GameObject("InputManager").AddComponent<InputManager>();
		Host.Step(15);
		Assert.Same(input, InputManager.Instance);
		GameObject partyNum = screen.pageScroll.transform.Find("LabelPartyNum").gameObject;
		Assert.Equal("Party 1(設定中)", partyNum.GetComponent<UILabel>().text);

		// A press and release in place is a tap, not a page change.
		Stroke(new Vector3(320f, 480f, 0f), new Vector3(322f, 481f, 0f));
		Assert.Equal("Party 1(設定中)", partyNum.GetComponent<UILabel>().text);

		// A stroke to the left shows the next party, its units and its totals.
		Stroke(new Vector3(500f, 480f, 0f), new Vector3(200f, 470f, 0f));
		Assert.Equal("Party 2", partyNum.GetComponent<UILabel>().text);
		Assert.Equal("unitmake_pageposion_2", screen.pageScroll.transform.Find("SpriteDot2").GetComponent<UISprite>().spriteName);
		Assert.Equal("unitmake_pageposion_1", screen.pageScroll.transform.Find("SpriteDot1").GetComponent<UISprite>().spriteName);
		Assert.Equal("4/40", Text(screen.partyStatus, "LabelCost"));
		Assert.Equal(InputManager.eState.None, InputManager.Instance.state);

		// The slide ends (the party tween's finish), and a stroke to the right goes back.
		screen.manager.OnFinishMoveParty();
		Stroke(new Vector3(150f, 480f, 0f), new Vector3(450f, 500f, 0f));
		Assert.Equal("Party 1(設定中)", partyNum.GetComponent<UILabel>().text);

		// A mostly vertical stroke is no swipe for this screen.
		screen.manager.OnFinishMoveParty();
		Stroke(new Vector3(300f, 200f, 0f), new Vector3(360f, 700f, 0f));
		Assert.Equal("Party 1(設定中)", partyNum.GetComponent<UILabel>().text);
	}

	[Fact]
	public void PinButtonShowsOnlyWhenTheServersVersionHasCaughtUpWithTheBuild()
	{
		CreateDatabase("INSERT INTO t_members (id, name, version) VALUES (1, 'player', '3.3.0');");
		var button = new GameObject("ButtonCode");
		BuildVersionCheck check = button.AddComponent<BuildVersionCheck>();
		Host.Step();
		Assert.False(button.activeSelf);

		using (var db = new SqliteConnection("Data Source=" + Path.Combine(dataPath, DatabaseManager.DB_FILE) + ";Pooling=False"))
		{
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText = "UPDATE t_members SET version = '3.10.0';";
			cmd.ExecuteNonQuery();
		}
		check.Recheck();
		Assert.True(button.activeSelf);
	}

	// ---- the sub-screen switch (SceneLoader, SceneRoot, SceneCache, LoadingManager) ------------

	// Steps frames until the condition holds, playing the loading cards' end as their animation
	// would (the intro sends itself "Delete" at its end).
	static void StepUntil(Func<bool> done, GameObject loader, int maxFrames = 300)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			Transform intro = loader.transform.Find("Loadhing_intro");
			if (intro != null) intro.gameObject.SendMessage("Delete");
			Host.Step();
		}
		Assert.True(done(), "the condition did not come true within " + maxFrames + " frames");
	}

	[Fact]
	public void SubScreenSwitchDestroysThePreviousSubScreenByItsCachedRoot()
	{
		SceneLoader loader = CreateSceneLoader();
		new GameObject("LoadingManager").AddComponent<LoadingManager>();
		foreach (string name in new[] { "OtherBooks", "OtherOption" })
		{
			string sceneName = name;
			Host.RegisterScene(sceneName, () =>
			{
				var root = new GameObject(sceneName);
				root.AddComponent<SceneRoot>();
				Child(root, "Contents");
			});
		}
		Host.Step();
		Assert.Equal(0, SceneCache.instance.count);

		loader.SwitchSubScene("OtherBooks");
		StepUntil(() => SceneCache.instance.IsCached("OtherBooks") && !loader.sceanLoaderStart, loader.gameObject);
		GameObject books = GameObject.Find("OtherBooks");
		Assert.NotNull(books);
		Assert.Equal(1, SceneCache.instance.count);
		Assert.Equal("OtherBooks", loader.mNowSceneName);

		// The loading manager has put up the side masks, once.
		GameObject masks = GameObject.Find("MaskCamera");
		Assert.NotNull(masks);
		Assert.Equal(MaskCamera.SIDE.LEFT, masks.transform.Find("L").GetComponent<MaskCamera>().side);
		Assert.Equal(MaskCamera.SIDE.RIGHT, masks.transform.Find("R").GetComponent<MaskCamera>().side);

		// Switching on destroys the previous sub-screen through its cached root.
		loader.SwitchSubScene("OtherOption");
		StepUntil(() => SceneCache.instance.IsCached("OtherOption") && !loader.sceanLoaderStart, loader.gameObject);
		Assert.Null(GameObject.Find("OtherBooks"));
		Assert.NotNull(GameObject.Find("OtherOption/Contents"));
		Assert.False(SceneCache.instance.IsCached("OtherBooks"));
		Assert.Equal(1, SceneCache.instance.count);
		Assert.Equal(2, GameObject.Find("MaskCamera").GetComponentsInChildren<MaskCamera>().Length);

		// A second root of the same name does not replace the cached one.
		var copy = new GameObject("OtherOption");
		copy.AddComponent<SceneRoot>();
		Host.Step();
		SceneCache.instance.DestroyScene("OtherOption");
		Host.Step();
		Assert.Same(copy, GameObject.Find("OtherOption"));
		Assert.Equal(0, SceneCache.instance.count);
	}
}
