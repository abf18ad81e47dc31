using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The roots of the sub-screens that are loaded additively into MainMenu. Each sub-screen's root
/// registers itself by name through SceneRoot; SceneLoader destroys the previous sub-screen's root
/// by that name when it switches, and clears the cache before a whole scene is loaded, which
/// destroys the roots anyway. MainMenuManager reads count 0 as "no sub-screen opened yet".
/// </summary>
public class SceneCache
{
	private static SceneCache mInstance = null;
	public static SceneCache instance {
		get {
			if (mInstance == null) {
				mInstance = new SceneCache();
			}
			return mInstance;
		}
	}

	// シーン名 => シーンのルートオブジェクト
	private Dictionary<string, GameObject> mCache = new Dictionary<string, GameObject>();

	public int count {
		get { return mCache.Count; }
	}

	public bool IsCached(string sceneName)
	{
		return mCache.ContainsKey(sceneName);
	}

	public void SetCache(string sceneName, GameObject root)
	{
		mCache[sceneName] = root;
	}

	/// <summary>
	/// Destroys the root of the named sub-screen, and with it the whole sub-screen, and forgets it.
	/// A name that is not cached does nothing.
	/// </summary>
	public void DestroyScene(string sceneName)
	{
		GameObject root;
		if (mCache.TryGetValue(sceneName, out root)) {
			mCache.Remove(sceneName);
			if (root != null) {
				Object.Destroy(root);
			}
		}
	}

	/// <summary>
	/// Forgets every root without destroying it: a whole scene load destroys them.
	/// </summary>
	public void ClearCache()
	{
		mCache.Clear();
	}
}
