/*
 * Runs a step-by-step tutorial dialogue and reports when it is finished. Start splits the text
 * asset into one five-line speech per entry of m_bSpeaker and shows step 0. Each onPressBG call
 * advances one step: it cross-fades navi sprites, replaces the speech and replays the bubble
 * tween, and on flagged steps it turns the bubble to the other speaker. The End methods record a
 * tutorial as done and post a mission-clear request; CallBackMissionClear then returns to the main
 * menu or hides this object and shows the gacha panel.
 */
using UnityEngine;
using System.Collections;

using System.IO;

public class TutorialManager : MonoBehaviour
{

	// ふきだしパターン番号(並び変更可能)
	[SerializeField]
	int[] m_NaviPattern = new int[0];
	// ふきだしパターン番号(並び変更可能)
	[SerializeField]
	int[] m_TutoNaviPattern = new int[0];

	// 話す相手(並び変更可能)
	[SerializeField]
	bool[] m_bSpeaker = new bool[0];

	// ナビキャラの画像ベース名称
	[SerializeField] string NaviSpriteName = "navi00";
	
	// ナビキャラの画像ベース名称
	[SerializeField] string TutoNaviSpriteName = "navi00";

	// 共通部位(ほぼ変更不要)
	const int DEPTH_BACK = 1100;
	const int DEPTH_FRONT = 1200;
	[SerializeField] GameObject m_NaviBack;
	[SerializeField] GameObject m_NaviFront;
	[SerializeField] GameObject m_TutoNaviBack;
	[SerializeField] GameObject m_TutoNaviFront;
	[SerializeField] GameObject m_Hukidashi;

	// セリフ記述テキストファイル
	[SerializeField]
	TextAsset textAsset;
	string[] strSerif;

	
	private int m_CountPattern;
	private UILabel labelSerif;
	private TweenScale ts;
	private UISprite sprNavi;
	private UISprite sprTutoNavi;
	
	// ボタンの表示リスト
	[SerializeField] GameObject ButtonList;
	
	// ふきだしループ制御
	Quaternion qua = Quaternion.identity;
	
	// 正しくないナビの色
	Color gray = new Color( 0.5f, 0.5f, 0.5f, 1.0f );

	Color white = new Color( 1.0f, 1.0f, 1.0f, 1.0f );

	// ガチャチュートリアル終了
	public void EndGachaTutorial()
	{
		// チュートリアルを終了にする
		new TTutorial().insert( 2, 1 );

		// ミッションクリアのチェックをする
		Hashtable param = new Hashtable();
		param.Add("person_id", new TMember().getData().id.ToString());
		param.Add("m_mission_id", 4.ToString());
		// The request runs as a coroutine on this component, so the callback arrives only while
		// this object stays active.
		StartCoroutine(
			new WwwUtility().PostRequest(
				"http://game-server.example/public_html/ArcanaFiling/index.php/mission/clear"
			,	param
			,   (json, resultCode)=>
				{
					// チュートリアルコールバック
					CallBackMissionClear( json, resultCode );
				}
		));
	}
	
	// クエストチュートリアル終了
	public void EndQuestTutorial()
	{
		// チュートリアルを終了にする
		new TTutorial().insert( 4, 1 );
		
		// ミッションクリアのチェックをする
		Hashtable param = new Hashtable();
		param.Add("person_id", new TMember().getData().id.ToString());
		param.Add("m_mission_id", 17.ToString());
		StartCoroutine(
			new WwwUtility().PostRequest(
				"http://game-server.example/public_html/ArcanaFiling/index.php/mission/clear"
			,param
			,   (json, resultCode)=>
		      	{
					// チュートリアルコールバック
					CallBackMissionClear(json, resultCode);
				}
		));
	}
	
