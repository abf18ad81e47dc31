/*
 * Shows a random download comment on this object's UILabel, then swaps the comment and the
 * navigator sprite every 8 seconds or on a mouse release. Start loads the comment table that
 * Update checks first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DownloadNaviCommentManager : MonoBehaviour {
	private string[] NaviImageNameList = {"navi_s01-hd","navi_s02-hd","navi_s03-hd","navi_s04-hd","navi_s05-hd","navi_s06-hd"};
	[SerializeField] private GameObject mNaviImage;
	private Dictionary<int, m_download_comments> NaviCommentList;
	private float timer;
	private int waitingTime;

	// Use this for initialization
	void Start ()
	{
		NaviCommentList = new MDownloadComment().getAllData ();
		timer = 0;
		waitingTime = 8;
		SetNaviComment ();
	}
	
	private void SetNaviComment()
	{
		if(NaviCommentList != null){
			// Integer Random.Range excludes its upper bound, and the label changes only when the
			// drawn number is a key.
			int index = Random.Range(0,NaviCommentList.Count -1);
			if(NaviCommentList.ContainsKey(index)){
				gameObject.GetComponent<UILabel>().text = NaviCommentList[index].text;
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if(NaviCommentList != null){
			timer += Time.deltaTime;
			
			// Either trigger resets the timer, so a click also restarts the 8-second wait.
			if (timer > waitingTime || Input.GetMouseButtonUp(0)){
				timer = 0;
				//セリフ切り替え
				SetNaviComment();
				
				//ナビ画像切り替え
				int index = Random.Range(0,NaviImageNameList.Length);
				mNaviImage.GetComponent<UISprite>().spriteName = NaviImageNameList[index];

			}
		}

	}

}
