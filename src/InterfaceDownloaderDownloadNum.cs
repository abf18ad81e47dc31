/*
 * Each frame, writes DownloadManager's current and total download counts into this object's
 * UILabel as "now/total".
 */
using UnityEngine;

public class InterfaceDownloaderDownloadNum : MonoBehaviour {

	[SerializeField]
	GameObject mDownloadManager;
	DownloadManager mDownloadManagerScript;

	UILabel mLabelNum;

	// Use this for initialization
	void Start ()
	{
		mDownloadManagerScript = mDownloadManager.GetComponent<DownloadManager>();
		mLabelNum = gameObject.GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		mLabelNum.text = string.Format("{0}/{1}", mDownloadManagerScript.nowDownloadNum, mDownloadManagerScript.totalDownloadNum);
	}
}
