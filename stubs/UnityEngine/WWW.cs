// Stands in for the engine's WWW and WWWForm: an HTTP GET or POST done on a background task
// (System.Net.Http), or a file read for file:// URLs and plain paths. URLs on the game's hosts
// (a host "example" or ending in ".example") go to Host.GameServer with the same path and query,
// as plain http; other hosts are reached only on this machine (loopback). LoadFromCacheOrDownload
// gives a URL and version already downloaded from the cache (Caching), with no request; a crc
// other than 0 must be the CRC-32 of the file's bytes, else the file is an error and no bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		internal Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		internal byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in m_fields) {
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(kv.Key, Encoding.UTF8)).Append('=').Append(WWW.EscapeURL(kv.Value, Encoding.UTF8));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<Task> s_pending = new List<Task>();

		readonly string m_url;
		volatile bool m_done;
		byte[] m_bytes;
		string m_error;
		AssetBundle m_bundle;
		readonly int m_cacheVersion;
		readonly uint m_crc;

		public WWW(string url) : this(url, null, null, -1, 0) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, -1, 0) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers, int cacheVersion, uint crc)
		{
			m_url = url;
			m_cacheVersion = cacheVersion;
			m_crc = crc;
			m_bytes = cacheVersion >= 0 ? Caching.Cached(url, cacheVersion) : null;
			if (m_bytes != null) {
				CheckCrc();
				m_done = true;
				return;
			}
			Task task = Task.Run(() => Fetch(url, postData, headers));
			lock (s_pending) s_pending.Add(task);
		}

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		// The downloaded file as a bundle (null while loading or after an error).
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null || m_bytes == null) return null;
				if (m_bundle == null) m_bundle = new AssetBundle(BundleName(m_url), m_bytes);
				return m_bundle;
			}
		}

		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
		{
			return new WWW(url, null, null, version, crc);
		}

		void CheckCrc()
		{
			if (m_crc != 0 && System.IO.Hashing.Crc32.HashToUInt32(m_bytes) != m_crc) m_error = "CRC Mismatch: " + m_url;
		}

		public static string EscapeURL(string s, Encoding e) { return s == null ? null : HttpUtility.UrlEncode(s, e); }

		static string BundleName(string url)
		{
			string path = url;
			Uri u;
			if (Uri.TryCreate(url, UriKind.Absolute, out u)) path = u.AbsolutePath;
			int slash = path.LastIndexOfAny(new char[] { '/', '\\' });
			return slash >= 0 ? path.Substring(slash + 1) : path;
		}

		// Where a URL really goes: an http URL, a file path, or null with the reason in error.
		internal static string Route(string url, out bool isFile, out string error)
		{
			isFile = false;
			error = null;
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || u.IsFile || u.Scheme == "jar") {
				isFile = true;
				if (url.StartsWith("jar:")) url = url.Substring(4);
				if (url.StartsWith("file://")) return Uri.UnescapeDataString(url.Substring(7));
				return url;
			}
			if (u.Scheme != "http" && u.Scheme != "https") {
				error = "Unsupported URL";
				return null;
			}
			string host = u.Host.ToLowerInvariant();
			if (host == "example" || host.EndsWith(".example")) {
				string server = Host.GameServer;
				if (string.IsNullOrEmpty(server)) {
					error = "Couldn't resolve host '" + u.Host + "' (no game server set)";
					return null;
				}
				if (!server.StartsWith("http://") && !server.StartsWith("https://")) server = "http://" + server;
				return server.TrimEnd('/') + u.PathAndQuery;
			}
			if (u.IsLoopback) return url;
			error = "Couldn't resolve host '" + u.Host + "'";
			return null;
		}

		void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try {
				bool isFile;
				string error;
				string target = Route(url, out isFile, out error);
				if (target == null) {
					m_error = error;
				} else if (isFile) {
					if (File.Exists(target)) m_bytes = File.ReadAllBytes(target);
					else m_error = "Couldn't open file " + target;
				} else {
					HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
					string contentType = "application/x-www-form-urlencoded";
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null) {
						foreach (KeyValuePair<string, string> h in headers) {
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					using (HttpResponseMessage res = s_client.SendAsync(req).GetAwaiter().GetResult()) {
						m_bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						int code = (int)res.StatusCode;
						if (code >= 400) m_error = code + " " + res.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			if (m_error == null) CheckCrc();
			if (m_error == null && m_cacheVersion >= 0) Caching.Record(url, m_cacheVersion, m_bytes);
			m_done = true;
		}

		// Called at the start of each frame: what is under way ends first, so runs repeat.
		internal static void WaitPending(int milliseconds)
		{
			Task[] tasks;
			lock (s_pending) {
				s_pending.RemoveAll(t => t.IsCompleted);
				tasks = s_pending.ToArray();
			}
			// WhenAll: waiting on the tasks themselves could run a task not yet started on this thread.
			if (tasks.Length > 0 && milliseconds > 0) Task.WhenAll(tasks).Wait(milliseconds);
		}

		internal static void ResetPending()
		{
			lock (s_pending) s_pending.Clear();
		}
	}
}