	// ユニットチュートリアル終了
	public void EndUnitTutorial()
	{
		// ボタンの表示、ここを一番最初にする
		// 制御が遅いので…
		if( this.ButtonList != null )
		{
			this.ButtonList.SetActive( true );
		}
		
		// チュートリアルを終了にする
		new TTutorial().insert( 3, 1 );

		// ミッションクリアのチェックをする
		Hashtable param = new Hashtable();
		param.Add("person_id", new TMember().getData().id.ToString());
		param.Add("m_mission_id", 1.ToString());
		StartCoroutine(
			new WwwUtility().PostRequest(
				"http://game-server.example/public_html/ArcanaFiling/index.php/mission/clear"
			,param
			,   (json, resultCode)=>
				{
					// チュートリアルコールバック
					CallBackMissionClear(json, resultCode);
				}
		));
	}

	
	/**
	 * チュートリアル結果コールバック
	 */
	private void CallBackMissionClear(string json, string resultCode )
	{
		// Any result other than the string "0200" switches to the main menu scene without hiding
		// this object.
		if( resultCode != "0200" )
		{
			// メインメニューへ
			SceneLoader.instance.SendMessage( "SwitchScene", "MainMenu" );
			return;
		}

		// 非表示
		this.gameObject.SetActive(false);

		// ヘッダーフッター表示
		GameObject.Find( "MenuManager" ).GetComponent<MainMenuManager>().VisibleHeaderFooter( true );
		
		GameObject go = GameObject.Find("MenusGachaManager");
		// ガチャパネル表示
		if( go != null ) go.GetComponent<MenusGachaManager>().SetPanel(MenusGachaManager.PanelType.Gacha);
	}
	
	
	
	// 文字切り替え
	void CrossFade( string nextSpriteName, GameObject back, GameObject front )
	{	
		// アタッチされているコンポーネントを取得しておく
		UISprite sp = front.GetComponent<UISprite>();
		UISprite spBack = back.GetComponent<UISprite>();
		
		TweenAlpha ta = front.GetComponent<TweenAlpha>();
		TweenAlpha taBack = back.GetComponent<TweenAlpha>();
	
		// フロントを透明にする
		sp.color = new Color( sp.color.r, sp.color.g, sp.color.b, 0.0f );
		
		// バックを不透明にする
		spBack.color = new Color( sp.color.r, sp.color.g, sp.color.b, 1.0f );
		// バックにフロントの画像を設定
		spBack.spriteName = sp.spriteName;
		
		// フロントを次の数字に設定
		sp.spriteName = nextSpriteName;
				
		// 表示
		m_NaviFront.SetActive(true);
		m_NaviBack.SetActive(true);
		
		// アニメーションリセット
		ta.ResetToBeginning();
		taBack.ResetToBeginning();

		// 再生
		ta.PlayForward();
		taBack.PlayForward();
		
	}	
	
