/*
 * Runs the screen for a cooperative boss request that is in progress, using the request row, the
 * helper rows and the boss data for the event stored under "Dungeon.EventId". Start reads that
 * event, shows the time left and posts BATTLE_UPDATE. Its callback chains a WATCH_UPDATE request,
 * and that callback calls UpdateInformation to build the requester row "0", the helper rows and
 * the boss panel. Update waits one second and then steps myStatus from Init to Open to Play once a
 * start callback has set Init; in Play it redraws the countdown every frame. Buttons post further
 * requests through WwwUtility.PostRequest. Each callback goes on only on result code "0200" and
 * sends other codes to popups or to the Dungeon scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestInManager : MonoBehaviour
{
	/// <summary>
	/// Y of the newest battle-log row. Older rows sit 140 lower per later entry: with three logs
	/// the first gets -310 - 140*2 = -590 and the last gets -310.
	/// </summary>
	private const float	BATTLE_LOG_BASE_POS_Y	= -310f;
	/// <summary>
	/// Vertical step between status rows. Helper n sits at y = -140*n in ScrollView, and clone i in
	/// the status popup is moved by -140*i.
	/// </summary>
	private const float	DISTANCE_Y	= -140f;
	////////////////////////////////////////////////////////////////
	// Unityオブジェクトをアタッチ
	////////////////////////////////////////////////////////////////
	[SerializeField]
	private	GameObject	Top;										// 一番上の部分
	[SerializeField]
	private	GameObject	PopupPanel;								// バトルログのポップアップのパネル
	[SerializeField]
	private	GameObject	CancelPopupPanel;						// キャンセルポップアップのパネル
	[SerializeField]
	private	GameObject	EndPopupPanel;							// 時間切れポップアップのパネル
	[SerializeField]
	private	GameObject	Boss;									// ボスのパネル
	[SerializeField]
	private	GameObject	ScrollView;								// スクロールビュー
	[SerializeField]
	private	GameObject	QuestInCooperPrefab;					// バトル中の協力者プレハブ

	[SerializeField]
	private	GameObject	PopupBattleLogScrollView;				// バトルログのスクロールビュー

	[SerializeField]
	private	GameObject	QuestInBattleLogNormalDamage;			// バトルログ通常ダメージ
	[SerializeField]
	private	GameObject	QuestInBattleLogNormalDamageOneself;	// バトルログ自身復活用
	[SerializeField]
	private	GameObject	QuestInBattleLogSkillDamage;			// バトルログスキル(ダメージ)
	[SerializeField]
	private	GameObject	QuestInBattleLogSkillDescription;		// バトルログスキル(その他のスキル)
	[SerializeField]
	private	GameObject	QuestInBattleLogSkillLeader;			// バトルログスキル(リーダーログ)
	[SerializeField]
	private	GameObject	QuestInBattleLogSkillRecovery;			// バトルログスキル(回復関連)

	[SerializeField]
	private	GameObject	PopupUserStatusScrollView;				// ステータスボタンのスクロールビュー
	[SerializeField]
	private	GameObject	UserStatus;								// ユーザーステータスのスクロールビュー
	[SerializeField]
	private	GameObject	BattleLog;								// バトルログのスクロールビュー
	[SerializeField]
	private	GameObject	SpriteButtonEscape;						// 逃げるボタン
	[SerializeField]
	private	GameObject	PanelRecovery;
	[SerializeField]
	private	GameObject	ErrorPopup;								// エラーポップアップ
	[SerializeField]
	private	GameObject	TitleBar;								// タイトルバー
	[SerializeField]
	private	GameObject	PanelCrystal;							// クリスタル不足ポップアップ
	////////////////////////////////////////////////////////////////

	private	SUJAtlasCacheManager atlasManager;
	/// <summary>
	/// Reloaded by UpdateInformation. Its id goes into every request body, and its m_request_id is
	/// what the Dungeon handoff stores.
	/// </summary>
	private t_member_requests	tmr;							// 挑んでるクエスト
	/// <summary>
	/// Found under Top in Start. Start and the Play state of Update write to it.
	/// </summary>
	private	UILabel	lavelTimer;										// 残り時間
	/// <summary>
	/// Seconds until endDatetime. Update recomputes it from the clock each frame instead of only
	/// counting it down.
	/// </summary>
	private	float	limitTime;										// 残り時間
	private	float	rebornTime;										// 復活までの時間
	/// <summary>
	/// Local end time of the request, converted from request_end_time Unix seconds in Start.
	/// </summary>
	private	System.DateTime endDatetime = new System.DateTime();	// 終了日時
	/// <summary>
	/// Name of the player's own row in ScrollView: 0 for the requester, 1 and up for helpers.
	/// onPressGo looks up "&lt;n&gt;/Reborn" with it. It stays 0 if the player matches no row.
	/// </summary>
	private	int	person_number;
	/// <summary>
	/// Player's HP from the last UpdateInformation. onPressGo uses it to choose between battle,
	/// reborn and recovery.
	/// </summary>
	private	int	my_hp;

	/// <summary>
	/// Read from PlayerPrefs in Start and cast to Dungeon.EVENT for every request URL, request-id
	/// field name and table lookup.
	/// </summary>
	private	int	eventId;

	/// <summary>
	/// Update steps only Init to Open to Play. The initial Start value is not handled there, so the
	/// screen stays idle until a start callback sets Init.
	/// </summary>
	private	enum ManagerStatus
	{
		Init = 0,
		Open,
		Play,
		Start,
	}
	private	ManagerStatus	myStatus	= ManagerStatus.Start;

	/// <summary>
	/// One-second delay set in Start. Update counts it down before any state step.
	/// </summary>
	private	float	fWait;
	/// <summary>
	/// Keeps PlayOutro to a single call even though the Open state is entered only once.
	/// </summary>
	private	bool	isShutterOpen;

	/// <summary>
	/// ステータスボタン処理
	/// </summary>
	private void	onPressUserStatus()
	{
		// Shows the status view inside the shared popup and hides the battle-log view.
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);
		PopupPanel.SetActive( true);
		UserStatus.SetActive( true);
		BattleLog.SetActive( false);
		Vector3	pos	= Vector3.zero;

		// Clones are built only the first time the popup opens. Later presses reuse them, so they
		// show the rows as they were at that first press.
		if( PopupUserStatusScrollView.transform.childCount <= 0)
		{
			for( int	i=0; i<ScrollView.transform.childCount; i++)
			{
				// Rows are looked up by the index names UpdateInformation gives them ("0", "1",
				// ...). A missing name makes .gameObject throw on the null lookup.
				GameObject	tempObject	= ScrollView.transform.FindChild( "" + i).gameObject;
				GameObject	cloneObject	= (GameObject)Instantiate( tempObject, Vector3.zero, Quaternion.identity);
				cloneObject.transform.parent		= PopupUserStatusScrollView.transform;
				cloneObject.transform.localScale	= Vector3.one;

				pos		= cloneObject.transform.localPosition;
				// Moves each clone down by 140 per index from where reparenting left it; index 2
				// moves 280 down.
				pos.y	+= DISTANCE_Y * i;
				cloneObject.transform.localPosition	= pos;

				// Points the NGUI drag component at the popup's scroll view, so dragging a clone
				// scrolls the popup and not the original list.
				cloneObject.GetComponent<UIDragScrollView>().scrollView	= PopupUserStatusScrollView.GetComponent<UIScrollView>();
			}
		}
	}

	/// <summary>
	/// バトルログボタン処理
	/// </summary>
	private void	onPressBattleLog()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);

		Hashtable	hashTable	= new Hashtable();
		// Body is the member id plus the event's request-id field (name from GetRequestIdName with
		// "t") holding tmr.id.
		hashTable.Add( "person_id", new TMember().getData().id);
		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());

		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.BATTLE_LOG), hashTable,
						CallBackRequestBattleBattleLog, false, true, true));
	}

	/// <summary>
	/// バトルログ取得リクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestBattleBattleLog( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Only "0200" fills the log. Every other code is handled below and returns before the
		// popup opens.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1602")
			{	// それぞれのバトル画面に飛ばす
				// The request is already in battle: writes the quest id, raid party deck and mode
				// to PlayerPrefs and saves them before switching to Dungeon. The same block
				// appears in the other callbacks.
				PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
				PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
				PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
				PlayerPrefs.Save();

				SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
			}
			else if( resultCode == "1607")
			{	// 期限切れポップアップ
				// Expired request: the end popup's OK goes to QuestResult.
				EndPopupPanel.SetActive( true);
			}
			else if( resultCode == "1612")
			{	// 報酬獲得済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1612";
			}
			else if( resultCode == "1613")
			{	// 失敗済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1613";
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				// Any other code is shown as "ErrorCode：" plus the code in LabelFix.
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
		    }
			return;
		}

		// Opens the shared popup on its battle-log view.
		PopupPanel.SetActive( true);
		UserStatus.SetActive( false);
		BattleLog.SetActive( true);

		// The response is expected to be an object whose "logs" entry is a list of dictionaries.
		IDictionary	dic			= (IDictionary)MiniJSON.Json.Deserialize( json);
		IList		itemList	= (IList)dic[ "logs"];

		// Master tables loaded on each call: MSkill for type 1 entries and MEquipSkill for type 2
		// leader entries.
		Dictionary< int, m_skills>	skills			= new MSkill().getAllData();
		Dictionary< int, m_equip_skills>	eSkills = new MEquipSkill().getAllData();

		GameObject	objectPrefab	= null;
		// Counts down the entries still after the current one and sets each row's height.
		int		cntList				= itemList.Count;

		Vector3			pos	= Vector3.zero;
		UISprite		equipSprite		= null;
		int				m_unit_id		= 0;
		GameObject		faceObj 		= null;

		// コンテンツを削除
		foreach( Transform t in PopupBattleLogScrollView.transform)
		{
			// Clears the rows of any earlier press. Unity's Destroy takes effect at the end of the
			// frame, so old rows stay in the hierarchy while the new ones are added.
			Destroy( t.gameObject);
        }

		foreach( IDictionary item in itemList)
		{
			// Decremented before any check, so an entry that is skipped still uses up its slot.
			cntList--;
			// An entry without "type" ends the loop, and later entries are ignored.
			if( item[ "type"] == null)
			{	// 最後のバトルログが終わった
				break;
			}

			// 0 is a normal hit, 1 a skill branched on its m_skills type, 2 a leader skill from
			// the equip-skill table. Other values create no row. int.Parse throws on text that is
			// not an integer.
			switch( int.Parse( item[ "type"].ToString()))
			{
			// 通常ダメージ
			case 0:
				objectPrefab	= (GameObject)Instantiate( QuestInBattleLogNormalDamage, Vector3.zero, Quaternion.identity);
				objectPrefab.transform.parent		= PopupBattleLogScrollView.transform;
				
				pos			= objectPrefab.transform.localPosition;
				// Example: with five logs the second entry has cntList 3 and gets y = -310 - 420 =
				// -730.
				pos.y		= BATTLE_LOG_BASE_POS_Y - 140 * cntList;
				objectPrefab.transform.localPosition	= pos;
				objectPrefab.transform.localScale		= Vector3.one;
				
				// コンボ
				objectPrefab.transform.FindChild( "Label_Combo").GetComponent<UILabel>().text	= string.Format( "{0}コンボ", item[ "combo"]);
				
				// ダメージ
				objectPrefab.transform.FindChild( "Label_Damage").GetComponent<UILabel>().text	= string.Format( "{0}のダメージを与えた", item[ "damage"]);
				
				// モンスター名
				objectPrefab.transform.FindChild( "Label_MonsterName").GetComponent<UILabel>().text	= string.Format( "{0}に", item[ "monster_name"]);
				
				// ユーザー名
				objectPrefab.transform.FindChild( "Label_Name").GetComponent<UILabel>().text	= item[ "member_name"].ToString();
				
				// ユニットフェイス画像
				m_unit_id		= int.Parse( item[ "leader_m_unit_id"].ToString());
				faceObj		= objectPrefab.transform.FindChild( "Sprite_Unitface").gameObject;
				// The face sprite is filled in later by a coroutine on the atlas cache manager.
				StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, m_unit_id));
				
				// 時間計算
				System.DateTime time = System.DateTime.Now;
				// Shown time is now minus elapsed_time seconds, formatted by the local culture. At
				// 12:00:00 an elapsed_time of 90 shows 11:58:30.
				time = time.AddSeconds(double.Parse(item["elapsed_time"].ToString()) * -1);
				objectPrefab.transform.FindChild("Label_Time").GetComponent<UILabel>().text = time.ToLongTimeString();
				Debug.Log("time.ToLongTimeString():" + time.ToLongTimeString());
				Debug.Log("time:" + time);
				Debug.Log("time.ToLongTimeString():" + int.Parse(item["elapsed_time"].ToString()));
				break;
				
			// スキル
			case 1:
				// The skill id must be a key in the MSkill table, or the indexer throws
				// KeyNotFoundException. Skill types outside 1 to 9 add no row.
				switch( skills[ int.Parse( item[ "skill_id"].ToString())].type)
				{
				// ダメージ
				case 1:
				// Types 1 and 9 share the damage prefab, which shows the amount and the skill
				// name.
				case 9:		// バフ
					objectPrefab	= (GameObject)Instantiate( QuestInBattleLogSkillDamage, Vector3.zero, Quaternion.identity);
					objectPrefab.transform.parent		= PopupBattleLogScrollView.transform;
					
					pos			= objectPrefab.transform.localPosition;
					pos.y		= BATTLE_LOG_BASE_POS_Y - 140 * cntList;
					objectPrefab.transform.localPosition	= pos;
					objectPrefab.transform.localScale		= Vector3.one;
					
					// ユーザー名
					objectPrefab.transform.FindChild( "Label_Name").GetComponent<UILabel>().text	= item[ "member_name"].ToString();
					
					// ダメージ
					objectPrefab.transform.FindChild( "Label_Damage").GetComponent<UILabel>().text	= string.Format( "{0}のダメージを与えた", item[ "damage"]);

					// スキル名
					objectPrefab.transform.FindChild( "Label_SkillName").GetComponent<UILabel>().text	= string.Format( "{0}　発動！", skills[ int.Parse( item[ "skill_id"].ToString())].name);

					// ユニットフェイス画像
					m_unit_id		= int.Parse( item[ "leader_m_unit_id"].ToString());
					faceObj		= objectPrefab.transform.FindChild( "Sprite_Unitface").gameObject;
					StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, m_unit_id));
					break;
					
				// 回復
				case 2:
					objectPrefab	= (GameObject)Instantiate( QuestInBattleLogSkillRecovery, Vector3.zero, Quaternion.identity);
					objectPrefab.transform.parent		= PopupBattleLogScrollView.transform;
					
					pos			= objectPrefab.transform.localPosition;
					pos.y		= BATTLE_LOG_BASE_POS_Y - 140 * cntList;
					objectPrefab.transform.localPosition	= pos;
					objectPrefab.transform.localScale		= Vector3.one;
					
					// ユーザー名
					objectPrefab.transform.FindChild( "Label_Name").GetComponent<UILabel>().text	= item[ "member_name"].ToString();
					
					// ダメージ
					objectPrefab.transform.FindChild( "Label_Damage").GetComponent<UILabel>().text	= string.Format( "HPが{0}回復", item[ "damage"]);
					
					// スキル名
					objectPrefab.transform.FindChild( "Label_SkillName").GetComponent<UILabel>().text	= string.Format( "{0}　発動！", skills[ int.Parse( item[ "skill_id"].ToString())].name);
					
					// ユニットフェイス画像
					m_unit_id		= int.Parse( item[ "leader_m_unit_id"].ToString());
					faceObj		= objectPrefab.transform.FindChild( "Sprite_Unitface").gameObject;
					StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, m_unit_id));
					break;
					
				// その他スキル
				case 3:					// 単体デバフ攻撃
				case 4:					// 広域デバフ攻撃
				case 5:					// 単体デバフ
				case 6:					// 広域デバフ
				case 7:					// レアリティ検索バフ
				case 8:					// コスト検索バフ
					// Types 3 to 8 use the description prefab, which shows the skill's description
					// text in place of an amount.
					objectPrefab	= (GameObject)Instantiate( QuestInBattleLogSkillDescription, Vector3.zero, Quaternion.identity);
					objectPrefab.transform.parent		= PopupBattleLogScrollView.transform;
					
					pos			= objectPrefab.transform.localPosition;
					pos.y		= BATTLE_LOG_BASE_POS_Y - 140 * cntList;
					objectPrefab.transform.localPosition	= pos;
					objectPrefab.transform.localScale		= Vector3.one;
					
					// ユーザー名
					objectPrefab.transform.FindChild( "Label_Name").GetComponent<UILabel>().text	= item[ "member_name"].ToString();
					
					// スキル名
					objectPrefab.transform.FindChild( "Label_SkillName").GetComponent<UILabel>().text	= string.Format( "{0}　発動！",	skills[ int.Parse( item[ "skill_id"].ToString())].name);
					
					// 説明
					objectPrefab.transform.FindChild( "Label_Description").GetComponent<UILabel>().text	= skills[ int.Parse( item[ "skill_id"].ToString())].description;
					
					// ユニットフェイス画像
					m_unit_id		= int.Parse( item[ "leader_m_unit_id"].ToString());
					faceObj		= objectPrefab.transform.FindChild( "Sprite_Unitface").gameObject;
					StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, m_unit_id));
					break;
				}
				// Leaves the outer switch after the inner skill-type switch.
				break;

			// リーダースキル
			case 2:
				// Leader-skill rows take name and description from the equip-skill table, keyed by
				// the same "skill_id" field.
				objectPrefab	= (GameObject)Instantiate( QuestInBattleLogSkillLeader, Vector3.zero, Quaternion.identity);
				objectPrefab.transform.parent		= PopupBattleLogScrollView.transform;

				pos			= objectPrefab.transform.localPosition;
				pos.y		= BATTLE_LOG_BASE_POS_Y - 140 * cntList;
				objectPrefab.transform.localPosition	= pos;
				objectPrefab.transform.localScale		= Vector3.one;

				// ユーザー名
				objectPrefab.transform.FindChild( "Label_Name").GetComponent<UILabel>().text	= item[ "member_name"].ToString();

				// スキル名
				objectPrefab.transform.FindChild( "Label_SkillName").GetComponent<UILabel>().text	= string.Format( "{0}　発動！",	eSkills[ int.Parse( item[ "skill_id"].ToString())].name);

				// 説明
				objectPrefab.transform.FindChild( "Label_Description").GetComponent<UILabel>().text	= eSkills[ int.Parse( item[ "skill_id"].ToString())].description;

				// ユニットフェイス画像
				m_unit_id		= int.Parse( item[ "leader_m_unit_id"].ToString());
				faceObj		= objectPrefab.transform.FindChild( "Sprite_Unitface").gameObject;
				StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, m_unit_id));
				break;
			}
		}
	}

	/// <summary>
	/// ポップアップOK処理
	/// </summary>
	private void	onPressBattleLogPopupWindowOk()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);
		// Closes the whole popup, whichever view was showing.
		PopupPanel.SetActive( false);
	}

	/// <summary>
	/// 撤退ボタン処理
	/// </summary>
	private void	onPressEscape()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);
		// Only asks for confirmation. The cancel request is sent by onPressEscapeYes.
		CancelPopupPanel.SetActive( true);
	}
	
	/// <summary>
	/// Sends the CANCEL request for the current request id. Success goes back to HomeMenu.
	/// </summary>
	private void	onPressEscapeYes()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);

		Hashtable	hashTable	= new Hashtable();
		hashTable.Add( "person_id", new TMember().getData().id);
		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());

		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.CANCEL), hashTable,
						CallBackRequestCancel, false, false, true));
	}
	/// <summary>
	/// キャンセルリクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestCancel( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Codes 1526 and 1509 set a message in LabelTitle and rewire the popup's OK to
		// onPressErrorPopupBack, so OK just closes it. Other codes write only the code and leave
		// the OK handler as it is.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1526")
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelTitle").GetComponent<UILabel>().text	= "既に協力者が存在するので\nキャンセルできません";
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName	= "onPressErrorPopupBack";
			}
			else if( resultCode == "1509")
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelTitle").GetComponent<UILabel>().text	= "あなたは討伐戦の依頼者ではありません。";
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName	= "onPressErrorPopupBack";
			}
			else
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelTitle").GetComponent<UILabel>().text	= resultCode.ToString();
			}
			return;
		}

		// The switch is skipped while SceneLoader's sceanLoaderStart flag is set.
		if( !SceneLoader.instance.sceanLoaderStart)
		{
			SceneLoader.instance.SendMessage( "SwitchSubScene", "HomeMenu");
		}
	}

	private void	onPressEscapeNo()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		CancelPopupPanel.SetActive( false);
	}
	
	/// <summary>
	/// 期限切れの確認OK
	/// </summary>
	private void	onPressEndPopupOk()
	{
		// Sound and switch to QuestResult happen only when the loader flag is clear.
		if( !SceneLoader.instance.sceanLoaderStart)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);
			SceneLoader.instance.SendMessage( "SwitchScene", "QuestResult");
		}
	}

	/// <summary>
	/// 移動ボタン処理
	/// </summary>
	private void	onPressGo()
	{
		// Own row's Reborn child. A visible Reborn means the revive countdown is still running.
		GameObject		rebornObj	= this.ScrollView.transform.FindChild( person_number + "/Reborn").gameObject;

		Debug.Log( "HP:" + my_hp);
		// Positive HP goes straight to battle. At 0 or below, a hidden Reborn sends BATTLE_REBORN,
		// and a visible one opens the paid recovery panel.
		if( my_hp > 0)
		{
			SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK);

			PlayerPrefs.SetInt("Dungeon.QuestId", new TMemberRequest((Dungeon.EVENT)eventId).getData().m_request_id);
			PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
			PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
			PlayerPrefs.Save();

			SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
		}
		else if( !rebornObj.activeSelf)
		{
			// バトルアップデート
			Hashtable	hashTable	= new Hashtable();

			hashTable.Add( "person_id", new TMember().getData().id);
			hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());

			// 討伐戦のリクエストを作成
			StartCoroutine( new WwwUtility().PostRequest(
							BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.BATTLE_REBORN), hashTable,
							CallBackRequestBattleReborn, false, false, true));
		}
		else
		{
			// Shows the current crystal count. The panel's Yes and No buttons call
			// onPressRecoveryYes and onPressRecoveryNo.
			PanelRecovery.SetActive( true);
			PanelRecovery.transform.FindChild( "LabelCrystal").GetComponent<UILabel>().text	= new TMemberCrystal().getData().num.ToString();
		}
	}

	public	void	onPressRecoveryYes()
	{
		// Posts HP_RECOVERY. On success the chain is HP_RECOVERY, then BATTLE_UPDATE, then
		// WATCH_UPDATE, then UpdateInformation.
		PanelRecovery.SetActive( false);

		// バトルアップデート
		Hashtable	hashTable	= new Hashtable();
		
		hashTable.Add( "person_id", new TMember().getData().id);
		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());
		
		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.HP_RECOVERY), hashTable,
						CallBackRequestHpRecovery, false, false, true));
	}
	
	/// <summary>
	/// HP回復リクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestHpRecovery( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// 1523 and 1507 both hand off to Dungeon like a success would. 1521 opens the crystal
		// shortage panel, whose OK leads to ShopMenu.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1523")
			{	// それぞれのバトル画面に飛ばす
				PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
				PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
				PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
				PlayerPrefs.Save();

				SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
			}
			else if( resultCode == "1521")
			{	// クリスタル不足
				PanelCrystal.SetActive( true);
			}
			else if( resultCode == "1507")
			{	// HPがまだ回復したてのため ほぼないので戦闘へ
				PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
				PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
				PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
				PlayerPrefs.Save();
				
				SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
		    }
			return;
		}

		// 回復分の更新しておく
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();

		// Hides the own countdown so the next onPressGo with HP at 0 or below takes the reborn
		// route and not the recovery panel.
		GameObject	rebornObj	= ScrollView.transform.FindChild( person_number + "/Reborn").gameObject;
		rebornObj.SetActive( false);

		// バトルアップデート
		Hashtable	hashTable	= new Hashtable();
		
		hashTable.Add( "person_id", new TMember().getData().id);
		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());
		
		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.BATTLE_UPDATE), hashTable,
						CallBackRequestBattleUpdate, false, false, true));
	}
	
	/// <summary>
	/// バトル終了時の情報更新リクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestBattleUpdate( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Same code handling as the battle-log callback. On success it goes on to WATCH_UPDATE.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1602")
			{	// それぞれのバトル画面に飛ばす
				PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
				PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
				PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
				PlayerPrefs.Save();

				SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
			}
			else if( resultCode == "1607")
			{	// 期限切れポップアップ
				EndPopupPanel.SetActive( true);
			}
			else if( resultCode == "1612")
			{	// 報酬獲得済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1612";
			}
			else if( resultCode == "1613")
			{	// 失敗済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1613";
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
		    }
			return;
		}

		// バトルアップデート
		Hashtable	hashTable	= new Hashtable();
		
		hashTable.Add( "person_id", new TMember().getData().id);
		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());
		
		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.WATCH_UPDATE), hashTable,
						CallBackRequestWatchUpdate, false, false, true));
	}

	public	void	onPressRecoveryNo()
	{
		PanelRecovery.SetActive( false);
	}

	private	void	onPressCrystalOk()
	{
		// Switches to ShopMenu without checking the loader flag.
		SceneLoader.instance.SendMessage( "SwitchSubScene", "ShopMenu");
	}
	
	/// <summary>
	/// バトル終了時の情報更新のwatchリクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestWatchUpdate( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Failure shows a code in LabelFix. Success rebuilds the screen.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1512")
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1512";
			}
			else if( resultCode == "1512")
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1513";
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
		    }
			return;
		}
		
		// Rebuilds rows and boss panel once the watch update succeeds.
		UpdateInformation();
	}

	/// <summary>
	/// 挑戦でバトル画面へ飛ぶリクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestBattleReborn( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Success and code 1602 both end in the Dungeon handoff. 1618 shows a text message and
		// rewires OK to just close the popup.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1602")
			{	// それぞれのバトル画面に飛ばす
				PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
				PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
				PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
				PlayerPrefs.Save();

				SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
			}
			else if( resultCode == "1607")
			{	// 期限切れポップアップ
				EndPopupPanel.SetActive( true);
			}
			else if( resultCode == "1612")
			{	// 報酬獲得済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1612";
			}
			else if( resultCode == "1613")
			{	// 失敗済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1613";
			}
			else if( resultCode == "1618")
			{	// 復活まで時間がまだ
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "まだ復活までの時間が経過していません";
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName	= "onPressErrorPopupBack";
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
		    }
			return;
		}

		// Revive accepted: the same PlayerPrefs handoff as the 1602 path.
		PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
		PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
        PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
		PlayerPrefs.Save();

		SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
	}

	/// <summary>
	/// 情報を更新
	/// </summary>
	private void UpdateInformation()
	{
		// Reads only local data classes and sends no request. Row and boss contents depend on what
		// those classes hold at call time.
		t_members	member	= new TMember().getData();
		this.tmr	= new TMemberRequest( (Dungeon.EVENT)eventId).getData();

		// Sum of the requester's and every helper's damage. The boss panel subtracts it from the
		// monster's HP.
		int	totalDamage		= 0;

		// 戦闘者の情報を生成
		GameObject	battleObject	= ScrollView.transform.FindChild( "0").gameObject;

		GameObject	faceObj 		= battleObject.transform.FindChild( "Sprite_Unitface").gameObject;
		StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, this.tmr.leader_m_unit_id));

		// Child 0 of the face sprite is named with the member id. onPressUnit parses that name to
		// open the detail panel.
		battleObject.transform.FindChild( "Sprite_Unitface").transform.GetChild( 0).name	= this.tmr.t_member_id.ToString();

		// 装備アイコン
		GameObject		equipObj 		= battleObject.transform.FindChild( "Sprite_Equip").gameObject;
		UISprite		equipSprite		= battleObject.transform.FindChild( "Sprite_Equip").GetComponent<UISprite>();
		// The equip icon and its id name are set only for a non-zero equip id. Otherwise the child
		// keeps the name it already had.
		if( this.tmr.leader_m_equip_id != 0)
		{	// データがあれば
			StartCoroutine( this.atlasManager.SetEquipListAtlas( equipObj, this.tmr.leader_m_equip_id));

			equipObj.transform.GetChild( 0).name	= this.tmr.t_member_id.ToString();
		}

		// 名前
		UILabel			label;
		label					= battleObject.transform.FindChild( "Label_Name").GetComponent<UILabel>();
		label.text				= this.tmr.name;

		// HP
		label					= battleObject.transform.FindChild( "Label_Hp").GetComponent<UILabel>();
		label.text				= this.tmr.hp.ToString() + " / " + this.tmr.max_hp.ToString();
			
		// ダメージ
		label					= battleObject.transform.FindChild( "Label_TotalDamage").GetComponent<UILabel>();
		label.text				= this.tmr.damage.ToString();
		totalDamage				+= this.tmr.damage;

		// 合計パワー
		label					= battleObject.transform.FindChild( "Label_TotalPower").GetComponent<UILabel>();
		label.text				= this.tmr.total_power.ToString();
			
		// 復活まで
		if( this.tmr.die_date != 0)
		{
			// Revive wait is 300 seconds after die_date. Died 120 s ago gives waitTime 180, so the
			// label shows "180" and QuestInCountDown.SetDate runs.
			float	diffTime	= (float)Utility.DiffUnixTimeToNowTime( this.tmr.die_date);
			float	waitTime	= 300f - diffTime;
			// The countdown stays visible only while time remains and HP is 0 or below. Otherwise
			// Reborn is deactivated.
			if( waitTime > 0f && this.tmr.hp <= 0)
			{
				label					= battleObject.transform.FindChild( "Reborn/Label_Reborn").GetComponent<UILabel>();
				label.text				= waitTime.ToString();

				battleObject.transform.FindChild( "Reborn/Label_Reborn").GetComponent<QuestInCountDown>().SetDate();
			}
			else
			{
				battleObject.transform.FindChild( "Reborn").gameObject.SetActive( false);
			}
		}
		else
		{
			battleObject.transform.FindChild( "Reborn").gameObject.SetActive( false);
		}
			
		// 自分かどうか 自分のhpと復活時間を調べるため
		if( this.tmr.t_member_id == member.id)
		{
			this.person_number		= 0;
			this.my_hp				= this.tmr.hp;
			this.rebornTime			= this.rebornTime;
		}

		// 協力者を取得し人数分オブジェクトを生成
		Dictionary< int, t_member_request_coops>	tmrc	= new TMemberRequestCoop( (Dungeon.EVENT)eventId).getAllData();
		// The helpers' rows of the last call go; the requester's row "0" is reused.
		foreach( Transform t in ScrollView.transform)
		{
			if( t.name != "0")
				Destroy( t.gameObject);
		}
		GameObject[]	coopObjList	= new GameObject[ tmrc.Count];
		GameObject		playObject;

		// Starts at 1 because "0" is the requester. Helper 2 is named "2" and placed at y = -280,
		// which are the names onPressUserStatus and onPressGo look up.
		int	cntList	= 1;
		Vector3			pos	= Vector3.zero;
		foreach( int key in tmrc.Keys)
		{
			playObject	= (GameObject)Instantiate( QuestInCooperPrefab, Vector3.zero, Quaternion.identity);
			playObject.name						= cntList.ToString();
			playObject.transform.parent			= ScrollView.transform;

			pos			= playObject.transform.localPosition;
			pos.y		= DISTANCE_Y * cntList;
			playObject.transform.localPosition	= pos;
			playObject.transform.localScale		= Vector3.one;

			// 画像環境
			playObject.transform.FindChild( "Sprite_Unitface").GetComponent<UIButtonMessage>().target			= gameObject;
			playObject.transform.FindChild( "Sprite_Equip").GetComponent<UIButtonMessage>().target			= gameObject;

			// 自分の情報以外
			faceObj = playObject.transform.FindChild( "Sprite_Unitface").gameObject;
			StartCoroutine( this.atlasManager.SetUnitFaceAtlas( faceObj, tmrc[key].leader_m_unit_id));
			playObject.transform.FindChild( "Sprite_Unitface").transform.GetChild( 0).name	= tmrc[key].t_member_id.ToString();

			// 装備アイコン
			equipObj 	= playObject.transform.FindChild( "Sprite_Equip").gameObject;
			if( tmrc[key].leader_m_equip_id != 0)
			{	// データがあれば
				StartCoroutine( this.atlasManager.SetEquipListAtlas( equipObj, tmrc[key].leader_m_equip_id));

				equipObj.transform.GetChild( 0).name	= tmrc[key].t_member_id.ToString();
			}

			// 名前
			label					= playObject.transform.FindChild( "Label_Name").GetComponent<UILabel>();
			label.text				= tmrc[key].name;

			// HP
			label					= playObject.transform.FindChild( "Label_Hp").GetComponent<UILabel>();
			label.text				= tmrc[key].hp.ToString() + " / " + tmrc[key].max_hp.ToString();
			
			// ダメージ
			label					= playObject.transform.FindChild( "Label_TotalDamage").GetComponent<UILabel>();
			label.text				= tmrc[key].damage.ToString();
			totalDamage				+= tmrc[key].damage;

			// 合計パワー
			label					= playObject.transform.FindChild( "Label_TotalPower").GetComponent<UILabel>();
			label.text				= tmrc[key].total_power.ToString();
			
			Debug.Log( "tmrc[key].die_date:" + tmrc[key].die_date);

			// 復活まで
			if( tmrc[key].die_date != 0)
			{
				float	diffTime	= (float)Utility.DiffUnixTimeToNowTime( tmrc[key].die_date);
				// Same 300-second revive rule as the requester row.
				float	waitTime	= 300f - diffTime;
				Debug.Log("diffTime:" + diffTime);
				Debug.Log("this.rebornTime:" + this.rebornTime);
				Debug.Log("tmrc[key].hp:" + tmrc[key].hp);
				if( waitTime > 0f && tmrc[ key].hp <= 0)
				{
					label					= playObject.transform.FindChild( "Reborn/Label_Reborn").GetComponent<UILabel>();
					label.text				= waitTime.ToString();

					playObject.transform.FindChild( "Reborn/Label_Reborn").GetComponent<QuestInCountDown>().SetDate();
                }
                else
                {
					playObject.transform.FindChild( "Reborn").gameObject.SetActive( false);
                }
            }
            else
            {
				playObject.transform.FindChild( "Reborn").gameObject.SetActive( false);
            }

			// 所属(自分or協力者)
			label					= playObject.transform.FindChild( "Label_Type").GetComponent<UILabel>();
			// Fixed helper label. The requester row's Label_Type is not touched here.
			label.text				= "協力者";

			// 自分かどうか 自分のhpと復活時間を調べるため
			if( tmrc[key].t_member_id == member.id)
			{
				// The player's own helper row overrides the row-0 values when the member ids
				// match.
				this.person_number		= cntList;
				this.my_hp				= tmrc[key].hp;
				this.rebornTime			= this.rebornTime;
			}

			cntList++;
		}

		// 外部DBを読み込む
		Dictionary< int, m_requests>		mrDic	= new MRequest( (Dungeon.EVENT)eventId).getAllData();
		Dictionary< int, m_request_bosses>	mrbDic	= new MRequestBosses( (Dungeon.EVENT)eventId).getAllData();

		// ボスの情報設定
		StartCoroutine( this.atlasManager.SetQuestIconAtlas( Boss.transform.FindChild( "Sprite_Enemy").gameObject, mrDic[ tmr.m_request_id].m_request_boss_id));

		// Boss ids above 1000 hide the attribute icon. Otherwise the sprite name comes from
		// nature_type: 3 gives "at_icon_03_ss".
		if( mrDic[ tmr.m_request_id].m_request_boss_id > 1000)
		{	// 属性なし
			Boss.transform.FindChild( "Sprite_Attribute").gameObject.SetActive( false);
		}
		else
		{
			Boss.transform.FindChild( "Sprite_Attribute").GetComponent<UISprite>().spriteName	=
				"at_icon_0" + mrbDic[ mrDic[ tmr.m_request_id].m_request_boss_id].monster.nature_type.ToString() + "_ss";
		}
		Boss.transform.FindChild( "Label_Title").GetComponent<UILabel>().text			= mrDic[ tmr.m_request_id].name;
		// Needs at least two reward items: item 0 feeds Label_GetFame and item 1 feeds
		// Label_Reward.
		Boss.transform.FindChild( "Label_GetFame").GetComponent<UILabel>().text			= mrDic[ tmr.m_request_id].item[ 0].item_num.ToString();
		Boss.transform.FindChild( "Label_Reward").GetComponent<UILabel>().text			= mrDic[ tmr.m_request_id].item[ 1].item_num.ToString();
		// Example: monster HP 10000 with 2500 total damage shows "7500 / 10000" and a gauge fill
		// of 0.75.
		Boss.transform.FindChild( "Label_HP").GetComponent<UILabel>().text				= ( mrbDic[ mrDic[ tmr.m_request_id].m_request_boss_id].monster.hp - totalDamage).ToString() + " / "
																																		+ mrbDic[ mrDic[ tmr.m_request_id].m_request_boss_id].monster.hp;
		// The fill is set only while HP remains. At 0 or below the gauge keeps its earlier value.
		if( mrbDic[ mrDic[ tmr.m_request_id].m_request_boss_id].monster.hp - totalDamage > 0)
		{
			Boss.transform.FindChild( "Sprite_HPGage").GetComponent<UISprite>().fillAmount	=
			(float)( mrbDic[ mrDic[ tmr.m_request_id].m_request_boss_id].monster.hp - totalDamage) / (float)mrbDic[ mrDic[ tmr.m_request_id].m_request_boss_id].monster.hp;
			
			// 確認用 //////
			float	test	= Boss.transform.FindChild( "Sprite_HPGage").GetComponent<UISprite>().fillAmount;
			////////////////
		}
	}

	/// <summary>
	/// バトル終了時の情報更新リクエストコールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestBattleUpdateStart( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Start-time variant. Every handled code also sets Init so Update can open the shutter;
		// 1602 leaves for Dungeon instead.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1602")
			{	// それぞれのバトル画面に飛ばす
				PlayerPrefs.SetInt("Dungeon.QuestId", this.tmr.m_request_id);
				PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
				PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.Mode.TOBATUSENN);
				PlayerPrefs.Save();

				SceneLoader.instance.SendMessage( "SwitchScene", "Dungeon");
			}
			else if( resultCode == "1607")
			{	// 期限切れポップアップ
				EndPopupPanel.SetActive( true);
				myStatus	= ManagerStatus.Init;
			}
			else if( resultCode == "1612")
			{	// 報酬獲得済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1612";
				myStatus	= ManagerStatus.Init;
			}
			else if( resultCode == "1613")
			{	// 失敗済み
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1613";
				myStatus	= ManagerStatus.Init;
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
				myStatus	= ManagerStatus.Init;
		    }
			return;
		}

		// バトルアップデート
		Hashtable	hashTable	= new Hashtable();
		
		// Unlike the button-driven requests, this body has no person_id.
		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());
		
		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.WATCH_UPDATE), hashTable,
						CallBackRequestWatchUpdateStart, false, true, true));
	}
	
	/// <summary>
	/// バトル終了時の情報更新のwatchリクエスト(スタート時)コールバック
	/// </summary>
	/// <param name="json">Json.</param>
	private void CallBackRequestWatchUpdateStart( string json, string resultCode)
	{
		// 結果コードを取得し判定
		resultCode	= BattleUtility.GetResultCode( resultCode);
		// Every branch, success included, sets Init so the shutter opens even after a failure.
		if( resultCode != "0200")
		{
			// エラー処理
			if( resultCode == "1512")
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1512";
				myStatus	= ManagerStatus.Init;
			}
			else if( resultCode == "1512")
			{
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：1513";
				myStatus	= ManagerStatus.Init;
			}
		    else
		    {
				ErrorPopup.SetActive( true);
				ErrorPopup.transform.FindChild( "Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text	= "ErrorCode：" + resultCode.ToString();
				myStatus	= ManagerStatus.Init;
		    }
			return;
		}
		
		UpdateInformation();

		Dictionary< int, t_member_request_coops>	tmrc	= new TMemberRequestCoop( (Dungeon.EVENT)eventId).getAllData();
		Debug.Log( "tmrc.Count:" + tmrc.Count);
		// The escape button is hidden as soon as any helper exists and is not shown again here.
		if( tmrc.Count != 0)
		{
			SpriteButtonEscape.SetActive( false);
		}
		myStatus	= ManagerStatus.Init;
	}

	/// <summary>
	/// エラー時ポップアップOK処理
	/// </summary>
	private void	onPressErrorPopupOk()
	{
		if( !SceneLoader.instance.sceanLoaderStart)
		{
		   // Returns to HomeMenu unless the loader flag is set.
		   SceneLoader.instance.SendMessage( "SwitchSubScene", "HomeMenu");
		}
	}

	/// <summary>
	/// 戻るボタン処理
	/// </summary>
	private void	onPressErrorPopupBack()
	{
		// The OK target for popups rewired by the cancel and reborn callbacks. It only closes the
		// popup.
		ErrorPopup.SetActive( false);
	}

	/// <summary>
	/// ユニットフェイス押下処理
	/// </summary>
	/// <param name="go">Go.</param>
	private void	onPressUnit( GameObject go)
	{
		int	intValue	= 0;
		// Child 0's name holds the member id written by UpdateInformation. A name that does not
		// parse does nothing.
		if( int.TryParse( go.transform.GetChild( 0).name, out intValue))
		{
			// Finds the detail panel by object name on each press.
			Detail	detail	= GameObject.Find( "PanelDetail").GetComponent<Detail>();
			detail.UnitServerDetail( intValue);
		}
	}
	
	/// <summary>
	/// 装備アイコン押下処理
	/// </summary>
	/// <param name="go">Go.</param>
	private void	onPressEquip( GameObject go)
	{
		int	intValue	= 0;
		// Same id lookup as onPressUnit, for the equip icon's child.
		if( int.TryParse( go.transform.GetChild( 0).name, out intValue))
		{
			Detail	detail	= GameObject.Find( "PanelDetail").GetComponent<Detail>();
			detail.EquipServerDetail( intValue);
		}
	}

	// Use this for initialization
	void Start ()
	{
		// GetInt returns 0 when the key is missing.
		eventId					= PlayerPrefs.GetInt("Dungeon.EventId");
		this.tmr	= new TMemberRequest((Dungeon.EVENT)eventId).getData();

		// 残り時間を設定
		lavelTimer	=  Top.transform.FindChild( "Label_Time").GetComponent<UILabel>();

		int			limit		= this.tmr.request_end_time;
		// request_end_time is read as Unix seconds from 1970-01-01 and converted to local time.
		endDatetime				= new System.DateTime(1970,1,1).AddSeconds(limit).ToLocalTime();

		System.DateTime	now		= System.DateTime.Now;
		System.TimeSpan span	= endDatetime - now;

		// Negative once the request has ended. Start's label then shows the floored negative
		// parts.
		limitTime				= (float)span.TotalSeconds;

		// 時間を表示
		lavelTimer.text			= string.Format( "{0:00}:{1:00}:{2:00}", System.Math.Floor( limitTime / 3600), System.Math.Floor( limitTime / 60 % 60), System.Math.Floor( limitTime % 60));

		// 画面の高さを取得
		int	manualHeight	= ( GameObject.Find( "UI Root") ?? gameObject).transform.GetComponent<UIRoot>().manualHeight;

		// トップオブジェクトの位置を調整
		Vector3	pos		= Top.transform.localPosition;
		// Integer division halves the extra height: manualHeight 1136 moves Top up by 88.
		pos.y			+= (manualHeight - 960) / 2;
		Top.transform.localPosition		= pos;

		// タイトルバーの位置を調整
		pos				= TitleBar.transform.localPosition;
		pos.y			+= (manualHeight - 960) / 2;
		TitleBar.transform.localPosition	= pos;

		// atlasManagerを取得
		atlasManager							= GameObject.Find( "SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

		// バトルアップデート
		Hashtable	hashTable	= new Hashtable();

		hashTable.Add( BattleUtility.GetRequestIdName( (Dungeon.EVENT)eventId, "t"), this.tmr.id.ToString());

		// 討伐戦のリクエストを作成
		StartCoroutine( new WwwUtility().PostRequest(
						BattleUtility.GetRequestUrl( (Dungeon.EVENT)eventId, BattleUtility.REQ_TYPE.BATTLE_UPDATE), hashTable,
						CallBackRequestBattleUpdateStart, false, true, true));

		// Update does nothing else until this second has passed.
		fWait	= 1f;
	}

	// Update is called once per frame
	void Update ()
	{
		if( fWait > 0f)
		{
			fWait	-= Time.deltaTime;
		}
		else
		{
			// Init is set only by the start callbacks. Each state lasts one frame until Play.
			if( myStatus == ManagerStatus.Init)
			{
				myStatus	= ManagerStatus.Open;
			}
			else if( myStatus == ManagerStatus.Open)
			{
				myStatus	= ManagerStatus.Play;

				if( !isShutterOpen)
				{
					// Plays the scene loader's outro once on entering Play.
					GameObject.Find( "SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
					isShutterOpen	= true;
				}
			}
			else if( myStatus == ManagerStatus.Play)
			{
				System.DateTime	now		= System.DateTime.Now;
				System.TimeSpan	span	= endDatetime - now;

				// Derived from the wall clock each frame, so a paused app shows the right time on
				// return.
				limitTime		= (float)span.TotalSeconds;
				if( limitTime > 0f)
				{
					limitTime	-= Time.deltaTime;
				}


				if( limitTime > 0f)
				{
					lavelTimer.text			= string.Format( "{0:00}:{1:00}:{2:00}", System.Math.Floor( limitTime / 3600), System.Math.Floor( limitTime / 60 % 60), System.Math.Floor( limitTime % 60));
				}
				else
				{
					// At zero or below the label switches to a fixed text and the end popup opens
					// if it is not already open. The state stays Play, so this check runs every
					// frame.
					lavelTimer.text			= "期限切れ";

					if( !this.EndPopupPanel.activeSelf)
					{
						this.EndPopupPanel.SetActive( true);
					}
				}
			}
		}
	}
}
