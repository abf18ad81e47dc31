// The start: does the Unity player's part. It sets the data paths and the game server's address,
// starts the server stand-in in this process, registers the scenes, loads Logo and steps frames,
// printing what the game logs and each scene switch, until the game waits for the player; then
// it reads the player's touches from standard input, one a line:
//   PATH          clicks the object at PATH (as NGUI's camera would: OnPress(true), the release,
//                 OnPress(false), then OnClick)
//   PATH=TEXT     types TEXT into the UIInput at PATH (sets its value and submits it)
//   PATH!         a long press on PATH: OnPress(true), held about a second, then OnPress(false);
//                 with an interface camera the pointer is over PATH, and the press goes to the
//                 collider there (PATH's own, or the row's or frame's that PATH lies on)
//   PATH>DX,DY    a drag (a swipe) from PATH by DX,DY pixels: OnPress(true), OnDrag in a few steps
//                 as the pointer moves, then OnPress(false) where it ends; with an interface
//                 camera (UICamera) in the scene the pointer starts over the object, as it sees it
// In each form the last name of PATH may end in #N: the Nth (from 1) of the active objects of that
// name under one parent, in their order (a list's frames, which share one name). An object whose
// collider is off takes no touch, as NGUI's camera sends it nothing: the line says so.
// While the player's turn runs on the battle's clock, the next line is given once the game has
// answered the last, if what it touches is shown (several cards a turn); else the rest goes on,
// not ending before the turn's time has run out.
// Blank lines and lines starting with # are skipped. It ends at the end of the input.
using System;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public static class Program
{
	// Frames without anything new (no log line, no object made, shown or hidden, no switch) after
	// which the game is taken to wait for the player; while the player's turn runs on the clock,
	// after which the player plays on (half a second).
	const int RestFrames = 300;
	const int TurnRestFrames = 15;
	const int MaxFramesPerTouch = 20000;
	// A drag moves the pointer in this many frames; a long press holds it this long.
	const int DragSteps = 5;
	const float HoldSeconds = 1f;

	static int logLines;
	static string scene = "";
	static string subScene;
	// The next line of the input, once read ahead.
	static string nextLine;
	static bool nextRead;

	public static int Main(string[] args)
	{
		string data = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("run", "data"));
		Directory.CreateDirectory(data);
		Host.PersistentDataPath = data;
		Host.StreamingAssetsPath = Path.GetFullPath("StreamingAssets");
		Host.ResourcesPath = Path.GetFullPath("Resources");
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		Host.GameServer = string.IsNullOrEmpty(server) ? "127.0.0.1:8780" : server;
		Host.Log = Log;

		Console.WriteLine("[start] data " + data + ", streaming assets " + Host.StreamingAssetsPath + ", game server " + Host.GameServer);
		StartServer(Host.GameServer, Path.Combine(data, "server-state.json"));
		try {
			Scenes.Register();
			Application.LoadLevel("Logo");
			Rest();
			string line;
			while ((line = NextLine()) != null) {
				nextRead = false;
				Touch(line);
				Rest(NextLine);
			}
			Console.WriteLine("[start] end of input; scene " + Application.loadedLevelName + (subScene != null ? ", sub-screen " + subScene : ""));
		} finally {
			StopServer();
		}
		return 0;
	}

	// The game's log: printed, and counted as something new (Rest).
	public static void Log(string line)
	{
		logLines++;
		Console.WriteLine(line);
	}

	// The next touch line of the input (blank lines and comments skipped), read once; null at its end.
	static string NextLine()
	{
		while (!nextRead) {
			nextLine = Console.In.ReadLine();
			nextLine = nextLine != null ? nextLine.Trim() : null;
			nextRead = nextLine == null || (nextLine.Length > 0 && !nextLine.StartsWith("#"));
		}
		return nextLine;
	}

	public static void Touch(string line)
	{
		int eq = line.IndexOf('=');
		int drag = eq < 0 ? line.IndexOf('>') : -1;
		bool hold = eq < 0 && drag < 0 && line.EndsWith("!");
		string path = PathOf(line);
		GameObject go = Find(path);
		if (go == null) {
			Console.WriteLine("[start] no active object at " + path);
			return;
		}
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) {
			Console.WriteLine("[start] no touch: the collider of " + path + " is off");
			return;
		}
		if (eq >= 0) {
			string text = line.Substring(eq + 1);
			UIInput input = go.GetComponent<UIInput>();
			if (input == null) {
				Console.WriteLine("[start] no UIInput at " + path);
				return;
			}
			Console.WriteLine("[start] type \"" + text + "\" into " + path);
			input.value = text;
			input.Submit();
			return;
		}
		Console.WriteLine("[start] " + (drag >= 0 ? "drag " + path + " by " + line.Substring(drag + 1).Trim() : (hold ? "long press " : "click ") + path));
		Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		if (drag >= 0 || hold) {
			// NGUI's camera hands the dragged object itself and the touch's position (a card of the
			// battle follows them); a long press goes to the collider that the touch falls on (a
			// row's, held on its face).
			UICamera ui = (UICamera)UnityEngine.Object.FindObjectOfType(typeof(UICamera));
			UICamera.currentCamera = ui != null ? ui.GetComponent<Camera>() : null;
			if (UICamera.currentCamera != null) {
				start = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
				start.z = 0f;
				RaycastHit hit;
				if (hold && Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(start), out hit)) {
					go = hit.collider.gameObject;
				}
			}
		}
		Vector3 end = start;
		Input.SetMouse(start, true);
		UICamera.lastTouchPosition = start;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Step();
		if (drag >= 0) {
			string[] by = line.Substring(drag + 1).Split(',');
			Vector2 delta = new Vector2(float.Parse(by[0], CultureInfo.InvariantCulture) / DragSteps, float.Parse(by[1], CultureInfo.InvariantCulture) / DragSteps);
			for (int i = 0; i < DragSteps; i++) {
				end = new Vector3(end.x + delta.x, end.y + delta.y, 0f);
				Input.SetMouse(end, true);
				UICamera.lastTouchPosition = end;
				go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
				Step();
			}
		} else if (hold) {
			for (float held = 0f; held < HoldSeconds; held += Host.FrameStep) {
				Step();
			}
		}
		Input.SetMouse(end, false);
		if (go.activeInHierarchy) {
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		if (drag < 0 && !hold && go.activeInHierarchy) {
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	// The line's PATH: up to its =, else its >, else its closing !.
	static string PathOf(string line)
	{
		int end = line.IndexOf('=');
		if (end < 0) {
			end = line.IndexOf('>');
		}
		if (end < 0 && line.EndsWith("!")) {
			end = line.Length - 1;
		}
		return end < 0 ? line : line.Substring(0, end).Trim();
	}

	// The active object at PATH; with #N at its end, the Nth of that name under the parent.
	public static GameObject Find(string path)
	{
		int slash = path.LastIndexOf('/');
		int mark = path.LastIndexOf('#');
		int n;
		if (slash <= 0 || mark < slash || !int.TryParse(path.Substring(mark + 1), NumberStyles.None, CultureInfo.InvariantCulture, out n) || n < 1) {
			return GameObject.Find(path);
		}
		GameObject parent = GameObject.Find(path.Substring(0, slash));
		string name = path.Substring(slash + 1, mark - slash - 1);
		if (parent != null) {
			foreach (Transform child in parent.transform) {
				if (child.name == name && child.gameObject.activeInHierarchy && --n == 0) {
					return child.gameObject;
				}
			}
		}
		return null;
	}

	// Steps frames until RestFrames pass with nothing new (the tests rest as the start does).
	public static void Rest()
	{
		Rest((Func<string>)null);
	}

	// The rest before the line next: while the player's turn runs on the clock, it ends once the
	// game has answered (TurnRestFrames) if the object that the next line touches is shown, and
	// else not before the turn's time has run out.
	public static void Rest(string next)
	{
		Rest(() => next);
	}

	static void Rest(Func<string> next)
	{
		long last = Signature();
		int quiet = 0;
		bool asked = false;
		for (int i = 0; i < MaxFramesPerTouch && (quiet < RestFrames || TurnRuns()); i++) {
			Step();
			long now = Signature();
			quiet = now == last ? quiet + 1 : 0;
			last = now;
			if (next != null && quiet >= TurnRestFrames && TurnRuns()) {
				// The player is asked for the next line once; one whose object isn't shown yet waits.
				if (!asked) {
					asked = true;
					Waiting();
				}
				string line = next();
				if (line != null && Find(PathOf(line)) != null) {
					return;
				}
			}
		}
		Waiting();
	}

	static void Waiting()
	{
		Console.WriteLine("[start] waiting for the player: scene " + Application.loadedLevelName + (subScene != null ? ", sub-screen " + subScene : ""));
	}

	// The player's turn in the battle: its time bar counts down (PanelGage, while Dungeon says the
	// timer runs) and the cards are the player's, not the auto battle's nor the tutorial's, where
	// the player waits on the navigator.
	static bool TurnRuns()
	{
		Dungeon dungeon = (Dungeon)UnityEngine.Object.FindObjectOfType(typeof(Dungeon));
		if (dungeon == null || !dungeon.isTimerRunning || dungeon.tutorialFlg) {
			return false;
		}
		PanelGage gage = (PanelGage)UnityEngine.Object.FindObjectOfType(typeof(PanelGage));
		PanelCard cards = (PanelCard)UnityEngine.Object.FindObjectOfType(typeof(PanelCard));
		return gage != null && cards != null && gage.startTimer && !cards.autoBattleFlg;
	}

	static long Signature()
	{
		long sum = logLines * 1000003L;
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			sum += go.GetInstanceID() * 7919L + 1;
		}
		return sum + Application.loadedLevelName.GetHashCode();
	}

	static void Step()
	{
		Host.Step();
		if (Application.loadedLevelName != scene) {
			string from = scene;
			scene = Application.loadedLevelName;
			subScene = null;
			Console.WriteLine("[start] scene " + (from.Length > 0 ? from + " -> " : "") + scene);
			if (from == "Downloader") {
				Console.WriteLine("[start] master rows loaded: " + MasterRows());
			}
		}
		SceneLoader loader = SceneLoader.instance;
		string now = loader != null ? loader.mNowSceneName : null;
		if (now != subScene && !string.IsNullOrEmpty(now)) {
			subScene = now;
			Console.WriteLine("[start] sub-screen " + subScene);
		}
	}

	// The rows of the master tables (m_*) in the game's database.
	static long MasterRows()
	{
		string file = Path.Combine(Host.PersistentDataPath, DatabaseManager.DB_FILE);
		long rows = 0;
		using (SqliteConnection db = new SqliteConnection("Data Source=" + file + ";Mode=ReadOnly;Pooling=False")) {
			db.Open();
			SqliteCommand tables = db.CreateCommand();
			tables.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name LIKE 'm\\_%' ESCAPE '\\'";
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			using (SqliteDataReader r = tables.ExecuteReader()) {
				while (r.Read()) {
					names.Add(r.GetString(0));
				}
			}
			foreach (string name in names) {
				SqliteCommand count = db.CreateCommand();
				count.CommandText = "SELECT COUNT(*) FROM \"" + name + "\"";
				rows += (long)count.ExecuteScalar();
			}
		}
		return rows;
	}

	// The server keeps its one player beside the game's data, so a returning player is known.
	static void StartServer(string address, string stateFile)
	{
		ServerStandIn.GameServer.Log = line => Console.WriteLine("[server] " + line);
		ServerStandIn.GameServer.Start(address, stateFile);
	}

	static void StopServer()
	{
		ServerStandIn.GameServer.Stop();
	}
}
