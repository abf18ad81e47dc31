/*
 * Shows progress for the event campaigns running now and lets the player open one to see its
 * requests. Start picks each campaign of type 4 whose start and end dates bracket the current
 * time. It caches that campaign's clear, request and boss data in the next free slot of the
 * parallel per-slot arrays, and fills one row of the first scroll view with its name, clear count,
 * percentage and capped total. Pressing a row switches to the second scroll view, where SetRequest
 * lists that slot's requests, and the back and next buttons move between slots. The status field
 * records which view is shown, and onPressBack uses it either to leave the scene or to return to
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QuestEventConfirmManager : MonoBehaviour {
	/// <summary>
	/// Reward multipliers from the active money-up and fame-up campaigns, set by setCampaignParam;
	/// at 1 the labels show the plain amount, otherwise a red "× n" is appended.
	/// </summary>
	private int paramMoney = 1;
	private int paramFame = 1;
	private enum RANK{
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
	}
	
	/// <summary>
	/// Turns a rank into its letter text; a value outside the ten named ranks falls through to
	/// null.
	/// </summary>
	private string GetRank(RANK rank){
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
		}
		return null;
	}
	
	/// <summary>
	/// Holds the slot index of the campaign whose requests are shown, stored as a RANK so it can be
	/// stepped with ++ and --.
	/// </summary>
	private RANK nowRank;
	
	private Dictionary<int, m_request_bosses> request_bosses;
	private Dictionary<int,m_requests> requests;
	private Dictionary<int, t_member_request_clears> AllQuestClearList;
	/// <summary>
	/// STATUS_1 means the campaign list (Scroll1) is showing, STATUS_2 the request list (Scroll2)
	/// of one campaign.
	/// </summary>
	private enum STATUS{ 
		STATUS_1,
		STATUS_2,
	};
	private STATUS status;
	private const int MAX_BOSS_BY_RANK = 10;
	private const int MAX_CAMPAIGNS = 10;
	
	[SerializeField] private UILabel Label_Title1;
	[SerializeField] private UILabel Label_Title2;
	[SerializeField] private GameObject Scroll1;
	[SerializeField] private GameObject Scroll2;
	[SerializeField] private GameObject ScrollView;
	[SerializeField] private GameObject ScrollView2;
	[SerializeField] private UILabel LabelQuestClearCount;  // ランク別クエスト攻略数表示

    private SUJAtlasCacheManager atlasManager;
	private int maxStage;
	private RANK maxRank;
	private int eventCnt;
	
	/// <summary>
	/// Parallel arrays indexed by slot: the same index holds one running campaign's clear data,
	/// request master, boss master, event id, name and shown request count.
	/// </summary>
	private Dictionary<int, t_member_request_clears>[] member_request_clears = new Dictionary<int, t_member_request_clears>[MAX_CAMPAIGNS];
	private Dictionary<int, m_requests>[] master_requests = new Dictionary<int, m_requests>[MAX_CAMPAIGNS];
	private Dictionary<int, m_request_bosses>[] master_request_bosses = new Dictionary<int, m_request_bosses>[MAX_CAMPAIGNS];
	private int[] campaign_id = new int[MAX_CAMPAIGNS];
	private int[] campaign_max = new int[MAX_CAMPAIGNS];
	private string[] campaign_name = new string[MAX_CAMPAIGNS];
	
    private const float TOP_SPRING_TARGET_Y = 57f;

    private void onPressButtonBack() {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		setScrollTop(ScrollView2);

        // nowRank is used as the slot index; back stops at the first slot, and stepping past the
        // last filled slot reads an empty slot.
        if (nowRank > RANK.RANK_G) nowRank--;
		SetRequest((int)nowRank);
	}

    private void onPressButtonNext()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
        setScrollTop(ScrollView2);

        // Moves to the next slot with no upper check, then redraws.
        nowRank++;
		SetRequest((int)nowRank);
	}

    ///Scrollをトップへ戻す処理
    private void setScrollTop(GameObject sv)
    {
        // Sets the SpringPanel target to the fixed top position and enables it so the panel
        // animates back there; the scroll view must carry a SpringPanel.
        Transform tmp = sv.transform;
        var spring = tmp.GetComponent<SpringPanel>();
        spring.target.y = TOP_SPRING_TARGET_Y;
        spring.enabled = true;
    }

    private void SetRequest(int num){
        for (int i = 0;i < MAX_CAMPAIGNS;i++){
            // Hides all ten rows first so rows left over from a campaign with more requests don't
            // stay visible.
            ScrollView2.transform.FindChild (i.ToString ()).gameObject.SetActive(false);
        }
        // Requests are keyed from 1, so row i shows request i + 1; only campaign_max[num] rows are
        // filled.
        for (int i = 0;i < campaign_max[num];i++){
            // item[0] feeds the fame label and item[1] the reward label; with item_num 100 and
            // paramFame 2 the fame text is "[241200]100[-][FF0000] × 2[-]", the NGUI color tags
            // drawing the multiplier in red.
            ScrollView2.transform.FindChild(i.ToString() ).gameObject.SetActive(true);

            ((UILabel)ScrollView2.transform.FindChild(i.ToString() + "/Label_Title").GetComponent(typeof(UILabel))).text = master_requests [num] [i + 1].name;

            ((UILabel)ScrollView2.transform.FindChild(i.ToString() + "/Label_GetFame").GetComponent(typeof(UILabel))).text = paramFame == 1 ?
                string.Format("[241200]{0}[-]", master_requests[num][i + 1].item[0].item_num) :
                string.Format("[241200]{0}[-]", master_requests[num][i + 1].item[0].item_num) + string.Format("[FF0000] × {0}[-]", paramFame);
            ((UILabel)ScrollView2.transform.FindChild(i.ToString() + "/Label_Reward").GetComponent(typeof(UILabel))).text = paramMoney == 1 ?
                string.Format("[241200]{0}[-]", master_requests[num][i + 1].item[1].item_num) :
                string.Format("[241200]{0}[-]", master_requests[num][i + 1].item[1].item_num) + string.Format("[FF0000] × {0}[-]", paramMoney);
            ((GameObject)ScrollView2.transform.FindChild(i.ToString() + "/Sprite_Attribute").gameObject).SetActive(false);
            
            // The boss id picks the enemy icon; nothing is loaded when the id is 0 or the atlas
            // manager is not yet set.
            SetQuestIcon(this.ScrollView2.transform.FindChild(i.ToString() + "/Sprite_Enemy").gameObject, master_requests[num][i + 1].m_request_boss_id);

            // A clear record for request id i + 1 under this campaign's event shows the stamp on
            // that row.
            if (new TMemberRequestClear((Dungeon.EVENT)campaign_id[num]).getDataById(i + 1) == null) {
                ((GameObject)ScrollView2.transform.FindChild(i.ToString() + "/Sprite_Stamp").gameObject).SetActive(false);
            } else {
                ((GameObject)ScrollView2.transform.FindChild(i.ToString() + "/Sprite_Stamp").gameObject).SetActive(true);
            }
        }
    }

    /// <summary>
    /// Loads the icon by starting the atlas manager's coroutine on this component; a questId of 0
    /// leaves the sprite as it is.
    /// </summary>
    private void SetQuestIcon(GameObject go, int questId) {
        // マネージャが呼ばれていない場合などは処理しない
        if (this.atlasManager == null) return;

        UISprite sprite = go.GetComponent<UISprite>();
        
        if (questId != 0) {
            this.StartCoroutine (this.atlasManager.SetQuestIconAtlas (go, questId));
        }
    }
    
    void onPressBack(){
        // From the list, leave to the Quest sub-scene unless a scene load is already in progress,
        // so repeated presses don't start a second switch.
        if (status == STATUS.STATUS_1) {
            if(SceneLoader.instance.sceanLoaderStart == false) {
                SceneLoader.instance.SendMessage("SwitchSubScene", "Quest");
            }
        } else if (status == STATUS.STATUS_2) {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
			Scroll1.SetActive(true);
			Scroll2.SetActive(false);
			status = STATUS.STATUS_1;
            setScrollTop(ScrollView); //縦スクロールをトップに
        }
    }
    
    void onPressReceipt(GameObject go){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
        Scroll1.SetActive(false);
        Scroll2.SetActive(true);
        status = STATUS.STATUS_2;
        // The pressed button's parent row is named by its slot index, so a press in row "2" opens
        // slot 2.
        nowRank = (RANK)(int.Parse(go.transform.parent.name));
        SetRequest((int)nowRank);
        Label_Title2.text = campaign_name[(int)nowRank].ToString();
        Debug.Log("キャンペーンID：" + campaign_name[(int)nowRank]);
        setScrollTop(ScrollView2); //横スクロールをトップに
    }
	
	void setCampaignParam()
	{						
		// Each call writes the campaign's multiplier into the field through its out parameter.
		Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST, out this.paramMoney );
		Utility.isOpenCampaign( SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST, out this.paramFame );
	}
    void Start(){
		this.status = STATUS.STATUS_1;

        int[] CampainClearCount = new int[MAX_CAMPAIGNS];
        Array.Clear(CampainClearCount, 0, MAX_CAMPAIGNS);

        Dictionary<int,m_campaigns> mCampaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign ();
		
		this.setCampaignParam();

        int campainNum = 0;
        foreach (var keys in mCampaigns.Keys) {
            // Only type 4 campaigns whose start is before now and whose end is after now are
            // listed; both comparisons are strict.
            if (mCampaigns[keys].type == 4
                && DateTime.Parse(mCampaigns[keys].start_date) < DateTime.Now
                && DateTime.Parse(mCampaigns[keys].end_date) > DateTime.Now) {

                // クエスト関連のデータをキャンペーンごとに保存
                member_request_clears[campainNum] = new TMemberRequestClear((Dungeon.EVENT)mCampaigns[keys].battle_event_id).getAllData();
                master_requests[campainNum] = new MRequest((Dungeon.EVENT)mCampaigns[keys].battle_event_id).getAllData();
                master_request_bosses[campainNum] = new MRequestBosses((Dungeon.EVENT)mCampaigns[keys].battle_event_id).getAllData();
                campaign_id[campainNum] = mCampaigns[keys].battle_event_id;
                campaign_name[campainNum] = mCampaigns[keys].name;

                // Row names under ScrollView are the slot numbers, so the n-th matching campaign
                // fills row n.
                ScrollView.transform.FindChild(campainNum.ToString()).gameObject.SetActive(true);
                ((UILabel)ScrollView.transform.FindChild(campainNum.ToString() + "/Label_Title").GetComponent(typeof(UILabel))).text = mCampaigns[keys].name;

                //クリア数と達成度の計算および表示
                foreach (var qid in member_request_clears[campainNum].Keys) {
                    // Every stored clear record counts once.
                    CampainClearCount[campainNum]++;
                }
                ((UILabel)ScrollView.transform.FindChild(campainNum.ToString() + "/Label_Clear").GetComponent(typeof(UILabel))).text = CampainClearCount[campainNum].ToString() + "件";
                // Clears as a share of all requests, rounded for display: 3 clears of 12 requests
                // gives 25%.
                float per = ((float)CampainClearCount[campainNum] / master_requests[campainNum].Count) * 100;
                ((UILabel)ScrollView.transform.FindChild(campainNum.ToString() + "/Label_Percent").GetComponent(typeof(UILabel))).text = Math.Round(per).ToString() + "%";
                //攻略数上限の判定
                int limit = ((master_requests[campainNum].Count < mCampaigns[keys].param) || (mCampaigns[keys].param <= 0)) ? master_requests[campainNum].Count : mCampaigns[keys].param;

                // The total is the request count capped by the campaign's param, with param 0 or
                // less meaning no cap: 30 requests with param 20 gives 20, with param 0 or 50
                // gives 30; SetRequest shows only this many rows.
                campaign_max[campainNum] = limit;
                ((UILabel)ScrollView.transform.FindChild(campainNum.ToString() + "/Label_All").GetComponent(typeof(UILabel))).text = limit.ToString() + "件";
                campainNum++;
            }
        }
		
		((UILabel)this.Label_Title1.GetComponent(typeof(UILabel))).text = "イベント達成状況";
        // The atlas manager is looked up last, so SetQuestIcon does nothing until Start has run.
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
    }

    void Update()
    {
    }
}
