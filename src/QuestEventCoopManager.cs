/*
 * Shows a paged list of co-op quest requests for the current event and lets the player join one of
 * them. Start reads the event id, finds the atlas cache, shifts Top for the screen height, loads
 * the campaign multipliers and asks for the list starting at rank 1. The server callback fills up
 * to ten fixed cells named "0" to "9" under ScrollView and keeps the raw list in ListRequest. A
 * cell's join button fills the popup from the matching ListRequest entry and stores
 * t_member_request_id, which onPressOk then posts; on success the dungeon settings go into
 * PlayerPrefs and the scene switches. The detail and reward buttons flip every cell between two
 * panels through two chained tweens that share isRewardDetail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static SUJDefinition;

public class QuestEventCoopManager : MonoBehaviour {
	/// <summary>
	/// インスペクタ上で指定するパラメータ
	/// </summary>
	[SerializeField] private GameObject Label_NoRequest;
	[SerializeField] private GameObject ScrollView;
	[SerializeField] private GameObject PopupPanel;
	[SerializeField] private GameObject Top;
	[SerializeField] private GameObject ErrorPopup;
	[SerializeField] private UIAtlas itemAtlas;

	/// <summary>
	/// The request list from the last successful rank-list response; SetPopup indexes it by cell
	/// number, so its order must match the cells built from it.
	/// </summary>
	IList ListRequest;
	/// <summary>
	/// Set by SetPopup from the chosen entry and posted by onPressOk, so the popup must be filled
	/// before OK is pressed.
	/// </summary>
	private int t_member_request_id;
	private const int RANK_UP = 3;//1ページに何ランク表示するか
	private const float DISTANCE_Y = -200.0f;//クエスト詳細のセルの間隔

	private Color COLOR_GRAY = new Color (0.5f, 0.5f, 0.5f, 1.0f);
	private Color COLOR_NORMAL = new Color (1.0f, 1.0f, 1.0f, 1.0f);

	private SUJAtlasCacheManager atlasManager;

	/// <summary>
	/// False while the quest-detail panel is the one shown, true while the reward panel is shown;
	/// ChangeDetail reads it to pick the panel.
	/// </summary>
	private bool isRewardDetail;

	/// <summary>
	/// Start resets this to 1 before the first request, and the paging buttons move it in steps of
	/// RANK_UP.
	/// </summary>
	private int nowSelectRank = 2;
	private int eventId;
	private int myRank = 2;

	/// <summary>
	/// Campaign multipliers; 1 means no multiplier text is added to the reward labels, and
	/// setCampaignParam overwrites both through out parameters.
	/// </summary>
	private int paramMoney = 1;
	private int paramFame = 1;

	//戻るボタンが押された時の処理
	void onPressBack(){
		// Ignores the press while a scene load is already running.
		if(!SceneLoader.instance.sceanLoaderStart) {
			SceneLoader.instance.SendMessage("SwitchSubScene", "Quest");
		}
	}

	//ランキングの情報をサーバーに要求する処理
	public void RequestRanklist(int rank){
		// InterFaceQuest asks for the first list as it shows the page, before Start reads the event.
		eventId = PlayerPrefs.GetInt("Dungeon.EventId");
		//自分のid(person_id)を送る
		Hashtable data = new Hashtable();
		data.Add ("person_id", new TMember().getData().id);
		data.Add ("rank",rank.ToString());

		Debug.Log ("person_id:" + new TMember().getData().id);
		Debug.Log ("rank:" + rank.ToString());

		// The URL is chosen by the event and the rank-list request type; CallBackRequestRanklist
		// runs when the coroutine gets its reply.
		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl((Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.RANK_LIST), data, CallBackRequestRanklist, false, false, false));
	}

	//ランクリストの要求に対するサーバーからのレスポンスへの対応する処理
	private void CallBackRequestRanklist(string json, string resultCode) {
		resultCode = BattleUtility.GetResultCode(resultCode);
		// Only "0200" falls through to build the list; every other code shows the error popup and
		// returns, leaving ListRequest and the cells as they were.
		switch(resultCode){
		case "0200":
			break;

		case "1503":
			ErrorPopup.SetActive(true);
			ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ランクが足りていません";
			// Routes the popup's OK button to onPressErrorPopupBack, which only hides the popup;
			// the default case keeps whatever handler the button already had.
			ErrorPopup.transform.FindChild("Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
			return;

		default:
			ErrorPopup.SetActive(true);
			ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ErrorCode：" + resultCode.ToString();
			return;
		}

		IDictionary Hash = (IDictionary)MiniJSON.Json.Deserialize (json);
		IList Requests = (IList)Hash ["requests"];
		// Kept even when empty, so a later SetPopup indexes the newest list.
		ListRequest = Requests;
		Debug.Log (Requests.Count);

		if (Requests.Count == 0) {
			Debug.Log ("対象の依頼がありません");
			Label_NoRequest.SetActive (true);

			// The ten cells are fixed slots looked up by their index names; with an empty list all
			// of them are hidden.
			for(int i = 0; i < 10; i++){
				GameObject QuestCell	= ScrollView.transform.FindChild (i.ToString ()).gameObject;
				QuestCell.SetActive (false);
			}
		} else {
			Debug.Log ("対象の依頼がある");
			Label_NoRequest.SetActive (false);

			// Entries past index 9 get no cell, and slots beyond the list's length are hidden.
			for(int i = 0; i < 10; i++){
				GameObject QuestCell	= ScrollView.transform.FindChild (i.ToString ()).gameObject;

				if(i < Requests.Count){
					IDictionary request = (IDictionary)Requests [i];
					QuestCell.SetActive (true);
					Vector3 vec 	= QuestCell.transform.localPosition;
					// Stacks cells downward by DISTANCE_Y, e.g. cell 3 sits at y = 3 × -200 =
					// -600.
					vec.y = i * DISTANCE_Y;
					QuestCell.transform.localPosition = vec;
					// The id key name depends on the event and the "m" tag, and the parsed id
					// selects the row in the MRequest table.
					int requestId = int.Parse (request [BattleUtility.GetRequestIdName((Dungeon.EVENT)eventId, "m")].ToString ());
					string name = request ["leader_name"].ToString ();
					int join_status = int.Parse (request ["join_status"].ToString ());
					int num = int.Parse (request ["num"].ToString ());
					int rest_time = int.Parse (request ["rest_time"].ToString ());

					int friend = int.Parse (request ["friend_flg"].ToString ());
					int firstClear = int.Parse (request ["boost_flg"].ToString ());

					m_requests request_m = (new MRequest((Dungeon.EVENT)eventId).getAllData())[requestId];
					
					m_request_bosses boss = (new MRequestBosses((Dungeon.EVENT)eventId).getAllData())[request_m.m_request_boss_id];

					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_Title").GetComponent<UILabel>().text = request_m.name;

					// With paramFame 1 the label shows only the item count inside an NGUI colour
					// tag; with 2 it appends " × 2" in a second colour tag.
					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_GetFame").GetComponent<UILabel>().text = (paramFame == 1) ? ("[241200]" + request_m.item [0].item_num + "[-]")
						: ("[241200]" + request_m.item [0].item_num + "[-]" + "[FF0000] × " + paramFame + "[-]");
					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_Reward").GetComponent<UILabel>().text = (paramMoney == 1) ? ("[241200]" + request_m.item [1].item_num + "[-]")
						: ("[241200]" + request_m.item [1].item_num + "[-]" + "[FF0000] × " + paramMoney + "[-]");

					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_Recipient").GetComponent<UILabel>().text = name;
					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_RequireRank").GetComponent<UILabel>().text = Utility.getRank(request_m.rank) + "以上";

					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_JoinLimit").GetComponent<UILabel>().text = (join_status == 1) ? "だれでも" : "仲間のみ";
					// The label starts with the raw rest_time value from the server and is then
					// handed to the CountDown component on the same object.
					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_LimitTime").GetComponent<UILabel>().text = rest_time.ToString ();
					QuestCell.transform.FindChild ("Detail/QuestDetail/Label_LimitTime").GetComponent<CountDown> ().SetDate (true);

					if (friend == 1) {
						//フレンド
						QuestCell.transform.FindChild ("Sprite_Friend").gameObject.SetActive (true);
					} else {
						//フレンドでない
						QuestCell.transform.FindChild ("Sprite_Friend").gameObject.SetActive (false);
					}

					//ブーストクエストか
					if (firstClear == 1) {
						QuestCell.transform.FindChild ("Sprite_Boost").gameObject.SetActive (true);
					} else {
						QuestCell.transform.FindChild ("Sprite_Boost").gameObject.SetActive (false);
					}

					// Reward sprites are found by a path from ScrollView that begins with the cell
					// index, so they belong to the same cell as QuestCell.
					UISprite firstRewardSprite = ScrollView.transform.FindChild (i.ToString () + "/Detail/RewardDetail/Sprite_First_Reward").GetComponent<UISprite> ();
					int firstItemType = request_m.f_item_type;
					int firstItemId = request_m.f_m_item_id;
					SetSpriteReward (firstRewardSprite, firstItemType, firstItemId);

					UISprite reward1Sprite = ScrollView.transform.FindChild (i.ToString () + "/Detail/RewardDetail/Sprite_Reward1").GetComponent<UISprite> ();
					// Uses the boss monster's first three items, so the boss data needs at least
					// three entries.
					SetSpriteReward (reward1Sprite, boss.monster.items [0].type, boss.monster.items [0].id);

					UISprite reward2Sprite = ScrollView.transform.FindChild (i.ToString () + "/Detail/RewardDetail/Sprite_Reward2").GetComponent<UISprite> ();
					SetSpriteReward (reward2Sprite, boss.monster.items [1].type, boss.monster.items [1].id);

					UISprite reward3Sprite = ScrollView.transform.FindChild (i.ToString () + "/Detail/RewardDetail/Sprite_Reward3").GetComponent<UISprite> ();
					SetSpriteReward (reward3Sprite, boss.monster.items [2].type, boss.monster.items [2].id);

					// The enemy icon is set by a coroutine, so it may appear after the rest of the
					// cell is filled.
					StartCoroutine (atlasManager.SetQuestIconAtlas (QuestCell.transform.FindChild ("Sprite_Enemy").gameObject, request_m.m_request_boss_id));
					QuestCell.transform.FindChild ("Sprite_Attribute").gameObject.SetActive (false);

				}else{
					QuestCell.SetActive (false);
				}
			}
		}

	}

	//報酬のアイコンを作る処理
	private void SetSpriteReward(UISprite sprite,int itemType,int itemId){
		// NON clears the sprite name; the point and money types use itemAtlas with the type number
		// as the sprite name; SUPPORTER, OTHER and unknown types leave the sprite untouched.
		switch (itemType) {
		case (int)BattleDefinition.ITEM_TYPE.NON://何もなし
			sprite.atlas = itemAtlas;
			sprite.spriteName = string.Empty;
			break;

		case (int)BattleDefinition.ITEM_TYPE.UNIT://ユニット
			sprite.atlas = atlasManager.GetUnitFaceAtlas (itemId);
			sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName (itemId);
			break;

		case (int)BattleDefinition.ITEM_TYPE.EQUIP://装備(武器など)
			sprite.atlas = atlasManager.GetEquipListAtlas (itemId);
			sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName (itemId);
			break;

		case (int)BattleDefinition.ITEM_TYPE.SUPPORTER://サポーター不使用
			
			break;

		case (int)BattleDefinition.ITEM_TYPE.POINT://マスターポイント
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString ();
			break;

		case (int)BattleDefinition.ITEM_TYPE.MEGA_POINT://メガレアポイント
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString ();
			break;

		case (int)BattleDefinition.ITEM_TYPE.OTHER://何かのアイテム(エッグなど)
			
			break;

		case (int)BattleDefinition.ITEM_TYPE.MONEY://ゴールドポイント
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString ();
			break;

		default:
			break;
		}
	}

	//nextボタンが押された時の処理
	void onPressButtonNext(){
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		// Pages forward by RANK_UP ranks: starting from 1, the requested ranks run 1, 4, 7.
		nowSelectRank += RANK_UP;
		RequestRanklist (nowSelectRank);
	}

	//backボタンが押された時の処理
	void onPressButtonBack(){
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		// Pages back only while the rank is above RANK_UP, so from 4 it goes to 1 and from 1 it
		// stays at 1; the list is requested again either way.
		if (nowSelectRank > RANK_UP)
			nowSelectRank -= RANK_UP;
		RequestRanklist (nowSelectRank);
	}

	//参加するボタンを押されたときの処理
	void onPressCooperate(GameObject go){
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		PopupPanel.SetActive (true);
		SetPopup (go);
	}

	//参加ボタンを押されたときの処理
	void onPressOk(){
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		Hashtable data = new Hashtable ();
		data.Add ("comment", "test");
		// The id key name comes from the event and the "t" tag, and its value is the one SetPopup
		// stored.
		data.Add (BattleUtility.GetRequestIdName((Dungeon.EVENT)eventId, "t"), t_member_request_id.ToString ());

		StartCoroutine(new WwwUtility().PostRequest(BattleUtility.GetRequestUrl((Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.COOPERATION), data, CallBackRequestCooperation, false, false, true));
	}

	//参加要求に対する応答の処理
	void CallBackRequestCooperation(string json, string resultCode){
		resultCode = BattleUtility.GetResultCode(resultCode);
		switch (resultCode) {
		case "0200":
			break;

		case "1501":
			ErrorPopup.SetActive (true);
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "体力が足りません";
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage> ().functionName = "onPressErrorPopupBack";
			return;

		case "1503":
			ErrorPopup.SetActive (true);
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "ランクが足りません";
			return;

		case "1505":
			ErrorPopup.SetActive (true);
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "パーティーのメンバー数がオーバーしています";
			return;

		case "1507":
			ErrorPopup.SetActive (true);
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "既にクエストが終わっています";
			return;

		case "1518":
			ErrorPopup.SetActive (true);
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "受領中の依頼が存在します";
			return;

		default:
			ErrorPopup.SetActive (true);
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "ErrorCode：" + resultCode.ToString ();
			return;
		}

		// These values go into PlayerPrefs for the dungeon scene to read, and Save runs before the
		// scene switch so they are written first.
		UnityEngine.PlayerPrefs.SetInt("Dungeon.QuestId",new TMemberRequest((Dungeon.EVENT)eventId).getData().m_request_id);
		UnityEngine.PlayerPrefs.SetInt("Dungeon.RaidPartyId",new TMember().getData().main_t_member_deck_second_id);
		UnityEngine.PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.TYPE.COOP);
		UnityEngine.PlayerPrefs.SetInt("Dungeon.QuestStart",0);
		UnityEngine.PlayerPrefs.SetInt("Dungeon.EventId",eventId);
		UnityEngine.PlayerPrefs.Save();
		SceneLoader.instance.SendMessage ("SwitchScene","Dungeon");
	}

	//cell上でボタンを押した時の処理
	void SetPopup(GameObject go){

		// The button's great-grandparent is the cell, whose name is its index; for example, a
		// press inside cell "3" reads ListRequest[3].
		int n = int.Parse (go.transform.parent.transform.parent.transform.parent.name);

		IDictionary request = (IDictionary)ListRequest [n];
		int requestId = int.Parse (request [BattleUtility.GetRequestIdName((Dungeon.EVENT)eventId, "m")].ToString ());
		t_member_request_id = int.Parse (request [BattleUtility.GetRequestIdName((Dungeon.EVENT)eventId, "t")].ToString ());
		int join_status = int.Parse (request ["join_status"].ToString ());
		int num = int.Parse (request ["num"].ToString ());
		// Parsed as long here, while the cell code parses the same field as int.
		long rest_time = long.Parse (request ["rest_time"].ToString ());

		m_requests request_m = (new MRequest((Dungeon.EVENT)eventId).getAllData())[requestId];

		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Title").GetComponent<UILabel>().text = request_m.name;

		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_GetFame").GetComponent<UILabel>().text = (paramFame == 1) ? ("[241200]" + request_m.item [0].item_num + "[-]")
			: ("[241200]" + request_m.item [0].item_num + "[-]" + "[FF0000] × " + paramFame + "[-]");
		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Reward").GetComponent<UILabel>().text = (paramMoney == 1) ? ("[241200]" + request_m.item [1].item_num + "[-]")
			: ("[241200]" + request_m.item [1].item_num + "[-]" + "[FF0000] × " + paramMoney + "[-]");

		// Shows the cleared text when a clear record exists for this request id, otherwise the
		// not-cleared text.
		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Label_ClearStatus").GetComponent<UILabel>().text = (new TMemberRequestClear((Dungeon.EVENT)eventId).getDataById (requestId) != null) ? "クリア済" : "未クリア";

		// Shows the current member count from the response against the request's max_member, for
		// example 2/4.
		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/LabelJoinPeople").GetComponent<UILabel>().text = num + "/" + request_m.max_member + "人";
		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Label_RequireRank").GetComponent<UILabel>().text = Utility.getRank(request_m.rank) + "以上";
		PopupPanel.transform.FindChild ("OptionPopUP/LabelLimitPeople").GetComponent<UILabel>().text = (join_status == 1) ? "だれでも" : "仲間のみ";
		// Copies the countdown text that the cell is showing at the moment of the press instead of
		// working it out again from rest_time.
		PopupPanel.transform.FindChild ("OptionPopUP/LabelLimitTime").GetComponent<UILabel>().text = go.transform.parent.transform.FindChild ("Label_LimitTime").GetComponent<UILabel>().text;
		StartCoroutine(atlasManager.SetQuestIconAtlas(PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Enemy").gameObject,request_m.m_request_boss_id));
		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Sprite_Attribute").gameObject.SetActive (false);
		PopupPanel.transform.FindChild ("OptionPopUP/QuestStatus/Sprite_Stamp").gameObject.SetActive (false);
	}

	void onPressPopupBack(){
		SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);
		PopupPanel.SetActive (false);
	}

	//エラー時の2つのボタンの処理
	void onPressErrorPopupOk(){
		// Goes to the home menu only if no scene load is already running.
		if (!SceneLoader.instance.sceanLoaderStart) {
			SceneLoader.instance.SendMessage ("SwitchSubScene", "HomeMenu");
		}
		return;
	}

	void onPressErrorPopupBack(){
		ErrorPopup.SetActive (false);
	}		

	//報酬を押された時の処理
	void OnPressButtonReward(GameObject go){
		// Pressing the reward button while the reward panel is already shown does nothing.
		if (!isRewardDetail)
			return;

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		isRewardDetail = false;
		// Greys out the pressed button and lights the other one, so the two buttons show the
		// opposite state of each other.
		go.GetComponent<UISprite> ().spriteName = "details_gray_btn";
		go.transform.parent.FindChild ("Sprite_Reward").GetComponent<UISprite> ().spriteName = "getitem_btn";
		for(int i = 0; i < 10; i++){
			// Plays the first TweenScale on every cell's Detail; when it finishes, ChangeDetail
			// swaps the panels and plays the second.
			TweenScale tween = ScrollView.transform.FindChild (i.ToString () + "/Detail").GetComponents<TweenScale> () [0];
			EventDelegate.Add (tween.onFinished, ChangeDetail);
			tween.enabled = true;
			tween.ResetToBeginning ();
		}
	}

	//詳細を押された時の処理
	void OnPressButtonDetail(GameObject go){
		// Pressing the detail button while the detail panel is already shown does nothing.
		if (isRewardDetail)
			return;

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		isRewardDetail = true;
		go.transform.parent.FindChild ("Sprite_Detail").GetComponent<UISprite> ().spriteName = "details_btn";
		go.GetComponent<UISprite> ().spriteName = "getitem_gray_btn";

		for (int i = 0; i < 10; i++) {
			TweenScale tween =   ScrollView.transform.FindChild (i.ToString () + "/Detail").GetComponents<TweenScale> () [0];
			EventDelegate.Add (tween.onFinished, ChangeDetail);
			tween.enabled = true;
			tween.ResetToBeginning ();
		}
	}

	/// <summary>
	/// Called when the first tween finishes: it shows the panel that matches isRewardDetail on all
	/// ten cells, then plays each cell's second TweenScale from its start.
	/// </summary>
	public void ChangeDetail () {
		//比率の中心位置に来た時twwenscaleを切り替える
		for (int i = 0; i < 10; i++) {
			
			if (isRewardDetail) {
				ScrollView.transform.FindChild (i.ToString () + "/Detail/QuestDetail").gameObject.SetActive (false);
				ScrollView.transform.FindChild (i.ToString () + "/Detail/RewardDetail").gameObject.SetActive (true);
			} else {
				ScrollView.transform.FindChild (i.ToString () + "/Detail/QuestDetail").gameObject.SetActive (true);
				ScrollView.transform.FindChild (i.ToString () + "/Detail/RewardDetail").gameObject.SetActive (false);
			}
			
			// Index 1 is the second TweenScale on Detail, the one that runs after the panel swap.
			TweenScale tween = ScrollView.transform.FindChild (i.ToString () + "/Detail").GetComponents<TweenScale> () [1];
			tween.enabled = true;
			tween.ResetToBeginning ();
		}
	}

	private void setCampaignParam () {
		// Called in Start before the first list request, so the multipliers are set before any
		// labels are filled.
		Utility.isOpenCampaign (CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST , out paramMoney);
		Utility.isOpenCampaign (CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST , out paramFame);
	}

	/// <summary>
	/// スタート
	/// </summary>
	void Start () {

		eventId = PlayerPrefs.GetInt("Dungeon.EventId");

		// Must be found before any rank-list response arrives, because the callback and
		// SetSpriteReward use it.
		atlasManager = GameObject.Find ("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager> ();

		// Uses the manual height of the UIRoot on "UI Root", or on this object when no object by
		// that name exists.
		int screenHeight = GameObject.Find ("UI Root") == null ? gameObject.transform.GetComponent < UIRoot > ().manualHeight : GameObject.Find ("UI Root").transform.GetComponent < UIRoot > ().manualHeight;

		Vector3 vec = Top.transform.localPosition;
		// Integer division: a height of 1136 moves Top up by (1136 - 960) / 2 = 88, and a height
		// of 900 moves it down by 30.
		vec.y += ((screenHeight - 960) / 2);
		Top.transform.localPosition = vec;


		setCampaignParam ();

		// Overrides the field's starting value of 2, so the first page always starts at rank 1.
		nowSelectRank = 1;
		RequestRanklist (nowSelectRank);
	}

	void Update(){

	}
}
