// Stands in for the engine's AssetBundle, TextAsset and Caching. A bundle is a plain file: its
// main asset, and any asset loaded from it as a TextAsset, is a TextAsset of the file's bytes.
// Caching keeps the bytes of each (url, version) pair downloaded, which LoadFromCacheOrDownload
// then gives without a request, as the engine's cache does.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		// A blank one (a missing text file) has no bytes: its text is empty.
		public string text
		{
			get
			{
				if (m_bytes == null) return string.Empty;
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}
	}

	public class AssetBundle : Object
	{
		readonly byte[] m_bytes;
		TextAsset m_main;
		bool m_unloaded;

		internal AssetBundle(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public Object mainAsset
		{
			get
			{
				if (m_unloaded) return null;
				if (m_main == null) m_main = new TextAsset(name, m_bytes);
				return m_main;
			}
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }

		// The file's contents as a TextAsset; an asset of another type is a blank one of that type.
		public Object Load(string name, Type type)
		{
			if (m_unloaded) return null;
			if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, m_bytes);
			return Resources.Placeholder(name, type);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_unloaded = true;
			if (unloadAllLoadedObjects && m_main != null) m_main.m_destroyed = true;
		}
	}

	public static class Caching
	{
		static readonly Dictionary<string, byte[]> s_cached = new Dictionary<string, byte[]>();

		public static bool ready { get { return true; } }
		public static bool enabled = true;

		static string Key(string url, int version) { return version + " " + url; }

		internal static void Record(string url, int version, byte[] bytes)
		{
			lock (s_cached) s_cached[Key(url, version)] = bytes;
		}

		// The bytes kept for the pair, or null.
		internal static byte[] Cached(string url, int version)
		{
			byte[] bytes;
			lock (s_cached) return s_cached.TryGetValue(Key(url, version), out bytes) ? bytes : null;
		}

		static bool IsVersionCached(string url, int version)
		{
			return Cached(url, version) != null;
		}

		public static bool MarkAsUsed(string url, int version) { return IsVersionCached(url, version); }

		internal static void ResetRecords()
		{
			lock (s_cached) s_cached.Clear();
			enabled = true;
		}
	}
}
