// Tests of the game's classes behind the screens (UnitUtil, SceneCache with SceneRoot and
// SceneLoader, InputManager, BookManager), each through a screen that uses them: the test builds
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
	const string MemberColumns = "id, name, exp, lv, fair_name, rank, money, gacha_point, main_t_member_deck_id, main_t_member_deck_second_id, act_now, act_max, act_date, gp, gp_max, gp_date, unit_max, equip_max, cost_max, last_login_date, login_gacha_status, m_gacha_status, l_gacha_status, a_gacha_status, f_gacha_status, tutorial, invite_id, secret_key, seed, friend_request_count, present_count, unread_count, version, data_version, last_charge_date, platform, campaign_version, gacha_version, message_count, daily_mission_count";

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
				"CREATE TABLE t_members (" + MemberColumns + ");" +
				"CREATE TABLE t_member_unit_books (id, m_unit_ids);" +
				"CREATE TABLE t_member_equip_books (id, m_equip_ids);" +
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

	// ---- the book screen (InterFaceBook, BookManager) -----------------------------------------

	// Five units, of which the player has got 2, 3 and 5; one piece of equipment, got.
	const string BookRows =
		"INSERT INTO m_units (id, name, nature_type, rare, cost, atk_max, hp_max, description) VALUES" +
		" (1, 'Ant', 1, 2, 3, 500, 2000, 'ant'), (2, 'Bear', 2, 5, 12, 1500, 900, 'bear'), (3, 'Cat', 3, 3, 6, 800, 1200, 'cat')," +
		" (4, 'Dog', 4, 4, 9, 1200, 1500, 'dog'), (5, 'Eel', 1, 2, 2, 300, 2500, 'eel');" +
		"INSERT INTO m_equips (id, name, rare, cost, atk_max, hp_max, description) VALUES (7, 'Sword', 3, 4, 100, 0, 'sword');" +
		"INSERT INTO t_member_unit_books (id, m_unit_ids) VALUES (1, '2,3,5');" +
		"INSERT INTO t_member_equip_books (id, m_equip_ids) VALUES (1, '7');";

	class BookScreen
	{
		public GameObject interfaceBook, list, detail;
		public BookManager manager;
	}

	BookScreen CreateBookScreen(string rows)
	{
		CreateDatabase(rows);
		CreateSceneLoader();
		var screen = new BookScreen();
		var root = new GameObject("OtherBooks");
		var managerObj = Child(root, "BookManager");
		managerObj.SetActive(false);
		screen.manager = managerObj.AddComponent<BookManager>();
		screen.list = Child(root, "PanelList");
		for (int i = 1; i <= 16; i++)
		{
			var item = Child(screen.list, string.Format("ListItem{0:D2}", i));
			item.AddComponent<UISprite>();
			Label(item, "LabelNo");
			Label(item, "LabelUnitId");
			for (int s = 1; s <= 6; s++) Sprite(item, "SpriteRare" + s);
		}
		screen.detail = Child(root, "PanelDetail");
		Sprite(screen.detail, "SpriteImage");
		Child(screen.detail, "Indicator");
		var info = Child(screen.detail, "Info");
		foreach (string name in new[] { "LabelNo", "LabelName", "LabelAtk", "LabelHp", "LabelCost", "LabelExplain" }) Label(info, name);
		for (int s = 1; s <= 6; s++) Sprite(info, "SpriteRare" + s);
		Set(screen.manager, "mPanelList", screen.list);
		Set(screen.manager, "mPanelDetail", screen.detail);
		Set(screen.manager, "mPanelExplain", Child(root, "PanelExplain"));
		screen.interfaceBook = Child(root, "InterFaceBook");
		Set(screen.interfaceBook.AddComponent<InterFaceBook>(), "BookManager", managerObj);
		managerObj.SetActive(true);
		return screen;
	}

	static string[] Numbers(BookScreen screen)
	{
		var numbers = new List<string>();
		for (int i = 1; i <= 16; i++)
		{
			GameObject item = screen.list.transform.Find(string.Format("ListItem{0:D2}", i)).gameObject;
			if (item.activeSelf) numbers.Add(Text(item, "LabelNo"));
		}
		return numbers.ToArray();
	}

	[Fact]
	public void BookSortsTheUnitBookAndOpensOnlyGotUnits()
	{
		BookScreen screen = CreateBookScreen(BookRows);
		Host.Step(3);

		// By book number, every unit; the ones not got show no stars and carry no id.
		Assert.Equal(new[] { "No.1", "No.2", "No.3", "No.4", "No.5" }, Numbers(screen));
		GameObject first = screen.list.transform.Find("ListItem01").gameObject;
		Assert.Equal(0, Stars(first));
		Assert.Equal(0, UnitUtil.GetUnitId(first));
		GameObject second = screen.list.transform.Find("ListItem02").gameObject;
		Assert.Equal(5, Stars(second));
		Assert.Equal(2, UnitUtil.GetUnitId(second));
		Assert.False(screen.list.transform.Find("ListItem06").gameObject.activeSelf);

		// The attack tab: high first.
		screen.interfaceBook.SendMessage("OnClickSort03");
		Assert.Equal(new[] { "No.2", "No.4", "No.3", "No.1", "No.5" }, Numbers(screen));
		// The HP tab, the name tab, the rarity tab (equal rarity in book order), the cost tab.
		screen.interfaceBook.SendMessage("OnClickSort04");
		Assert.Equal(new[] { "No.5", "No.1", "No.4", "No.3", "No.2" }, Numbers(screen));
		screen.interfaceBook.SendMessage("OnClickSort02");
		Assert.Equal(new[] { "No.1", "No.2", "No.3", "No.4", "No.5" }, Numbers(screen));
		screen.interfaceBook.SendMessage("OnClickSort05");
		Assert.Equal(new[] { "No.2", "No.4", "No.3", "No.1", "No.5" }, Numbers(screen));
		screen.interfaceBook.SendMessage("OnClickSortFirst");
		Assert.Equal(new[] { "No.2", "No.4", "No.3", "No.1", "No.5" }, Numbers(screen));
		// Got ones first.
		screen.interfaceBook.SendMessage("OnClickSortLast");
		Assert.Equal(new[] { "No.2", "No.3", "No.5", "No.1", "No.4" }, Numbers(screen));

		// The 2-star tab keeps the sort.
		screen.interfaceBook.SendMessage("OnClickAttributeWind");
		Assert.Equal(new[] { "No.5", "No.1" }, Numbers(screen));
		screen.interfaceBook.SendMessage("OnClickAttributeAll");
		screen.interfaceBook.SendMessage("OnClickSort01");

		// A unit not got opens nothing; a got one opens its detail, and back shows the list.
		screen.interfaceBook.SendMessage("OnClickListItem01");
		Assert.False(screen.detail.activeSelf);
		screen.interfaceBook.SendMessage("OnClickListItem03");
		Assert.True(screen.detail.activeSelf);
		Assert.False(screen.list.activeSelf);
		Assert.Equal("Cat", Text(screen.detail, "Info/LabelName"));
		Assert.Equal("800", Text(screen.detail, "Info/LabelAtk"));
		Assert.Equal(3, Stars(screen.detail.transform.Find("Info").gameObject));
		screen.interfaceBook.SendMessage("OnClickUnitDetailBack");
		Assert.True(screen.list.activeSelf);
		Assert.False(screen.detail.activeSelf);

		// The equipment tab shows the equipment book.
		screen.interfaceBook.SendMessage("OnClickEquipBook");
		Assert.Equal(new[] { "No.7" }, Numbers(screen));
		Assert.Equal(7, UnitUtil.GetUnitId(screen.list.transform.Find("ListItem01").gameObject));
	}

	[Fact]
	public void BookPagesByASwipeWhenItHasMoreThanSixteenUnits()
	{
		var rows = new System.Text.StringBuilder("INSERT INTO m_units (id, name, rare, atk_max, description) VALUES ");
		for (int i = 1; i <= 20; i++) rows.Append(i > 1 ? ", " : string.Empty).Append("(" + i + ", 'U" + i + "', 3, " + (i * 10) + ", '')");
		rows.Append(";");
		BookScreen screen = CreateBookScreen(rows.ToString());
		new GameObject("InputManager").AddComponent<InputManager>();
		Host.Step(3);
		Assert.Equal(16, Numbers(screen).Length);

		Stroke(new Vector3(500f, 480f, 0f), new Vector3(100f, 480f, 0f));
		Assert.Equal(new[] { "No.17", "No.18", "No.19", "No.20" }, Numbers(screen));
		// No page after the last.
		Stroke(new Vector3(500f, 480f, 0f), new Vector3(100f, 480f, 0f));
		Assert.Equal(4, Numbers(screen).Length);
		Stroke(new Vector3(100f, 480f, 0f), new Vector3(500f, 480f, 0f));
		Assert.Equal("No.1", Numbers(screen)[0]);
	}
}
