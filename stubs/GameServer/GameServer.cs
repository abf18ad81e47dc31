// Stands in for the game's server (its API under .../index.php/, the download lists and the CDN's
// bundles) for one player on 127.0.0.1. Start(address) listens at "127.0.0.1:PORT" with a fresh
// player; Stop() ends it. Every request is logged to the console.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace ServerStandIn
{
	public static class GameServer
	{
		public const string DefaultAddress = "127.0.0.1:8780";

		static readonly object s_lock = new object();
		static HttpListener s_listener;
		static Thread s_thread;
		static Api s_api;
		static string s_stateFile;

		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>Where each request is logged; default Console.WriteLine.</summary>
		public static Action<string> Log = line => Console.WriteLine("game server: " + line);

		/// <summary>The player served now (a test gives it units or equipment through its GiveUnit, GiveEquip).</summary>
		public static Player Player { get { return s_api.Player; } }

		public static void Start(string address) { Start(address, null); }

		/// <summary>
		/// As Start(address), with the player's state kept in stateFile: read from it if it is there,
		/// written after each call, so that the same player is found again by the next run.
		/// </summary>
		public static void Start(string address, string stateFile)
		{
			lock (s_lock) {
				Master master = Master.Load();
				s_stateFile = stateFile;
				s_api = new Api(stateFile != null && File.Exists(stateFile) ? Player.Restore(master, File.ReadAllText(stateFile)) : new Player(master));
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://" + address + "/");
				listener.Start();
				s_listener = listener;
				s_thread = new Thread(() => Serve(listener));
				s_thread.IsBackground = true;
				s_thread.Start();
			}
		}

		public static void Stop()
		{
			lock (s_lock) {
				if (s_listener == null) return;
				HttpListener listener = s_listener;
				s_listener = null;
				listener.Stop();
				listener.Close();
				s_thread.Join(2000);
				s_thread = null;
				s_api = null;
			}
		}

		static void Serve(HttpListener listener)
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					break;
				}
				try {
					Handle(context);
				} catch (Exception e) {
					Log(e.ToString());
					// The client may be gone (a test's world reset mid-request): nothing to answer then.
					try {
						Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
					} catch (Exception) {
					}
				}
			}
		}

		static void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string body = string.Empty;
			if (request.HasEntityBody) {
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			}
			NameValueCollection form = HttpUtility.ParseQueryString(body);

			Api api = s_api;

			// Bundles on the CDN: the master data is the sql bundle; other bundles (art) are empty files.
			if (path.EndsWith(".unity3d")) {
				byte[] file = path.EndsWith("/" + Master.BundleFile) ? Master.Bytes() : new byte[0];
				Log(string.Format("{0} {1} -> {2} bytes", request.HttpMethod, path, file.Length));
				Reply(context, 200, "application/octet-stream", file);
				return;
			}

			int at = path.IndexOf("index.php/");
			string name = path.Substring(at + "index.php/".Length).Trim('/');

			string json;
			lock (api) {
				if (name == "download/tutorial_files_android" || name == "download/version_files_android") {
					json = JsonSerializer.Serialize(api.DownloadList(), s_json);
					Log(string.Format("{0} {1} -> download list", request.HttpMethod, name));
				} else {
					Answer answer = api.Call(name, form);
					json = JsonSerializer.Serialize(answer.ToJson(), s_json);
					if (s_stateFile != null) File.WriteAllText(s_stateFile, api.Player.Save());
					Log(string.Format("{0} {1} {2} -> {3}", request.HttpMethod, name, FormText(form), answer.Code));
				}
			}
			Reply(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
		}

		static string FormText(NameValueCollection form)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string key in form.AllKeys) {
				if (sb.Length > 0) sb.Append('&');
				sb.Append(key).Append('=').Append(form[key]);
			}
			return "{" + sb + "}";
		}

		static void Reply(HttpListenerContext context, int status, string contentType, byte[] bytes)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.OutputStream.Close();
		}
	}

	/// <summary>
	/// One answer in the shared shape: {"result_code", "data", "rows":{table:[row,...]}, "deletes":{table:[id,...]}}.
	/// </summary>
	public sealed class Answer
	{
		public string Code = "0200";
		public Dictionary<string, object> Data = new Dictionary<string, object>();
		readonly Dictionary<string, List<object>> m_rows = new Dictionary<string, List<object>>();
		readonly Dictionary<string, List<object>> m_deletes = new Dictionary<string, List<object>>();

		public Answer() { }
		public Answer(string code) { Code = code; }

		public object this[string key] { set { Data[key] = value; } }

		/// <summary>The row goes into the local table (INSERT OR REPLACE); a row sent twice is sent once.</summary>
		public void Row(Table table, Dictionary<string, object> row)
		{
			List<object> list;
			if (!m_rows.TryGetValue(table.Name, out list)) m_rows[table.Name] = list = new List<object>();
			if (!list.Contains(row)) list.Add(row);
		}

		/// <summary>Every row the player holds in the table.</summary>
		public void Rows(Table table)
		{
			foreach (Dictionary<string, object> row in table.All()) Row(table, row);
		}

		public void Delete(Table table, long id)
		{
			List<object> list;
			if (!m_deletes.TryGetValue(table.Name, out list)) m_deletes[table.Name] = list = new List<object>();
			list.Add(id);
		}

		public Dictionary<string, object> ToJson()
		{
			Dictionary<string, object> json = new Dictionary<string, object>();
			json["result_code"] = Code;
			json["data"] = Data;
			if (m_rows.Count > 0) json["rows"] = m_rows;
			if (m_deletes.Count > 0) json["deletes"] = m_deletes;
			return json;
		}
	}
}
