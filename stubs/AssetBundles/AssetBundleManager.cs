// Stands in for the outside asset bundle manager (AssetBundles.AssetBundleManager): a synchronous
// keeper of loaded bundles, built over the engine's WWW.LoadFromCacheOrDownload and AssetBundle.
// Load<T>(name, url, version[, crc]) loads the bundle at url and version once (waiting for it
// there and then), keeps it, and gives its asset "name" as T (the main asset when name is empty),
// or null when the bundle can't be had or holds no such asset of that type. Release unloads every
// kept bundle.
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
			AssetBundle bundle = GetBundle(url, version, crc);
			if (bundle == null) {
				return null;
			}
			if (string.IsNullOrEmpty(name)) {
				return bundle.mainAsset as T;
			}
			return bundle.Load(name, typeof(T)) as T;
		}

		public static void Release()
		{
			foreach (AssetBundle bundle in bundles.Values) {
				if (bundle != null) {
					bundle.Unload(false);
				}
			}
			bundles.Clear();
		}

		static AssetBundle GetBundle(string url, int version, uint crc)
		{
			string key = url + "#" + version;
			AssetBundle bundle;
			if (bundles.TryGetValue(key, out bundle) && bundle != null) {
				return bundle;
			}
			using (WWW www = crc == 0 ? WWW.LoadFromCacheOrDownload(url, version) : WWW.LoadFromCacheOrDownload(url, version, crc)) {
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
