/*
 * Shows download progress as a whole-number percentage in this object's UILabel, starting at
 * "(0%)".
 */
using UnityEngine;

public class InterfaceDownloaderPercent : MonoBehaviour {

	[SerializeField]
	GameObject mDownloadManager;
	DownloadManager mDownloadManagerScript;

	UILabel mLabelNum;

	private float mParcentVelue;

	// Use this for initialization
	void Start ()
	{
		mDownloadManagerScript = mDownloadManager.GetComponent<DownloadManager>();
		mLabelNum = gameObject.GetComponent<UILabel>();
		mLabelNum.text = "(0%)";
	}
	
	// Update is called once per frame
	void Update ()
	{
		float nowParcentVelue = 0f;
		// While either count is zero, the label keeps its previous text.
		if (mDownloadManagerScript.nowDownloadNum != 0 && mDownloadManagerScript.totalDownloadNum != 0) 
		{
			nowParcentVelue = ( (float)mDownloadManagerScript.nowDownloadNum/(float)mDownloadManagerScript.totalDownloadNum ) * 100f;
			// The cast truncates, e.g. 2 of 3 gives 66.66… and shows "(66%)".
			mLabelNum.text = string.Format ("({0}%)", (int)nowParcentVelue);
		}
	}
}
