// What the tests of the start's scenes share: a fresh world, a fresh server stand-in in this
// process and a data folder of their own, the scenes of Scenes.Register, frames stepped with
// Host.Step and touches given as the start gives them (Program.Touch), and the ways a player
// reaches a screen's door.
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public abstract class StartWorld : IDisposable
{
	protected readonly string dataPath;
	readonly string server;

	protected StartWorld()
	{
		Host.Reset();
		dataPath = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Host.PersistentDataPath = dataPath;
		Host.StreamingAssetsPath = TestPlaces.StreamingAssets();
		Host.ResourcesPath = TestPlaces.Resources();
		SceneCache.instance.ClearCache();
		ServerStandIn.GameServer.Log = line => { };
		server = "127.0.0.1:" + TestPlaces.FreePort();
		Host.GameServer = server;
		ServerStandIn.GameServer.Start(server);
		Scenes.Register();
	}

	public void Dispose()
	{
		ServerStandIn.GameServer.Stop();
		Host.Reset();
		SqliteConnection.ClearAllPools();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	protected const string RefusedName = "ngword";

	// A new player, from Logo to the terms of use shown after the opening clips.
	protected void ToTheTerms()
	{
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Op", 1200);
		// The opening clips play out.
		Host.Step(900);
		Tap("UI Root/Wall");
		Assert.NotNull(GameObject.Find("UI Root/HelpDetailPopupPanel"));
	}

	protected void GiveName(string name)
	{
		Program.Touch("UI Root/InputName/InfoNameChangePopup/Input=" + name);
		Tap("UI Root/InputName/InfoNameChangePopup/ButtonOK");
		Tap("UI Root/InputName/InfoNameChangeConfirmationPopup/ButtonYes");
		Host.Step(10);
	}

	// A new player through Op to MainMenu, picking the leader `pages` pages on from the first;
	// it ends on the frame that loads MainMenu, where the menu has chosen its first sub-screen by
	// the first tutorial's row: none for a new player, or the given step, written as the leader is
	// confirmed (the player's door to a screen past the tutorial); beforeLeader runs just before
	// that confirmation, whose answers (regist_leader, tutorial/end) carry every user row.
	protected void NewPlayerThroughOp(int pages, int tutorialStep = 0, Action beforeLeader = null)
	{
		ToTheTerms();
		Tap("UI Root/HelpDetailPopupPanel/ButtonYes");
		Tap("UI Root/TopAnchor/ButtonStart");
		GiveName("Hero");
		for (int i = 0; i < pages; i++) {
			Tap("UI Root/SelectLeaderUnit/SelectLeaderUnitPanel/ArrowRight");
			Host.Step(60);
		}
		Tap("UI Root/SelectLeaderUnit/SelectLeaderUnitPanel/BottumAnchor/Sprite_SelectUnit");
		if (tutorialStep > 0) {
			Execute("INSERT OR REPLACE INTO t_tutorials (id, type, step) VALUES (1, 1, " + tutorialStep + ")");
		}
		if (beforeLeader != null) {
			beforeLeader();
		}
		Tap("UI Root/SelectLeaderUnit/UnitSelectConfirmationPopup/ButtonYes");
		StepUntil(() => Application.loadedLevelName == "MainMenu", 300);
	}

	// A player past the first tutorial (its row at step 4), as MainMenu opens: the menu's first
	// sub-screen is HomeMenu, and the test waits until its switch is over.
	protected void PlayerAtHome(Action beforeLeader = null)
	{
		NewPlayerThroughOp(0, 4, beforeLeader);
		SubScreenOpened("HomeMenu");
	}

	// A player who has registered, started again: Logo, Downloader, then Title, its clips played.
	protected void ReturningPlayerAtTitle()
	{
		NewPlayerThroughOp(0);
		StartAgainAtTitle();
	}

	// The game started again on the same data: Logo, Downloader, then Title, its clips played.
	protected void StartAgainAtTitle()
	{
		Restart();
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Title", 1200);
		Host.Step(900);
	}

	// A fresh world on the same data folder and server, as when the program starts again.
	protected void Restart()
	{
		Host.Reset();
		SceneCache.instance.ClearCache();
		Scenes.Register();
	}

	// The sub-screen's switch has ended with its root in the cache, and the menu stays there.
	protected static void SubScreenOpened(string name)
	{
		StepUntil(() => SceneLoader.instance != null && SceneLoader.instance.mNowSceneName == name && !SceneLoader.instance.sceanLoaderStart, 300);
		Host.Step(60);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(name, SceneLoader.instance.mNowSceneName);
		Assert.True(SceneCache.instance.IsCached(name));
		Assert.NotNull(GameObject.Find("/" + name));
	}

	// The game's server out of reach (nothing listens at the game's address): each call gets 0800
	// until the returned address is set back in Host.GameServer.
	protected static string ServerOutOfReach()
	{
		string address = Host.GameServer;
		Host.GameServer = "127.0.0.1:" + TestPlaces.FreePort();
		return address;
	}

	protected static void Tap(string path)
	{
		Assert.NotNull(Program.Find(path));
		Program.Touch(path);
		Host.Step(30);
	}

	// Each line given as the start gives it, and the start's rest until the game waits (while the
	// battle's turn runs, until the game has answered and the next line's object is shown).
	protected static void Play(params string[] lines)
	{
		for (int i = 0; i < lines.Length; i++) {
			Program.Touch(lines[i]);
			Program.Rest(i + 1 < lines.Length ? lines[i + 1] : null);
		}
	}

	protected static void StepUntil(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) {
			Host.Step();
		}
		Assert.True(done(), "not reached in " + frames + " frames; scene " + Application.loadedLevelName);
	}

	protected long Count(string sql)
	{
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(dataPath, DatabaseManager.DB_FILE) + ";Pooling=False")) {
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText = sql;
			return Convert.ToInt64(cmd.ExecuteScalar());
		}
	}

	protected void Execute(string sql)
	{
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(dataPath, DatabaseManager.DB_FILE) + ";Pooling=False")) {
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText = sql;
			cmd.ExecuteNonQuery();
		}
	}
}
