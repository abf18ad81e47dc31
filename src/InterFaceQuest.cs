/*
 * Drives the quest top screen: it switches between normal and event quests and opens the receive,
 * confirm and cooperative pages for whichever is current. onPressQuestEventReceive reads the
 * campaign table and keeps the running type-4 campaigns in five parallel lists. When there is one
 * such campaign it picks it at once; when there are several it lays out a scrolling list of
 * banners, and onPressBanner then picks the tapped one by index. Picking a campaign sets eventId
 * and writes the event and campaign ids to PlayerPrefs. The page handlers test eventId to choose
 * event or normal pages, and questOldType picks the button sprites.
 */
using UnityEngine;
using System;
using System.Collections;

public class InterFaceQuest : MonoBehaviour {
	[SerializeField] private GameObject TopPage;
	[SerializeField] private GameObject ConfirmPage;
	[SerializeField] private GameObject EventConfirmPage;
	[SerializeField] private GameObject CoopPage;
	[SerializeField] private GameObject EventCoopPage;
	[SerializeField] private GameObject ReceivePage;
	[SerializeField] private GameObject EventReceivePage;
	[SerializeField] private GameObject Titlebar;
	[SerializeField] private GameObject QuestCoopManager;
	[SerializeField] private GameObject QuestEventCoopManager;
	[SerializeField] private GameObject LabelCharacterComment;
	[SerializeField] private GameObject EventButton;
	[SerializeField] private GameObject Button01Edit;
	[SerializeField] private GameObject Button02Training;
	[SerializeField] private GameObject Button03LimitBreak;
	[SerializeField] private GameObject CampaignListPanel;
	[SerializeField] private GameObject BannerPrefab;
	/// <summary>
	/// Battle event id of the chosen campaign, or 0 for normal quests; every page handler branches
	/// on whether it is non-zero.
	/// </summary>
	private int eventId;
	/// <summary>
	/// Event id whose receive page was last initialised; onPressQuestReceive rebuilds that page
	/// only when eventId differs, and onPressBanner clears it to 0 to force a rebuild.
	/// </summary>
	private int tmpEventId;
	/// <summary>
	/// Current mode, "normal" or "event"; handlers flip it and some paths flip it back, so its
	/// value after a press depends on the path taken.
	/// </summary>
	private string questOldType = "normal";
	//イベント画像
	private SUJAtlasCacheManager atlasManager;
	//タイトル名
	private System.Collections.ArrayList arrayCampaineName = new System.Collections.ArrayList();
	//開催日を記録
	private System.Collections.ArrayList arrayCampaineStart = new System.Collections.ArrayList();
	//終了日を記録
	private System.Collections.ArrayList arrayCampaineEnd = new System.Collections.ArrayList();
	//キャンペーンＩＤを記録
	private System.Collections.ArrayList arrayCampaineId = new System.Collections.ArrayList();
	//イベントＩＤを記録
	private System.Collections.ArrayList arrayCampaineEventId = new System.Collections.ArrayList();

