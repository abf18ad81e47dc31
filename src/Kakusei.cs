/*
 * Runs the awakening screen. Start plays the main BGM and shifts Top, TitleBar and Bottom toward
 * the screen edges according to the UI Root height, then opens in list mode. Update waits about
 * one second, then asks the loader's LoadingCardManager to play its outro. Tapping a row in the
 * list shows the status panel and passes the row's index and owned state to KakuseiStatus.
 * onPressBack uses kakuseiStatus to decide between going back to the home menu and rebuilding the
 * list.
 */
using UnityEngine;

public class Kakusei : MonoBehaviour {
	private SUJAtlasCacheManager atlasManager;
	[SerializeField]
	private GameObject Top;
	[SerializeField]
	private GameObject Bottom;
	[SerializeField]
	private GameObject TitleBar;
	[SerializeField]
	private GameObject ListPanel;
	[SerializeField]
	private GameObject StatusPanel;

	public enum KAKUSEI_STATUS{
		KAKUSEI_STATUS_LIST,
		KAKUSEI_STATUS_STATUS,
	}

	/// <summary>
	/// Current mode; onPressUnit sets it to status and onPressBack sets it back to list, so it
	/// decides what the back button does.
	/// </summary>
	private KAKUSEI_STATUS kakuseiStatus = KAKUSEI_STATUS.KAKUSEI_STATUS_LIST;

	void Start(){
		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN, true);

		// UI Rootが取得しているheightの取得
		int manualHeight = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;
		
		// Topの位置調整
		Vector3 vecPos;
		vecPos = Top.transform.localPosition;
		// Offset is half the difference from the 960 design height in integer math: manualHeight
		// 1136 gives (1136-960)/2 = 88, so Top moves up 88 and Bottom moves down 88.
		vecPos.y = vecPos.y + (manualHeight - 960) / 2;
		Top.transform.localPosition = vecPos;
		
		// Bottomの位置調整
		vecPos = Bottom.transform.localPosition;
		vecPos.y = vecPos.y - (manualHeight - 960) / 2;
		Bottom.transform.localPosition = vecPos;		
		
		// TitleBarの位置調整
		vecPos = TitleBar.transform.localPosition;
		vecPos.y = vecPos.y + (manualHeight - 960) / 2;
		TitleBar.transform.localPosition = vecPos;
		
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

		setKakuseStatus(KAKUSEI_STATUS.KAKUSEI_STATUS_LIST);
	}
	void Update(){
		
		// fWait starts at 1.0, so the outro plays once about a second after load; resetting it to
		// 0 keeps this block from running again.
		if(fWait > 0.0f){
			// ロードまでの待機時間処理	
			if ((fWait -= Time.deltaTime) <= 0.0f){
				GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
				fWait = 0.0f;
			} else {
				// 待機中
				return;
			}
		}
	}

	private float fWait = 1.0f;	// ロードまでの待機時間

	public void onPressBack(){
		UILabel Label = TitleBar.transform.FindChild("Label").GetComponent<UILabel>();

		switch (kakuseiStatus) {
		case KAKUSEI_STATUS.KAKUSEI_STATUS_LIST:
		// The sound and the switch to HomeMenu happen only when the scene loader has not already
		// started a transition.
		if (!SceneLoader.instance.sceanLoaderStart) {
			SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL, 0.0f, false);
			SceneLoader.instance.SendMessage ("SwitchSubScene", "HomeMenu");
		}
		break;
		case KAKUSEI_STATUS.KAKUSEI_STATUS_STATUS:
			SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL, 0.0f, false);
			ListPanel.SetActive(true);
			StatusPanel.SetActive(false);
			setKakuseStatus(KAKUSEI_STATUS.KAKUSEI_STATUS_LIST);
			Label.text = "覚醒ユニット選択";
			ListPanel.GetComponent<KakuseiList>().setList();
			break;
		}
	}
	
	/// <summary>
	/// Casts the int straight to the enum with no range check: 0 is list and 1 is status.
	/// </summary>
	public void setKakuseStatus(int status){
		kakuseiStatus = (KAKUSEI_STATUS)status;
	}
	public void setKakuseStatus(KAKUSEI_STATUS status){
		kakuseiStatus = status;
	}

	public void onPressUnit(GameObject go){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		int index = 0;

		// KakuseiList names each row with a unit id, so a numeric name switches the screen to the
		// status panel.
		if (int.TryParse (go.name, out index)) {
				ListPanel.SetActive(false);
				StatusPanel.SetActive(true);
				setKakuseStatus(KAKUSEI_STATUS.KAKUSEI_STATUS_STATUS);
				UILabel Label = TitleBar.transform.FindChild("Label").GetComponent<UILabel>();
				Label.text = "マナ覚醒";
		}
		KakuseiStatus ks = StatusPanel.GetComponent<KakuseiStatus>();
		// KakuseiList activates LabelNotGet only on rows for unowned units, so the second argument
		// tells KakuseiStatus whether the unit is owned.
		if(go.transform.FindChild("LabelNotGet").gameObject.activeSelf){
			ks.kakusei_index(index, false);
		} else {
			ks.kakusei_index(index, true);
		}
	}
	/// <summary>
	/// Hides stars SpriteRare1 through SpriteRare6, then shows the first rare of them; rare 3 shows
	/// SpriteRare1 to SpriteRare3, and rare 0 leaves all hidden.
	/// </summary>
	public void SetUnitRare(GameObject unit, int rare){
		// いったん主要の星を削除
		for(int i=1;i<7;i++){
			unit.transform.FindChild("SpriteRare" + i).gameObject.SetActive(false);
		}
		if (rare == 0) {
			return;
		}
		for(int i=1;i<rare+1;i++){
			unit.transform.FindChild("SpriteRare" + i).gameObject.SetActive(true);
		}
	}
}
