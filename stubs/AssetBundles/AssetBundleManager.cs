// Stands in for the outside asset bundle manager (AssetBundles.AssetBundleManager): a synchronous
// keeper of loaded bundles, built over the engine's WWW.LoadFromCacheOrDownload and AssetBundle.
// Load<T>(name, url, version[, crc]) loads the bundle at url and version once (waiting for it
// there and then), keeps it, and gives its asset "name" as T, or null when the bundle can't be
// had or holds no such asset of that type. The crc is not checked. Release unloads every kept
// bundle.
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace AssetBundles
{
	public static class AssetBundleManager
	{
		static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

		public static T Load<T>(string name, string url, int version, uint crc = 0) where T : Object
		{
			AssetBundle bundle = GetBundle(url, version);
			if (bundle == null) {
				return null;
			}
			return bundle.Load(name, typeof(T)) as T;
		}

		public static void Release()
		{
			foreach (AssetBundle bundle in bundles.Values) {
				bundle.Unload(false);
			}
			bundles.Clear();
		}

		static AssetBundle GetBundle(string url, int version)
		{
			string key = url + "#" + version;
			AssetBundle bundle;
			if (bundles.TryGetValue(key, out bundle)) {
				return bundle;
			}
			using (WWW www = WWW.LoadFromCacheOrDownload(url, version)) {
				while (!www.isDone) {
					Thread.Sleep(1);
				}
				if (!string.IsNullOrEmpty(www.error)) {
					Debug.LogWarning("AssetBundleManager: " + url + ": " + www.error);
					return null;
				}
				bundle = www.assetBundle;
			}
			if (bundle != null) {
				bundles[key] = bundle;
			}
			return bundle;
		}
	}
}