	//キャンペーン選択
	public void onPressQuestEventReceive(GameObject go = null)
	{
		// The mode is flipped first and flipped back below when no campaign is running, so the
		// mode changes only when there is an event to switch to.
		questOldType = questOldType == "normal" ? "event" : "normal";
		var campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
		string title= string.Empty;
		string endDate = string.Empty;
		int campaignId = 0;
		int battleEventId = 0;
		int type4EventCount = 0;

		arrayCampaineName.Clear();
		arrayCampaineStart.Clear();
		arrayCampaineEnd.Clear();
		arrayCampaineId.Clear();
		arrayCampaineEventId.Clear();
		// 取得できた情報をif文分で付きわけて変数に保存
		foreach(var id in campaigns.Keys){
			//type==4はイベント用
			//DateTime.Nowがstart＜now<endなら、開催しているキャンペーンのはず
			DateTime currentTime = DateTime.Now;
			// DateTime.Parse throws FormatException on a date it cannot read, which ends the whole
			// press; both bounds are exclusive and are compared with local time, so a campaign
			// starting exactly now is not counted.
			DateTime startday = DateTime.Parse(campaigns[id].start_date);
			DateTime endday = DateTime.Parse(campaigns[id].end_date);
			if(startday < currentTime && endday > currentTime && campaigns[id].type == 4) {
				// title, endDate, campaignId and battleEventId end up holding the last match,
				// which is the campaign the single-campaign branch uses.
				title = campaigns [id].name;
				endDate = campaigns[id].end_date;
				campaignId = campaigns[id].id;
				battleEventId = campaigns[id].battle_event_id;
				//バナーの数を参照できるように
				arrayCampaineName.Add(title);
				arrayCampaineStart.Add(campaigns [id].start_date);
				arrayCampaineEnd.Add(endDate);
				arrayCampaineId.Add(campaignId);
				arrayCampaineEventId.Add(battleEventId);
				// if分の中に入ったらイベントが一つあるとしてカウントする
				type4EventCount++ ;
			}
		}

		//開催をしているイベントが一つもなければ
		if (type4EventCount == 0)
		{
			questOldType = questOldType == "normal" ? "event" : "normal";
			return;
		}

		// Back in normal mode, the saved ids are zeroed so later screens see no event.
		if (questOldType == "normal") {
			LabelCharacterComment.GetComponent<UILabel> ().text = "[000000]ここでは大型モンスターの\n討伐依頼を管理しているわ。\nどう？挑戦していかない？[-]";
			PlayerPrefs.SetInt("Dungeon.EventId", 0);
			PlayerPrefs.SetInt("Dungeon.CampaignId", 0);
			PlayerPrefs.Save ();
			eventId = 0;
			changeEventButton ();
		} else {
			//開催中のイベントが一つか二つかで変わります
			if (type4EventCount == 1){
				if (questOldType == "normal") {
					LabelCharacterComment.GetComponent<UILabel> ().text = "[000000]ここでは大型モンスターの\n討伐依頼を管理しているわ。\nどう？挑戦していかない？[-]";
					PlayerPrefs.SetInt ("Dungeon.EventId", 0);
					PlayerPrefs.SetInt ("Dungeon.CampaignId", 0);
					PlayerPrefs.Save ();
					eventId = 0;
				} else {
					// Reformats the end date into year, month and day, with hour and minute on a
					// second line, for the speech label.
					DateTime dt = DateTime.Parse (endDate);
					endDate = dt.ToString ("yyyy年M月dd日\nHH時mm分");
			
					LabelCharacterComment.GetComponent<UILabel> ().text = string.Format ("[FF0000]『{0}』を開催しているわ。\n期間は{1}までよ。[-]", title, endDate);
					// With exactly one running campaign it is selected at once, with no banners
					// shown.
					eventId = battleEventId;
					PlayerPrefs.SetInt ("Dungeon.EventId", eventId);
					PlayerPrefs.SetInt ("Dungeon.CampaignId", campaignId);
					PlayerPrefs.Save ();
				}
			changeEventButton ();
			//開催中のイベントが複数あるのでバナーを表示して該当のバナーを押された場合処理の流れ
			} else {
				// go is null when the caller omits it, and the click sound plays only when a
				// GameObject is passed.
				if (go != null){
					SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
				}
				//イベント情報を保持するバナーを表示させる
				CampaignListPanel.SetActive(true);
				// This flips the mode back, so it stays as it was until a banner is tapped, and
				// onPressBanner makes the flip then.
				questOldType = questOldType == "normal" ? "event" : "normal";
				
				//バナーを並べるスクロールビュー
				GameObject CampaignBase = CampaignListPanel.transform.FindChild("WindowBase/ScrollPanel/Base/Scroll View").gameObject;
				
				//バナーが表示されるように描画順を調整
				CampaignListPanel.GetComponent<UIPanel>().depth = 2 ;
				//バナーを丸ごと描画できるようにしておく
				CampaignBase.GetComponent<UIPanel>().depth = 3 ;
				//スクロールバーをバナーと同じ描画順にする
				CampaignListPanel.transform.FindChild("WindowBase/ScrollPanel/Base/Scroll Bar").gameObject.GetComponent<UIPanel>().depth = 3 ;
				
				// Indexes 0 to type4EventCount-1 assume these entries are at the front of the
				// arrays, which holds because the arrays are cleared at the start of each press.
				for(int i = 0; i < type4EventCount; i++){

					//画像探しなど大量処理のため、Objects生成に変更
					GameObject bannerObj = (GameObject)Instantiate(BannerPrefab, Vector3.zero, Quaternion.identity);
					// The name holds the index i as text; onPressBanner parses its parent's name
					// back into an index into the parallel lists.
					bannerObj.name = i.ToString ();
					bannerObj.transform.parent = CampaignBase.transform;
					//アートの位置を指定
					bannerObj.transform.localPosition = new Vector3(0.0f , -540.0f - (150.0f * i));
					bannerObj.transform.localScale = Vector3.one;

					//イベント画像　
					StartCoroutine(atlasManager.SetCampaignBannerAtlas(bannerObj, (int)arrayCampaineId[i]));
					
					//バナーを押したときの通知先
					UIButtonMessage btnmsg = bannerObj.transform.FindChild("SpriteBanner").GetComponent<UIButtonMessage>();
					// Banner clicks are sent to this object; the method name the button calls is
					// not set here.
					btnmsg.target         = this.gameObject;

					// 開催時間を取得して表示
					DateTime dt1              = DateTime.Parse((string)arrayCampaineStart[i]);
					DateTime dt2              = DateTime.Parse((string)arrayCampaineEnd[i]);
					// Both times use the MM月dd日HH:mm pattern, so the banner shows month, day and
					// time but no year.
					string eventTimeText           = string.Format("開催期間：{0} ~ {1}",dt1.ToString("MM月dd日HH:mm"),dt2.ToString("MM月dd日HH:mm"));
					bannerObj.transform.FindChild("Label_Time").GetComponent<UILabel>().text = eventTimeText;
				}
			}
		}
	}
	//キャンペーンのクェストに飛ぶ
	private void onPressBanner(GameObject go)
	{
		questOldType = questOldType == "normal" ? "event" : "normal";

		// go must be a direct child of a banner, such as SpriteBanner, because the index comes
		// from its parent's name; int.Parse throws on a name that is not a number.
		int index = int.Parse(go.transform.parent.name);
		DateTime dt = DateTime.Parse(arrayCampaineEnd[index].ToString());
		string endDate = dt.ToString ("yyyy年M月dd日\nHH時mm分");
		string title = arrayCampaineName [index].ToString();
		LabelCharacterComment.GetComponent<UILabel> ().text = string.Format ("[FF0000]『{0}』を開催しているわ。\n期間は{1}までよ。[-]", title, endDate);
		eventId = int.Parse(arrayCampaineEventId[index].ToString());
		PlayerPrefs.SetInt ("Dungeon.EventId", eventId);
		PlayerPrefs.SetInt ("Dungeon.CampaignId", int.Parse(arrayCampaineId[index].ToString()));
		PlayerPrefs.Save ();
		CampaignListPanel.SetActive(false);
		QuestEventReceiveManager evReceiveManager = EventReceivePage.transform.FindChild("MenusQuestReceiveManager").GetComponent<QuestEventReceiveManager>();
		// Empties the event receive list and zeroes tmpEventId, so the next onPressQuestReceive
		// reinitialises it even if the same event id was chosen again.
		Utility.DestroyChildlen(evReceiveManager.ScrollView);
		tmpEventId = 0;
		changeEventButton();
	}

