// Tests of the game's classes behind the screens (UnitUtil, SceneCache with SceneRoot and
// SceneLoader, InputManager), each through a screen that uses them: the test builds
// the GameObjects that the screen's code looks up, as the scene would hold them, and steps frames.
using System;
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
