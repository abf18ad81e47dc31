/*
 * Runs the quest top screen. Start chooses tutorial mode and shifts the top, bottom and title bar
 * by half the UI root's height difference from 960. It then builds the campaign banner list and
 * the boost badge and posts a friend update. That update's callback chains a request-index post
 * and sets isFinished. Update waits for this flag before playing the loading outro, the intro
 * tweens and a voice. CallBackRequestIndex shows the friend request count and stores
 * boostTimeSeconds, which Update counts down into the boost label. A repeating rotation tween
 * restarts every three seconds while ChangeViewQuestCampaign steps through the collected campaign
 * texts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestTopManager : MonoBehaviour {
	[SerializeField]GameObject InterFaceQuest;
	[SerializeField]GameObject m_Tutorial;
	[SerializeField]GameObject m_RequestCount;
	[SerializeField]GameObject m_LabelCharacterComment;
	[SerializeField]GameObject m_LabelCharacterCommentRequestCount;

	int request_count = 0;
	int highest_rank = 0;

	int receive_request_id = 0;
	int receive_m_event_id = 0;

	/// <summary>
	/// Formatted campaign texts rebuilt from scratch by every ArrayCampaign call;
	/// questCampaignCount is the index of the one currently shown.
	/// </summary>
	ArrayList arrayQuestCampaign = new ArrayList();
	/// <summary>
	/// Set by the friend-update callback on both success and failure, and cleared by Update the
	/// first frame the scene loader is idle.
	/// </summary>
	bool isFinished = false;
	int questCampaignCount = 0;
	UILabel labelBoostTime = null;
	/// <summary>
	/// Remaining boost time in seconds from the server, reduced by each frame's delta time in
	/// Update.
	/// </summary>
	float boostTimeSeconds = 0.0f;

	void Start(){
		// A null record puts the screen in tutorial mode, showing the tutorial and hiding the
		// header and footer; isTutorial later stops Update from playing the greeting voice.
		t_tutorials tutorialData = new TTutorial().getDataByType(4);//type 4 = QuestTutorial
		if(tutorialData == null)
		{
			GameObject mc = GameObject.Find("MenuManager");
			mc.GetComponent<MainMenuManager>().VisibleHeaderFooter(false);
			m_Tutorial.SetActive(true);
			isTutorial = true;
		}
		else
		{
			isTutorial = false;
		}
		//--------------------------------------
		//画面サイズがかわった場合の位置調整
		int Height = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;
		
		//上画面の位置調整
		Vector3 pos = Top.transform.localPosition;
		// Worked example: a manualHeight of 1136 gives (1136 - 960) / 2 = 88, so the top and title
		// bar move up 88 and the bottom moves down 88, keeping them at the screen edges.
		pos.y += (Height-960)/2;
		Top.transform.localPosition = pos;
		
		//下画面の位置調整
		pos = Bottom.transform.localPosition;
		pos.y -= (Height-960)/2;
		Bottom.transform.localPosition = pos;
		
		//見出しバーの位置調整
		pos = TitleBar.transform.localPosition;
		pos.y += (Height-960)/2;
		TitleBar.transform.localPosition = pos;
		//--------------------------------------
		
		//キャンペーン
		InvokeRepeating("QuestCampaignRotaitionStart", 1.5f, 3f);

		// checkCampaign runs after the rotation InvokeRepeating is scheduled, so ArrayCampaign
		// inside it can cancel that rotation when fewer than two campaign texts are found.
		isCampaign = checkCampaign();
		// boostTimeSeconds is still 0 here, so this call only caches the label and hides the
		// badge; CallBackRequestIndex calls it again once the server gives a time.
		CheckBoost();
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/update", null, CallBackFriendUpdate, false, false, true));

	}
	
	/// <summary>
	/// Returns true when a type-4 campaign is running now or ArrayCampaign finds any quest
	/// campaign. The first running type-4 campaign shows the event button and ends the loop. Both
	/// date comparisons are strict, so a campaign whose start equals the current time is not
	/// counted. DateTime.Parse throws on a date string it cannot read.
	/// </summary>
	bool checkCampaign()
	{
		//イベント期間中かどうかを検索する。
		Dictionary<int, m_campaigns> mCampaign = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
		bool isEvent = false;
		foreach(int key in mCampaign.Keys)
		{
			//今の日時と、キャンペーンの日時 比較
			DateTime nowDate = DateTime.Now;
			DateTime strtDate = DateTime.Parse(mCampaign[key].start_date);
			DateTime endDate = DateTime.Parse(mCampaign[key].end_date);
			if (strtDate < nowDate && endDate > nowDate) {
				if(mCampaign[key].type == 4)
				{
					EventButton.SetActive(true);
					isEvent = true;
					break;
				}
			}
		}
		// ArrayCampaign runs whether or not an event was found, so the banner list is always
		// rebuilt.
		bool isQuest = ArrayCampaign();
		
		return isEvent || isQuest;
	}

	private void CallBackFriendUpdate(string json, string resultCode)
	{
		// The error path still sets isFinished, so Update plays the outro and intro with the error
		// popup shown on top.
		if(resultCode != "0200")
		{
			ErrorPopup.SetActive(true);
			ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ErrorCode："+resultCode.ToString();
			isFinished = true;
			return;
		}
		
		Hashtable sendData = new Hashtable();
		string url = "http://game.example/public_html/ArcanaFiling/index.php/request/index"; 
		WwwUtility wwwu = new WwwUtility();
		StartCoroutine(wwwu.PostRequest(url, sendData, CallBackRequestIndex, false, false, true));
		// The flag is set as soon as the request-index post starts, not when it answers, so the
		// intro can play before the request count and boost time arrive.
		isFinished = true;
	}
	public void CallBackRequestIndex(string json, string resultCode)
	{
		if(resultCode != "0200")
		{
			ErrorPopup.SetActive(true);
			ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ErrorCode："+resultCode.ToString();
			return;
		}
		IDictionary dicRes = (IDictionary)MiniJSON.Json.Deserialize(json);
		// The response must hold request_count and boost_time_second as numbers; a missing key or
		// a non-numeric value throws here or on the boost parse below.
		int count = int.Parse(dicRes["request_count"].ToString());
		// A count of zero or less keeps the default character comment and hides both request-count
		// labels' content.
		if(count > 0)
		{
			m_RequestCount.SetActive(true);
			m_RequestCount.transform.FindChild("LabelRequestCount").GetComponent<UILabel>().text = count + "人のフレンドが同行者を募集中";
			m_LabelCharacterComment.SetActive(false);
			m_LabelCharacterCommentRequestCount.SetActive(true);
			m_LabelCharacterCommentRequestCount.GetComponent<UILabel>().text = count + "人のフレンドが\n同行者を募集しているわよ！";
		}
		else
		{
			m_LabelCharacterComment.SetActive(true);
			m_LabelCharacterCommentRequestCount.SetActive(false);
		}

		boostTimeSeconds = float.Parse(dicRes["boost_time_second"].ToString());
		// Only a positive time calls CheckBoost to show the badge; a zero time leaves the badge as
		// it was.
		if(boostTimeSeconds > 0){
			CheckBoost();
		}
	}

	/// <summary>
	/// Confirming the error popup leaves for the home menu unless a scene load is already running,
	/// while the back button below only hides the popup.
	/// </summary>
	void onPressErrorPopupOk(){
		if(!SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
	}
	void onPressErrorPopupBack(){
		ErrorPopup.SetActive(false);
	}

	void checkQuestCampaign()
	{

	}

	[SerializeField]GameObject Top;
	[SerializeField]GameObject Bottom;
	[SerializeField]GameObject TitleBar;
	[SerializeField]GameObject ErrorPopup;
	[SerializeField]GameObject EventButton;
	[SerializeField]GameObject CharacterCommentBg;
	[SerializeField]GameObject CharacterSprite;
	[SerializeField]GameObject QuestBg;
	[SerializeField]GameObject QuestReceive;
	[SerializeField]GameObject boost;
	/// <summary>
	/// Lets ChangeViewQuestCampaign swap the label only once per rotation cycle;
	/// QuestCampaignRotaitionStart clears it every three seconds.
	/// </summary>
	bool bQuestChange = false;
	bool isTutorial = false;
	bool isCampaign = false;
	void Update () {
		// If the loader is still busy, isFinished stays set and the check repeats on later frames,
		// so the intro runs exactly once.
		if(isFinished)
		{
			if(!SceneLoader.instance.sceanLoaderStart)
			{
				GameObject.Find ("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
				isFinished = false;
				
				//アニメーションを再生する。各オブジェクトの初期値は、見えない状態に設定する。
				CharacterCommentBg.transform.GetComponent<TweenScale>().enabled = true;
				CharacterSprite.transform.GetComponent<TweenPosition>().enabled = true;
				CharacterSprite.transform.GetComponent<TweenAlpha>().enabled = true;
				QuestBg.transform.GetComponent<TweenScale>().enabled = true;
				
				InterFaceQuest script = this.InterFaceQuest.GetComponent<InterFaceQuest>();
				script.onPressQuestEventReceive(null);

				if(!isTutorial){
					// ArrayCampaign is called again here, rebuilding the list and possibly
					// cancelling the rotation again; the voice depends on whether any quest
					// campaign is open.
					if(ArrayCampaign()){
						SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GUILDBOSS_2, 0f, false);
					}else{
						SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GUILDBOSS_1, 0f, false);
					}
				}
			}
		}

		// labelBoostTime stays null until CheckBoost runs. Once the time drops to zero or below,
		// the badge is hidden and this block stops running, because the condition fails. For
		// example, 90 seconds shows a label that counts down each frame for about a minute and a
		// half.
		if(labelBoostTime != null && boostTimeSeconds > 0){
			boostTimeSeconds -= Time.deltaTime;
			if(boostTimeSeconds > 0){
				labelBoostTime.text = Utility.changeSecondsToTime(boostTimeSeconds);
			}else{
				boost.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Invoked every three seconds after a 1.5-second delay until ArrayCampaign cancels it; it
	/// re-arms the label swap and plays the rotation forward.
	/// </summary>
	void QuestCampaignRotaitionStart()
	{
		bQuestChange = false;
		TweenRotation wk = QuestReceive.transform.FindChild("GameObject").GetComponent<TweenRotation>();
		wk.enabled = true;
		wk.PlayForward();
	}

	/// <summary>
	/// The index is advanced before the swap and wraps when it reaches the list length, e.g. with
	/// three texts it goes 1, 2, 0, 1. The label starts on the last text ArrayCampaign wrote.
	/// </summary>
	public void ChangeViewQuestCampaign()
	{
		if(!bQuestChange)
		{
			questCampaignCount++;
			if(arrayQuestCampaign.Count <= questCampaignCount)
			{
				questCampaignCount = 0;
			}
			TweenRotation wk = QuestReceive.transform.FindChild("GameObject").GetComponent<TweenRotation>();
			wk.enabled = true;
			wk.PlayReverse();
			UILabel Text = QuestReceive.transform.FindChild("GameObject/Label").GetComponent<UILabel>();
			Text.text = arrayQuestCampaign[questCampaignCount].ToString();
			bQuestChange = true;
		}
	}

	/// <summary>
	/// For each campaign record of one of the six request types, it asks Utility.isOpenCampaign
	/// about that type and adds a formatted text with the returned rate. Two records of the same
	/// type therefore add the text twice. Each match also overwrites the banner label, so it ends
	/// on the last match.
	/// </summary>
	bool ArrayCampaign()
	{
		arrayQuestCampaign.Clear();
		Dictionary<int, m_campaigns> mCampaign = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
		bool ret = false;
		UILabel Text = QuestReceive.transform.FindChild("GameObject/Label").GetComponent<UILabel>();
		// The starting value is only a default, since each isOpenCampaign call sets Rate through
		// its out parameter.
		int Rate = 1;
		foreach(int key in mCampaign.Keys)
		{
			switch(mCampaign[key].type)
			{
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST:
				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST, out Rate))
				{
					arrayQuestCampaign.Add(string.Format("獲得クリア報酬{0}倍中", Rate));
					Text.text = string.Format("獲得クリア報酬{0}倍中", Rate);
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EXP_UP_REQUEST:
				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EXP_UP_REQUEST, out Rate))
				{
					arrayQuestCampaign.Add(string.Format("獲得EXP{0}倍中", Rate));
					Text.text = string.Format("獲得EXP{0}倍中", Rate);
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST:
				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST, out Rate))
				{
					arrayQuestCampaign.Add(string.Format("獲得名声{0}倍中", Rate));
					Text.text = string.Format("獲得名声{0}倍中", Rate);
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_GACHA_UP_REQUEST:
				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_GACHA_UP_REQUEST, out Rate))
				{
					arrayQuestCampaign.Add(string.Format("獲得ガチャP{0}倍中", Rate));
					Text.text = string.Format("獲得ガチャP{0}倍中", Rate);
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST:
				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST, out Rate))
				{
					arrayQuestCampaign.Add(string.Format("獲得マネー{0}倍中", Rate));
					Text.text = string.Format("獲得マネー{0}倍中", Rate);
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_RAREDROP_UP_REQUEST :
				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_RAREDROP_UP_REQUEST, out Rate))
				{
					arrayQuestCampaign.Add(string.Format("レアドロップ率{0}倍中", Rate));
					Text.text = string.Format("レアドロップ率{0}倍中", Rate);
				}
				break;
			}
		}

		// No texts cancel the rotation, hide the banner and return false. One text cancels the
		// rotation but leaves the banner's active state as it was. Two or more show the banner and
		// keep it rotating.
		if(arrayQuestCampaign.Count <= 1){
			CancelInvoke("QuestCampaignRotaitionStart");
			if(arrayQuestCampaign.Count == 0){
				QuestReceive.SetActive(false);
				return false;
			}
		}else{
			QuestReceive.SetActive(true);
		}
		return true;
	}

	/// <summary>
	/// Caches the badge's time label on the first call and shows the badge only while
	/// boostTimeSeconds is positive.
	/// </summary>
	void CheckBoost()
	{
		if(labelBoostTime == null){
			labelBoostTime = boost.transform.FindChild("LabelTime").GetComponent<UILabel>();
		}
		if(boostTimeSeconds > 0){
			boost.SetActive(true);
		}else{
			boost.SetActive(false);
		}
	}
}
