/*
 * Each frame, sets this widget's width to 320 times the download ratio, e.g. a ratio of 0.5 gives
 * 160.
 */
using UnityEngine;

public class InterfaceDownloaderProgress : MonoBehaviour {

	[SerializeField]
	GameObject mDownloadManager;
	DownloadManager mDownloadManagerScript;
	
	UISprite mSpriteProgress;

	// Use this for initialization
	void Start ()
	{
		mDownloadManagerScript = mDownloadManager.GetComponent<DownloadManager>();
		mSpriteProgress = gameObject.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The ratio passes through Utility.ToRoundDown with 2 before scaling.
		float parcentValue = (float)Utility.ToRoundDown((float)mDownloadManagerScript.nowDownloadNum / (float)mDownloadManagerScript.totalDownloadNum, 2);
		gameObject.GetComponent<UIWidget>().width = (int)(320 * parcentValue);
	}
}
