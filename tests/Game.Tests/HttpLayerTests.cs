// Tests of the game's HTTP layer (WwwUtility, BattleUtility): posts go through the engine
// stand-in's WWW to a small HTTP listener on 127.0.0.1 that answers in the README's shape.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Each test gets its own instance, which rebuilds the database tables, starts a listener on a free
/// port, and undoes both in Dispose.
/// </summary>
public class HttpLayerTests : IDisposable
{
	// Runs the coroutine under test.
	public class HttpTestRunner : MonoBehaviour { }

	/// <summary>
	/// With Host.GameServer set to the listener, the tests expect this URL's path to arrive there,
	/// and they check only the path.
	/// </summary>
	const string FriendUpdateUrl = "http://game.example/public_html/ArcanaFiling/index.php/friend/update";

	/// <summary>
	/// Every instance uses the same temporary folder; the constructor drops and recreates the
	/// tables each time.
	/// </summary>
	readonly string dataPath;
	readonly HttpListener listener = new HttpListener();
	/// <summary>
	/// Contexts of requests left unanswered, kept so that Dispose can abort them; guarded by
	/// locking the list.
	/// </summary>
	readonly List<HttpListenerContext> held = new List<HttpListenerContext>();
	/// <summary>
	/// The answer fields are set by a test before Post and read by the Serve thread.
	/// </summary>
	string answerBody;
	int answerStatus = 200;
	bool answerNever;
	/// <summary>
	/// Written by the Serve thread for the latest request, and read by the test after Post returns.
	/// </summary>
	string seenMethod, seenPath, seenBody;
	/// <summary>
	/// Saved here and restored in Dispose, since the time-out test sets it to 0.
	/// </summary>
	readonly int waitMilliseconds = Host.RequestWaitMilliseconds;

