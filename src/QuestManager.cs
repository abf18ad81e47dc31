/*
 * Picks which quest page to show when the scene starts, and fills the boss panel after a
 * request-battle update. Start reads the stored event id and starts the quest BGM. It then loads
 * the member's current request for that event, shifts Top for the screen height, and activates
 * TopPage when no request exists or QuestInPage when one does. RequestBattleUpdate posts a request
 * id to the server. Its callback reloads the current request and writes boss and reward data into
 * the Boss panel's children, using the atlas manager cached in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour {
	// inspector に表示するプロパティ
	[SerializeField]
	private GameObject Top;
	[SerializeField]
	private GameObject TopLeft;
	[SerializeField]
	private GameObject TopPage;
	[SerializeField]
	private GameObject Boss;
	[SerializeField]
	private GameObject QuestInPage;
	// アトラス管理クラス
	private SUJAtlasCacheManager atlasManager;
	private int eventId;

	void Start () {
		// イベントの判別をハードコーティング
		eventId = PlayerPrefs.GetInt( "Dungeon.EventId" );

		// Start has to run before CallBackRequestBattleUpdate, because that callback reads
		// atlasManager to get the enemy icon atlas.
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		// BGM再生
		SoundManager.Instance.PlayBGM( BGM_NUM.BGM_QUEST, true );

		// ミッションの情報をデータベースから持ってくる
		TMemberRequest tmr = new TMemberRequest((Dungeon.EVENT)eventId);
		t_member_requests tmember_request_data = tmr.getData();

		// UIRootからmanualHeightを取得
		int height = (GameObject.Find("UI Root") ?? gameObject).GetComponent<UIRoot>().manualHeight;
		// Tmpをずらす
		Vector3 pos = Top.transform.localPosition;
		// Integer division keeps the offset whole: a manualHeight of 1136 moves Top up by (1136 -
		// 960) / 2 = 88, and a height of 960 leaves it where it is.
		pos.y += (height - 960) / 2;
		Top.transform.localPosition = pos;

		// ミッションが存在するかを判定
		if(tmember_request_data == null){
			// ミッションが存在しない場合はTopPageを表示
			Debug.Log ("ミッションデータがない");
			TopPage.SetActive(true);
		} else{
			// ミッションが存在する場合はQuestInPageを表示
			Debug.Log ("ミッションデータがある");

			QuestInPage.SetActive(true);
		}
	}

	/// <summary>
	/// リクエストバトルの通信を行って詳細を反映させる
	/// </summary>
	private void RequestBattleUpdate(int t_member_request_id){
		// 送るハッシュテーブル
		System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
		// The request id goes to the server as a string under the "_id" key, and the reply is
		// handled in CallBackRequestBattleUpdate.
		paramTable.Add( "_id", t_member_request_id.ToString() );
		StartCoroutine(new WwwUtility().PostRequest(ApiURL.REQUEST_BATTLE_UPDATE,  paramTable, CallBackRequestBattleUpdate, false, false, false ));
	}

	/// <summary>
	/// 通信完了後のコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	/// <param name="resultCode">Result code.</param>
	private void CallBackRequestBattleUpdate( string json, string resultCode ){
		// Any result code other than "0200" leaves the Boss panel as it was.
		if( resultCode != "0200" ){
			return;
		}

		// ミッションデータの取得
		t_member_requests t_member_requests_Data = new TMemberRequest((Dungeon.EVENT)PlayerPrefs.GetInt( "Dungeon.EventId" )).getData();
		// ミッションの番号
		int mission_id = t_member_requests_Data.m_request_id;

		// リクエストボスのデータ取得
		Dictionary<int, m_request_bosses> m_request_bosses_Data = new MRequestBosses().getAllData();
		// リクエストのデータ取得
		Dictionary<int, m_requests> m_requests_Data = new MRequest().getAllData();

		// Bossのパネル

		// ボスの属性アイコン
		Boss.transform.FindChild("Sprite_Attribute").GetComponent<UISprite>().spriteName = "at_icon_0" + m_request_bosses_Data[mission_id].monster.nature_type.ToString() + "_ss";
		// 敵の画像
		Boss.transform.FindChild("Sprite_Enemy").GetComponent<UISprite>().atlas = atlasManager.GetQuestIconAtlas(m_request_bosses_Data[mission_id].id);
		// The atlas and the sprite name both come from the boss id, so they match. Both
		// dictionaries here are indexed directly by the current request's m_request_id, so a
		// missing master entry throws KeyNotFoundException.
		Boss.transform.FindChild("Sprite_Enemy").GetComponent<UISprite>().spriteName = SUJAtlasCacheManager.GetQuestIconSpriteName(m_request_bosses_Data[mission_id].id);


		// ミッション名
		Boss.transform.FindChild("Label_Title").GetComponent<UILabel>().text = m_requests_Data[mission_id].name;
		// 成功報酬額
		Boss.transform.FindChild("Label_GetFame").GetComponent<UILabel>().text = m_requests_Data[mission_id].item[0].item_num.ToString();
		// 参加報酬額
		Boss.transform.FindChild("Label_Reward").GetComponent<UILabel>().text = m_requests_Data[mission_id].item[1].item_num.ToString();
		// ボスのHP
		//       現在はマスターデータのボスの最大HPを使用
		Boss.transform.FindChild("Label_HP").GetComponent<UILabel>().text = m_request_bosses_Data[mission_id].monster.hp.ToString();
	}

  void Update () {

	}
}