	/// <summary>
	/// ボタンを陥没させた時の動作
	/// </summary>
	void onPressBG() // 変な命名規則だからって大文字にしないでください。
	{
		// 最後のパターン以外の場合だけ動作させる
		if( m_CountPattern < m_bSpeaker.Length - 1 )
		{
			// カウント
			m_CountPattern++;
			
			// ナビキャラのサムネ変更
			if( m_NaviPattern[m_CountPattern] > 0 )
			{
				// The cross-fade runs only when the number differs from the previous step's, so a
				// repeated number leaves the image untouched.
				if( m_NaviPattern[m_CountPattern] != m_NaviPattern[m_CountPattern-1] )
				{
					// クロスフェード
					CrossFade(NaviSpriteName + m_NaviPattern [m_CountPattern].ToString(), m_NaviBack, m_NaviFront );					
				}	
			}
				
			// ナビキャラのサムネ変更
			if( m_TutoNaviPattern[m_CountPattern] > 0 )
			{
				if( m_TutoNaviPattern[m_CountPattern] != m_TutoNaviPattern[m_CountPattern-1] )
				{
					// クロスフェード
					CrossFade(TutoNaviSpriteName + m_TutoNaviPattern [m_CountPattern].ToString(), m_TutoNaviBack, m_TutoNaviFront );					
				}	
			}
				
			// セリフ変更			
			labelSerif.text = strSerif [m_CountPattern];
			
			// セリフ等のトゥイーン
			ts.ResetToBeginning();
			ts.PlayForward();

			// フキダシ回転
			if( m_bSpeaker[m_CountPattern] == true )
			{
				// フキダシ回転
				qua.y += 180.0f;
				if( qua.y == 360.0f )
				{
					qua.y = 0.0f;
					
					// ナビのカラー操作
					sprNavi.color = white;
					sprTutoNavi.color = gray;
					
					// ナビの階層操作
					sprNavi.depth = DEPTH_FRONT;
					sprTutoNavi.depth = DEPTH_BACK;
				}
				else
				{
					// ナビのカラー操作
					sprNavi.color = gray;
					sprTutoNavi.color = white;	
					
					// ナビの階層操作
					sprNavi.depth = DEPTH_BACK;
					sprTutoNavi.depth = DEPTH_FRONT;
				}
				// 回転設定
				m_Hukidashi.transform.FindChild( "Sprite_Hukidashi" ).transform.localRotation = qua;
			}
		}
		else
		{
			// フェードアウト終了時
			TweenColorAll tween = transform.GetComponent<TweenColorAll>();
			// Enabling the color tween is the only exit effect; the tutorial object itself stays
			// active.
			tween.enabled = true;
			
			// 次などないので消しておく
			m_NaviBack.SetActive(false);
			m_TutoNaviBack.SetActive(false);
		}
	}

	void Start ()
	{
		strSerif =  new string[ m_bSpeaker.Length ];
		
		StringReader SR = new StringReader(textAsset.text);  // テキスト

		for( int i = 0; i < m_bSpeaker.Length; i++ )
		{
			// Each step takes exactly five lines. Past the end ReadLine gives null, which
			// concatenates as empty, so a short file yields blank lines rather than an error.
			for( int j = 0; j < 5; j++ )
			{
				strSerif[i] += SR.ReadLine() + "\n";
			}
		}

		// カウント初期化
		m_CountPattern = 0;
			
		// ナビキャラサムネ
		sprNavi = m_NaviFront.transform.GetComponent<UISprite>();
		sprNavi.spriteName = NaviSpriteName + m_NaviPattern [m_CountPattern].ToString();
		
		sprTutoNavi = m_TutoNaviFront.transform.GetComponent<UISprite>();
		sprTutoNavi.spriteName = TutoNaviSpriteName + m_TutoNaviPattern [m_CountPattern].ToString();
		
		// セリフ初期化
		labelSerif = m_Hukidashi.transform.FindChild( "Label_Serif" ).transform.GetComponent<UILabel>();
		labelSerif.text = strSerif[m_CountPattern];
						
		// セリフ等のトゥイーン
		ts = m_Hukidashi.transform.GetComponent<TweenScale>();
		
		// フキダシ初期化
		qua = m_Hukidashi.transform.FindChild( "Sprite_Hukidashi" ).transform.localRotation;
		// A flagged step 0 gets the same flip and highlighting as a flagged press.
		if( m_bSpeaker[m_CountPattern] == true )
		{
			qua.y += 180.0f;
			if( qua.y == 360.0f )
			{
				qua.y = 0.0f;
				
				// ナビのカラー操作
				sprNavi.color = white;
				sprTutoNavi.color = gray;
				
				// ナビの階層操作
				sprNavi.depth = DEPTH_FRONT;
				sprTutoNavi.depth = DEPTH_BACK;
			}
			else
			{
				// ナビのカラー操作
				sprNavi.color = gray;
				sprTutoNavi.color = white;
				
				// ナビの階層操作
				sprNavi.depth = DEPTH_BACK;
				sprTutoNavi.depth = DEPTH_FRONT;
			}

			m_Hukidashi.transform.FindChild( "Sprite_Hukidashi" ).transform.localRotation = qua;
		}	
	}
		
	void Update ()
	{
	}
}
