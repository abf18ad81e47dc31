/*
 * Shows request clear progress in two views. Start loads boss, request and clear data, then
 * derives the highest rank from the request count. It fills one row per rank in the first scroll
 * view with clear counts and percentages, and reads campaign multipliers. Pressing a rank row
 * switches to the second view, where SetRequest fills ten rows for that rank and stamps the
 * cleared ones. Back and Next step between ranks, and onPressBack returns to the first view or
 * leaves for the Quest sub-scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestConfirmManager : MonoBehaviour
{
	
	/// <summary>
	/// Requests are grouped ten per rank, so rank r holds request ids r*10+1 to r*10+10.
	/// </summary>
	const int MAX_BOSS_BY_RANK = 10;
	const float TOP_SPRING_TARGET_Y = 57f;

	/// <summary>
	/// STATUS_1 is the per-rank summary view (Scroll1), and STATUS_2 is the request list of one
	/// rank (Scroll2).
	/// </summary>
	private enum STATUS
	{
		STATUS_1,
		STATUS_2,
	};
	
	private enum RANK
	{
		RANK_G,
		RANK_F,
		RANK_E,
		RANK_D,
		RANK_C,
		RANK_B,
		RANK_A,
		RANK_S,
		RANK_SS,
		RANK_SSS,
	};
	
	[SerializeField] UILabel Label_Title=null;
	[SerializeField] GameObject Scroll1=null;
	[SerializeField] GameObject Scroll2=null;
	[SerializeField] GameObject ScrollView=null;
	[SerializeField] GameObject ScrollView2=null;
	[SerializeField] GameObject	Sprite_ButtonBack=null;
	[SerializeField] GameObject Sprite_ButtonNext=null;
	[SerializeField] UILabel LabelQuestClearCount=null;
	
	private RANK nowRank;
	
	Dictionary<int, m_request_bosses> request_bosses = null;		//すれちがいマスターデータボス依頼情報
	Dictionary<int, m_requests> requests=null; //クエストリスト
	Dictionary<int, t_member_request_clears> AllQuestClearList = null;		//クリア済みの依頼

	/// <summary>
	/// Campaign multipliers. A value of 1 shows rewards without the red multiplier suffix.
	/// </summary>
	int paramMoney=1;
	int paramFame=1;
	
	private STATUS status = QuestConfirmManager.STATUS.STATUS_1;//表示状態

	SUJAtlasCacheManager atlasManager;				//アトラスキャッシュ管理

	private int maxStage=0;		//全依頼数
	private RANK maxRank;		//最高ランク

	// ランク
	private string GetRank( RANK rank )
	{
	    switch( rank )
		{
	case RANK.RANK_G: return "G";
	case RANK.RANK_F: return "F";
	case RANK.RANK_E: return "E";
	case RANK.RANK_D: return "D";
	case RANK.RANK_C: return "C";
	case RANK.RANK_B: return "B";
	case RANK.RANK_A: return "A";
	case RANK.RANK_S: return "S";
	case RANK.RANK_SS: return "SS";
	case RANK.RANK_SSS: return "SSS";
	default: return null;
	}
	
	}
	
	/// <summary>
	/// Steps one rank down and hides Back at rank 0. Next is shown again when the step lands on
	/// maxRank-1, the first rank below the top.
	/// </summary>
	private void onPressButtonBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);
		setScrollTop ( ScrollView2 );
		nowRank--;
		SetRequest( (int)nowRank );
		if( (int)nowRank == 0 )
		{
			Sprite_ButtonBack.SetActive(false);
		}
		if( (int)nowRank == (int)maxRank-1 )
		{
			Sprite_ButtonNext.SetActive(true);
		}
	}
	
	/// <summary>
	/// Steps one rank up and sets both buttons from the new rank. For example, with maxRank D (3),
	/// stepping from E to D hides Next and shows Back.
	/// </summary>
	private void onPressButtonNext()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);
		setScrollTop ( ScrollView2 );
		nowRank++;
		SetRequest( (int)nowRank );
		if (nowRank == maxRank)
		{
			Sprite_ButtonNext.SetActive(false);
		}else{
			Sprite_ButtonNext.SetActive(true);
		}
		if( (int)nowRank == 0 )
		{
			Sprite_ButtonBack.SetActive(false);
		}else{
			Sprite_ButtonBack.SetActive(true);
		}
	}
	
	/// <summary>
	/// Sends the view back to its top by enabling its SpringPanel with a target y of 57.
	/// </summary>
	void setScrollTop( GameObject sv ){		//ScrollViewを一番上にもっていく
		SpringPanel sp = sv.transform.GetComponent<SpringPanel>();
		sp.target.y = QuestConfirmManager.TOP_SPRING_TARGET_Y;
		sp.enabled = true;
	}
	
	/// <summary>
	/// Fills rows 0-9 of ScrollView2 for one rank: row i-1 shows request j = i + rank*10, so rank 2
	/// fills requests 21 to 30. All stamps are hidden first, then each cleared request in that
	/// range shows its row's stamp again.
	/// </summary>
	private void SetRequest( int rank )
	{
		int i=0;
		int j=0;
		for( i = 1; i <= MAX_BOSS_BY_RANK; i++ )
		{
			j = i + rank * MAX_BOSS_BY_RANK;
			ScrollView2.transform.FindChild( (i-1).ToString() + "/Label_Title" ).GetComponent<UILabel>().text = requests[j].name;
			// item[0] feeds the fame label and item[1] the reward label, both with color tags.
			// When a campaign multiplier is not 1, a red "× n" suffix is appended.
			ScrollView2.transform.FindChild( (i-1).ToString() + "/Label_GetFame" ).GetComponent<UILabel>().text = paramFame != 1 ? string.Format( "[241200]{0}[-]", requests[j].item[0].item_num ) + string.Format( "[FF0000] × {0}[-]", paramFame ) : string.Format( "[241200]{0}[-]", requests[j].item[0].item_num );
			ScrollView2.transform.FindChild( (i-1).ToString() + "/Label_Reward" ).GetComponent<UILabel>().text = paramMoney != 1 ? string.Format( "[241200]{0}[-]", requests[j].item[1].item_num ) + string.Format( "[FF0000] × {0}[-]", paramMoney ) : string.Format( "[241200]{0}[-]", requests[j].item[1].item_num );
			ScrollView2.transform.FindChild( (i-1).ToString() + "/Sprite_Attribute" ).GetComponent<UISprite>().spriteName = "at_icon_0" + request_bosses[j].monster.nature_type.ToString() + "_ss";
			SetQuestIcon( ScrollView2.transform.FindChild( (i-1).ToString() + "/Sprite_Enemy" ).gameObject, j );
			ScrollView2.transform.FindChild( (i-1).ToString() + "/Sprite_Stamp" ).gameObject.SetActive(false);
		}
		if( AllQuestClearList.Count != 0 )
		{
			foreach( int key in AllQuestClearList.Keys)
			{
				if( AllQuestClearList[ key ].m_request_id > rank * MAX_BOSS_BY_RANK && AllQuestClearList[ key ].m_request_id <= (rank + 1)*MAX_BOSS_BY_RANK )
				{
					Debug.Log("this.AllQuestClearList[key].m_request_id:"+AllQuestClearList[key].m_request_id);
					// Maps a request id to its row. Id 25 gives 25%10=5, which becomes row 4. Id
					// 30 gives 0, which is replaced by 10 and becomes row 9.
					int num = AllQuestClearList[ key ].m_request_id % MAX_BOSS_BY_RANK;
					if( num == 0)
					{
						num =  MAX_BOSS_BY_RANK;
					}
					num--;
					ScrollView2.transform.FindChild( num.ToString() + "/Sprite_Stamp" ).gameObject.SetActive( true );

				}
			}
		}
	}
	
	// クエストアイコン設定
	private void SetQuestIcon( GameObject go, int questId ){
		
		// アトラスキャッシュマネージャーの取得
		if( atlasManager == null ){
			return ;
		}
		
		UISprite sprite = go.GetComponent<UISprite>();
		// Icons load through a coroutine on the cache manager. A null manager or a quest id of 0
		// leaves the sprite as it was.
		if( questId != 0 ){
			StartCoroutine( atlasManager.SetQuestIconAtlas( go, questId ) );
		}
	}
	
	/// <summary>
	/// In the summary view, asks the scene loader to switch to the Quest sub-scene unless a load is
	/// already running. In the list view, returns to the summary.
	/// </summary>
	private void onPressBack()
	{
		if( this.status == STATUS.STATUS_1 )
		{
			if (SceneLoader.instance.sceanLoaderStart == false) {

				SceneLoader.instance.SendMessage("SwitchSubScene", "Quest");  // サブmainに戻る
			}

			return;
		}else if( this.status == STATUS.STATUS_2 ){
            SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f);
            //表示情報の変更
			Scroll1.SetActive(true);
			Scroll2.SetActive(false);
			status = STATUS.STATUS_1;
			setScrollTop( ScrollView );
		}
	}
	
	private void onPressReceipt( GameObject go )
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);
		Scroll1.SetActive(false);
		Scroll2.SetActive(true);
		status = STATUS.STATUS_2;
		// The pressed row's parent name is its rank number and is parsed directly into RANK. A
		// non-numeric name makes int.Parse throw.
		nowRank = (RANK)( int.Parse( go.transform.parent.name ) );		//ScrollView1で押下したscrollviewの番号を取得
		SetRequest( (int)nowRank );
		Sprite_ButtonBack.SetActive(true);
		Sprite_ButtonNext.SetActive(true);
		if ( nowRank == RANK.RANK_G )
		{
			Sprite_ButtonBack.SetActive(false);
		}
		if ( nowRank == maxRank )
		{
			Sprite_ButtonNext.SetActive(false);
		}
		setScrollTop ( ScrollView2 );
	}
	private void setCampaignParam()
	{
		Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST , out this.paramMoney );//キャンペーンの倍率を取得
		Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST , out this.paramFame );
	}
	// Use this for initialization
	void Start ()
	{
		this.status = STATUS.STATUS_1;
		//ランクごとの依頼表示
		MRequestBosses mRequestBoss = new MRequestBosses();
       	request_bosses = mRequestBoss.getAllData();
		MRequest mRequest = new MRequest();
		requests = mRequest.getAllData();
		this.maxStage = requests.Count;						//依頼数を取得
		if( this.maxStage != 0 )
		{
			// Derives the highest rank from the request count: 35 requests give (35-1)/10 = 3,
			// which is RANK_D. With zero requests, maxRank keeps its default, RANK_G.
			maxRank = (RANK)((this.maxStage - 1)/MAX_BOSS_BY_RANK );		//最高ランクを求める(依頼数から)
		}
		if( this.AllQuestClearList == null)
		{
			// Clear data is loaded only once per instance; later Start calls keep the existing
			// dictionary.
			this.AllQuestClearList = new TMemberRequestClear().getAllData();		//QuestClearList情報取得
		}
		this.setCampaignParam();//キャンペーンのパラメータ変更
		int clear = new TMemberRequestClear().getCount();
		Label_Title.text = string.Format("依頼達成状況({0}/{1})",clear,this.maxStage);
		LabelQuestClearCount.text = clear.ToString();

		Dictionary<int, t_member_request_clears> allClear = new TMemberRequestClear().getAllData();

		// Clear counts per rank, bucketed by clear-data key. Keys 1-10 count toward rank 0, keys
		// 11-20 toward rank 1, and so on up to keys 91-100. Keys outside 1-100 are not counted.
		int[] clearCnt = new int[MAX_BOSS_BY_RANK];
		System.Array.Clear(clearCnt, 0, MAX_BOSS_BY_RANK);
		foreach( int key in allClear.Keys)
		{

			int num = key;
			Debug.Log("num:"+num);
			if( 0 < num && num <=  MAX_BOSS_BY_RANK )
			{
				clearCnt[ 0 ]++;
			}
			else if( MAX_BOSS_BY_RANK < num && num <= 20 )
			{
				clearCnt[ 1 ]++;
			}
			else if( 20 < num && num <= 30 )
			{
				clearCnt[ 2 ]++;
			}
			else if( 30 < num && num <= 40 )
			{
				clearCnt[ 3 ]++;
			}
			else if( 40 < num && num <= 50 )
			{
				clearCnt[ 4 ]++;
			}
			else if( 50 < num && num <= 60 )
			{
				clearCnt[ 5 ]++;
			}
			else if( 60 < num && num <= 70 )
			{
				clearCnt[ 6 ]++;
			}
			else if( 70 < num && num <= 80 )
			{
				clearCnt[ 7 ]++;
			}
			else if( 80 < num && num <= 90 )
			{
				clearCnt[ 8 ]++;
			}
			else if( 90 < num && num <= 100 )
			{
				clearCnt[ 9 ]++;
			}
		}

		// Activates rows 0 to maxRank. Each row's percentage is its clears over 10, so 7 clears
		// shows 70%.
		for ( int i=0; i<=(int)maxRank; i++ ) {
			ScrollView.transform.FindChild( i.ToString() ).gameObject.SetActive(true);
			ScrollView.transform.FindChild( i.ToString() + "/Label_Clear" ).GetComponent<UILabel>().text = clearCnt[ i ] + "件";

			float per =( float ) clearCnt[ i ] / MAX_BOSS_BY_RANK * 100f;
ScrollView.transform.FindChild( i.ToString() + "/Label_Percent" ).GetComponent<UILabel>().text = per.ToString()  + "%";
ScrollView.transform.FindChild( i.ToString() + "/Label_All" ).GetComponent<UILabel>().text = MAX_BOSS_BY_RANK + "件";
     	}
				
		// アトラスキャッシュマネージャーの取得
		this.atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();	
	}
	
	// Update is called once per frame
	void Update() {
		
	}
}
