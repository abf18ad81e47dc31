// Stands in for the engine's AssetBundle, TextAsset and Caching. A bundle is a plain file: its
// main asset, and any asset loaded from it as a TextAsset, is a TextAsset of the file's bytes.
// Caching records which (url, version) pairs were downloaded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];

		public TextAsset() { }

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return m_bytes; } }

		public string text
		{
			get
			{
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}

		public override string ToString() { return text; }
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

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle("", binary); }

		public Object mainAsset
		{
			get
			{
				if (m_unloaded) return null;
				if (m_main == null) m_main = new TextAsset(name, m_bytes);
				return m_main;
			}
		}

		public bool Contains(string name) { return !m_unloaded; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		// The file's contents as a TextAsset; an asset of another type is a blank one of that type.
		public Object Load(string name, Type type)
		{
			if (m_unloaded) return null;
			if (type == null || type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, m_bytes);
			return Resources.Placeholder(name, type);
		}

		public Object[] LoadAll() { return m_unloaded ? new Object[0] : new Object[] { mainAsset }; }

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_unloaded = true;
			if (unloadAllLoadedObjects && m_main != null) m_main.m_destroyed = true;
		}
	}

	public static class Caching
	{
		static readonly HashSet<string> s_cached = new HashSet<string>();

		public static bool ready { get { return true; } }
		public static bool enabled = true;
		public static long maximumAvailableDiskSpace = long.MaxValue;
		public static int expirationDelay = 150 * 24 * 60 * 60;

		static string Key(string url, int version) { return version + " " + url; }

		internal static void Record(string url, int version)
		{
			lock (s_cached) s_cached.Add(Key(url, version));
		}

		public static bool IsVersionCached(string url, int version)
		{
			lock (s_cached) return s_cached.Contains(Key(url, version));
		}

		public static bool MarkAsUsed(string url, int version) { return IsVersionCached(url, version); }

		public static bool CleanCache()
		{
			lock (s_cached) s_cached.Clear();
			return true;
		}

		internal static void ResetRecords()
		{
			CleanCache();
			enabled = true;
		}
	}
}
