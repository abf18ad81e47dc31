/*
 * Handles taps on the home screen, and every handler starts with a click sound. Most buttons ask
 * the shared SceneLoader to switch to a named sub-scene, but only while its sceanLoaderStart flag
 * is false, so a tap during a running load does nothing. A campaign banner is resolved from the
 * tapped sprite's name into a campaign id, and that campaign's type picks either a sub-scene or
 * the WebView prefab. The ranking notice panel is shown by a public call and faded back out by its
 * own background tap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InterFaceHome : MonoBehaviour {

	[SerializeField]
	private GameObject NoRankPanel;			//ランキングお知らせパネル

	[SerializeField]
	private GameObject m_ScrollView;		//スクロールビュー部分

	private bool bNoRank = false;

	[SerializeField]
	private GameObject WebViewPrefab;

	void Start () {

	}

	void Update () {

	}

	/// <summary>
	/// The id is the sprite name with every "cb" removed, so a sprite named cb12 gives id 12. The
	/// remainder must be digits only for int.Parse, and the id must be a key of the campaign table
	/// for the lookups below.
	/// </summary>
	private void onClickBanner (GameObject go){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		Dictionary<int, m_campaigns> campain_list = new MCampaign().getAllData();
		string name = go.GetComponent<UISprite>().spriteName.Replace("cb", string.Empty);
		Debug.Log("name:" + name);
		int id = int.Parse(name);
		// The id is saved before the type is checked, so it is stored even for types that open
		// nothing.
		PlayerPrefs.SetInt("Campaign.Id", id);
		PlayerPrefs.Save();
		WebView webview = WebViewPrefab.GetComponent<WebView>();
		// The prefab is moved to layer 18 before any branch may open it.
		WebViewPrefab.layer = 18;
		// Types 2, 100 and 4 always open the web view. Types 1 and 5, and some type 3 campaigns,
		// switch sub-scene instead. Type 101 and unknown types do nothing beyond the sound and the
		// saved id.
		switch(campain_list[id].type) {
		case 1:
			// ホームで招待ミッション *ふたつめの招待ミッションバナーの挙動
			if(!SceneLoader.instance.sceanLoaderStart)
				SceneLoader.instance.SendMessage("SwitchSubScene", "InviteMenu");
			break;
		case 2: //web遷移
		case 100:
			webview.open(campain_list[id]);
			break;
		case 3: //animation
			Debug.Log(campain_list[id]);
			// A positive popup_step wins: the web view opens even when battle_event_id is 2.
			if(campain_list[id].popup_step > 0) {
				webview.open(campain_list[id]);
			} else if(campain_list[id].battle_event_id == 2) { //バトルイベント
				if(!SceneLoader.instance.sceanLoaderStart)
					SceneLoader.instance.SendMessage("SwitchSubScene", "EventDekirumon");
			} else {
				webview.open(campain_list[id]);
			}
			break;
		case 4:
			Debug.Log(campain_list[id]);
			webview.open(campain_list[id]);
			break;
		case 5:

			Debug.Log(campain_list[id]);
			// With popup_step above zero the web view opens; otherwise GachaMenu is entered only
			// when no load is running.
			if(campain_list[id].popup_step > 0) {
				webview.open(campain_list[id]);
			} else if(!SceneLoader.instance.sceanLoaderStart) {
				SceneLoader.instance.SendMessage("SwitchSubScene", "GachaMenu");	//ガチャ選択に飛び先を変えた(12/04/27)
			}
			break;
		case 101:
			break;
		default:
			break;
		}
	}
	// ダンジョンボタンへの処理(DungeonSelectへ)
	private void onPressDungeon ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		// Unlike the other buttons, a tap during a running load resets sceneLoaderTemp to 0.
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "DungeonSelect");
		else
			SceneLoader.instance.sceneLoaderTemp = 0;
	}

	// クエストボタンへの処理(Questへ)
	private void onPressQuest ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "Quest");
	}

	// ミッションへの処理(Missionへ)
	private void onPressMission ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "Mission");
	}

	// プレゼントへの処理(Presentへ)
	private void onPressPresent ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "Present");
	}

	// インフォへの処理(Infoへ)
	private void onPressInfo ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "Info");
	}

	// 覚醒メニューへの処理(KakuseiMenuへ)
	private void onPressAwake ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "KakuseiMenu");
	}

	// イベント出現モンスター一覧への処理(EventDekirumonへ)
	private void onPressDekirumon ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "EventDekirumon");
	}

	// フレンドへの処理(Friendへ)
	private void onPressFriend ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "Friend");
	}

	// メッセージへの処理(Messageへ)
	private void onPressMessage ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "Message");
	}

	// 攻略サポートへの処理(MissionCommentManagerへ)
	private void onPressComment ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		// The comment prefab is created at the origin and filled by SetDataEvent(2007, 0). It is
		// then placed under this object's parent at unit scale, so it appears in the same UI.
		GameObject missionstart = UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/Dungeon/MissionComment"), new Vector3 (0.0f, 0f, 0f), Quaternion.identity) as GameObject;
		missionstart.GetComponent<MissionCommentManager> ().SetDataEvent (2007, 0);
		missionstart.transform.parent = gameObject.transform.parent;
		missionstart.transform.localScale = Vector3.one;
	}


	//プレゼント一括受け取り
	private void CallBackPresentReceiveAll (string json, string resultCode)
	{
		// Any code other than "0200" returns early; the success code falls through with no further
		// action.
		if (resultCode != "0200") {
			return;
		}
	}


	private void onPressRank ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);

		Hashtable param = new Hashtable ();
		// Posts an empty parameter table to the item recovery endpoint, and the response goes to
		// CallBackItemActRecovery.
		StartCoroutine (new WwwUtility ().PostRequest ("http://api.example/public_html/ArcanaFiling/index.php/item/act_recovery", 
		                                               param, 
		                                               CallBackItemActRecovery,
		                                               false, false, false));

	}

	// 招待への処理(InviteMenuへ)
	private void onPressInvite ()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0.0f, false);
		if (!SceneLoader.instance.sceanLoaderStart)
			SceneLoader.instance.SendMessage ("SwitchSubScene", "InviteMenu");
	}

	private void CallBackItemActRecovery (string json, string resultCode)
	{
		if (resultCode != "0200") {
			return;
		}
	}

	//ランキング移行終了時の表示に対して
	private void onPressNoRankBG ()
	{
		bNoRank = false;

		//グレー部分
		TweenAlpha tAlp = NoRankPanel.transform.FindChild ("SpriteFukidashi").GetComponent<TweenAlpha> ();
		TweenScale tSca = NoRankPanel.transform.FindChild ("SpriteFukidashi").GetComponent<TweenScale> ();
		tAlp.PlayReverse ();
		tAlp.ResetToBeginning ();
		tSca.PlayReverse ();
		tSca.ResetToBeginning ();

		//ペンギン部分
		TweenAlpha tAlp2 = NoRankPanel.transform.FindChild ("SpriteNavi").GetComponent<TweenAlpha> ();
		tAlp2.PlayReverse ();
		tAlp2.ResetToBeginning ();
	}

	/// <summary>
	/// Only acts while bNoRank is false. onPressNoRankBG clears the flag, so only the first call
	/// after each dismissal shows the panel.
	/// </summary>
	public void SetActiveTrueNoRank(){
		if (!bNoRank) {
			bNoRank = true;
			NoRankPanel.SetActive (true);
		}
	}
}
