/*
 * Starts the main music and shifts the ranking screen's Top and TitleBar up, and Bottom down, by
 * half of how far UIRoot's manualHeight exceeds 960, so they follow the screen edges.
 */
using UnityEngine;
using MiniJSON;
/// <summary>
/// ランキング画面の配置を画面の高さに合わせる
/// </summary>
public class MenusRankingManager : MonoBehaviour {
	//ゲームオブジェクト
	[SerializeField]
	private GameObject Top;
	[SerializeField]
	private GameObject Bottom;
	[SerializeField]
	private GameObject TitleBar;
	// Use this for initialization
	void Start () {
		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN);
		int ss = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;
		Vector3 pos;
		pos = Top.transform.localPosition;
		// Integer division: a height of 1136 gives (1136-960)/2 = 88 units, and 960 leaves
		// everything in place.
		pos.y += (ss-960)/2;
		Top.transform.localPosition = pos;
		pos = Bottom.transform.localPosition;
		pos.y -= (ss-960)/2;
		Bottom.transform.localPosition = pos;
		pos = TitleBar.transform.localPosition;
		pos.y += (ss-960)/2;
		TitleBar.transform.localPosition = pos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