	//イベント名の表示
	private void changeEventButton () {
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		// Builds quest_btn_event-hd or quest_btn_normal-hd from the current mode.
		EventButton.GetComponent<UISprite> ().spriteName = string.Format("quest_btn_{0}-hd", questOldType);
		if(questOldType == "event"){
			Button01Edit.GetComponent<UISprite> ().spriteName = "quest_get_btn-hd";
			Button02Training.GetComponent<UISprite> ().spriteName = "quest_sap_btn-hd";
			Button03LimitBreak.GetComponent<UISprite> ().spriteName = "quest_about_btn-hd";
		}
		else{
			Button01Edit.GetComponent<UISprite> ().spriteName = "event_quest_get_btn-hd";
			Button02Training.GetComponent<UISprite> ().spriteName = "event_quest_sap_btn-hd";
			Button03LimitBreak.GetComponent<UISprite> ().spriteName = "event_quest_about_btn-hd";
		}
	}

	private void onPressQuestReceive()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		TopPage.SetActive (false);
		if(eventId != 0){
			EventReceivePage.SetActive (true);
			// Initialising only on a changed id keeps the list and its scroll position when the
			// same event's page is reopened; a rebuild also sets the scroll bar back to 0.
			if(tmpEventId != eventId){
				tmpEventId = eventId;
				EventReceivePage.transform.FindChild("MenusQuestReceiveManager").GetComponent<QuestEventReceiveManager>().initialize();
				EventReceivePage.transform.FindChild("Top/Scroll/ScrollPanel/Base/Scroll Bar").gameObject.GetComponent<UIScrollBar>().value = 0;
			}
		}
		else{
			ReceivePage.SetActive (true);
		}
		ChanegeTitleBar ();
	}

	private void onPressQuestConfirm()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		TopPage.SetActive (false);
		if(eventId != 0){
			EventConfirmPage.SetActive (true);
			// Shows Scroll1, hides Scroll2 and springs the scroll view to y 58 at strength 100, so
			// the page opens on Scroll1 at the same position each time.
			EventConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll1").gameObject.SetActive (true);
			EventConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll2").gameObject.SetActive (false);
			SpringPanel springPanel = EventConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll1/ScrollPanel/Base/Scroll View").GetComponent<SpringPanel>();
			springPanel.target = new Vector3(0 , 58);
			springPanel.strength = 100;
			springPanel.enabled = true;
		}
		else{
			ConfirmPage.SetActive (true);
			ConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll1").gameObject.SetActive (true);
			ConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll2").gameObject.SetActive (false);
			SpringPanel springPanel = ConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll1/ScrollPanel/Base/Scroll View").GetComponent<SpringPanel>();
			springPanel.target = new Vector3(0 , 58);
			springPanel.strength = 100;
			springPanel.enabled = true;
		}
		ChanegeTitleBar ();
	}

	private void onPressQuestCoop()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		TopPage.SetActive (false);
		if(eventId != 0){
			Debug.Log ("hoge1");
			EventCoopPage.SetActive (true);
			// Both branches ask their own coop manager for the rank list with argument 1 after
			// showing the page.
			QuestEventCoopManager.GetComponent<QuestEventCoopManager> ().RequestRanklist (1);
		}
		else{
			Debug.Log ("hoge2");
			CoopPage.SetActive (true);
			QuestCoopManager.GetComponent<QuestCoopManager> ().RequestRanklist (1);
		}
		ChanegeTitleBar ();
	}

	private void ChanegeTitleBar () {
		// Each page handler calls this after leaving the top page; it changes the title bar sprite
		// and enables its collider so it can take clicks.
		Titlebar.GetComponent<UISprite>().spriteName = "common_titlever_back";
		Titlebar.GetComponent<BoxCollider>().enabled = true;
	}

	void Start () {
		// This requires an object named SUJAtlasCacheManager to be in the scene, because the
		// banner images load through it.
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>() ;
		// Starting at 0 means the normal pages open until a campaign is chosen.
		eventId = 0;
	}

	void Update () {	
	}
}
