/*
 * Lists request quests rank by rank, lets the player open one in a popup and accept it, and
 * handles the server's reply. Start loads the request and boss master tables and derives the
 * highest rank with data and the player's own rank. It also reads the campaign multipliers and
 * texts, then shows rank G. Back and Next step nowRank and rebuild the ten rows through
 * SetRequest. A row's receipt button opens SetRequestPopup, which stores mission_id for
 * onPressPopupOk to send. The detail and reward buttons flip every row with a two-stage scale
 * tween, and a repeating invoke rotates the campaign banner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class QuestReceiveManager : MonoBehaviour {

  /// <summary>
  /// Start overwrites this from the member's rank. It is compared with nowRank to gray out the Next
  /// button.
  /// </summary>
  private int myRank = 2;
  /// <summary>
  /// Number of rows per rank. A request id is rank * 10 + row + 1, so rank G covers ids 1–10 and
  /// rank F covers ids 11–20.
  /// </summary>
  private const int MAX_BOSS_BY_RANK = 10;

  // inspector に表示するプロパティ
  [SerializeField]
  private GameObject ScrollView;
	[SerializeField]
	private GameObject Sprite_ButtonBack;
	[SerializeField]
	private GameObject Sprite_ButtonNext;
	[SerializeField]
	private UILabel Lavel_Title;

	[SerializeField]
	private GameObject PopupPanel;

	/// <summary>
	/// 全員通知ボタン
	/// </summary>
	[SerializeField]
	private GameObject Sprite_Button_All;

	/// <summary>
	/// 友達のみ通知ボタン
	/// </summary>
	[SerializeField]
	private GameObject Sprite_Button_Friend;

	[SerializeField]
	private GameObject Top;

	[SerializeField]
	private GameObject ErrorPopup;

	[SerializeField]
	private GameObject PanelNoAct;
	[SerializeField]
	private GameObject PanelCrystal;

	// キャンペーン
	[SerializeField]
	private GameObject QuestCampaign;

	// アイテムアトラス
	[SerializeField]
	private UIAtlas itemAtlas;

  /// <summary>
  /// Both tables are filled in Start and read with mission_id + 1 keys. If a request has no
  /// matching boss entry, reading it throws KeyNotFoundException.
  /// </summary>
  private Dictionary<int, m_request_bosses> request_bosses;
  private Dictionary<int, m_requests> requests;

  /// <summary>
  /// Sent as the "restriction" parameter when a request is accepted. onPressAll and onPressFriend
  /// switch between these two values and swap the button sprites to match.
  /// </summary>
  private const int RESTRICTION_ALL = 1;             // 通知制限：全員通知
  private const int RESTRICTION_FRIEND = 2;          // 通知制限：友人のみ

	/// <summary>
	/// Gray goes together with disabling Next's collider, and normal goes together with enabling it
	/// again.
	/// </summary>
	private Color COLOR_GRAY = new Color(Color.gray.r,Color.gray.g,Color.gray.b,1.0f);
	private Color COLOR_NORMAL = new Color(Color.white.r,Color.white.g,Color.white.b,1.0f);

	// Vertical Spring Panel で 一番上に戻す時のターゲット位置
	private const float TOP_SPRING_TARGET_Y = 57.0f;

  /// <summary>
  /// Stepped by the Back and Next handlers. Its int value is the rank multiplier in the request id
  /// arithmetic.
  /// </summary>
  private RANK nowRank;  // 現在表示中の依頼
	/// <summary>
  /// 今何も選ばれてないなら 1 最強設定
  /// </summary>
  /// <value>The restriction.</value>
	private int restriction =1;
  /// <summary>
  /// Holds row + rank * 10, set by SetRequestPopup. onPressPopupOk adds 1 before sending, so the
  /// popup must be opened first for the intended request to be sent.
  /// </summary>
  private int mission_id = 1;              // 今選択しているボスのID

	/// <summary>
	/// アトラス管理クラス
	/// </summary>
	SUJAtlasCacheManager atlasManager;

	/// <summary>
  /// 最大ボス数
  /// </summary>
  private int maxStage;
	/// <summary>
	/// Index into arrayQuestCampaign. ChangeViewQuestCampaign wraps it back to 0.
	/// </summary>
	private int questCampaignCount = 0;								// 表示するキャンペーン番号
	ArrayList arrayQuestCampaign = new ArrayList();		// 開催中のキャンペーンテキスト

	/// <summary>
	/// Start sets this only when requests is not empty, so with no requests it keeps the default
	/// RANK_G.
	/// </summary>
	private RANK maxRank;  // 最大まで表示

	/// <summary>
	/// ドロップ情報切替フラグ
	/// </summary>
	private bool isRewardDetail = false;

	// キャンペーン表示切替中フラグ
	private bool bQuestChange;

	// キャンペーン効果（お金・成功報酬）の倍率
	private int paramMoney = 1;
	/// <summary>
	/// Both multipliers stay 1 unless setCampaignParam sets them. With an item_num of 500 and
	/// paramFame 2, a label reads "[241200]500[-][FF0000] × 2[-]". At 1 it is only
	/// "[241200]500[-]".
	/// </summary>
	private int paramFame = 1;

	// 依頼ランク
	private enum RANK {
		/// <summary>
		/// The numeric values feed the id arithmetic directly: each step up a rank moves the
		/// request id range up by 10.
		/// </summary>
		RANK_G = 0,
		RANK_F = 1,
		RANK_E = 2,
		RANK_D = 3,
		RANK_C = 4,
		RANK_B = 5,
		RANK_A = 6,
		RANK_S = 7,
		RANK_SS = 8,
		RANK_SSS = 9,
	}

	// ランクの文字列を取得出来るように
	private string GetRank(RANK rank){
		// Any value outside 0–9 returns null, which string concatenation turns into nothing after
		// the title prefix.
		switch(rank){
		case RANK.RANK_G:
			return "G";
		case RANK.RANK_F:
			return "F";
		case RANK.RANK_E:
			return "E";
		case RANK.RANK_D:
			return "D";
		case RANK.RANK_C:
			return "C";
		case RANK.RANK_B:
			return "B";
		case RANK.RANK_A:
			return "A";
		case RANK.RANK_S:
			return "S";
		case RANK.RANK_SS:
			return "SS";
		case RANK.RANK_SSS:
			return "SSS";
		default:
			return null;
		}
	}
	/// <summary>
	/// レイアウト変更
	/// </summary> 
	private void SetRequest(int rank){
    // This local hides the mission_id field, so rebuilding the list does not change which request
    // the popup will send.
    int mission_id = 0;
    // タイトル
		Lavel_Title.text = "依頼ランク" + GetRank((RANK)rank);

		// 番号でループして取ってくる
		for (int scI = 0; scI < MAX_BOSS_BY_RANK; scI++) {

      // mission_id はまともに使える値（RANK_G で開始するなら 0 開始なので 0 〜 19 で回ってくる）
      // rank を足す事で今見てるのが G 〜 SSS のどこなのかを見つける
			mission_id = scI + (rank * MAX_BOSS_BY_RANK);
			// Rows are the children named "0" to "9". A row shows only if request id rank * 10 +
			// row + 1 exists: rank E row 3 checks id 24. A rank with fewer than ten requests
			// leaves its trailing rows hidden.
			GameObject row = ScrollView.transform.FindChild(scI.ToString()).gameObject;
			row.SetActive(requests.ContainsKey(mission_id + 1));
			// Hidden rows are skipped, so no table lookups are made for ids that do not exist.
			if (!row.activeSelf) {
				continue;
			}

		  UILabel textTitle = ScrollView.transform.FindChild(scI.ToString() + "/Detail/QuestDetail/Label_Title").GetComponent<UILabel> ();
		  // The dark default color is set again on every pass because rows are reused across
		  // ranks, and an urgent title shown earlier may have left the label white.
		  textTitle.color = new Color32 (36, 18, 0, 255);
		  // 題名が緊急依頼か判断する為の情報
		  string questName = requests [mission_id+1].name;
		  // もし緊急依頼なら色を変え頭に[緊急依頼]という文字を入れる
		  if (questName.Contains ("緊急依頼")) {
			  // The NGUI color tag tints the text red. The label's own color is set to white so
			  // the tag color shows without being darkened.
			  questName = "[DC0000]" + questName;
			  textTitle.color = new Color32 (255, 255, 255, 255);
		  }
		  // 入った情報を指定した場所に表示
		    textTitle.text = questName;

		  // 成功報酬
		  ScrollView.transform.FindChild(scI.ToString() + "/Detail/QuestDetail/Label_GetFame").GetComponent<UILabel>().text = 
			  // キャンペーン効果が1なら[-][000000]×1[-の情報をの文字を取った方を使用
			  paramFame == 1 ?
			  string.Format( "[241200]{0}[-]", requests [mission_id + 1].item [0].item_num ) :
			  // キャンペーン効果が1以上なら足して表示してる
			    string.Format( "[241200]{0}[-]", requests [mission_id + 1].item [0].item_num ) + string.Format( "[FF0000] × {0}[-]",paramFame );

        // 参加報酬
		ScrollView.transform.FindChild(scI.ToString() + "/Detail/QuestDetail/Label_Reward").GetComponent<UILabel>().text = 
			paramMoney == 1 ?
			string.Format( "[241200]{0}[-]", requests [mission_id + 1].item [1].item_num ) :
				string.Format( "[241200]{0}[-]", requests [mission_id + 1].item [1].item_num ) + string.Format( "[FF0000] × {0}[-]",paramMoney );

      // ドロップアイテム
      // 初回クリア報酬
			UISprite spriteFirstDrop = ScrollView.transform.FindChild(scI.ToString() + "/Detail/RewardDetail/Sprite_First_Reward").GetComponent<UISprite>();
			// The first-clear reward comes from the request's f_item fields. The three normal
			// drops below come from the boss monster's item list.
			int itemType = requests [mission_id + 1].f_item_type;
			int itemId = requests [mission_id + 1].f_m_item_id;
			SetSpriteReward ( spriteFirstDrop, itemType, itemId );

      // 通常ドロップ１
			UISprite spriteDrop1 = ScrollView.transform.FindChild(scI.ToString() + "/Detail/RewardDetail/Sprite_Reward1").GetComponent<UISprite>();
			// Entries 0 to 2 of the boss's item list are read, so every boss shown needs at least
			// three drop entries.
			SetSpriteReward ( spriteDrop1, request_bosses [mission_id + 1].monster.items [0].type, request_bosses [mission_id + 1].monster.items [0].id );

      // 通常ドロップ２
			UISprite spriteDrop2 = ScrollView.transform.FindChild(scI.ToString() + "/Detail/RewardDetail/Sprite_Reward2").GetComponent<UISprite>();
			SetSpriteReward ( spriteDrop2, request_bosses[mission_id + 1].monster.items[1].type, request_bosses[mission_id + 1].monster.items[1].id);

      // 通常ドロップ３
      UISprite spriteDrop3 = ScrollView.transform.FindChild(scI.ToString() + "/Detail/RewardDetail/Sprite_Reward3").GetComponent<UISprite>();
      SetSpriteReward(spriteDrop3, request_bosses[mission_id + 1].monster.items[2].type, request_bosses[mission_id + 1].monster.items[2].id);


      // 属性アイコン
			    ScrollView.transform.FindChild(scI.ToString() + "/Sprite_Attribute").GetComponent<UISprite>().spriteName = "at_icon_0" + request_bosses[mission_id + 1].monster.nature_type.ToString() + "_ss";

      // ボスの画像
			UISprite spriteEnemy = ScrollView.transform.FindChild(scI.ToString() + "/Sprite_Enemy").GetComponent<UISprite>();
			// The enemy icon is loaded asynchronously through the atlas manager, keyed by the
			// request id.
			SetQuestIcon( ScrollView.transform.FindChild(scI.ToString() + "/Sprite_Enemy").gameObject, mission_id + 1 );

      // 任務済みのスタンプ見せてるか見せてないか
			if (new TMemberRequestClear ().getDataById(mission_id + 1) == null) {
				ScrollView.transform.FindChild(scI.ToString() + "/Sprite_Stamp").gameObject.SetActive(false);
			} else {
				ScrollView.transform.FindChild(scI.ToString() + "/Sprite_Stamp").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// スプライトの参照画像を切り替える
	/// </summary>
	private void SetSpriteReward(UISprite sprite, int itemType, int itemId){
		// Type 1 uses unit face atlases and type 2 uses equipment list atlases, both picked by
		// item id. Types 4, 5 and 7 use the inspector's item atlas with the type number as the
		// sprite name. Types 3, 6 and any other type leave the sprite as it was.
		switch( itemType ){
		// ユニット
		case 1 :
			sprite.atlas = atlasManager.GetUnitFaceAtlas( itemId );
			sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName( itemId );
			break;
		// 装備
		case 2 :
			sprite.atlas = atlasManager.GetEquipListAtlas( itemId );
			sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName( itemId );
			break;
		case 3 :
			break;
		// マテリアル
		case 4 :
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString();
			break;
		// スキルの種
		case 5 :
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString();
			break;
		case 6 :
			break;
		// 合成素材(エンチャントストーン(縁石))
		case 7 :
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString();
			break;
		}
	}

	/// <summary>
	/// クエストアイコン画像を戦闘情報から持ってくる
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="questId">Quest id.</param>
	private void SetQuestIcon(GameObject go, int questId){
		// With no atlas manager the icon is left unchanged. A questId of 0 starts no load either.
		if( atlasManager == null ){
			return;
		}

		UISprite sprite = go.GetComponent<UISprite>();

		// ここから非同期でキャッシュがあるかチェック、アトラスをとってくる
		if( questId != 0 ){
			StartCoroutine( atlasManager.SetQuestIconAtlas( go, questId ) );
		}
	}

	/// <summary>
	/// レイアウト変更(ポップアップ)
	/// </summary>
	private void SetRequestPopup(int i){
    // For rank D (3) and row 4, data is 34 and the popup shows request 35. The value is kept in
    // the field so that OK sends this same request.
    int data = i + ((int)nowRank * MAX_BOSS_BY_RANK);
    mission_id = data;
    // 題名
		PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Title").GetComponent<UILabel>().text = requests[data+1].name;
    // 成功報酬
		PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_GetFame").GetComponent<UILabel>().text = 
		paramFame == 1 ?
			string.Format( "[241200]{0}[-]", requests [data + 1].item [0].item_num ) :
			string.Format( "[241200]{0}[-]", requests [data + 1].item [0].item_num ) + string.Format( "[FF0000] × {0}[-]",paramFame );
    // 参加報酬
		PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Reward").GetComponent<UILabel>().text = 
			paramMoney == 1 ?
			string.Format( "[241200]{0}[-]", requests [data + 1].item [1].item_num ) :
				string.Format( "[241200]{0}[-]", requests [data + 1].item [1].item_num ) + string.Format( "[FF0000] × {0}[-]",paramMoney );

    // 属性アイコン
		PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Attribute").GetComponent<UISprite>().spriteName = "at_icon_0" + request_bosses[data+1].monster.nature_type.ToString() + "_ss";

    // ボスの画像
		UISprite spriteEnemy = PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Enemy").GetComponent<UISprite>();
		// Unlike the list rows, the popup takes the atlas directly from the cache manager instead
		// of loading it in a coroutine.
		UIAtlas atlas = atlasManager.GetQuestIconAtlas(request_bosses[data + 1].id);
		spriteEnemy.atlas = atlas;
		spriteEnemy.spriteName = SUJAtlasCacheManager.GetQuestIconSpriteName(request_bosses[data + 1].id);

    string getStatus = string.Empty;

    // クリア情報
    if (new TMemberRequestClear().getDataById(data + 1) == null)
    {
      getStatus = "未クリア";
    }
    else
    {
		getStatus = "クリア済み";
    }
		PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Label_ClearStatus").GetComponent<UILabel>().text = getStatus;

    // 取得情報を非表示
		PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Stamp").gameObject.SetActive(false);
	}

	/// <summary>
	/// リクエストリスト表示までセットで上に戻る
	/// </summary>
	private void setScrollTop(){
		SpringPanel springPanel = ScrollView.transform.GetComponent<SpringPanel>();
		// The target is set before the spring is enabled, so on every rank change the list scrolls
		// back to the top.
		springPanel.target.y = TOP_SPRING_TARGET_Y;
		springPanel.enabled = true;
	}

	/// <summary>
	/// 戻るボタンを押したとき
	/// </summary>
  private void onPressButtonBack()
  {
    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		setScrollTop();
    // 非表示設定
    nowRank--;
    // nowRank is decremented before the rows are rebuilt. Back is hidden once rank G is reached.
    SetRequest((int)nowRank);

    // BACKボタン削除
    if (nowRank == 0)
	  {
			Sprite_ButtonBack.SetActive(false);
    }

    // NEXT ボタンを戻す
    if (nowRank == RANK.RANK_SS)
    {
			Sprite_ButtonNext.SetActive(true);
    }
		// あとグレー消す
		Sprite_ButtonNext.SetActive(true);
		// Any step back re-enables Next and clears the gray state that was set when nowRank
		// matched myRank.
		Sprite_ButtonNext.GetComponent<UISprite>().color = COLOR_NORMAL;
		Sprite_ButtonNext.GetComponent<BoxCollider>().enabled = true;
  }

	/// <summary>
	/// 次のボタンを押したとき
	/// </summary>
	private void onPressButtonNext(){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		setScrollTop();
		// 非表示設定
		nowRank++;
		// Next is hidden at maxRank. When the new rank equals myRank, Next stays visible but
		// grayed and unclickable, so the player can browse up to their own rank. If a rank is
		// both, the maxRank check wins.
		SetRequest((int)nowRank);

		// NEXT ボタン削除
		if (nowRank == this.maxRank) {
			Sprite_ButtonNext.SetActive (false);
		} else if (myRank == (int)nowRank) {
			Sprite_ButtonNext.GetComponent<UISprite>().color = COLOR_GRAY;
			Sprite_ButtonNext.GetComponent<BoxCollider>().enabled = false;
		}

		// BACKボタンを戻す
		if( nowRank == RANK.RANK_F ){
			// Back comes back on the first step from G to F.
			Sprite_ButtonBack.SetActive (true);
		}
  }

	/// <summary>
	/// 受領ボタンを押したとき
	/// </summary>
	/// <param name="go">Go.</param>
  private void onPressReceipt(GameObject go)
  {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
    // The row index is the name of the object three parents above the pressed button, one of "0"
    // to "9". int.Parse throws if that name is not numeric.
    int mission_id = int.Parse(go.transform.parent.transform.parent.transform.parent.name);
    PopupPanel.SetActive(true);

    SetRequestPopup(mission_id);
  }

	/// <summary>
	/// Pops up back.
	/// </summary>
  private void onPressPopupBack()
  {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
    PopupPanel.SetActive(false);
  }

	/// <summary>
	/// Pops up ok.
	/// </summary>
  private void onPressPopupOk()
  {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
    System.Collections.Hashtable param = new System.Collections.Hashtable();
    

    // The server id is the stored index plus 1, matching the +1 keys used for the tables.
    param.Add("m_request_id", (mission_id+1).ToString());
    param.Add("comment", "test");
    param.Add("restriction", restriction.ToString());
		Debug.Log ("this.restriction:" + restriction);

    // The reply is handled in CallBackRequestReceive.
    StartCoroutine(new WwwUtility().PostRequest(ApiURL.REQUEST_RECEIVE, param, CallBackRequestReceive,false,false,true));
  }

  /// <summary>
  /// 通信のCallBack>
  /// </summary>
  /// <param name="json"></param>
  /// <param name="resultCode"></param>
  private void CallBackRequestReceive(string json, string resultCode)
  {
	// 受領成功であれば
    if (resultCode == "0200")
    {
			//ボス受領後の情報
			PlayerPrefs.SetInt( "Dungeon.QuestId", new TMemberRequest().getData().m_request_id );
			// Stores the accepted request id, the member's second deck id, request-battle mode and
			// a zero start flag. Save writes them to disk before the switch to the Dungeon scene.
			PlayerPrefs.SetInt( "Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id );
			PlayerPrefs.SetInt( "Dungeon.Type", (int)Dungeon.PARTY_MODE.MODE_REQUEST_BATTLE );
			PlayerPrefs.SetInt( "Dungeon.QuestStart", 0 );
			// イベントを消さないと例えばミジュマルの情報が送られてくる
			PlayerPrefs.SetInt( "Dungeon.EventId", 0 );
			PlayerPrefs.Save();

      SceneLoader.instance.SendMessage("SwitchScene", "Dungeon");
				// The friend update is posted after the scene switch is requested. Its callback
				// takes no action on either outcome.
				StartCoroutine(new WwwUtility().PostRequest(ApiURL.FRIEND_UPDATE, null, CallBackFriendUpdate, false, true, true));
		}
		else if(resultCode == "1501")
		{
			//アクトを確認して足りなかったらpanelをSetActiveする
			PanelNoAct.SetActive(true);
			// The panel shows the member's current crystal count, so the player can decide whether
			// to recover.
			PanelNoAct.transform.FindChild ("LabelCrystal").GetComponent<UILabel> ().text = new TMemberCrystal ().getData ().num.ToString ();
			return;
		}
		else if(resultCode == "1503")
		{
			// For "1503" and "1518" the OK button is rewired to onPressErrorPopupBack, so it only
			// closes the popup. Other error codes leave the button's handler as it was.
			ErrorPopup.SetActive(true);
			// エラーの内容を生成
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "ランクが足りません";
			// ボタンのファンクションを変え閉じるだけのものに
			ErrorPopup.transform.FindChild("Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
		}
		else if( resultCode == "1516" ){
			ErrorPopup.SetActive(true);
			// エラーの内容を生成
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "メンテナンス前なので参加できません";
    }
		else if(resultCode == "1518")
		{
			ErrorPopup.SetActive(true);
			// エラーの内容を生成
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "受領中の依頼が存在します";
			// ボタンのファンクションを変え閉じるだけのものに
			ErrorPopup.transform.FindChild("Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
		}
		else
		{
			ErrorPopup.SetActive(true);
			// エラーの内容を生成
			ErrorPopup.transform.FindChild ("Sprite_PopupBG/LabelFix").GetComponent<UILabel> ().text = "ErrorCode：" + resultCode.ToString();
    }
  }

  private void CallBackFriendUpdate(string json, string resultCode)
  {
		if (resultCode != "0200") {
			return;
		}
  }

  /// <summary>
  /// 全員通知が押されたとき
  /// </summary>
  private void onPressAll()
  {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		Sprite_Button_All.GetComponent<UISprite>().spriteName = "allok_btn-hd";
		Sprite_Button_Friend.GetComponent<UISprite>().spriteName = "friendonly_btn_bl-hd";
		restriction = RESTRICTION_ALL;
	}

  /// <summary>
  /// 友達のみ通知が押されたとき
  /// </summary>
  private void onPressFriend()
  {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		Sprite_Button_All.GetComponent<UISprite>().spriteName = "allok_btn_bl-hd";
		Sprite_Button_Friend.GetComponent<UISprite>().spriteName = "friendonly_btn-hd";
		restriction = RESTRICTION_FRIEND;
	}

	/// <summary>
	/// 戻るボタンが押されたシーンが切り替わるボタン
	/// </summary>
  private void onPressBack()
  {
            // The guard stops a second press from sending another switch while a scene load is
            // already under way.
            if (!SceneLoader.instance.sceanLoaderStart)
                SceneLoader.instance.SendMessage("SwitchSubScene", "Quest");
  }

	/// <summary>
	/// エラーポップアップのOKボタンを押したとき
	/// </summary>
	private void onPressErrorPopupOk(){
		if( !SceneLoader.instance.sceanLoaderStart ){
			SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
	}

	/// <summary>
	/// エラーポップアップのBackボタンを押したとき
	/// </summary>
	private void onPressErrorPopupBack(){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		ErrorPopup.SetActive(false);
	}

	/// <summary>
	/// 回復するもの
	/// </summary>
	private void OnPressButtonToYes(){
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		// An empty parameter table is posted, and the reply goes to CallBackItemActRecovery.
		StartCoroutine(new WwwUtility().PostRequest(ApiURL.ITEM_ACT_RECOVERY, param, CallBackItemActRecovery, false,false,true));
	}

	/// <summary>
	/// 通信のCallBack>
	/// </summary>
	/// <param name="json"></param>
	/// <param name="resultCode"></param>
	private void CallBackItemActRecovery(string json, string resultCode)
	{
		GameObject obj = GameObject.Find("MenuManager");
		// On success both panels close, member data reloads, and the global navigation refreshes
		// if a MainMenuManager object exists. "1811" opens the crystal panel and does the same
		// refresh. Any other code changes nothing.
		if (resultCode == "0200") {
			PanelNoAct.SetActive (false);
			ErrorPopup.SetActive (false);
			SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
			if (obj != null) {
				MainMenuManager menuManager = obj.GetComponent<MainMenuManager> ();
				menuManager.UpdateGlobalNaviInformation ();
			}
		} else if (resultCode == "1811") {
			//確認用panelをSetActive(true)にする
			PanelCrystal.SetActive (true);
			PanelNoAct.SetActive (false);
			SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
			if (obj != null) {
				MainMenuManager menuManager = obj.GetComponent<MainMenuManager> ();
				menuManager.UpdateGlobalNaviInformation ();
			}
		}
	}

	/// <summary>
	/// クリスタルが足りないときYESを押した時にショップへ
	/// </summary>
	private void OnPressButtonToShop(){
		PanelCrystal.SetActive (false);
		SceneLoader.instance.SendMessage( "SwitchSubScene", "ShopMenu" );
	}

	/// <summary>
	/// クリスタルが足りないときCloseを押した時に閉じる
	/// </summary>
	private void OnPressButtonToClose(){
		PanelCrystal.SetActive (false);
	}

	/// <summary>
	/// NoActの画面を押した時に閉じる処理
	/// </summary>
	private void OnPressButtonToNo(){
		PanelNoAct.SetActive (false);
	}

	void OnPressButtonReward( GameObject go ){
		// ドロップ情報を開いていなかったら何もしない
		if( isRewardDetail == false ){
			return;
		}

		// SE再生
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );

		// ドロップ情報フラグを下す
		isRewardDetail = false;

		// ドロップ情報に切り替えたら
		// 左右に切り替えるボタンの表示非表示
		go.GetComponent<UISprite>().spriteName = "details_gray_btn";		// これを押したら
		go.transform.parent.FindChild( "Sprite_Reward" ).GetComponent<UISprite>().spriteName = "getitem_btn";		// こっちが表示される

		// 全てのパネルを切り替えさせる
		for( int i = 0; i < 10; i++ ){
			// The first TweenScale on each row's Detail object runs first. When it finishes it
			// calls ChangeDetail, which swaps the content and plays the second tween. The loop
			// covers the ten fixed rows.
			TweenScale tweenScale = ScrollView.transform.FindChild( i.ToString() + "/Detail" ).GetComponents<TweenScale>()[0];
			EventDelegate.Add( tweenScale.onFinished, ChangeDetail );
			tweenScale.enabled = true;
			tweenScale.ResetToBeginning();
		}
	}

	void OnPressButtonDetail( GameObject go ){
		// クエストリストを開いていなかったら何もしない
		if( isRewardDetail == true ){
			return;
		}

		// SE再生
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f, false );

		// クエストリストフラグを下す
		isRewardDetail = true;

		// クエストリストに切り替えたら
		// 左右に切り替えるボタンの表示非表示
		go.transform.parent.FindChild( "Sprite_Detail" ).GetComponent<UISprite>().spriteName = "details_btn";		// これを押したら
		go.GetComponent<UISprite>().spriteName = "getitem_gray_btn";		// こっちが表示される

		// 全てのパネルを切り替えさせる
		for( int i = 0; i < 10; i++ ){
			TweenScale tweenScale = ScrollView.transform.FindChild( i.ToString() + "/Detail" ).GetComponents<TweenScale>()[0];
			// Same two-stage flip as OnPressButtonReward, with the flag set the other way.
			EventDelegate.Add( tweenScale.onFinished, ChangeDetail );
			tweenScale.enabled = true;
			tweenScale.ResetToBeginning();
		}
	}

	public void ChangeDetail(){
		for( int i = 0; i < 10; i++ ){
			// ドロップ情報に変更
			if( isRewardDetail == true ){
				ScrollView.transform.FindChild( i.ToString() + "/Detail/QuestDetail" ).gameObject.SetActive( false );
				ScrollView.transform.FindChild( i.ToString() + "/Detail/RewardDetail" ).gameObject.SetActive( true );
			}
			// クエストリストに変更
			else{
				ScrollView.transform.FindChild( i.ToString() + "/Detail/QuestDetail" ).gameObject.SetActive( true );
				ScrollView.transform.FindChild( i.ToString() + "/Detail/RewardDetail" ).gameObject.SetActive( false );
			}

			// The second tween plays only after the content swap.
			TweenScale ts = ScrollView.transform.FindChild( i.ToString() + "/Detail" ).GetComponents<TweenScale>()[1];
			ts.enabled = true;
			ts.ResetToBeginning();
		}
	}

	/// <summary>
	/// キャンペーン表示を切り替えるために回転をスタートさせる
	/// </summary>
	void QuestCampaignRotaitionStart(){

		// 重なって開始されないようにフラグで切る
		bQuestChange = false;

		// テキストを入れる枠を半分で止める
		TweenRotation tr = QuestCampaign.transform.FindChild( "GameObject" ).GetComponent<TweenRotation>();

		// 回し始める
		tr.enabled = true;
		// Clearing bQuestChange above lets the next ChangeViewQuestCampaign call change the text
		// once more.
		tr.ResetToBeginning();
	}
	/// <summary>
	/// キャンペーン表示を切り替える
	/// </summary>
	public void ChangeViewQuestCampaign(){

		// The body runs once per rotation start; with two texts the index goes 0 → 1 → 0.
		if ( bQuestChange == false ) {
			// カウントを足してキャンペーン配列の長さを超えたら0に戻す
			questCampaignCount++;
			if( arrayQuestCampaign.Count <= questCampaignCount ){
				questCampaignCount = 0;
			}

			// テキストを入れる枠を半分で止める
			TweenRotation tr = QuestCampaign.transform.FindChild( "GameObject" ).GetComponent<TweenRotation>();

			// 回し始める
			tr.enabled = true;
			// Plays the rotation in reverse while the label text is replaced.
			tr.PlayReverse();

			// テキストを変更する
			UILabel text = QuestCampaign.transform.FindChild( "GameObject/Label" ).GetComponent<UILabel>();
			text.text = arrayQuestCampaign[questCampaignCount].ToString();

			bQuestChange = true;
		}
	}

	/// <summary>
	/// キャンペーンのテキスト配列をセット
	/// </summary>
	void ArrayCampaign(){

		// Cleared first so that calling this again does not duplicate entries.
		arrayQuestCampaign.Clear();

		Dictionary<int, m_campaigns> ht = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
		UILabel text = QuestCampaign.transform.FindChild( "GameObject/Label" ).GetComponent<UILabel>();

		// Filled through isOpenCampaign's out parameter for each open campaign.
		int effect = 1;
		// どのキャンペーンが開催中か見つける
		foreach (int key in ht.Keys) {
			switch (ht[key].type) {
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST:
				// クエスト成功ドロップ報酬
				if( Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST, out effect ) ){
					arrayQuestCampaign.Add("獲得クリア報酬" + effect + "倍中");
					// The label is set directly, so a single open campaign shows even without
					// rotation.
					text.text = "獲得クリア報酬" + effect + "倍中";
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_RAREDROP_UP_REQUEST:
				if( Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_RAREDROP_UP_REQUEST, out effect ) ){
					arrayQuestCampaign.Add("レアドロップ率" + effect + "倍中");
					text.text = "レアドロップ率" + effect + "倍中";
				}
				break;
			}
		}

		// キャンペーンが非開催なら、キャンペーン用RotaitionStartの破棄とオブジェクト非表示
		if (arrayQuestCampaign.Count <= 1) {
			// Start calls InvokeRepeating before ArrayCampaign, so this cancel stops rotation when
			// one or no text exists. With no texts the banner is hidden.
			CancelInvoke( "QuestCampaignRotaitionStart" );
			if( arrayQuestCampaign.Count == 0 ){
				QuestCampaign.SetActive( false );
			}
		} else {
			QuestCampaign.SetActive (true);
		}
	}

	/// <summary>
	/// 広告塔、お金を乗算出来るようにする
	/// </summary>
	private void setCampaignParam(){
		// The return values are ignored; the out parameters themselves become the reward
		// multipliers.
		Utility.isOpenCampaign (SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST, out paramMoney);
		Utility.isOpenCampaign (SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST, out paramFame);
	}

	/// <summary>
	/// 開始時にする処理
	/// </summary>
	void Start(){
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		//クエストボスのリストを持ってくる
		MRequestBosses _repository = new MRequestBosses();
		request_bosses = _repository.getAllData();
		//クエストリストを持ってくる
		MRequest _repository2 = new MRequest();
		requests = _repository2.getAllData();
    //最大ステージ数
    maxStage = requests.Count;
    //最大のランクを決める
    if (maxStage != 0)
    {
      // With 35 requests, (35 - 1) / 10 = 3 gives RANK_D.
      maxRank = (RANK)((maxStage-1) / MAX_BOSS_BY_RANK);
    }
    /*
     * サーバーから自分のランクを取ってくる
     * それによって今出来るクエストが達成困難なクエストか
     * あと今受けれる依頼が出来るクエストと
     * 受けれなくて達成もしてないクエストを分けれるようにさせる
     * 初期表示は出来る一個上
     */

		myRank = (new TMember().getData().rank - 1) / 3;

		// キャンペーン開催中かチェック
		setCampaignParam();

		// キャンペーン切り替え開始
		InvokeRepeating( "QuestCampaignRotaitionStart", 1.5f, 3.0f );
		
		// キャンペーンテキストをセットする
		ArrayCampaign();
    
    //受領画面をG始まりに
    nowRank = RANK.RANK_G;
    //最初にG情報を入れる
    SetRequest((int)nowRank);
    //最初はまだ押せないのでフラグを非表示にしておく
		Sprite_ButtonBack.SetActive(false);
		Debug.Log (myRank);
		Debug.Log ((int)nowRank);
		// myRank is (member rank - 1) / 3, so member rank 7 gives 2 (RANK_E). If myRank is 0, Next
		// starts grayed and disabled.
		if( myRank == (int)nowRank ){
			Sprite_ButtonNext.GetComponent<UISprite>().color = COLOR_GRAY;
			Sprite_ButtonNext.GetComponent<BoxCollider>().enabled = false;
		}

		// UIRootからmanualHeightを取得
		int height = (GameObject.Find("UI Root") ?? gameObject).GetComponent<UIRoot>().manualHeight;
		// Tmpをずらす
		Vector3 pos = Top.transform.localPosition;
		// Uses the same height offset as the quest top screen, e.g. 88 at a manualHeight of 1136.
		pos.y += (height - 960) / 2;
		Top.transform.localPosition = pos;

	}

  void Update() {

  }
}
