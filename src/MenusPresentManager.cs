/*
 * Lists the player's presents one page at a time, lets the player receive one present or all of
 * them, and keeps a five-button pager in step with the current page. Start moves the edge anchors
 * to fit the screen height and requests the first page; each page reply goes to
 * CallBackPresentGetPresent, which rebuilds the scroll view rows from the JSON and redraws the
 * pager through ChangePager. The pager handlers and callbacks share m_page (counted from 1) and
 * m_maxPage, and every request sends m_page-1 as the page. Receiving stores the present id in
 * m_receive_id so the reply can find its row; closing any popup reloads the current page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
/// <summary>
/// プレゼント管理クラス
/// </summary>
public class MenusPresentManager : MonoBehaviour {
	//プレゼントの個数
	[SerializeField]
	private GameObject labelStroageCount;
	//プレゼントのプレハブ
	[SerializeField]
	private GameObject prefabPresent;
	//ScrollViewゲームオブジェクト
	[SerializeField]
	private GameObject ScrollView;
	//ページングのゲームオブジェクト
	[SerializeField]
	private GameObject m_SortButton;
	//全部受け取りポップアップ
	[SerializeField]
	private GameObject PopupAllReceive;
	//全部受け取りエラーポップアップ
	[SerializeField]
	private GameObject PopupAllReceiveError;
	//受け取りポップアップ
	[SerializeField]
	private GameObject PopupReceive;
	//受け取りエラーポップアップ
	[SerializeField]
	private GameObject PopupReceiveError;
	//もらうものがないポップアップ
	[SerializeField]
	private GameObject PopupAllReceiveNone;
	//プレゼント行のY座標の間隔
	private const float DISTANCE_Y = -180f;
	//アトラス管理クラス
	SUJAtlasCacheManager atlasManager;
	//ゲームオブジェクト
	[SerializeField]
	private GameObject Top;
	/// <summary>
	/// Start moves Top and TopLeft up, and Bottom down, by half of how far the UI height exceeds
	/// 960.
	/// </summary>
	[SerializeField]
	private GameObject TopLeft;
	[SerializeField]
	private GameObject Bottom;
	/// <summary>
	/// Shown only when the server reports zero presents, and hidden again once rows are drawn.
	/// </summary>
	[SerializeField]
	private GameObject LabelNoPresent;
	//プレゼントを取得した場合
	void CallBackPresentGetPresent(string json, string resultCode)
	{
		// Any result code other than 0200 leaves the rows, pager and count label as they were,
		// with no popup.
		if (resultCode != "0200"){
			return;
		}
		//JSONデータをハッシュ配列に変換
		var map = (IDictionary)Json.Deserialize(json);
		//メッセージの総数
		int presentCount = int.Parse(map["present_count"].ToString());
		// With no presents the old rows are cleared, but m_maxPage keeps its previous value and is
		// still used by the ChangePager call at the end.
		if(presentCount == 0){
			//プレゼントを持っていない場合はリストから削除
			childDestory(ScrollView);
			LabelNoPresent.SetActive(true);
		}
		else{
			//1ページあたりのメッセージ数
			int perPageCount = int.Parse(map["par_page_count"].ToString());
			//最大ページ数を計算
			m_maxPage = presentCount == 0 ? 1 : ((presentCount - 1) / 10) + 1;
			// The current page can pass the last page after presents are received, for example
			// page 3 when only 20 presents remain. The page steps back by one and is requested
			// again; the reply re-enters this callback, so it keeps stepping back until the page
			// fits. The return skips drawing, so the old rows stay until that reply arrives.
			if(m_maxPage < m_page){
				m_page--;
				ChangePager();
				System.Collections.Hashtable postData = new System.Collections.Hashtable();
				postData.Add("person_id",new TMember().getData().id);
				// The server counts pages from zero, so page 2 on the pager is sent as 1.
				postData.Add("page",m_page-1);
				StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/get_present",postData,CallBackPresentGetPresent,false,false,false));	
				return;
			}
			else{
				//プレゼントリストをリセット
				childDestory(ScrollView);
				//マスターデータを取得
				Dictionary<int,m_units> m_units = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList();
				//エクイップのマスターデータを取得
				Dictionary<int,m_equips> m_equips = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList();
				//アイテムのマスターデータを取得
				Dictionary<int,m_items> m_items = SingletonMonoBehaviour<DataManager>.Instance.GetMItemList();
				//メッセージ配列
				IList messages = (IList)map["presents"];
				//行数
				int rowCount = 0;
				//プレゼントの情報を格納する
				foreach(IDictionary message in messages){
					// The row is named after this id so that CallBackPresentReceive can find it
					// again with FindChild(m_receive_id).
					string present_id = message["t_present_id"].ToString();
					//プレゼントリストにボタンを追加
					GameObject present = Instantiate(prefabPresent, Vector3.zero, Quaternion.identity) as GameObject;
					present.name = present_id.ToString();
					// After parenting, only y is set and scale is reset to one; rows sit 180 units
					// apart downward, so the third row (rowCount 2) lands at y = -360.
					present.transform.parent = ScrollView.transform;
					Vector3 localPos = present.transform.localPosition;
					localPos.y = DISTANCE_Y*rowCount;
					present.transform.localPosition = localPos;
					present.transform.localScale = Vector3.one;
					//プレゼントの情報を取得
					int itemType = int.Parse(message["item_type"].ToString());
					int mItemId = int.Parse(message["m_item_id"].ToString());
					int itemNum = int.Parse(message["item_num"].ToString());
					string presentMessage = message["message"].ToString();
					System.DateTime created = Utility.FromUnixTimeLocal(long.Parse(message["created"].ToString()));
					//受け取りボタン
					GameObject buttonReceive = present.transform.FindChild( "SpriteReceive" ).gameObject;
					// The button also carries the id as its name, because onPressReceive parses
					// the pressed object's name to get the present id.
					buttonReceive.name = present_id;
					buttonReceive.GetComponent<UIButtonMessage>().target = base.gameObject;
					//アイコン
					UISprite spriteIcon = present.transform.FindChild( "SpriteIcon" ).GetComponent<UISprite>();
					//プレゼント名
					UILabel labelName = present.transform.FindChild( "LabelPresentName" ).GetComponent<UILabel>();
					//スプライト
					GameObject Sprites = present.transform.FindChild( "SpriteIcon" ).gameObject;
					//アイテム種別ごとの表示
					switch(itemType){
						case 1:
							StartCoroutine(atlasManager.SetUnitFaceAtlas(Sprites,mItemId));
							labelName.text = m_units[mItemId].name + "×" + itemNum.ToString();
							Debug.Log ("labelName.text" + labelName.text);
							break;
						case 2:
							StartCoroutine(atlasManager.SetEquipListAtlas(Sprites,mItemId));
							labelName.text = m_equips[mItemId].name + "×" + itemNum.ToString();
							break;
						case 3:
							spriteIcon.spriteName = "3";
							labelName.text = itemNum.ToString() + "名声";
							break;
						case 4:
							spriteIcon.spriteName = "2";
							labelName.text = itemNum.ToString() + "G";
							break;
						case 5:
							spriteIcon.spriteName = "1";
							labelName.text = itemNum.ToString() + "ガチャP";
							break;
						case 6:
							labelName.text = "名声" + " ×" + itemNum.ToString();
							break;
						case 7:
							spriteIcon.spriteName = "7";
							labelName.text = "クリスタル" + " ×" + itemNum.ToString() + "個";
							break;
						case 8:
							spriteIcon.spriteName = "8";
							labelName.text = "炎のマナ" + itemNum.ToString() + "(ATK:最大ダメージ)";
							break;
						case 9:
							spriteIcon.spriteName = "9";
							labelName.text = "水のマナ" + itemNum.ToString() + "(HP:最大コンボ)";
							break;
						case 10:
							spriteIcon.spriteName = "10";
							labelName.text = "土のマナ" + itemNum.ToString() + "(レア度:累計OverKill)";
							break;
						case 11:
							spriteIcon.spriteName = "11";
							labelName.text = "風のマナ" + itemNum.ToString() + "(スキルLV:累計コンボ)";
							break;
						default:break;
					}
					UILabel labelMessage = present.transform.FindChild( "LabelPresentMessage" ).GetComponent<UILabel>();
					labelMessage.text = presentMessage;
					//受け取った日時
					UILabel labelTime = present.transform.FindChild( "LabelPresentTime" ).GetComponent<UILabel>();
					// The date goes on the first line and the time on the second, from the value
					// that Utility.FromUnixTimeLocal builds out of the created seconds.
					labelTime.text = created.ToString("yyyy年MM月dd日\nHH時mm分");
					//ここまででレイアウトを完成させる
					rowCount ++;
				}
				LabelNoPresent.SetActive(false);
			}
		}
		// Runs on both the empty and the filled path. The count label shows the total number of
		// presents, not just those on this page.
		ChangePager();
		labelStroageCount.GetComponent<UILabel>().text = presentCount.ToString();
	}
	//各ページのプレゼントを受け取る
	void onPressReceive(GameObject go)
	{
		// The pressed object's name must be a numeric present id, or int.Parse throws after the
		// click sound has already played.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		postData.Add("t_present_id",go.name);
		// Only one id is kept, so a second press before the first reply arrives overwrites it and
		// the popup then copies the second row.
		m_receive_id = int.Parse(go.name);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/receive",postData,CallBackPresentReceive,false,false,true));	
	}
	//受け取ったプレゼントの結果を受け取るコールバック
	void CallBackPresentReceive(string json,string resultCode)
	{
		if( resultCode != "0200" )
		{
			// On failure the row stays in the list and only the error popup opens.
			PopupReceiveError.SetActive( true );
			return;
		}
		// The popup copies the row's atlas, sprite name and texts rather than rebuilding them from
		// data, so it shows exactly what the row shows at this moment.
		GameObject present = ScrollView.transform.FindChild(m_receive_id.ToString()).gameObject;
		PopupReceive.SetActive(true);
		UISprite spriteIcon = PopupReceive.transform.FindChild("SpriteIcon").GetComponent<UISprite>();
		UISprite spriteIconBase = present.transform.FindChild("SpriteIcon").GetComponent<UISprite>();
		Debug.Log ("spriteIconBase:" + spriteIconBase.spriteName);
		Debug.Log("spriteIconBase.atlas:" + spriteIconBase.atlas);
		spriteIcon.atlas = spriteIconBase.atlas;
		spriteIcon.spriteName = spriteIconBase.spriteName;
		UILabel labelMessage = PopupReceive.transform.FindChild("LabelPresentMessage").GetComponent<UILabel>();
		labelMessage.text = present.transform.FindChild("LabelPresentMessage").GetComponent<UILabel>().text;
		UILabel labelName = PopupReceive.transform.FindChild("LabelPresentName").GetComponent<UILabel>();
		labelName.text = present.transform.FindChild("LabelPresentName").GetComponent<UILabel>().text;
		UILabel labelTime = PopupReceive.transform.FindChild("LabelPresentTime").GetComponent<UILabel>();
		labelTime.text = present.transform.FindChild("LabelPresentTime").GetComponent<UILabel>().text;
		// Player data is reloaded and the main menu refreshed, but the list is not; the received
		// row disappears only when onPressPopupBack requests the page again.
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		UpdateMainMenu();
	}
	//子要素を削除する
	void childDestory(GameObject go)
	{
        // Destroy takes effect at the end of the frame, so removing children while enumerating the
        // transform does not disturb the loop. Old rows with the same names remain until then.
        foreach (Transform child in go.transform){
        	GameObject.Destroy(child.gameObject);
    	}
	}
	//ページ番号ボタンが押されたとき
	void onPressPage(GameObject go)
	{
		// The page comes from the button's label text; blank slots fail TryParse, so pressing them
		// does nothing.
		string page = go.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>().text;
		int n = 1;
		if(int.TryParse(page, out n)){
			//変更していないときは何もしない
			if(m_page != n){
				//変更するときは音鳴らす
				if(m_maxPage >= n){
					SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
					setScrollTop();
					// m_page is set before ChangePager so the pager highlights the new page before
					// the reply arrives.
					m_page = int.Parse(page);
					ChangePager();
					System.Collections.Hashtable postData = new System.Collections.Hashtable();
					postData.Add("person_id",new TMember().getData().id);
					postData.Add("page",m_page-1);
					StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/get_present",postData,CallBackPresentGetPresent,false,false,false));	
				}
			}
		}
	}

	//最初へ戻る
	void onPressFirstPage()
	{
		// Does nothing when already on the first page; otherwise scrolls to the top and loads page
		// 1 (sent as 0).
		if(m_page != 1){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			setScrollTop();
			m_page = 1;
			ChangePager();
			System.Collections.Hashtable postData = new System.Collections.Hashtable();
			postData.Add("person_id",new TMember().getData().id);
			postData.Add("page",m_page-1);
			StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/get_present",postData,CallBackPresentGetPresent,false,false,false));	
		}
	}
	//最後へ進む
	void onPressLastPage()
	{
		// Jumps to m_maxPage as known from the last reply and loads it, sent as m_maxPage-1.
		if(m_page != m_maxPage){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			setScrollTop();
			if(m_page != m_maxPage){
				m_page = m_maxPage;
				ChangePager();
				System.Collections.Hashtable postData = new System.Collections.Hashtable();
				postData.Add("person_id",new TMember().getData().id);
				postData.Add("page",m_page-1);
				StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/get_present",postData,CallBackPresentGetPresent,false,false,false));	
			}
		}
	}
	/// <summary>
	/// Draws the numbered buttons named 1 to 5 and the first and last buttons under m_SortButton.
	/// list_btn02-hd goes on the current page's button and on blank slots, and list_btn01-hd on the
	/// other numbered pages. The first and last buttons switch to their 02 sprites when already at
	/// that end. Pages 1 to 3, and page 4 when it is the last page, get fixed labels starting at 1.
	/// Otherwise the labels are the last five pages or a window of page-2 to page+2.
	/// </summary>
	void ChangePager()
	{
		GameObject buttonPager0 = m_SortButton.transform.FindChild("1").gameObject;
		UILabel labelPageNumBt0 = buttonPager0.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite spritePageBt0 = buttonPager0.transform.GetComponent<UISprite>();
		GameObject buttonPager1 = m_SortButton.transform.FindChild("2").gameObject;
		UILabel labelPageNumBt1 = buttonPager1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite spritePageBt1 = buttonPager1.transform.GetComponent<UISprite>();
		GameObject buttonPager2 = m_SortButton.transform.FindChild("3").gameObject;
		UILabel labelPageNumBt2 = buttonPager2.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite spritePageBt2 = buttonPager2.transform.GetComponent<UISprite>();
		GameObject buttonPager3 = m_SortButton.transform.FindChild("4").gameObject;
		UILabel labelPageNumBt3 = buttonPager3.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite spritePageBt3 = buttonPager3.transform.GetComponent<UISprite>();
		GameObject buttonPager4 = m_SortButton.transform.FindChild("5").gameObject;
		UILabel labelPageNumBt4 = buttonPager4.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
		UISprite spritePageBt4 = buttonPager4.transform.GetComponent<UISprite>();
		GameObject buttonFirstBt = m_SortButton.transform.FindChild("FirstSortButton").gameObject;
		UISprite firstPage = buttonFirstBt.GetComponent<UISprite>();
		GameObject buttonEndBt = m_SortButton.transform.FindChild("LastSortButton").gameObject;
		UISprite lastPage = buttonEndBt.GetComponent<UISprite>();
		//プレゼントが1ページの場合
		if(m_maxPage == 1){
			spritePageBt0.spriteName = "list_btn02-hd";
			spritePageBt1.spriteName = "list_btn02-hd";
			spritePageBt2.spriteName = "list_btn02-hd";
			spritePageBt3.spriteName = "list_btn02-hd";
			spritePageBt4.spriteName = "list_btn02-hd";
			firstPage.spriteName = "list_first_btn02-hd";
			lastPage.spriteName = "list_last_btn02-hd";
			labelPageNumBt0.text = "1";
			labelPageNumBt1.text = string.Empty;
			labelPageNumBt2.text = string.Empty;
			labelPageNumBt3.text = string.Empty;
			labelPageNumBt4.text = string.Empty;
		}
		else if(m_page == 1){	
			spritePageBt0.spriteName = "list_btn02-hd";
			labelPageNumBt0.text = "1";
			firstPage.spriteName = "list_first_btn02-hd";
			lastPage.spriteName = "list_last_btn-hd";
			if(m_maxPage < 5){
				spritePageBt4.spriteName = "list_btn02-hd";
				labelPageNumBt4.text = string.Empty;
				spritePageBt1.spriteName = "list_btn01-hd";
				labelPageNumBt1.text = "2";
				spritePageBt2.spriteName = "list_btn01-hd";
				labelPageNumBt2.text = "3";
				spritePageBt3.spriteName = "list_btn01-hd";
				labelPageNumBt3.text = "4";
				if(m_maxPage < 4){
					spritePageBt3.spriteName = "list_btn02-hd";
					labelPageNumBt3.text = string.Empty;
					spritePageBt1.spriteName = "list_btn01-hd";
					labelPageNumBt1.text = "2";
					spritePageBt2.spriteName = "list_btn01-hd";
					labelPageNumBt2.text = "3";
					if(m_maxPage < 3){
						spritePageBt2.spriteName = "list_btn02-hd";
						labelPageNumBt2.text = string.Empty;
						spritePageBt1.spriteName = "list_btn01-hd";
						labelPageNumBt1.text = "2";
					}
				}
			}
			else{
				spritePageBt1.spriteName = "list_btn01-hd";
				labelPageNumBt1.text = "2";
				spritePageBt2.spriteName = "list_btn01-hd";
				labelPageNumBt2.text = "3";
				spritePageBt3.spriteName = "list_btn01-hd";
				labelPageNumBt3.text = "4";
				spritePageBt4.spriteName = "list_btn01-hd";
				labelPageNumBt4.text = "5";
			}
		}
		else if(m_page == 2){
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			labelPageNumBt0.text = "1";
			spritePageBt1.spriteName = "list_btn02-hd";
			labelPageNumBt1.text = "2";
			lastPage.spriteName = "list_last_btn-hd";
			if(m_maxPage < 5){
				spritePageBt4.spriteName = "list_btn02-hd";
				labelPageNumBt4.text = string.Empty;
				spritePageBt2.spriteName = "list_btn01-hd";
				labelPageNumBt2.text = "3";
				spritePageBt3.spriteName = "list_btn01-hd";
				labelPageNumBt3.text = "4";
				if(m_maxPage < 4){
					spritePageBt3.spriteName = "list_btn02-hd";
					labelPageNumBt3.text = string.Empty;
					labelPageNumBt4.text = string.Empty;
					spritePageBt2.spriteName = "list_btn01-hd";
					labelPageNumBt2.text = "3";
					if(m_maxPage < 3){
						spritePageBt2.spriteName = "list_btn02-hd";
						labelPageNumBt2.text = string.Empty;
						lastPage.spriteName = "list_last_btn02-hd";
					}
				}
			}
			else{
				spritePageBt2.spriteName = "list_btn01-hd";
				labelPageNumBt2.text = "3";
				spritePageBt3.spriteName = "list_btn01-hd";
				labelPageNumBt3.text = "4";
				spritePageBt4.spriteName = "list_btn01-hd";
				labelPageNumBt4.text = "5";
			}
		}
		else if(m_page == 3){
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			labelPageNumBt0.text = "1";
			spritePageBt1.spriteName = "list_btn01-hd";
			labelPageNumBt1.text = "2";
			spritePageBt2.spriteName = "list_btn02-hd";
			labelPageNumBt2.text = "3";
			lastPage.spriteName = "list_last_btn-hd";
			if(m_maxPage < 5){
				spritePageBt4.spriteName = "list_btn02-hd";
				labelPageNumBt4.text = string.Empty;
				spritePageBt3.spriteName = "list_btn01-hd";
				labelPageNumBt3.text = "4";
				if(m_maxPage < 4){
					spritePageBt3.spriteName = "list_btn02-hd";
					labelPageNumBt3.text = string.Empty;
					lastPage.spriteName = "list_last_btn02-hd";
				}
			}
			else{
				spritePageBt3.spriteName = "list_btn01-hd";
				labelPageNumBt3.text = "4";
				spritePageBt4.spriteName = "list_btn01-hd";
				labelPageNumBt4.text = "5";
			}
		}
		else if(m_page == 4 && m_maxPage == m_page){
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			labelPageNumBt0.text = "1";
			spritePageBt1.spriteName = "list_btn01-hd";
			labelPageNumBt1.text = "2";
			spritePageBt2.spriteName = "list_btn01-hd";
			labelPageNumBt2.text = "3";
			spritePageBt3.spriteName = "list_btn02-hd";
			labelPageNumBt3.text = "4";
			lastPage.spriteName = "list_last_btn-hd";
			if(m_maxPage < 5){
				spritePageBt4.spriteName = "list_btn02-hd";
				labelPageNumBt4.text = string.Empty;
				lastPage.spriteName = "list_last_btn02-hd";
			}
			else{
				spritePageBt4.spriteName = "list_btn01-hd";
				labelPageNumBt4.text = "5";
			}
		}
		else if(m_page == m_maxPage){
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			spritePageBt1.spriteName = "list_btn01-hd";
			spritePageBt2.spriteName = "list_btn01-hd";
			spritePageBt3.spriteName = "list_btn01-hd";
			spritePageBt4.spriteName = "list_btn02-hd";
			labelPageNumBt0.text = (m_maxPage - 4).ToString();
			labelPageNumBt1.text = (m_maxPage - 3).ToString();
			labelPageNumBt2.text = (m_maxPage - 2).ToString();
			labelPageNumBt3.text = (m_maxPage - 1).ToString();
			labelPageNumBt4.text = (m_maxPage).ToString();
			lastPage.spriteName = "list_last_btn02-hd";
		}
		else if(m_page == m_maxPage-1){
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			spritePageBt1.spriteName = "list_btn01-hd";
			spritePageBt2.spriteName = "list_btn01-hd";
			spritePageBt3.spriteName = "list_btn02-hd";
			spritePageBt4.spriteName = "list_btn01-hd";
			labelPageNumBt0.text = (m_maxPage - 4).ToString();
			labelPageNumBt1.text = (m_maxPage - 3).ToString();
			labelPageNumBt2.text = (m_maxPage - 2).ToString();
			labelPageNumBt3.text = (m_maxPage - 1).ToString();
			labelPageNumBt4.text = (m_maxPage).ToString();
		}
		else if(m_page == m_maxPage-2){
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			spritePageBt1.spriteName = "list_btn01-hd";
			spritePageBt2.spriteName = "list_btn02-hd";
			spritePageBt3.spriteName = "list_btn01-hd";
			spritePageBt4.spriteName = "list_btn01-hd";
			labelPageNumBt0.text = (m_maxPage - 4).ToString();
			labelPageNumBt1.text = (m_maxPage - 3).ToString();
			labelPageNumBt2.text = (m_maxPage - 2).ToString();
			labelPageNumBt3.text = (m_maxPage - 1).ToString();
			labelPageNumBt4.text = (m_maxPage).ToString();
		}
		else {
			firstPage.spriteName = "list_first_btn-hd";
			spritePageBt0.spriteName = "list_btn01-hd";
			spritePageBt1.spriteName = "list_btn01-hd";
			spritePageBt2.spriteName = "list_btn02-hd";
			spritePageBt3.spriteName = "list_btn01-hd";
			spritePageBt4.spriteName = "list_btn01-hd";
			labelPageNumBt0.text = (m_page - 2).ToString();
			labelPageNumBt1.text = (m_page - 1).ToString();
			labelPageNumBt2.text = (m_page).ToString();
			labelPageNumBt3.text = (m_page + 1).ToString();
			labelPageNumBt4.text = (m_page + 2).ToString();
		}
	}
	//スクロールを最上にセットする
	void setScrollTop(){
		// Expects a SpringPanel on ScrollView. Setting its target y to 20 and enabling it springs
		// the list back to the top.
		SpringPanel springPanel = ScrollView.transform.GetComponent<SpringPanel>();
		springPanel.target.y = 20f;
		springPanel.enabled = true;
	}
	/// <summary>
	/// Current page, counted from 1; every request sends this value minus one.
	/// </summary>
	private int m_page = 1;
	private int m_maxPage = 1;
	/// <summary>
	/// Id of the present last sent for receiving; CallBackPresentReceive uses it to find the row.
	/// </summary>
	private int m_receive_id = 1;
	//全部受け取るボタンが押下されたとき
	void onPressReceiveAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		postData.Add("person_id",new TMember().getData().id);
		// Receive-all sends the current page as well as the person id, using the same zero-based
		// page as the list requests.
		postData.Add("page",m_page-1);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/receive_all",postData,CallBackPresentReceiveAll,false,false,true));	
	}
	//すべてのプレゼントを受け取ったとき
	void CallBackPresentReceiveAll(string json,string resultCode)
	{
		//全部受け取れるものがなかったら
		if ( resultCode == "2004" ){
			// Code 2004 opens the nothing-to-receive popup and returns without reloading player
			// data.
			PopupAllReceiveNone.SetActive( true );
			return;
		}
		if ( resultCode != "0200" ){
			// Every other code except 0200 reuses the single-receive error popup.
			PopupReceiveError.SetActive( true );
			return;
		}
		//JSONデータをハッシュ配列に変換
		var map = (IDictionary)Json.Deserialize(json);
		//プレゼントの数
		string receiveCount = map["receive_count"].ToString();
		// A missing unreceives entry, or one that is not a dictionary, becomes null here and
		// counts as a full success. A non-null entry with a count other than "0" shows the partial
		// popup, and with "0" shows the error popup. Player data is refreshed in all three cases.
		IDictionary unreceives = map["unreceives"] as IDictionary;
		Debug.Log("unreceives:" + unreceives);
		Debug.Log("receiveCount:" + receiveCount);
		if( unreceives == null){
			PopupAllReceive.SetActive(true);
			PopupAllReceive.transform.FindChild("LabelReceiveCount").GetComponent<UILabel>().text = receiveCount;
		}
		else if(unreceives != null && receiveCount != "0"){
			PopupAllReceiveError.SetActive(true);
			PopupAllReceiveError.transform.FindChild("LabelReceiveCount").GetComponent<UILabel>().text = receiveCount;
		}
		else{
			PopupReceiveError.SetActive(true);
		}
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		UpdateMainMenu();
	}
	//ポップアップ
	void onPressPopupBack()
	{
		// Closing hides all five popups at once, whichever one was open, then reloads the current
		// page. This is how received rows leave the list, and it also lets the callback step back
		// a page if the page is now empty.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		PopupAllReceive.SetActive(false);
		PopupAllReceiveError.SetActive(false);
		PopupReceive.SetActive(false);
		PopupReceiveError.SetActive(false);
		PopupAllReceiveNone.SetActive(false);
		setScrollTop();
		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		postData.Add("person_id",new TMember().getData().id);
		postData.Add("page",m_page-1);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/get_present",postData,CallBackPresentGetPresent,false,false,false));	
	}
	//メインメニューシーンのNEWを更新
	void UpdateMainMenu()
	{
		// The refresh happens only when an object named MenuManager exists in the scene; otherwise
		// nothing is updated.
		GameObject refGameObject = GameObject.Find("MenuManager");
		if( refGameObject != null ) 
		{
			MainMenuManager scriptMainMenuManager = refGameObject.GetComponent<MainMenuManager>();
			scriptMainMenuManager.UpdateGlobalNaviInformation();
		}
	}
	// Use this for initialization
	void Start () {
		// A SUJAtlasCacheManager object must exist before rows of item type 1 or 2 are drawn. If
		// no UI Root object is found, this object itself must carry a UIRoot.
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		int ss = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;
		Vector3 pos;
		pos = Top.transform.localPosition;
		// Integer division: a height of 1136 moves the anchors by 88, 1137 also gives 88, and a
		// height below 960 moves them the other way.
		pos.y += (ss-960)/2;
		Top.transform.localPosition = pos;
		pos = TopLeft.transform.localPosition;
		pos.y += (ss-960)/2;
		TopLeft.transform.localPosition = pos;
		pos = Bottom.transform.localPosition;
		pos.y -= (ss-960)/2;
		Bottom.transform.localPosition = pos;
		// The two-argument constructor also sets z to 0, and y is fixed at 25 whatever it was
		// before.
		ScrollView.transform.transform.localPosition = new Vector3(ScrollView.transform.transform.localPosition.x, 25f);
		m_page = 1;
		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		postData.Add("person_id",new TMember().getData().id);
		postData.Add("page",m_page-1);
		StartCoroutine(new WwwUtility().PostRequest("http://game.example/api/index.php/present/get_present",postData,CallBackPresentGetPresent,false,false,false));	
	}
	
	/// <summary>
	/// Seconds to wait before the loading screen's outro is played.
	/// </summary>
	float fWait = 1.0f;
	// Update is called once per frame
	void Update () {
		if( fWait > 0 ){
			// Counts down each frame; on the first frame it reaches zero or below, the outro runs
			// once, and setting fWait to 0 stops later frames from repeating it.
			if(( fWait -= Time.deltaTime) > 0 ) return;
			GameObject go = GameObject.Find ("SceneLoader");
			LoadingCardManager lcm = go.GetComponent<LoadingCardManager>();
			lcm.PlayOutro();
			fWait = 0;
		}
	}
}
