/*
 * Builds a scrollable list of event requests for the current event and lets the player receive one
 * of them. initialize must run first: it reads the event and campaign ids from PlayerPrefs, loads
 * boss, request and emergency data, filters requests into requests_view, reads the reward
 * multipliers and campaign banners, and then calls SetRequest to create one row per viewed
 * request. A row's receive button opens a popup filled by SetRequestPopup. The popup's OK posts
 * the choice with the current restriction, and CallBackRequestReceive either shows an error panel
 * or stores dungeon settings and switches scene. Other handlers flip rows between quest and reward
 * detail and rotate the campaign banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// QuestEventReceiveManager
/// </summary>
public class QuestEventReceiveManager : MonoBehaviour
{
	[SerializeField]
	public GameObject ScrollView;
	[SerializeField]
	private GameObject Sprite_ButtonBack;
	[SerializeField]
	private GameObject Sprite_ButtonNext;
	[SerializeField]
	private UILabel Lavel_Title;
	[SerializeField]
	private GameObject PopupPanel;
	[SerializeField]
	private GameObject Sprite_Button_All;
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
	[SerializeField]
	private GameObject EventQuestPrefab;
	[SerializeField]
	private GameObject QuestCampaign;

	[SerializeField]
	private UIAtlas itemAtlas;

	private UnityEngine.Color COLOR_GRAY	= new UnityEngine.Color(  0.5f,  0.5f,  0.5f, 1.0f );
	private UnityEngine.Color COLOR_NORMAL	= new UnityEngine.Color(  1.0f,  1.0f,  1.0f, 1.0f );

	//マルチレイド情報
	private Dictionary<int, m_request_bosses> request_bosses;
	/// <summary>
	/// Holds all requests of the event, keyed by request id. SetRequestPopup reads entries back by
	/// id, and SetRequest names each row by its position in this dictionary's enumeration.
	/// </summary>
	private Dictionary<int,m_requests> requests;
	/// <summary>
	/// Holds the subset of requests that gets a row. It is filled in initialize and is also walked
	/// by the detail flip handlers.
	/// </summary>
	private Dictionary<int, m_requests> requests_view;
	private Dictionary<int, t_member_requests_emergency> request_emergency;

	private SUJAtlasCacheManager atlasManager;

	//討伐ランクのボス数の閾値 
	private const int MAX_BOSS_BY_RANK = 10;

	//ゲージのY座標の閾値 
	private const float TOP_SPRING_TARGET_Y = 57f;
	
	//挑戦者の制限 ( RESTRICTION_ALL 募集者以外全て, RESTRICTION_FRIEND フレンドのみ )
	private const int RESTRICTION_ALL = 1;
	private const int RESTRICTION_FRIEND = 2;

	//ジェット・ジェネクエストの最大のステージ数 
	private int maxStage;
	/// <summary>
	/// Index into arrayQuestCampaign of the banner text on show; ChangeViewQuestCampaign wraps it
	/// back to 0.
	/// </summary>
	private int questCampaignCount;
	
	private int myRank = 2;
	/// <summary>
	/// Sent as the restriction parameter when receiving; onPressAll and onPressFriend switch it.
	/// </summary>
	private int restriction = RESTRICTION_ALL;
	
	//面ボタン座標
	private const float DISTANCE_Y = -140f;

	/// <summary>
	/// Holds the request id minus one for the request shown in the popup.
	/// </summary>
	private int mission_id = 1;

	private System.Collections.ArrayList arrayQuestCampaign = new System.Collections.ArrayList();
	
	/// <summary>
	/// Set once the banner text has been swapped in the current rotation, so the text changes once
	/// per cycle until QuestCampaignRotaitionStart clears it.
	/// </summary>
	private bool bQuestChange;

	/// <summary>
	/// Multipliers filled by setCampaignParam; the value 1 leaves off the red " × n" suffix on
	/// reward labels.
	/// </summary>
	private int paramMoney = 1;
	private int paramFame = 1;

	private bool isRewardDetail;//戦利品の表示するか

	private int eventId;

	/// <summary>
	/// 要請を設置する
	/// </summary>
	private void SetRequest()
	{

		// The title comes from the campaign id saved in PlayerPrefs, so GetMCampaign must contain
		// that key.
		int i = PlayerPrefs.GetInt("Dungeon.CampaignId");
		Lavel_Title.text = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign()[i].name;

		// C counts every request in requests, shown or not, and becomes the row's name, so
		// onPressReceipt can pass it to SetRequestPopup as an ElementAt index. count counts only
		// shown rows and sets their spacing.
		int C = 0;
		int count=0;
		foreach( KeyValuePair<int, m_requests> kvp in requests )
		{
				// A request left out of requests_view gets no row but still advances C, which
				// keeps row names equal to enumeration positions.
				if (!requests_view.ContainsKey(kvp.Value.id))
				{
						C ++;
						continue;
				}


				int request_boss_id = kvp.Value.m_request_boss_id;

			//Prefabの参照
			GameObject Quest = (GameObject) Instantiate( EventQuestPrefab, Vector3.zero, Quaternion.identity );
			Quest.transform.parent = ScrollView.transform;
			Quest.name = C.ToString();
			Vector3 v = Quest.transform.localPosition;
			v.x = -10;
			// Rows stack downward 140 units apart: the third shown row (count 2) sits at y = -280.
			v.y = DISTANCE_Y * count;
			Quest.transform.localPosition = v;
			Quest.transform.localScale = Vector3.one;
			UIButtonMessage ButtonMessage = Quest.transform.FindChild( "Detail/QuestDetail/Sprite_ButtonReceive" ).GetComponent<UIButtonMessage>();
			// Receive button messages go to this object, where onPressReceipt handles them.
			ButtonMessage.target = this.gameObject;

			UILabel label = Quest.transform.FindChild( "Detail/QuestDetail/Label_Title" ).GetComponent<UILabel>();
			label.color =  new Color32(36,18, 0, 255);//通常フレーム枠＆内側の文字色
			string strQuestTitle = kvp.Value.name;
			//緊急依頼の場合
			if( strQuestTitle.Contains( "緊急依頼" ) )
			{
				// A title containing the emergency word gets a red NGUI color prefix, and its
				// label turns white in place of the dark brown.
				strQuestTitle=("[DC0000]"+strQuestTitle);
				label.color =  new Color32(255,255, 255, 255);//通常フレーム枠＆内側の文字色
			}
			label.text = strQuestTitle;//依頼名

			// item[0] is shown as fame and item[1] as money. With paramFame 2 and item_num 100,
			// the label reads 100 followed by a red " × 2".
			Quest.transform.FindChild( "Detail/QuestDetail/Label_GetFame" ).GetComponent<UILabel>().text = ((paramFame!=1)? string.Format( "[241200]{0}[-]", kvp.Value.item[0].item_num ) + string.Format( "[FF0000] × {0}[-]", paramFame ) : string.Format( "[241200]{0}[-]", kvp.Value.item[0].item_num ));//名声
			Quest.transform.FindChild( "Detail/QuestDetail/Label_Reward" ).GetComponent<UILabel>().text = ((paramMoney!=1)? string.Format( "[241200]{0}[-]", kvp.Value.item[1].item_num ) + string.Format("[FF0000] × {0}[-]", paramMoney) : string.Format( "[241200]{0}[-]", kvp.Value.item[1].item_num ));//魔石

			// The row was just named C under ScrollView, so this path reaches the sprites of the
			// row being built.
			UISprite sprite_first_reward = ScrollView.transform.FindChild( C.ToString() + "/Detail/RewardDetail/Sprite_First_Reward" ).GetComponent<UISprite>();
			int gift_type = kvp.Value.f_item_type;
			int gift_id = kvp.Value.f_m_item_id;
			SetSpriteReward(sprite_first_reward, gift_type, gift_id );

			UISprite sprite_first_reward1 = ScrollView.transform.FindChild( C.ToString() + "/Detail/RewardDetail/Sprite_Reward1" ).GetComponent<UISprite>();
			// The three reward slots show the first three drop items of the request's boss, so
			// request_bosses must hold that boss id and its monster must list at least three
			// items.
			SetSpriteReward( sprite_first_reward1, request_bosses[request_boss_id].monster.items[0].type, request_bosses[request_boss_id].monster.items[0].id );

			UISprite sprite_first_reward2 = ScrollView.transform.FindChild( C.ToString() + "/Detail/RewardDetail/Sprite_Reward2" ).GetComponent<UISprite>();
			SetSpriteReward( sprite_first_reward2, request_bosses[request_boss_id].monster.items[1].type, request_bosses[request_boss_id].monster.items[1].id );

			UISprite sprite_first_reward3 = ScrollView.transform.FindChild( C.ToString() + "/Detail/RewardDetail/Sprite_Reward3" ).GetComponent<UISprite>();
			SetSpriteReward( sprite_first_reward3, request_bosses[request_boss_id].monster.items[2].type, request_bosses[request_boss_id].monster.items[2].id );

			//属性
			Quest.transform.FindChild( "Sprite_Attribute" ).gameObject.SetActive( false );
			
			//敵画像
			UISprite sprite_enemy = Quest.transform.FindChild( "Sprite_Enemy" ).GetComponent<UISprite>();
			// The enemy image loads asynchronously through SetQuestIcon, keyed by boss id.
			SetQuestIcon( Quest.transform.FindChild( "Sprite_Enemy" ).gameObject, request_boss_id );
			
			//スタンプの有無
			if( new TMemberRequestClear((Dungeon.EVENT)eventId).getDataById(kvp.Value.id) == null )	
			{
				Quest.transform.FindChild( "Sprite_Stamp" ).gameObject.SetActive( false );
			}
			else
			{
				Quest.transform.FindChild( "Sprite_Stamp" ).gameObject.SetActive( true );
			}

			C ++;
			count++;
		}
	}
	/// <summary>
	/// Points a reward sprite at the atlas for its item type. Type 1 (unit faces) and type 2
	/// (equipment) use cached atlases looked up by item id. Types 4, 5 and 7 use itemAtlas with the
	/// type number as the sprite name, so type 5 shows sprite "5". Type 0 sets the unit face atlas
	/// with an empty sprite name, and types 3, 6 and any other value leave the sprite unchanged.
	/// </summary>
	private void SetSpriteReward(UISprite sprite,int itemType,int itemId)
	{
		switch( itemType)
		{
		case 0:
			sprite.atlas =atlasManager.GetUnitFaceAtlas(itemId);
			sprite.spriteName = string.Empty;
			break;
		case 1:
			sprite.atlas =atlasManager.GetUnitFaceAtlas(itemId);
			sprite.spriteName =SUJAtlasCacheManager.GetUnitFaceSpriteName( itemId );
			break;
		case 2:
			sprite.atlas =atlasManager.GetEquipListAtlas(itemId);
			sprite.spriteName =SUJAtlasCacheManager.GetEquipListSpriteName( itemId );
			break;
		case 3:
			break;
		case 4:
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString();
			break;
		case 5:
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString();
			break;
		case 6:
			break;
		case 7:
			sprite.atlas = itemAtlas;
			sprite.spriteName = itemType.ToString();
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// クエストのアイコンを設置する
	/// </summary>
	private void SetQuestIcon( GameObject go, int questId )
	{
		// Without the cache manager the icon is left as it is.
		if( atlasManager==null )
		{
			return;
		}

		UISprite	sprite = go.GetComponent<UISprite>();

		// An id of 0 leaves the icon unchanged. Otherwise a coroutine sets the atlas, so the icon
		// can appear after this method returns.
		if( questId != 0 )
		{
			StartCoroutine( atlasManager.SetQuestIconAtlas( go, questId ) );
		}
	}
		
	/// <summary>
	/// i is the row name parsed as an index into requests. k is the id of the request at that
	/// position minus one, and requests are looked up as k+1.
	/// </summary>
	private void SetRequestPopup( int i )
	{
		// ElementAt walks requests in the same order SetRequest enumerated it, so i picks the
		// entry whose row was named i.
		int k = System.Linq.Enumerable.ElementAt( requests, i ).Value.id - 1;
		// mission_id keeps the request id minus one, and onPressPopupOk sends mission_id+1 as the request id.
		mission_id = k;

		PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Title" ).GetComponent<UILabel>().text = requests[k+1].name;
		PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Detail/QuestDetail/Label_GetFame" ).GetComponent<UILabel>().text = ((paramFame!=1)?  string.Format( "[241200]{0}[-]", requests[k+1].item[0].item_num ) + string.Format( "[FF0000] × {0}[-]", paramFame ):string.Format( "[241200]{0}[-]", requests[k+1].item[0].item_num ));//名声
		PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Reward" ).GetComponent<UILabel>().text = ((paramMoney!=1)? string.Format( "[241200]{0}[-]", requests[k+1].item[1].item_num ) + string.Format("[FF0000] × {0}[-]", paramMoney) :string.Format( "[241200]{0}[-]", requests[k+1].item[1].item_num ));//魔石
		
		//属性
		PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Sprite_Attribute" ).gameObject.SetActive( false );
		
		//敵画像
		UISprite sprite_enemy = PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Sprite_Enemy" ).GetComponent<UISprite>();
		// Unlike the list rows, the popup icon is set at once from the cache manager's atlas for
		// the boss id.
		UIAtlas atlas = atlasManager.GetQuestIconAtlas( requests[k+1].m_request_boss_id );
		sprite_enemy.atlas =  atlas;
		sprite_enemy.spriteName = SUJAtlasCacheManager.GetQuestIconSpriteName( requests[k+1].m_request_boss_id );
		
		string clear = string.Empty;
		// The clear status text depends on whether a clear record exists for the request id. The
		// popup stamp stays hidden either way.
		if( new TMemberRequestClear((Dungeon.EVENT)eventId).getDataById(k+1) == null )	
		{
			clear = "未クリア";
		}
		else
		{
			clear = "クリア済み";
		}
		PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Label_ClearStatus" ).GetComponent<UILabel>().text = clear;
		
		//スタンプの有無
		PopupPanel.transform.FindChild( "OptionPopUP/QuestStatus/Sprite_Stamp" ).gameObject.SetActive( false );
	}
	
	/// <summary>
	/// スクロールを上にもっていく
	/// </summary>
	private void setScrollTop()
	{
		// Setting the spring target to the top offset and enabling the SpringPanel makes it
		// animate the scroll view there; ScrollView must carry a SpringPanel.
		SpringPanel panel = ScrollView.transform.GetComponent<SpringPanel>();
		panel.target.y = TOP_SPRING_TARGET_Y;
		panel.enabled = true;
	}
	
	/// <summary>
	/// 受領ボタンを押したとき
	/// </summary>
	/// <param name="go"></param>
	private void onPressReceipt( GameObject go )
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		// The button sits at Row/Detail/QuestDetail/Sprite_ButtonReceive, so three parents up is
		// the row, whose name is SetRequest's index C. int.Parse throws if that name is not
		// numeric.
		int i = int.Parse( go.transform.parent.transform.parent.transform.parent.name );
		
		PopupPanel.SetActive( true );
		SetRequestPopup( i );
	}

	private void onPressPopupBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL, 0.0f );
		PopupPanel.SetActive( false );
	}
	

	private void onPressPopupOk()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		// The post carries a fixed comment, the chosen restriction (1 for all, 2 for friends only)
		// and the request id under the event-specific key name. mission_id+1 turns the popup's
		// stored value back into that id.
		Hashtable param = new Hashtable();
		param.Add( "comment", "test" );
		param.Add( "restriction", restriction.ToString() );
		param.Add(BattleUtility.GetRequestMasterIdName((Dungeon.EVENT)eventId), (mission_id+1).ToString());

		// The URL depends on the event id and the receive type, and the reply arrives in
		// CallBackRequestReceive.
		StartCoroutine(new WwwUtility().PostRequest( BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.RECEIVE ), param, CallBackRequestReceive, false, false, true ));
	}
	
	private void CallBackRequestReceive( string json, string resultCode )
	{
		// The result code is normalized first. Only "0200" counts as success, and each listed
		// failure code shows its own panel or message.
		resultCode = BattleUtility.GetResultCode( resultCode );

		if( resultCode != "0200" )
		{
			if( resultCode == "1501" )
			{
				//行動力不足
				PanelNoAct.SetActive( true );
				// The not-enough-act panel also shows the member's current crystal count.
				PanelNoAct.transform.FindChild( "LabelCrystal" ).GetComponent<UILabel>().text = new TMemberCrystal().getData().num.ToString();
			}
			else if( resultCode == "1503" )
			{
				//ランクが足りない
				ErrorPopup.SetActive( true );
				( ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix" ) ).GetComponent<UILabel>().text = "ランクが足りません";
				( ErrorPopup.transform.FindChild( "Sprite_PopupBG/SpriteButtonOk" ) ).GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
			}
			else if (resultCode == "1516")
			{
				//メンテナンス前なので参加できません
				ErrorPopup.SetActive( true );
				( ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix" ) ).GetComponent<UILabel>().text = "メンテナンス前なので参加できません";
			}
			else if (resultCode == "1518")
			{
				//受領中の依頼が存在します
				ErrorPopup.SetActive( true );
				( ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix" ) ).GetComponent<UILabel>().text = "受領中の依頼が存在します";
				( ErrorPopup.transform.FindChild( "Sprite_PopupBG/SpriteButtonOk" ) ).GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
			}
			else
			{
				// The fallback shows the raw code. This branch and the maintenance branch leave
				// the OK button's handler as it was last set.
				ErrorPopup.SetActive( true );
				( ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix" ) ).GetComponent<UILabel>().text = "ErrorCode：" + resultCode.ToString();
			}
		}
		else
		{
			// On success, the received request id, raid deck id, raid type, a zero start flag and
			// the event id are saved and flushed with Save before the scene switch, for the
			// dungeon scene to read.
			PlayerPrefs.SetInt( "Dungeon.QuestId", new TMemberRequest((Dungeon.EVENT)eventId).getData().m_request_id );
			PlayerPrefs.SetInt( "Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
			PlayerPrefs.SetInt( "Dungeon.Type", ( int )Dungeon.Type.RAID );
			PlayerPrefs.SetInt( "Dungeon.QuestStart", 0 );
			PlayerPrefs.SetInt( "Dungeon.EventId", eventId );
			PlayerPrefs.Save();

			// The switch is requested by a message to SceneLoader. The friend refresh is then
			// posted, and CallBackFriendUpdate handles its reply.
			SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon" );

			//フレンド情報をAPIから取ってくる
			StartCoroutine( new WwwUtility().PostRequest( "http://game-server.example/public_html/ArcanaFiling/index.php/friend/update", null, CallBackFriendUpdate, false, true, true ) );
		}
	}
	//フレンド情報取得
	private void CallBackFriendUpdate( string json, string resultCode )
	{
		// Only normalizes the result code; neither outcome changes anything here.
		resultCode = BattleUtility.GetResultCode( resultCode );

		if( resultCode != "0200" )
		{
			return;
		}
	}

	//すべてボタン
	private void onPressAll()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		// The chosen button gets its plain sprite and the other button gets its _bl sprite.
		Sprite_Button_All.GetComponent<UISprite>().spriteName = "allok_btn-hd";
		Sprite_Button_Friend.GetComponent<UISprite>().spriteName = "friendonly_btn_bl-hd";
		
		restriction = RESTRICTION_ALL;
	}
	
	//フレンドのみボタン
	private void onPressFriend()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		Sprite_Button_All.GetComponent<UISprite>().spriteName = "allok_btn_bl-hd";
		Sprite_Button_Friend.GetComponent<UISprite>().spriteName = "friendonly_btn-hd";
		
		restriction = RESTRICTION_FRIEND;
	}
	
	private void onPressBack()
	{
		// The request is dropped while SceneLoader is already switching.
		if( !SceneLoader.instance.sceanLoaderStart )
		{
			SceneLoader.instance.SendMessage( "SwitchSubScene", "Quest" );							
		}
	}
	
	//エラーポップアップの設定でOKを押したとき
	private void onPressErrorPopupOk()
	{
		// Leads to HomeMenu, and is likewise skipped while a switch is running.
		if( !SceneLoader.instance.sceanLoaderStart )
		{
			SceneLoader.instance.SendMessage( "SwitchSubScene", "HomeMenu" );							
		}
	}
	
	//エラーポップアップの設定でBackを押したとき
	private void onPressErrorPopupBack()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		ErrorPopup.SetActive( false );
	}
	
	//満タン回復ボタン
	private void OnPressButtonToYes()
	{
		// Posts an empty parameter set; CallBackItemActRecovery handles the reply.
		Hashtable param = new Hashtable();
		
		StartCoroutine( new WwwUtility().PostRequest( "http://game-server.example/public_html/ArcanaFiling/index.php/item/act_recovery", param, CallBackItemActRecovery, false, false, true ) );
	}
	
	//満タン回復ボタンのコールバック
	private void CallBackItemActRecovery( string json, string resultCode )
	{
		resultCode = BattleUtility.GetResultCode( resultCode );

		// MenuManager may be absent, so the global navigation is refreshed only when it is found.
		GameObject menuManager = GameObject.Find("MenuManager");
		if( resultCode != "0200" )
		{
			//クリスタル不足
			if( resultCode == "1811" )
			{
				// Code 1811 swaps the act panel for the crystal panel and still reloads member
				// data. Any other failure code changes nothing.
				PanelCrystal.SetActive( true );
				PanelNoAct.SetActive( false );
				SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
				
				//グローバルナビ更新
				if( menuManager != null )
				{
					MainMenuManager manager = menuManager.GetComponent<MainMenuManager>();
					manager.UpdateGlobalNaviInformation();
				}
			}
		}
		else
		{
			// Success closes both the act and error panels, reloads member data and refreshes the
			// navigation.
			PanelNoAct.SetActive( false );
			ErrorPopup.SetActive( false );
			SingletonMonoBehaviour<DataManager>.Instance.SetTMember();	
			
			//グローバルナビ更新
			if( menuManager != null )
			{
				MainMenuManager manager = menuManager.GetComponent<MainMenuManager>();
				manager.UpdateGlobalNaviInformation();
			}
		}
	}
	
	//ガチャシーンに切り替えるボタン(この変数名PanelCrystal)			
	private void OnPressButtonToShop()
	{
		// The crystal panel is closed before moving to the shop sub-scene.
		PanelCrystal.SetActive( false );	
		SceneLoader.instance.SendMessage( "SwitchSubScene", "ShopMenu" );	
	}
	
	//ガチャショップを閉じるボタン	
	private void OnPressButtonToClose()									
	{
		PanelCrystal.SetActive( false );	
	}
	
	//行動力不足でNOを押したとき
	private void OnPressButtonToNo()
	{
		PanelNoAct.SetActive( false );	
	}
	//戦利品
	private void OnPressButtonReward( GameObject go )
	{
		// Acts only while reward detail is showing, so repeated taps are ignored; it switches the
		// rows back to quest detail.
		if( !isRewardDetail )
			return;
		
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		isRewardDetail = false;
		
		go.GetComponent<UISprite>().spriteName = "details_gray_btn";
		go.transform.parent.FindChild( "Sprite_Reward" ).GetComponent<UISprite>().spriteName = "getitem_btn";
		
		foreach( KeyValuePair<int, m_requests> kvp in requests_view )
		{
			// Each viewed row is found by the name id-1, and its first TweenScale plays from the
			// start. When that tween finishes it calls ChangeDetail, which swaps the panels and
			// plays the second tween.
			var TweenScale = ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail" ).GetComponents<global::TweenScale>()[0];
			EventDelegate.Add(TweenScale.onFinished, ChangeDetail);
			TweenScale.enabled = true;
			TweenScale.ResetToBeginning();
		}
		
	}
	
	
	//詳細
	private void OnPressButtonDetail( GameObject go )
	{
		// Mirrors OnPressButtonReward: acts only while quest detail is showing, and switches the
		// rows to reward detail.
		if( isRewardDetail )
			return;
				
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );
		isRewardDetail = true;
		
		go.transform.parent.FindChild( "Sprite_Detail" ).GetComponent<UISprite>().spriteName = "details_btn";
		go.GetComponent<UISprite>().spriteName = "getitem_gray_btn";

		foreach( KeyValuePair<int, m_requests> kvp in requests_view )
		{
			var TweenScale = ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail" ).GetComponents<global::TweenScale>()[0];
			EventDelegate.Add(TweenScale.onFinished, ChangeDetail);
			TweenScale.enabled = true;
			TweenScale.ResetToBeginning();
		}
		
	}
	
	/// <summary>
	/// Runs when the first scale tween ends. It shows the panel that matches isRewardDetail in each
	/// viewed row, then plays that row's second TweenScale so the flip completes with the new panel
	/// visible. Each row's Detail must carry at least two TweenScale components.
	/// </summary>
	public void ChangeDetail()
	{
		foreach( KeyValuePair<int, m_requests> kvp in requests_view )
		{
		
			if( isRewardDetail )
			{
				ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail/QuestDetail" ).gameObject.SetActive( false );
				ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail/RewardDetail" ).gameObject.SetActive( true );
			}
			else
			{
				ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail/QuestDetail" ).gameObject.SetActive( true );
				ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail/RewardDetail" ).gameObject.SetActive( false );
			}
			
			var TweenScale = ScrollView.transform.FindChild( ( kvp.Value.id-1 ).ToString() + "/Detail" ).GetComponents<global::TweenScale>()[1];
			TweenScale.enabled = true;
			TweenScale.ResetToBeginning();
		}
		
	}

	private void Start()
	{
		
	}

	/// <summary>
	/// Must run before any button handler, since it loads all data, sets atlasManager and builds
	/// the rows. The detail and reward buttons are reset to quest detail first.
	/// </summary>
	public void initialize()
	{
		isRewardDetail = false;
		Utility.SetSprite( this.gameObject, "../Top/Scroll/Sprite_Detail", "details_gray_btn", true );
		Utility.SetSprite( this.gameObject, "../Top/Scroll/Sprite_Reward", "getitem_btn", true );
		

		eventId = PlayerPrefs.GetInt( "Dungeon.EventId" );
		
		// SetRequest's reward sprites and icons need the cache manager, so it is found before the
		// rows are built.
		atlasManager = GameObject.Find( "SUJAtlasCacheManager" ).GetComponent<SUJAtlasCacheManager>();
		MRequestBosses mRequestBoss = new MRequestBosses((Dungeon.EVENT)eventId);
		request_bosses = mRequestBoss.getAllData();	

		requests_view = new Dictionary<int, m_requests>();


		MRequest	mRequest = new MRequest((Dungeon.EVENT)eventId);
		requests = mRequest.getAllData();

		TMemberRequestEmergency tRequestEmergency = new TMemberRequestEmergency((Dungeon.EVENT)eventId);
		request_emergency = tRequestEmergency.getDataByEventId();

		// With no emergency records, only normal requests (emergency_flg 0) are shown.
		if (request_emergency.Count == 0)
		{
			//緊急依頼以外の依頼を追加
			foreach( KeyValuePair<int, m_requests> kvp in requests )
			{
				if (kvp.Value.emergency_flg == 0)
				{
					requests_view.Add(kvp.Value.id, kvp.Value);
					continue;
				}
			}
		}
		else
		{

			foreach( KeyValuePair<int, m_requests> kvp in requests )
			{
				if (kvp.Value.emergency_flg == 0)
				{
					requests_view.Add(kvp.Value.id, kvp.Value);
					continue;
				}

				// An emergency request is shown when its boss id matches one of the member's
				// emergency records. break stops after the first match so the same id is never
				// added twice, which Dictionary.Add would reject with an exception.
				foreach( KeyValuePair<int, t_member_requests_emergency> emg in request_emergency )
				{
							if (kvp.Value.m_request_boss_id == emg.Value.m_request_boss_id)
							{
									requests_view.Add(kvp.Value.id, kvp.Value);
									break;
							}
				}
			}
		}


		//クエストの最大数
		int campagnId = PlayerPrefs.GetInt("Dungeon.CampaignId");
		int brainJuiceId = (int)SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign()[campagnId].param;
		// maxStage falls back to the request count when the campaign param is zero or less, or
		// larger than the count. For example, 20 requests with param 5 give 5, and with param 0 or
		// 30 give 20.
		maxStage = ( requests.Count < brainJuiceId || brainJuiceId <= 0 )? requests.Count : brainJuiceId;


		// The multipliers are read before SetRequest so the reward labels can show them.
		setCampaignParam();

		// The rotation timer starts before ArrayCampaign so that ArrayCampaign can cancel it when
		// there are fewer than two banners. The first rotation comes after 1.5 s, then one every 3
		// s.
		InvokeRepeating( "QuestCampaignRotaitionStart", 1.5f, 3f );// use invoke to delay
		ArrayCampaign();


		SetRequest();

		//上下の反映
		int height = ( GameObject.Find( "UI Root" ) ?? this.gameObject ).GetComponent<UIRoot>().manualHeight;
		Vector3 v = Top.transform.localPosition;
		v.y += ( height - 960 ) / 2;
		Top.transform.localPosition = v;
	}
	
	private void Update()
	{
		
	}

	/// <summary>
	/// Each timer tick clears bQuestChange and plays the banner rotation forward.
	/// </summary>
	private void QuestCampaignRotaitionStart()
	{
		bQuestChange = false;	
		//クエストキャンペーンの回転処理
		TweenRotation TweenRotationCampaign = QuestCampaign.transform.FindChild( "GameObject" ).GetComponent<TweenRotation>();
		TweenRotationCampaign.enabled = true;
		TweenRotationCampaign.PlayForward();
	}
	
	/// <summary>
	/// Advances to the next banner text, wrapping at the end (with two banners: 0, 1, 0). It then
	/// plays the rotation in reverse and writes the text onto the back label. bQuestChange limits
	/// this to one change per rotation started by the timer.
	/// </summary>
	public void ChangeViewQuestCampaign()
	{
		if (!bQuestChange) 
		{
			questCampaignCount++;
			if( arrayQuestCampaign.Count <= questCampaignCount )
				questCampaignCount = 0;
			
			//回転処理
			TweenRotation TweenRotationCampaign = QuestCampaign.transform.FindChild( "GameObject" ).GetComponent<TweenRotation>();
			TweenRotationCampaign.enabled = true;
			TweenRotationCampaign.PlayReverse();	
			
			//裏面のLabel差し替え
			UILabel uiLabelQuestCampaign = QuestCampaign.transform.FindChild( "GameObject/Label" ).GetComponent<UILabel>();
			uiLabelQuestCampaign.text = arrayQuestCampaign[questCampaignCount].ToString();
			bQuestChange = true;
		}
	}
	
	//クエストキャンペーンのリスト取得
	private void ArrayCampaign()
	{
		// The list is rebuilt from scratch. Each open request campaign adds a text with its
		// multiplier, and the label is also set directly so a single banner shows without
		// rotation.
		arrayQuestCampaign.Clear();
		
		Dictionary<int, m_campaigns> campaignList = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
		
		//クエスト礼だけの処理
		bool bEx = false;
		UILabel uiLabelQuestCampaign = QuestCampaign.transform.FindChild( "GameObject/Label" ).GetComponent<UILabel>();
		
		int point=1;
		// point receives the campaign's multiplier from isOpenCampaign and goes into the text only
		// when the campaign is open.
		foreach( int Id in campaignList.Keys ) {
			switch( campaignList[Id].type )
			{
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST:

				if(Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST,out point)){
					arrayQuestCampaign.Add( string.Format("獲得クリア報酬{0}倍中", point));
					uiLabelQuestCampaign.text = string.Format("獲得クリア報酬{0}倍中", point);
				}
				break;
			case (int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_RAREDROP_UP_REQUEST:

				if (Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_RAREDROP_UP_REQUEST,out point)){
					arrayQuestCampaign.Add( string.Format("レアドロップ率{0}倍中", point));
					uiLabelQuestCampaign.text = 	string.Format("レアドロップ率{0}倍中", point);
				}
				break;
			}
		}
		// addしたキャンペーンが一つもない場合はinactiveにして、一つも増えない場合はinvoke時にキャンセル
		if( arrayQuestCampaign.Count <= 1 )
		{
			// With one banner the timer stops and its text stays; with none the banner object is
			// hidden as well.
			CancelInvoke( "QuestCampaignRotaitionStart" );
			if( arrayQuestCampaign.Count == 0 ){
				QuestCampaign.SetActive( false );
			}
			
		}
		else
		{
			QuestCampaign.SetActive( true );
		}
	}

	private void setCampaignParam()
	{
		// isOpenCampaign writes the multipliers into these fields through out, so the fields take
		// whatever value it writes, whether the campaign is open or not.
		Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST ,out this.paramMoney);
		Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST ,out this.paramFame);

	}

}