	public HttpLayerTests()
	{
		Host.Reset();
		dataPath = Path.Combine(Path.GetTempPath(), "http-layer-tests");
		Directory.CreateDirectory(dataPath);
		// The game's DatabaseManager opens its file under this path, the same file seeded below.
		Host.PersistentDataPath = dataPath;

		// The tables the answers write, in the game's database file (DatabaseManager.DB_FILE).
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(dataPath, DatabaseManager.DB_FILE) + ";Pooling=False"))
		{
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText =
				"DROP TABLE IF EXISTS t_members; DROP TABLE IF EXISTS t_member_friends;" +
				"CREATE TABLE t_members (id INTEGER PRIMARY KEY, name TEXT, lv INTEGER, exp REAL, tmp TEXT);" +
				"CREATE TABLE t_member_friends (id INTEGER PRIMARY KEY, friend_t_member_id INTEGER);" +
				"INSERT INTO t_members (id, name, lv) VALUES (1, 'old', 1);" +
				"INSERT INTO t_member_friends (id, friend_t_member_id) VALUES (5, 50), (6, 60);";
			// Seed: member 1 named 'old', and friend rows 5 and 6, which the deletes and upserts
			// of the answers change or leave.
			cmd.ExecuteNonQuery();
		}
		new GameObject("DatabaseManager").AddComponent<DatabaseManager>();

		int port = TestPlaces.FreePort();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Host.GameServer = "127.0.0.1:" + port;
		// A background thread, so an unclosed listener cannot keep the process alive.
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		lock (held)
		{
			// Aborting the held responses ends connections that would otherwise stay open; closing
			// the listener then makes GetContext throw, which ends Serve.
			foreach (var ctx in held) ctx.Response.Abort();
		}
		listener.Close();
		Host.RequestWaitMilliseconds = waitMilliseconds;
		Host.Reset();
	}

	void Serve()
	{
		try
		{
			// Requests are served one at a time, so the seen fields always describe the latest
			// one.
			while (listener.IsListening)
			{
				HttpListenerContext ctx = listener.GetContext();
				seenMethod = ctx.Request.HttpMethod;
				seenPath = ctx.Request.Url.AbsolutePath;
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				{
					seenBody = reader.ReadToEnd();
				}
				// The request is kept unanswered so that the client's time-out, not an error,
				// decides the result.
				if (answerNever)
				{
					lock (held) held.Add(ctx);
					continue;
				}
				byte[] body = Encoding.UTF8.GetBytes(answerBody);
				ctx.Response.StatusCode = answerStatus;
				ctx.Response.ContentType = "application/json";
				// The length is the UTF-8 byte count, which differs from the string's length for
				// non-ASCII text.
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		}
		catch (Exception)
		{
			// the listener was closed
		}
	}

	// Posts through WwwUtility and steps frames until the callback came (or maxFrames passed).
	// A frame waits for the answer of a request under way (Host.RequestWaitMilliseconds).
	(string json, string code, int frames) Post(string url, Hashtable form, int maxFrames = 100)
	{
		string json = null, code = null;
		var runner = new GameObject("Runner").AddComponent<HttpTestRunner>();
		runner.StartCoroutine(new WwwUtility().PostRequest(url, form, (j, c) => { json = j; code = c; }, false, false, true));
		int frames = 0;
		// The callback's non-null code ends the loop; maxFrames caps it when none comes, and
		// frames tells how many steps it took.
		while (code == null && frames < maxFrames)
		{
			Host.Step();
			frames++;
		}
		return (json, code, frames);
	}

	static SqliteConnection OpenDb(string dataPath)
	{
		var db = new SqliteConnection("Data Source=" + Path.Combine(dataPath, DatabaseManager.DB_FILE) + ";Pooling=False");
		db.Open();
		return db;
	}

	/// <summary>
	/// Microsoft.Data.Sqlite gives integers as long, reals as double and NULL as DBNull, which the
	/// assertions compare against.
	/// </summary>
	static object Scalar(SqliteConnection db, string sql)
	{
		var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		return cmd.ExecuteScalar();
	}

	[Fact]
	public void Ok_answer_writes_rows_deletes_by_id_and_gives_the_payload()
	{
		// The answer holds result_code, the data payload handed to the callback, rows to write per
		// table, and ids to delete per table.
		answerBody = "{\"result_code\":\"0200\",\"data\":{\"friend_status\":{\"lv\":7,\"name\":\"Bob\"},\"count\":2}," +
			"\"rows\":{\"t_members\":[{\"id\":1,\"name\":\"Alice\",\"lv\":12,\"exp\":1.5,\"tmp\":null},{\"id\":2,\"name\":\"O'Neil; DROP\",\"lv\":3000000000}]," +
			"\"t_member_friends\":[{\"id\":7,\"friend_t_member_id\":70}]}," +
			"\"deletes\":{\"t_member_friends\":[5]}}";
		// The sent body below shows true as "1", false as "0", and the text encoded so that its
		// space, & and = come back intact.
		var form = new Hashtable { { "person_id", 1 }, { "name", "a b&c=d" }, { "accept_flg", true }, { "decline", false } };

		var (json, code, _) = Post(FriendUpdateUrl, form);

		Assert.Equal("0200", code);
		var payload = (IDictionary)MiniJSON.Json.Deserialize(json);
		Assert.Equal("2", payload["count"].ToString());
		Assert.Equal("Bob", ((IDictionary)payload["friend_status"])["name"].ToString());

		Assert.Equal("POST", seenMethod);
		Assert.Equal("/public_html/ArcanaFiling/index.php/friend/update", seenPath);
		NameValueCollection sent = System.Web.HttpUtility.ParseQueryString(seenBody);
		Assert.Equal("1", sent["person_id"]);
		Assert.Equal("a b&c=d", sent["name"]);
		Assert.Equal("1", sent["accept_flg"]);
		Assert.Equal("0", sent["decline"]);

		using (var db = OpenDb(dataPath))
		{
			Assert.Equal("Alice", Scalar(db, "SELECT name FROM t_members WHERE id = 1"));
			Assert.Equal(12L, Scalar(db, "SELECT lv FROM t_members WHERE id = 1"));
			// The second row's quote and semicolon are stored literally, and 3000000000, beyond
			// int range, stays a long; row 6 is left untouched.
			Assert.Equal(1.5, Scalar(db, "SELECT exp FROM t_members WHERE id = 1"));
			Assert.Equal(DBNull.Value, Scalar(db, "SELECT tmp FROM t_members WHERE id = 1"));
			Assert.Equal("O'Neil; DROP", Scalar(db, "SELECT name FROM t_members WHERE id = 2"));
			Assert.Equal(3000000000L, Scalar(db, "SELECT lv FROM t_members WHERE id = 2"));
			Assert.Equal(0L, Scalar(db, "SELECT count(*) FROM t_member_friends WHERE id = 5"));
			Assert.Equal(60L, Scalar(db, "SELECT friend_t_member_id FROM t_member_friends WHERE id = 6"));
			Assert.Equal(70L, Scalar(db, "SELECT friend_t_member_id FROM t_member_friends WHERE id = 7"));
		}
	}

	[Fact]
	public void Null_form_is_posted_empty()
	{
		answerBody = "{\"result_code\":\"0200\"}";

		var (json, code, _) = Post(FriendUpdateUrl, null);

		Assert.Equal("0200", code);
		// With no data in the answer the callback gets an empty string, and a null form still
		// makes a POST with an empty body.
		Assert.Equal("", json);
		Assert.Equal("POST", seenMethod);
		Assert.Equal("", seenBody);
	}

	[Fact]
	public void Error_code_reaches_the_callback_and_an_event_code_maps_back()
	{
		answerBody = "{\"result_code\":\"3302\",\"data\":{\"message\":\"already down\"}}";
		string url = BattleUtility.GetRequestUrl(Dungeon.EVENT.GORGEOUS, BattleUtility.REQ_TYPE.BATTLE_ATTACK);

		var (json, code, _) = Post(url, new Hashtable { { "t_e_gorgeous_request_id", "9" } });

		Assert.Equal("3302", code);
		// The callback gets the event's own code, 3302; BattleUtility maps it to 1602.
		Assert.Equal("1602", BattleUtility.GetResultCode(code));
		Assert.Equal("/public_html/ArcanaFiling/index.php/events/gorgeous_request_battle/attack", seenPath);
		Assert.Equal("already down", ((IDictionary)MiniJSON.Json.Deserialize(json))["message"].ToString());
		using (var db = OpenDb(dataPath))
		{
			// That answer has no rows, so the member keeps its seeded name.
			Assert.Equal("old", Scalar(db, "SELECT name FROM t_members WHERE id = 1"));
		}
	}

	[Fact]
	public void User_deleted_answer_removes_the_member_and_reaches_the_callback()
	{
		answerBody = "{\"result_code\":\"0700\",\"deletes\":{\"t_members\":[1]}}";

		var (json, code, _) = Post(FriendUpdateUrl, null);

		// The deletes of a 0700 answer are applied, and the callback still gets the code.
		Assert.Equal("0700", code);
		Assert.Equal("", json);
		using (var db = OpenDb(dataPath))
		{
			Assert.Equal(0L, Scalar(db, "SELECT count(*) FROM t_members"));
		}
	}

	[Fact]
	public void App_update_answer_opens_the_store_page()
	{
		answerBody = "{\"result_code\":\"0500\"}";
		var logs = new List<string>();
		Action<string> log = Host.Log;
		Host.Log = logs.Add;
		try
		{
			var (_, code, _) = Post(FriendUpdateUrl, null);
			Assert.Equal("0500", code);
		}
		finally
		{
			Host.Log = log;
		}
		Assert.Contains(logs, l => l.Contains(SUJDefinition.APPLI_URL_GOOGLE_PLAY));
	}

	[Fact]
	public void Http_failure_gives_server_error()
	{
		answerStatus = 500;
		answerBody = "oops";

		var (json, code, _) = Post(FriendUpdateUrl, new Hashtable());

		// An HTTP 500 gives code 0800 and an empty payload, whatever the body says.
		Assert.Equal("0800", code);
		Assert.Equal("", json);
	}

	[Fact]
	public void No_answer_times_out_after_the_games_time_out()
	{
		answerNever = true;
		// Frames don't wait for an answer that never comes: game time runs out as on a device.
		Host.RequestWaitMilliseconds = 0;
		// For example, a 10 s time-out with 0.5 s steps gives 20 frames.
		int timeoutFrames = (int)Math.Ceiling(SUJDefinition.TIMEOUT_SECOND / Host.FrameStep);

		// Thirty frames past the time-out, so the callback rather than the cap ends the loop.
		var (json, code, frames) = Post(FriendUpdateUrl, new Hashtable { { "person_id", 1 } }, timeoutFrames + 30);

		Assert.Equal("0900", code);
		Assert.Equal("", json);
		Assert.InRange(frames, timeoutFrames - 2, timeoutFrames + 3);
	}

	[Fact]
	public void BattleUtility_maps_each_event_to_its_urls_keys_and_codes()
	{
		var prefixes = new Dictionary<Dungeon.EVENT, string> {
			{ Dungeon.EVENT.NONE, "URL_" }, { Dungeon.EVENT.GORGEOUS, "URL_GORGEOUS_" }, { Dungeon.EVENT.QUEST_2, "URL_QUEST_2_" },
		};
		foreach (var ev in prefixes.Keys)
		{
			foreach (BattleUtility.REQ_TYPE type in Enum.GetValues(typeof(BattleUtility.REQ_TYPE)))
			{
				string name = type.ToString();
				// BATTLE_ATTACK -> URL_REQUEST_BATTLE_ATTACK; BATTLE_LOG -> URL_REQUEST_BATTLE_BATTLE_LOG
				string constant = prefixes[ev] + "REQUEST_" + (type == BattleUtility.REQ_TYPE.BATTLE_LOG ? "BATTLE_BATTLE_LOG" : name);
				// GetField finds public static fields, constants included; GetValue(null) reads
				// them without an instance.
				FieldInfo field = typeof(SUJDefinition).GetField(constant);
				Assert.True(field != null, constant);
				Assert.Equal((string)field.GetValue(null), BattleUtility.GetRequestUrl(ev, type));
			}
		}
		// Names are built from the prefix, the event's part and "request_id"; the last line below
		// gets the master name from GetRequestIdName with "m".
		Assert.Equal("t_request_id", BattleUtility.GetRequestIdName(Dungeon.EVENT.NONE, "t"));
		Assert.Equal("t_e_gorgeous_request_id", BattleUtility.GetRequestIdName(Dungeon.EVENT.GORGEOUS, "t"));
		Assert.Equal("t_e_quest_2_request_id", BattleUtility.GetRequestIdName(Dungeon.EVENT.QUEST_2, "t"));
		Assert.Equal("m_request_id", BattleUtility.GetRequestMasterIdName(Dungeon.EVENT.NONE));
		Assert.Equal("m_e_gorgeous_request_id", BattleUtility.GetRequestMasterIdName(Dungeon.EVENT.GORGEOUS));
		Assert.Equal("m_e_quest_2_request_id", BattleUtility.GetRequestIdName(Dungeon.EVENT.QUEST_2, "m"));

		Assert.Equal("1602", BattleUtility.GetResultCode("3302"));
		// Only 3302 is mapped here; 1602 and 0200 pass through unchanged.
		Assert.Equal("1602", BattleUtility.GetResultCode("1602"));
		Assert.Equal("0200", BattleUtility.GetResultCode("0200"));
	}
}
