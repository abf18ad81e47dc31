/*
 * Runs a loading scene that brings local asset bundles and database data in line with a server
 * list before moving to the next scene. Start stops BGM, plays the loader outro, keeps the screen
 * awake and launches DownloadAssetBundle. That coroutine fetches the list, fetches only the
 * bundles whose version or crc32 differ from the client's records, and runs the SQL lines found in
 * "sql" bundles. It then saves the highest data version and waits for the atlas cache. Update runs
 * a small state machine that reads the coroutine's flags, starts a full data read, and picks the
 * next scene from tutorial progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DownloadManager : MonoBehaviour {
	/// <summary>
	/// Update moves through these states one at a time: Init, Download, Load, Switch, Quit. Quit
	/// has no branch, so after it Update does nothing more.
	/// </summary>
	private enum DownloadStatus {
		Init,
		Download,
		Load,
		Switch,
		Quit
	}
	
	private float TIMEOUT_SECOND = 60.0f;
	
	/// <summary>
	/// The timeout coroutine sets mIsTimeout, and the wait loops read it. Once mIsError is set,
	/// Update cannot leave Load.
	/// </summary>
	private bool mIsTimeout;
	private bool mIsError;
	
	/// <summary>
	/// Update enters Load when this flag turns true and goes on only after it turns false again.
	/// </summary>
	private bool mIsDownloading; // ダウンロード中か
	private bool mIsSceneSwitching; // シーン切り替え中か
	
	private float mNowProgress;
	public float nowProgress {
		get { return mNowProgress; }
		private set { mNowProgress = value; }
	}
	
	/// <summary>
	/// Counts the server entries that differ from the client records. nowDownloadNum is the 1-based
	/// index of the bundle being processed, so with 3 stale bundles it reads 1, 2, 3.
	/// </summary>
	private int mTotalDownloadNum;
	public int totalDownloadNum {
		get { return mTotalDownloadNum; }
		private set { mTotalDownloadNum = value; }
	}
	
	private int mNowDownloadNum;
	public int nowDownloadNum {
		get { return mNowDownloadNum; }
		private set { mNowDownloadNum = value; }
	}
	
	private DownloadStatus CurrentStatus = DownloadStatus.Init;
	
	[SerializeField]
	private GameObject mPopup;
	
	[SerializeField] private GameObject mBELSAREXAtlasCacheManager;
	private SUJAtlasCacheManager atlasCache;
	
	private IEnumerator DownloadAssetBundle() {
        // finishTutorial becomes 1 only when a type-1 tutorial record exists with step 3 or
        // higher. It decides which list is requested.
        int finishTutorial = 0;
        TTutorial modelTutorial = new TTutorial();
        t_tutorials tutorialInfo = modelTutorial.getDataByType(1);
        if (tutorialInfo != null)
        {
            if (tutorialInfo.step >= 3)
            {
                finishTutorial = 1;
            }
        }
		// This flag is raised before waiting on Caching, so Update can reach Load while the list
		// is still being fetched.
		mIsDownloading = true;
		
		while(Caching.ready == false || Caching.enabled == false) yield return null;
		
        string versionFileUrl = "http://game.example/public_html/ArcanaFiling/index.php/download/version_files_android";
        if (finishTutorial == 0)
        {
            // チュートリアル用
            versionFileUrl = "http://game.example/public_html/ArcanaFiling/index.php/download/tutorial_files_android";
        }
        else
        {
            versionFileUrl = "http://game.example/public_html/ArcanaFiling/index.php/download/version_files_android";
        }
		string listJson = string.Empty;
		
		using(WWW wwwList = new WWW(versionFileUrl))
		{
			// Yielding on StartCoroutine waits until the request finishes or the timeout passes.
			// The loop below therefore keeps waiting only in the timeout case, which it catches
			// through mIsTimeout.
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(wwwList, TIMEOUT_SECOND));
			
			while(!wwwList.isDone) {
				if (mIsTimeout) {
					mIsError = true;
					mIsDownloading = false;
					StopCoroutine("ResponseCheckForTimeOut");
					StopCoroutine("DownloadAssetBundle");
					yield break;
				}
				yield return null;
			}
			
			// On an error the popup is shown and mIsError is set, so the Load state never moves
			// on.
			if (!string.IsNullOrEmpty(wwwList.error)) {
				mPopup.SetActive(true);
				mIsError = true;
				yield break;
			}
			
			listJson = wwwList.text;
			StopCoroutine("ResponceCheckForTimeOutWWW");
		}
		//example {"download_files":[{"file_name":"Sprite/scene.unity3d", "type":"sprite", "version":"2", "crc32":"3247743349"},{"file_name":"Sql/exec.unity3d", "type":"sql", "version":"2", "crc32":"333392944"}]}
		
		// ダウンロードリスト取得
		Dictionary<string, download_file> serverList = new Dictionary<string, download_file>();
		// If the text does not parse to a dictionary, serverList stays empty. No bundles are
		// fetched, but the stored version is still saved further down.
		IDictionary bundleInfoDict = MiniJSON.Json.Deserialize(listJson) as IDictionary;	
		
		// サーバから取得した最終リスト
		if (bundleInfoDict != null) {
			
			IList assetBundleInfoDictList = bundleInfoDict["download_files"] as IList;
			
			// rowBundleはhashの配列
			string rowCrc32 = string.Empty;
			// Each row must hold file_name, type, version and crc32. Dictionary.Add throws on a
			// duplicate file_name.
			for (int i=0;i<assetBundleInfoDictList.Count;i++){
				Dictionary<string,object> row = assetBundleInfoDictList[i] as Dictionary<string,object>;
                string rowBundleName = row[ "file_name" ].ToString();
                string rowType = row[ "type" ].ToString();
                string rowVersion = row[ "version" ].ToString();
				rowCrc32 = row[ "crc32" ].ToString();
				download_file addRow = new download_file(rowBundleName,rowType,rowVersion,rowCrc32);
				serverList.Add( rowBundleName, addRow );
        	}
		}

        // 未DLのファイルの数
        Dictionary<string, t_member_downloads> clientList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList();
        int maxCount = 0;
        // This first pass only counts entries. An entry is up to date only when the client has the
        // same name with equal version and crc32 strings.
        foreach (string bundleName in serverList.Keys)
        {
            download_file row = serverList[bundleName];
            if (clientList.ContainsKey(row.bundleName) && row.dataVersion == clientList[row.bundleName].version && 
                row.crc32 == clientList[row.bundleName].crc32)
            {
            }
            else
            {
                maxCount++;
            }
        }
        totalDownloadNum = maxCount;	

		// ダウンロードとかキャッシュ化
		int lastDataVersion = PlayerPrefs.GetInt("Download.DataVersion");
		int assetCounter = 0;
		TMemberDownload modelMemberDownload = new TMemberDownload();
		foreach (string bundleName in serverList.Keys) {
			download_file row = serverList[bundleName];
            if (clientList.ContainsKey(row.bundleName) && row.dataVersion == clientList[row.bundleName].version && 
                row.crc32 == clientList[row.bundleName].crc32)
            {
                continue;
            }
            assetCounter++;
            mNowDownloadNum = assetCounter;

			// Int32.Parse throws if the version is not numeric.
			int dataVersion = Int32.Parse(row.dataVersion);
			if (dataVersion > lastDataVersion) {
				lastDataVersion = dataVersion;
			}
			// file_name is appended to the fixed CDN prefix with no separator added.
			string url = string.Format("{0}{1}", "http://cdn.example/sp/app/app_prod2", row.bundleName);
			Debug.Log (url);
			
			// The cache is keyed by URL and dataVersion, so a cached copy with the same version is
			// reused instead of downloaded. The crc32 is passed as the checksum.
			using(WWW wwwAsset = WWW.LoadFromCacheOrDownload(url, dataVersion, UInt32.Parse(row.crc32))) {
				yield return StartCoroutine(ResponceCheckForTimeOutWWW(wwwAsset, TIMEOUT_SECOND));
				
				while(!wwwAsset.isDone) {
					mNowProgress = wwwAsset.progress;
					if (mIsTimeout) {
						mPopup.SetActive(true);
						mIsError = true;
						mIsDownloading = false;
						StopCoroutine("ResponseCheckForTimeOut");
						StopCoroutine("DownloadAssetBundle");
						yield break;
					}
					
					yield return null;
				}
				
				string wwwError = wwwAsset.error;
				// バンドルからアセット名を抜き出す
				string assetName = GetAssetName(row.bundleName);
				// After a failed bundle the coroutine ends. Later bundles stay unprocessed, no
				// records are written for them, and the saved data version is left unchanged.
				if (!string.IsNullOrEmpty(wwwError)) {
					Debug.Log(wwwError);
					mPopup.SetActive(true);
					mIsError = true;

					// バンドルLoad処理
					AssetBundleManager.Load<UIAtlas>(row.bundleName, url, dataVersion ,GetIllegalCRC32());
					
					// バンドルをアンロード
					if (wwwAsset.assetBundle != null) {
						wwwAsset.assetBundle.Unload(false);
					}
					
					wwwAsset.Dispose();

					mIsError = true;
					mIsDownloading = false;
					
					StopCoroutine("ResponseCheckForTimeOut");
					StopCoroutine("DownloadAssetBundle");
					yield break;
				}
				
				// バンドルLoad処理
				if (wwwAsset.assetBundle != null) {
                    float startTime = Time.realtimeSinceStartup;
					switch(row.type) {
					case "sprite":
						break;
					case "sql":
						// The TextAsset named after the bundle's file stem is split on newlines,
						// and each non-empty line runs as one query. Every 31 executed queries the
						// coroutine yields a frame, because countNum reaches 31 and is then reset.
						TextAsset sqlAsset = wwwAsset.assetBundle.Load(assetName, typeof(TextAsset)) as TextAsset;
                        string[] delimiter = new string[] { "\n" };
                        string[] sqlArray = sqlAsset.text.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
                        int countNum = 0;
						foreach(string sql in sqlArray) {
                            if (!string.IsNullOrEmpty(sql)) {
							    new ModelUtility().ExecQuery(sql);
                                countNum++;
                                if (countNum > 30)
                                {
                                    countNum = 0;
                                    yield return null;
                                }
                            }
						}
						// Passing true to DestroyImmediate allows destroying an asset loaded from
						// a bundle.
						UnityEngine.Object.DestroyImmediate(sqlAsset, true);
                        sqlAsset = null;
						break;
					case "sound":
						break;
					}
					
					Debug.Log(string.Format("### AssetBundle : {0} => {1}", row.type, (Time.realtimeSinceStartup - startTime)));

					// If the client already holds a record under this name, SetRecord updates it
					// instead of inserting. The list is fetched again here rather than reusing
					// clientList.
					bool isInsert = true;
					if(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList().ContainsKey(row.bundleName)) {
						isInsert = false;
					}
					modelMemberDownload.SetRecord(row.bundleName, row.dataVersion, row.crc32, isInsert);

					// MarkAsUsed refreshes the cache entry's last-used time for this URL and
					// version.
					Caching.MarkAsUsed(url, dataVersion);
				}
				
				// バンドルをアンロード
				if (wwwAsset.assetBundle != null) {
					wwwAsset.assetBundle.Unload(false);
				}
				
				wwwAsset.Dispose();
				
				StopCoroutine("ResponceCheckForTimeOutWWW");
			}
		}
		
		// マスタDL更新
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberDownloadList();
		
		// バージョン情報を保存
		Debug.Log ("lastDataVersion:" + lastDataVersion);
		PlayerPrefs.SetInt("Download.DataVersion", lastDataVersion);
		PlayerPrefs.Save();
		
		new TMember().SetDataVersion(lastDataVersion.ToString());

		// Atlases start loading only after all bundles are handled. mIsDownloading falls only once
		// isLoading turns false.
		StartCoroutine(atlasCache.LoadAtlases());
		
		// atlasロード待ち
		while (atlasCache.isLoading()) {
			yield return null;
		}
		
		mIsDownloading = false;
	}
	
	//バンドル取得タイムアウトチェック
	IEnumerator ResponceCheckForTimeOutWWW(WWW www , float timeout)
	{
		// Loops each frame until the request is done or the timeout has elapsed by Time.time. On
		// timeout it sets mIsTimeout and clears mIsDownloading. The final yield adds one more
		// frame before returning.
		float requestTime = Time.time;
		while( false == www.isDone )
		{
			if( Time.time - requestTime < timeout )
				yield return null;
			else
			{
				//タイムアウト発生
				mIsTimeout = true;
				mIsDownloading = false;
				StopCoroutine("ResponceCheckForTimeOutWWW");
				break;
			}
		}
		yield return null;
	}
	
	// AssetBundle整合性確認
	uint GetIllegalCRC32() {
		return 1;
	}
	
	// AssetBundle名からAsset名抽出
	string GetAssetName(string assetBundleName) {
		string assetName = string.Empty;
		//例： Sprite/sprite_dir01-hd.unity3d → sprite_dir01-hd
		//     Sql/info.unity3d → info
		string[] assetBundleArray = assetBundleName.Split('/');
		foreach(string assetArray in assetBundleArray) {
			int index = assetArray.IndexOf(".unity3d");
			if (index > 0) {
				return assetArray.Substring(0, index);
			}
		}
		return assetName;
	}
	
	string GetAssetBundleFileName() {
		string assetFileName = "assetbundle_iPhone5.txt";
		// Prefixes the fixed file name with DeviceTool's platform name and a '/'.
		assetFileName = string.Format("{0}/{1}", DeviceTool.GetPlatformName(), assetFileName);
		return assetFileName;
	}
	
	void MoveLoadScene() {
		Application.LoadLevel("road");
	}
	
	private GameObject sceneLoader;
	/// <summary>
	/// While positive, wait makes Update skip a frame and count down by one.
	/// </summary>
	private int wait = 0;
	
    /// <summary>
    /// Makes sure allDataRead starts only once, even though Load is checked every frame.
    /// </summary>
    private bool isDbLoading = false;

    void Start () {
		// リソースダウンロード前にBGMは止める
		SoundManager.Instance.StopBGM();
		
		// 幕開け
		PlayOpenShutter();
		
		// スリープをOFFにする
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// atlasCache must be set before the coroutine starts, because the coroutine's last steps
		// and Update's Load state both use it.
		atlasCache = mBELSAREXAtlasCacheManager.GetComponent<SUJAtlasCacheManager>();
		StartCoroutine(DownloadAssetBundle());
	}
	
	void PlayOpenShutter() {
		// sceneLoader is kept so that Update can check the loader's isPlaying before switching.
		sceneLoader = GameObject.Find("SceneLoader");
		LoadingCardManager loader = sceneLoader.GetComponent<LoadingCardManager>();
		loader.PlayOutro();
	}
	
	void Update () {
		if (wait > 0) {
			wait--;
			return;
		}
		
		// 動ごとの前準備
		if (CurrentStatus == DownloadStatus.Init) {
			CurrentStatus = DownloadStatus.Download;
		}
		// ダウンロード前
		else if (CurrentStatus == DownloadStatus.Download) {
			
			// ダウンロードが開始されたらLoadへステータス移行
			if (mIsDownloading) {
				CurrentStatus = DownloadStatus.Load;
			}
			
		// ダウンロード中
		} else if (CurrentStatus == DownloadStatus.Load) {
			
			// Moves on only when downloading and atlas loading are done, there is no error, the
			// loader animation has stopped, and no data read has started. The state changes to
			// Switch only when allDataRead invokes the callback.
			if (!mIsDownloading && !atlasCache.isLoading() && ! mIsSceneSwitching && !mIsError && ! sceneLoader.GetComponent<LoadingCardManager>().isPlaying && ! isDbLoading) {
                isDbLoading = true;
                StartCoroutine(SingletonMonoBehaviour<DataManager>.Instance.allDataRead(() =>
                {
                    mIsSceneSwitching = true;
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                    CurrentStatus = DownloadStatus.Switch;
                }));
			}
			
		// ダウンロード後
		} else if (CurrentStatus == DownloadStatus.Switch) {
			// シーン切り替え
			int tutorialStatus = (SingletonMonoBehaviour<DataManager>.Instance.GetTMember() == null) ? 0 : SingletonMonoBehaviour<DataManager>.Instance.GetTMember().tutorial;
            if (tutorialStatus == 0)
            {
				// チュートリアルなし、オープニング表示
                SceneLoader.instance.SendMessage("SwitchScene","Op");
            }
			else
			{
				TTutorial modelCardTutorial = new TTutorial();
				t_tutorials tutorialInfo = modelCardTutorial.getDataByType(1);
				if (tutorialInfo != null)
                {
                    // Only step exactly 3 is advanced to 4 and sent to MainMenu. Any other step,
                    // or no record, goes to Title.
                    if (tutorialInfo.step == 3)
                    {
                        modelCardTutorial.updateStepWithType(1, 4);
                        SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
                    }
                    else
                    {
                        SceneLoader.instance.SendMessage("SwitchScene","Title");
                    }
                }
                else
                {
                    SceneLoader.instance.SendMessage("SwitchScene","Title");
                }
			}
			
			// Quit ends the state machine, so the scene switch is requested once.
			CurrentStatus = DownloadStatus.Quit;
		}
	}
}
