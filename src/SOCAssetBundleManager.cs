/*
 * Turns a short asset name into a per-platform AssetBundle path and uses the DataManager download
 * list, keyed by that path, to find the bundle's cache version. Load returns the asset through
 * AssetBundleManager. The LoadAtlas coroutine downloads or reuses a cached bundle before setting a
 * UISprite's atlas. In both, a name missing from the list ends the load and switches to the
 * Downloader scene. GetAssetBundleName picks the folder from the name's two-letter prefix and is
 * the single source of the lookup key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SOCAssetBundleManager : Singleton<SOCAssetBundleManager> {
	/// <summary>
	/// Shared across all callers; when it is set, each coroutine here yields one frame before going
	/// on.
	/// </summary>
	public static bool isDownloading = false;

	// _loadPath ⇒ シーン名分けのため 使わなくて良い
	public static T Load<T>(string loadAssetName, string loadPath = "") where T : Object {
		// GetAssetBundleName returns a path that starts with "/", so the base and the path are
		// joined here with no separator.
		var url = string.Format("{0}{1}", "http://cdn.content.example/sp/suj/suj_prod2", GetAssetBundleName(loadAssetName));

		// The download list is keyed by the full bundle path, so the same path built for the URL
		// is rebuilt as the lookup key.
		if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList().ContainsKey(GetAssetBundleName(loadAssetName))) {
			t_member_downloads downloadInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList()[GetAssetBundleName(loadAssetName)];
			// The record's version text must be an integer, or int.Parse throws; the number
			// becomes the cache version handed to AssetBundleManager.
			int version = int.Parse(downloadInfo.version);
			Debug.Log(loadAssetName + ":" + GetAssetBundleName(loadAssetName) + ":" + url + ":" + version);

			return AssetBundleManager.Load<T>(loadAssetName, url, version);
		} else {
			// An unlisted bundle gives the caller null and switches to the Downloader scene; while
			// already on that scene, a miss only logs.
			Debug.Log(loadAssetName + ":" + GetAssetBundleName(loadAssetName) + ":" + url + ":[Not DB!!]");
			if (Application.loadedLevelName != "Downloader") {
				SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
			}
			return null;
		}
	}

	/////////////////////////////////////////
	// Webにキャッシュされたものを読み込む処理
	/////////////////////////////////////////
	public IEnumerator LoadAtlas(GameObject obj, string loadAssetName) {

		if (isDownloading) {
			yield return null;
		}
		
		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		// Waiting on Caching.ready first ensures LoadFromCacheOrDownload below can use the cache.
		string url = string.Format("{0}/{1}", "http://cdn.content.example/sp/suj/suj_prod2", GetAssetBundleName(loadAssetName));
		if (!SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList().ContainsKey(GetAssetBundleName(loadAssetName))) {
			Debug.Log(loadAssetName + ":" + GetAssetBundleName(loadAssetName) + ":" + url + ":[Not DB!!]");
			if (Application.loadedLevelName != "Downloader") {
				SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
			}
			yield break;
		}
		t_member_downloads downloadInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList()[GetAssetBundleName(loadAssetName)];
		int version = int.Parse(downloadInfo.version);
		// With the same version a cached copy is reused, while a different version fetches the
		// bundle again.
		using (WWW www = WWW.LoadFromCacheOrDownload(url, version)) {
			yield return www;
			// Load and retrieve the AssetBundle
			if (www.error != null) {
				throw new System.Exception("WWWダウンロードにエラーがありました:" + www.error);
			}
			AssetBundle bundle = (AssetBundle)www.assetBundle;

			// An empty name instantiates the bundle's main asset; any other name instantiates the
			// asset of that name.
			if (loadAssetName == string.Empty) {
				// Load the object asset
				Object.Instantiate(bundle.mainAsset);
			} else {
				Object.Instantiate(bundle.Load(loadAssetName));
			}

			// Unload the AssetBundles compressed contents to conserve memory
			bundle.Unload(false);

		} // memory is freed from the web stream (www.Dispose() gets called implicitly)
		// The sprite's atlas is fetched again through AssetBundleManager with the same URL and
		// version, so obj must carry a UISprite.
		obj.GetComponent<UISprite>().atlas = AssetBundleManager.Load<UIAtlas>(loadAssetName, url, version);
	}

	static IEnumerator LoadSound(GameObject obj, string loadSoundName)
	{
		if (isDownloading) {
			yield return null;
		}
		yield return null;
	}
	static IEnumerator LoadTexture(GameObject obj, string loadTextureName)
	{
		if (isDownloading) {
			yield return null;
		}
		yield return null;
	}
	/////////////////////////////////////////////
	// シーンごとの内部ファイル名で返す (プラットホーム名が内部にリンクしているので)
	/////////////////////////////////////////////
	static string GetAssetBundleName(string atlasName) {
		string pathName = string.Empty;
		// A null or empty name leaves pathName empty, so the result ends at the platform folder
		// with a trailing slash.
		if (!string.IsNullOrEmpty(atlasName)) {
			// The first matching prefix decides the folder: "uf0012" gives
			// "/Assets/AssetBundles/<platform>/UnitFace/uf0012.unity3d", and an unmatched prefix
			// falls back to TextureUI.
			if (atlasName.StartsWith("eq")) {
				pathName="Equip/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("uf")) {
				pathName="UnitFace/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("ut")) {
				pathName="Unit/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("el")) {
				pathName="EquipList/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("ms")) {
				pathName="Monster/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("cb")) {
				pathName="CampaignBanner/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("bg")) {
				pathName="DungeonBG/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("gb")) {
				pathName="GuildBoss/{0}.unity3d".F(atlasName);
			} else if (atlasName.StartsWith("qi")) {
				pathName="QuestIcon/{0}.unity3d".F(atlasName);
			} else {
				pathName="TextureUI/{0}.unity3d".F(atlasName);
			}
		}
		return "/Assets/AssetBundles/{0}/{1}".F(DeviceTool.GetPlatformName(), pathName);
	}

	string GetAssetBundleUrl(string loadPath) {
		string path = loadPath;
		// One leading slash is stripped, so "/Unit/ut0001" becomes "Unit/ut0001"; an empty
		// loadPath throws at the index.
		if (loadPath[0] == '/') {
			path = loadPath.Substring(1);
		}

		// The platform segment is fixed here and does not follow DeviceTool.
		string platformName = "Android";

		string url = "http://management.content.example/delivery/contents/Release/SAK/{0}/{1}/{2}".F(platformName, "iPhone5", path);
		return url;
	}
}
