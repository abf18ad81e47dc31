/*
 * Switches scenes and swaps the UI atlas materials that each scene needs. A single instance, set
 * in Awake, runs every switch as a coroutine: it plays the loading card intro, waits for it to
 * end, loads the scene, then loads atlases. Sub-scenes load additively; the previous sub-scene is
 * destroyed through SceneCache before the new one activates. DataManager.MaterialList caches atlas
 * materials across switches and is trimmed to each scene's atlas list. CheckPartyDecide can block
 * any switch while the party-decide popup applies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class SceneLoader : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it stays null until this component wakes and holds whichever instance
	/// woke last.
	/// </summary>
	private static SceneLoader mInstance = null;
	public static SceneLoader instance {
		get { return mInstance; }
	}
	public string mNowSceneName = null;
	string mPrevSceneName = null;

	// Sceneロード中かどうかのFlag
	public bool sceanLoaderStart {
		get { return mSceanLoaderStart; }
		set { mSceanLoaderStart = value; }
	}
	/// <summary>
	/// Set true when a sub-scene switch begins and cleared only in the ReadTextureUI callback, so
	/// the busy window includes atlas loading.
	/// </summary>
	public bool mSceanLoaderStart = false;
	public int sceneLoaderTemp {
		get { return mSceneLoaderTemp; }
		set { mSceneLoaderTemp = value; }
	}
	public int mSceneLoaderTemp = -1;

	// TimeTesting
	public static float startTime;

    /// <summary>
    /// Serializes ReadTextureUIPart: a second caller polls once per frame until the first has
    /// finished.
    /// </summary>
    private bool readingAtlasPart = false;

    void Awake()
    {
        mInstance = this;
    }

	void Start() {
		// ダイレクトに起動した場合シーンキューに何も読み込まれていないので以下の処理が必要(各Sceneに移動)
        if (Application.loadedLevelName == "Dungeon" || Application.loadedLevelName == "QuestResult" || Application.loadedLevelName == "Op")
        {
            // The lap logged here counts from whatever SwitchScene last stored in startTime.
            StartCoroutine(ReadTextureUI(Application.loadedLevelName, delegate()
            {
                Debug.Log(string.Format("### SwitchScene.Finished : {0} => {1} , Lap : {2}", Application.loadedLevelName, Time.realtimeSinceStartup, (Time.realtimeSinceStartup - startTime)));
            }));
        }
	}
    
	// シーンを読み込む
	private IEnumerator SwitchScene(string sceneName) {
        // A blocked switch returns before logging, clearing the cache or playing the intro.
        if (!CheckPartyDecide())
        {
            yield break;
        }
        startTime = Time.realtimeSinceStartup;
        SceneCache cache = SceneCache.instance;
        if (cache != null)
        {
            cache.ClearCache();
        }
		Debug.Log(string.Format("### SwitchScene.Finished : {0}",sceneName));
		{
			// Polls every 0.033 s until the card intro stops, then waits one more step, so the
			// level load starts only after the animation ends.
			LoadingCardManager lcm = gameObject.GetComponent<LoadingCardManager>();
			lcm.PlayIntro(false);
			do{
				yield return new WaitForSeconds(0.033f);
			}while(lcm.isPlaying);
			yield return new WaitForSeconds(0.033f);
		}
		// Runs before LoadLevel, so cached materials for atlases the target scene does not list
		// are dropped first.
		removeMaterialList(sceneName);
		Application.LoadLevel(sceneName);
		
		// シーン情報Managerの作成
		GameObject LMGO = GameObject.Find("/LoadingManager");
		// Expects a root-level object named LoadingManager to exist.
		LMGO.GetComponent<LoadingManager>().CreateMaskObj();
	}

	public void SwitchSubSceneFirst(string sceneName) {
        if (!CheckPartyDecide())
        {
            return;
        }
		// A first switch skips the busy check in execSwitchSubScene; isStatic is true only for
		// HomeMenu.
		StartCoroutine(execSwitchSubScene(sceneName, true, sceneName == "HomeMenu"));
	}
	public void SwitchSubScene(string sceneName) {
        if (!CheckPartyDecide())
        {
            return;
        }
        StartCoroutine(execSwitchSubScene(sceneName, false, false));
	}

	private IEnumerator execSwitchSubScene(string sceneName, bool isFirst, bool isStatic) {
		// Only non-first requests are dropped while a switch is running, so first requests can
		// overlap one.
		if (!isFirst) {
			if (mSceanLoaderStart) {
				yield break;
			}
		}
		// A request for the current scene does nothing; the busy flag is not touched, so nothing
		// needs resetting.
		if (mNowSceneName == sceneName) {
			yield break;
		}

		float startTime = Time.realtimeSinceStartup;
		Debug.Log(string.Format("### SwitchSubScene.Start : => {0}", sceneName));
		mSceanLoaderStart = true;
		// The names are updated before the intro plays, so a repeat request for the same scene
		// during loading hits the equality check above.
		mPrevSceneName = mNowSceneName;
		mNowSceneName = sceneName;

		{
			LoadingCardManager lcm = gameObject.GetComponent<LoadingCardManager>();
			lcm.PlayIntro(isStatic);
			do {
				yield return new WaitForSeconds(0.033f);
			} while (lcm.isPlaying == true);
			yield return new WaitForSeconds(0.033f);
		}
		AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
		// Holding activation lets the previous scene be destroyed before the new one appears;
		// Unity reports progress 0.9 until activation is allowed, which the loop below relies on.
		async.allowSceneActivation = false;

		// On the first switch there is no previous name, so nothing is destroyed.
		if (!string.IsNullOrEmpty(mPrevSceneName)) {
			SceneCache cache = SceneCache.instance;
			if (cache != null) {
				cache.DestroyScene(mPrevSceneName);
			}
		}

		while (async.progress < 0.9f) {
			yield return null;
		}

		async.allowSceneActivation = true;

		while (async.isDone == false) {
			yield return null;
		}

		removeMaterialList(sceneName);

		// Loads by mNowSceneName, which matches sceneName unless a first switch changed it
		// meanwhile.
		StartCoroutine(ReadTextureUI(mNowSceneName, delegate() {
            Debug.Log("読み込み終わり");
			// シーン情報Managerの作成
			GameObject LMGO = GameObject.Find("/LoadingManager");
			LMGO.GetComponent<LoadingManager>().CreateMaskObj();
			Debug.Log(string.Format("### SwitchSubScene.Finishd : {0} => {1} , Lap : {2}", sceneName, Time.realtimeSinceStartup, (Time.realtimeSinceStartup - startTime)));
			mSceanLoaderStart = false;
		}
		));
	}

	private void removeMaterialList(string sceneName) {
		// Scenes absent from UsingAtlasList leave the cache untouched.
		if (DataManager.MaterialList != null && SUJDefinition.UsingAtlasList.ContainsKey(sceneName)) {
			// Keys are collected first because removing entries while enumerating Keys would
			// throw. Example: cache holds A, B, C and the scene lists A and C, so only B is
			// removed.
			List<string> removeList = new List<string>();
            if (DataManager.MaterialList != null)
            {
                foreach (string key in DataManager.MaterialList.Keys)
                {
                    List<string> usingAtlasList = SUJDefinition.UsingAtlasList[sceneName];
                    if (!usingAtlasList.Contains(key))
                    {
                        removeList.Add(key);
                    }
                }
            }
            if (removeList != null)
            {
                foreach (string removeKey in removeList)
                {
                    DataManager.MaterialList[removeKey] = null;
                    DataManager.MaterialList.Remove(removeKey);
                    Debug.Log("removeMaterialList : " + removeKey);
                }
            }
		}
	}

	/// <summary>
	/// For each listed atlas it makes sure the Resources atlas has a material, then points it at
	/// the cached material or at one loaded from an asset bundle. The callback runs whether or not
	/// anything loads.
	/// </summary>
	private IEnumerator ReadTextureUI(string sceneName, System.Action callback) {
		float realtime = Time.realtimeSinceStartup;
		if (DataManager.MaterialList == null) {
			DataManager.MaterialList = new Dictionary<string, Material>();
		}
		Debug.Log(sceneName);
		bool isLoad = SUJDefinition.UsingAtlasList.ContainsKey(sceneName);
		// Any name starting with "Unit" uses the UnitMenu list, loading only when "Party_command"
		// is not cached. Example: "UnitEdit" loads the UnitMenu atlases on a cold cache and is
		// skipped once Party_command is cached.
		if (sceneName.StartsWith("Unit")) {
			isLoad = !DataManager.MaterialList.ContainsKey("Party_command");
			sceneName = "UnitMenu";
		}
		if (isLoad == true) {
			Debug.Log("### Read UITexture.Start : " + sceneName);
			AssetBundleManager.Release();
			foreach (string atlasName in SUJDefinition.UsingAtlasList[sceneName]) {
				UIAtlas orgAtlas = Resources.Load<UIAtlas>(string.Format("Atlases/{0}", atlasName));
				if (orgAtlas.spriteMaterial == null) {
					// Up to three tries, 0.034 s apart; after three misses the material stays null
					// and the loop moves on.
					for (int i = 0; i < 3; i++) {
						Material mat = Resources.Load<Material>(string.Format("Materials/{0}", atlasName));
						orgAtlas.spriteMaterial = mat;
						if (mat != null) {
							break;
						} else {
							Debug.Log("Retry : Resources.Load<Material> " + atlasName);
							yield return new WaitForSeconds(0.034f);
						}
					}
				}
				if (!DataManager.MaterialList.ContainsKey(atlasName)) {
					UIAtlas atlas = SOCAssetBundleManager.Load<UIAtlas>(atlasName, string.Empty);
					if (atlas != null) {
						// Caching the bundle material lets later switches reuse it through the
						// else branch.
						DataManager.MaterialList.Add(atlasName, atlas.spriteMaterial);
						Debug.Log("SOCAssetBundleManager.Load : " + atlasName);
						orgAtlas.spriteMaterial = atlas.spriteMaterial;
					} else {
                        Debug.Log("取得できなかった。。。。");
						// A failed load starts a switch to Downloader, but this loop keeps going
						// and the callback still runs.
						StartCoroutine(SwitchScene("Downloader"));
					}
				} else {
					Debug.Log("Read Static hensu!!!!!!!!!!!!!!!!!!!" + atlasName);
                    orgAtlas.spriteMaterial = DataManager.MaterialList[atlasName];
				}
			}
			Debug.Log(string.Format("### ReadTextureUI.Finish => {0}", (Time.realtimeSinceStartup - realtime)));
		}
		callback();
	}

    /// <summary>
    /// Same steps as ReadTextureUI but driven by UsingAtlasListPart: bundle materials are not added
    /// to MaterialList, already-cached atlases are left alone, and the callback always gets true.
    /// </summary>
    public IEnumerator ReadTextureUIPart(string sceneName, System.Action<bool> callback)
    {
        while (readingAtlasPart)
        {
            yield return null;
        }
        // Coroutines run on one thread, so the check and this set happen with no other caller in
        // between.
        readingAtlasPart = true;
        if (DataManager.MaterialList == null)
        {
            DataManager.MaterialList = new Dictionary<string, Material>();
        }
        if (SUJDefinition.UsingAtlasListPart.ContainsKey(sceneName))
        {
            AssetBundleManager.Release();
            foreach (string atlasName in SUJDefinition.UsingAtlasListPart[sceneName])
            {
                UIAtlas orgAtlas = Resources.Load<UIAtlas>(string.Format("Atlases/{0}", atlasName));
                if (orgAtlas.spriteMaterial == null)
                {
                    UnityEngine.Material mat = null;
                    for (int i = 0; i < 3; i++)
                    {
                        mat = Resources.Load<UnityEngine.Material>(string.Format("Materials/{0}", atlasName));
                        orgAtlas.spriteMaterial = mat;
                        if (mat != null)
                        {
                            break;
                        }
                        else
                        {
                            Debug.Log("Retry : Resources.Load<Material> " + atlasName);
                            yield return new UnityEngine.WaitForSeconds(0.034f);
                        }
                    }
                }
                if (!DataManager.MaterialList.ContainsKey(atlasName))
                {
                    UIAtlas atlas = SOCAssetBundleManager.Load<UIAtlas>(atlasName, string.Empty);
                    if (atlas != null)
                    {
                        Debug.Log("SOCAssetBundleManager.Load : " + atlasName);
                        orgAtlas.spriteMaterial = atlas.spriteMaterial;
                    }
                    else
                    {
                        Debug.Log("取得できなかった。。。。");
                        StartCoroutine(SwitchScene("Downloader"));
                    }
                }
            }
        }
        // Cleared before the callback, so a caller that starts another part load from it will not
        // wait on itself.
        readingAtlasPart = false;
        callback(true);
    }

    private bool CheckPartyDecide()
    {
        {
            // A missing key reads as 0, which lets the switch go ahead.
            int partyEdit = PlayerPrefs.GetInt("UnitEdit.PartyDecide");
            if (partyEdit == 1)
            {
                GameObject GO = GameObject.Find("MenusUnitEditManager");
                GameObject PopupGO = GameObject.Find("UnitEdit/Contents/Popup");
                if (GO != null && PopupGO != null)
                {
                    // When both unit-edit objects exist, the popup is shown and the switch is
                    // blocked.
                    GO.GetComponent<UnitEditManager>().CurrentButton = null;
                    PopupGO.SetActiveRecursively(true);
                    return false;
                }
                else
                {
                    // The flag is reset and saved when the objects are gone, so later checks pass
                    // without reading the scene.
                    PlayerPrefs.SetInt("UnitEdit.PartyDecide", 0);
                    PlayerPrefs.Save();
                    return true;
                }
            }
        }
        return true;
    }
}
