/*
 * Runs the startup logo screen as a state machine with the steps Init, Copy, Sound and End,
 * advanced once per frame in Update. Start creates a persistent pair of left and right mask
 * cameras once. It also starts a coroutine that suspends, resumes and then connects the NoahUnity
 * session. The Copy step fetches the bundled database into persistent storage when it is not there
 * yet, and Sound waits for connect and commit results with retries and a timeout. End moves to the
 * Downloader scene only after fade-in, one extra wait, a finished copy and a live database
 * connection.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class InterFaceLogo : MonoBehaviour {
	
	[SerializeField]
	private GameObject maskCamera;

	public Rect zahyou = new Rect(0,0,100,50);
	public string msg = "NOAH_GUI\n";
	private const float CONNECT_TIME = 10;
	/// <summary>
	/// Countdown used by End; it is refilled to 1 each time it runs out, so the checks run about
	/// once a second.
	/// </summary>
	public float timer = 1f; 

	public const float INTERVAL = 1f;

	/// <summary>
	/// Starting from 3, the first two failed commits each trigger a new Commit, and the third ends
	/// the Sound step.
	/// </summary>
	public int retryCount = 3;

	private enum ExecStep{
		Init,
		Copy,
		Sound,
		End,
	}

	private ExecStep currentStatus = ExecStep.Init;

	private bool bCommit;

	/// <summary>
	/// Seconds spent in Sound; once past 5 the step ends without waiting further.
	/// </summary>
	public float value = 0.0f;

	UnityEngine.GUIStyle style;

	private bool isCopying = false;

	private bool fadeIn = false;

	// wait after download
	private bool wait = false;

	private bool dbCoping = false;

	/// <summary>
	/// Frames that Update skips before handling the current step; Copy sets it to 10, so Sound
	/// starts ten frames later.
	/// </summary>
	private int mainWait = 0;

	private bool isPlaySe = false;

	private string OutPutFinePath = string.Empty;

	/// <summary>
	/// befor oncreate
	/// </summary>
	void Start(){
		style = new GUIStyle();
		style.normal.textColor = Color.red;
		style.fontSize = 30;

		// Cameras are created only when no MaskCamera object exists, and their root survives scene
		// loads, so a second pair is never added.
		if (GameObject.Find("MaskCamera") == null) {

			GameObject MaskCameraCreater = new UnityEngine.GameObject( "MaskCamera" );
			GameObject.DontDestroyOnLoad(MaskCameraCreater);

			createMaskCamera( MaskCameraCreater, "L" );
			createMaskCamera( MaskCameraCreater, "R" );
		}

		StartCoroutine("DelayConnectionAndCommit");
	}

	private void createMaskCamera( UnityEngine.GameObject root, string side ){
		GameObject parts = Utility.CreatePrefab( side, maskCamera, root, -1 );
		parts.GetComponent<MaskCamera>().side = side == "L" ? MaskCamera.SIDE.LEFT : MaskCamera.SIDE.RIGHT ;
	}

	private void Copy(byte[] bytes)
	{
		isCopying = true;
		
		if (bytes != null)
		{
			try
			{
				using (FileStream outPutStream = new FileStream(OutPutFinePath, FileMode.Create, FileAccess.Write))
				{
					outPutStream.Write (bytes, 0, bytes.Length);
					Debug.Log("\nCopy database from streaminAssets to persistentDataPath: " + OutPutFinePath);
				}
			}
			catch (Exception e)
			{
				Debug.Log ("\nTest Fail with Exception " + e.ToString ());
				Debug.Log ("\n\n Did you copy test.db into StreamingAssets ?\n");
			}
		}
		else
		{
			Debug.Log ("Could not find dbfile!");
		}
		
		// Cleared after both success and failure, so a failed write or a null download does not
		// hold End waiting.
		isCopying = false;
	}
	
	private void CopyDatabase()
	{
		string readAssetMessage = string.Empty;
		OutPutFinePath = Application.persistentDataPath + "/" + "belsarex";
		byte[] bytes = null;
		
		string dbpath;
		dbpath = Application.streamingAssetsPath + "/" + "belsarex";
		readAssetMessage += "asset path is: " + dbpath;
		
		// The file is written later, when the Download coroutine ends; OutPutFinePath must be set
		// first, because Copy writes to it.
		StartCoroutine( Download(dbpath) );
		Debug.Log(readAssetMessage);
	}

	public void FinishFadeIn()
	{
		fadeIn = true;
	}

	IEnumerator Download(string dbpath)
	{
		WWW loadDb = new WWW(dbpath);
		
		while (!loadDb.isDone)
		{
			yield return null;
		}
		
		byte[] bytes = loadDb.bytes;
		Copy (bytes);
		dbCoping = false;
	}

	/// <summary>
	/// update per frame
	/// </summary>
	void Update(){
		if (mainWait > 0) {
			mainWait--;
			return;
		}
		switch (currentStatus) {
		case ExecStep.Init:
			GMOMarsPlugin.setConfig("OpenUDID",true);
			GMOMarsPlugin.track("YOUR_MARS_APP_ID", "YOUR_MARS_APP_SECRET", "belsarex://penguin");
			Utility.SetFPS(30);

			PlayerPrefs.SetInt("UnitEdit.PartyDecide", 0);
			
			currentStatus = ExecStep.Copy;
			break;

		case ExecStep.Copy:
			{
				// db not connect
				OutPutFinePath = Application.persistentDataPath + "/" + "belsarex";
				if (!System.IO.File.Exists(OutPutFinePath))
				{
					dbCoping = true;
					CopyDatabase ();
				} else {
					dbCoping = false;
				}
			}
			
			currentStatus = ExecStep.Sound;
			mainWait = 10;
			break;

		case ExecStep.Sound:
			{
				// resultStatus marks a new result and is cleared at once, so each result is
				// handled only once.
				if(NoahHandler.resultStatus){
					NoahHandler.resultStatus = false;

					if(!NoahHandler.resultConnectFlag){
						Debug.Log("FailedConnect");
						currentStatus = ExecStep.End;
						return;
					}
					else if (!NoahHandler.resultCommitFlag) {
						retryCount--;
						if (retryCount <= 0){
							Debug.Log("ThreeCount");
							currentStatus = ExecStep.End;
							return;
						}
						else{
							NoahUnity.Noah.Instance.Commit(NoahHandler.action_id);
						}
					}
					else{
						Debug.Log("LogoSuccess");
						currentStatus = ExecStep.End;
					}
				}

				// The timeout keeps counting during retries, so commits that go on past 5 seconds
				// still end the step.
				value += Time.deltaTime;
				if(value > 5){
					Debug.Log("TimeOut");
					currentStatus = ExecStep.End;
				}
			}
			break;
			
		case ExecStep.End:
			//すぐ画面遷移しないように1秒おきにチェックをしながら
			timer -= Time.deltaTime;
			
			if (timer <= 0) {
				timer = 1;
				
				// not played fadein when play each scene
				if (fadeIn && !wait) {
					wait = true;
					timer = 1;
					return;
				}
				
				Debug.Log("isCopying:" + isCopying + ", fadeIn:" + fadeIn + ",wait:" + wait+ ", db:" + connectDb());
				
				// If any condition fails, it is checked again at the next one-second expiry.
				if (!isCopying && fadeIn && wait && connectDb()) {
					SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
				}
			}
			break;				
		}
	}
	
	/// <summary>
	/// True only when a DatabaseManager object exists, has its component, and GetConnection returns
	/// a non-null value.
	/// </summary>
	private bool connectDb(){

		GameObject db_gameobj = GameObject.Find("DatabaseManager");
		if (db_gameobj == null) {
			return false;
		}
		
		DatabaseManager db = db_gameobj.GetComponent<DatabaseManager> ();
		if (db == null) {
			return false;
		}
		if (db.GetConnection () == null) {
			return false;
		}
		return true;
		
	}
	public System.Collections.IEnumerator DelayConnectionAndCommit()
	{
		NoahUnity.Noah.Instance.Suspend();
		// Waits half a second between Suspend and Resume, then connects with the key, secret and
		// action id held by NoahHandler.
		yield return new WaitForSeconds( 0.5f );
		NoahUnity.Noah.Instance.Resume();
		NoahUnity.Noah.Instance.Connect(NoahHandler.consumer_key, NoahHandler.secret_key, NoahHandler.action_id);
	}

}
