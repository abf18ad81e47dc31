/*
 * Picks the home-screen navigator's speech lines and rotates them with sprite cross-fades. Start
 * fills arrList in priority tiers. It reads the middle tier only when the high tier added nothing,
 * and the low tier only when both were empty; two default lines are the last resort. Update then
 * swaps to a random line every three seconds while more than one line is held, and a tap does the
 * same at once, after possibly playing a voice clip. ChangeSerif and CrossFade are always called
 * as a pair, sharing fCountTime, the scale tween found in Start and the num counter that picks the
 * next sprite.
 */
using UnityEngine;

public class MenusNaviSerif : MonoBehaviour {

	private const string NAVI_QUEST_BATTLE = "　　　討伐戦が開催中だよっ！";
	private const string NAVI_QUEST_RESULT = "　討伐戦の結果が届いているよっ！";
	private const string NAVI_EMERGENCY_BOSS = "　緊急依頼が届いているよっ！";
	private const string NAVI_UNRECEIVE_PRESENT = "プレゼントが届いてるよっ！";
	private const string NAVI_NEW_INFORMATION = "新しいお知らせがあるよっ！";
	private const string NAVI_FRIEND_REQUEST = "フレンド申請が届いているよっ！";
	private const string NAVI_MESSAGE_RECEIVED = "新しいメッセージがあるよっ！";
	private const string NAVI_MISSION_COMPLETE = "クリアしたミッションがあるよっ！";
	private const string NAVI_NORMAL_MESSAGE_1 = "がんばるにゃん♪";
	private const string NAVI_NORMAL_MESSAGE_2 = "がんばるにゃん♪";
	private const string FUKIDASHI_NORMAL = "home_navi_text1";
	private const string FUKIDASHI_HIGH = "home_navi_text2";
	/// <summary>
	/// Seconds between automatic line changes, compared against fCountTime, which ChangeSerif
	/// zeroes.
	/// </summary>
	private const float CHANGE_NAVI_TIME = 3f;

	[SerializeField]
	private GameObject m_NaviFront;
	[SerializeField]
	private GameObject m_NaviBack;

	private UILabel LabelSerif;
	/// <summary>
	/// Candidate bubble lines, read by index; Count decides whether Update rotates them.
	/// </summary>
	private System.Collections.ArrayList arrList = new System.Collections.ArrayList();
	private string[] arrayNaviSerif;
	private TweenScale tw;
	private bool isVoice;
	private float fCountTime;
	/// <summary>
	/// Suffix of the next navigator sprite name, kept within 1 to 7 by CrossFade.
	/// </summary>
	private int num = 1;

	private Color ColorNormal = new Color(0,0,0);
	private Color ColorHigh = new Color(1,0,0);

	private void CrossFade(string nextSpriteName){
		UISprite sprite_front = m_NaviFront.GetComponent<UISprite>();
		UISprite sprite_back = m_NaviBack.GetComponent<UISprite>();
		TweenAlpha tween_front = m_NaviFront.GetComponent<TweenAlpha>();
		TweenAlpha tween_back = m_NaviBack.GetComponent<TweenAlpha>();
		
		// The back layer takes the current front image before the front is replaced, so it holds
		// the previous image while both alpha tweens restart from their beginnings.
		sprite_back.spriteName = sprite_front.spriteName;
		sprite_front.spriteName = nextSpriteName;

		m_NaviFront.SetActive(true);
		m_NaviBack.SetActive(true);
		
		tween_front.ResetToBeginning();
		tween_back.ResetToBeginning();
		
		tween_front.PlayForward();
		tween_back.PlayForward();

		// The caller builds the name before this increment. Example: num 7 gives "navi_sd_007",
		// then num becomes 8 and wraps to 1, so the next change uses "navi_sd_001".
		num++;

		if( num > 7 ){
			num = 1;
		}
	}

	private void SetSerif(){
	}
	
	private void ChangeSerif(){
		// With int bounds the upper bound is excluded, so index runs from 0 to Count - 1, and the
		// line already shown can be drawn again.
		int index = Random.Range(0,arrList.Count);
		LabelSerif.text = arrList[index].ToString();

		// Zeroing the timer restarts the three-second wait in Update, including after a tap.
		fCountTime = 0f;
		TweenAlpha alpha = base.GetComponent<TweenAlpha>();
		alpha.ResetToBeginning ();
		alpha.PlayForward ();
		
		// tw is the parent's TweenScale, looked up at the end of Start.
		tw.ResetToBeginning();
		tw.PlayForward();
	}
	
	/// <summary>
	/// Adds at most one line per mission list (normal, genki, dairy), skipping any list that is
	/// null. From each it takes the first mission whose receive_flg is neither CLEAR nor FAILED,
	/// with newlines removed from its description so it reads as one line.
	/// </summary>
	private void setLowPriority(){         
		m_missions_with_t_member[] normalMissions = SingletonMonoBehaviour<DataManager>.Instance.GetMMissionList(MISSION_TYPE.NORMAL);
		if (normalMissions != null) {
			for( int i = 0; i < normalMissions.Length; i++ ){
				// The enum values are cast to double for the comparison with receive_flg.
				if (normalMissions[i].receive_flg != (double)MISSION_RECEIVE_TYPE.CLEAR && normalMissions[i].receive_flg != (double)MISSION_RECEIVE_TYPE.FAILED) {
					string text = normalMissions[i].description.Replace("\n", string.Empty);
					arrList.Add(text);
					break;
				}
			}
		}
		
		m_missions_with_t_member[] genkiMissions = SingletonMonoBehaviour<DataManager>.Instance.GetMMissionList(MISSION_TYPE.GENKI);
		if (genkiMissions != null) {
			
			for( int k = 0; k < genkiMissions.Length; k++ ){
				if (genkiMissions[k].receive_flg != (double)MISSION_RECEIVE_TYPE.CLEAR && genkiMissions[k].receive_flg != (double)MISSION_RECEIVE_TYPE.FAILED) {
					string text = genkiMissions[k].description.Replace("\n", string.Empty);
					arrList.Add(text);
					break;
				}
			}
		}
		
		m_missions_with_t_member[] dairyMissions = SingletonMonoBehaviour<DataManager>.Instance.GetMMissionList(MISSION_TYPE.DAIRY);
		if (dairyMissions != null) {
			
			for( int i = 0; i < dairyMissions.Length; i++ ){
				if (dairyMissions[i].receive_flg != (double)MISSION_RECEIVE_TYPE.CLEAR && dairyMissions[i].receive_flg != (double)MISSION_RECEIVE_TYPE.FAILED) {
					string text = dairyMissions[i].description.Replace("\n", string.Empty);
					arrList.Add(text);
					break;
				}
			}
		}
		
	}
	
	private void setMiddlePriority(){
		// Each positive counter on the member record adds its own line, so several can be queued
		// at once; a null record adds nothing.
		t_members member = new TMember().getData();
		
		if( member != null ){
			//プレゼントが届いていたらナビの状態を変えフキダシを表示してあげる
			if( member.present_count > 0 ){
				arrList.Add(NAVI_UNRECEIVE_PRESENT);
			}
			
			//お知らせを読んでいなかったらナビの状態を変えフキダシを表示してあげる
			if( member.unread_count > 0 ){
				arrList.Add(NAVI_NEW_INFORMATION);
			}
			
			//フレンド申請が来ていたらナビの状態を変えフキダシを表示してあげる
			if( member.friend_request_count > 0 ){
				arrList.Add(NAVI_FRIEND_REQUEST);
			}
			
			//メッセージが届いていたらナビの状態を変えフキダシを表示してあげる
			if( member.message_count > 0 ){
				arrList.Add(NAVI_MESSAGE_RECEIVED);
			}
			
			//受取前のミッションがあるか下記の判定をする
			TMemberMissions _TMemberMissions = new TMemberMissions();
			
			// The mission line is added once when either the unreceived count or the daily mission
			// count is positive.
			if( _TMemberMissions.getUnReceiveCount() > 0 || member.daily_mission_count > 0 ){
				arrList.Add(NAVI_MISSION_COMPLETE);
			}
		}		
	}
	
	private void setHighPriority(){
		// The event id comes from PlayerPrefs under "Dungeon.EventId".
		t_member_requests quest_data = new TMemberRequest((Dungeon.EVENT)PlayerPrefs.GetInt("Dungeon.EventId")).getData();
		
		if( quest_data != null ){
			
			double diffTime = Utility.DiffUnixTimeToNowTime(quest_data.request_end_time);
			Debug.Log( "quest_time:" + diffTime );
			
			// An exact zero difference from request_end_time selects the battle line; any other
			// value selects the result line.
			if( diffTime == 0d ){
				arrList.Add(NAVI_QUEST_BATTLE);
			}else{
				arrList.Add(NAVI_QUEST_RESULT);
			}
			
			//フキダシの見た目を変える
			base.transform.parent.GetComponent<UISprite>().spriteName = FUKIDASHI_HIGH;
			base.GetComponent<UILabel>().color = ColorHigh;
		}
		
		//イベント討伐が開始されたときナビは喋って出てきて欲しいためここに追記
		System.Collections.Generic.Dictionary<int,m_campaigns> _campaign = new MCampaign().getRequestCampaign();
		// Stops at the first campaign whose event has emergency requests, so at most one emergency
		// line is added.
		foreach(int key in _campaign.Keys){
			System.Collections.Generic.Dictionary<int,t_member_requests_emergency> memberRequestEmergency
				= new TMemberRequestEmergency((Dungeon.EVENT)_campaign[key].battle_event_id).getDataByEventId();
			
			if( memberRequestEmergency.Count != 0 ){
				arrList.Add(NAVI_EMERGENCY_BOSS);
				//フキダシの見た目を変える
				base.transform.parent.GetComponent<UISprite>().spriteName = FUKIDASHI_HIGH;
				base.GetComponent<UILabel>().color = ColorHigh;
				break;
			}
		}
	}

	private void Start(){

		Debug.Log("ナビセリフスタート");

		LabelSerif = base.transform.GetComponent<UILabel>();

		//優先度の高いセリフから取得していく
		setHighPriority();

		// Lower tiers run only when every higher tier produced nothing, so lines from different
		// tiers are never mixed.
		if( arrList.Count <= 0)
		{
			setMiddlePriority();
			if( arrList.Count <= 0 )
			{
				setLowPriority();
			}
		}
		
		// Two fallback lines keep Count above one, so Update rotates even with nothing to report.
		if( arrList.Count == 0 ){
			arrList.Add(NAVI_NORMAL_MESSAGE_1);
			arrList.Add(NAVI_NORMAL_MESSAGE_2);
		}

		if( arrList.Count >= 1 ){
			// The first queued line shows at once; the others appear only through random changes.
			LabelSerif.text = arrList[0].ToString();
		}
		
		for( int i = 0; i < arrList.Count; i++ ){
			Debug.Log("ナビセリフ" + i.ToString() + ":" + arrList[i]);
		}
		
		// ChangeSerif needs tw, and Update only calls it after Start has set it.
		tw = base.transform.parent.transform.GetComponent<TweenScale>();
	}
	
	//タップ判定作った
	private void onPressNavi(){
		
		int randNum = UnityEngine.Random.Range(1, 5); //randNumは1～4になります
		
		// A voice plays only when none is already playing; the line and sprite change on every tap
		// regardless.
		if(SoundManager.Instance.isPlayVOICE() == false){
			switch(randNum){
			case 1:
				SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_HOME_SD_1,0,false);
				break;
				
			case 2:
				SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_HOME_SD_2,0,false);
				break;
				
			case 3:
				SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_HOME_SD_3,0,false);
				break;
				
			case 4:
				SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_HOME_SD_4,0,false);
				break;
				
			default:
				break;
			}
		}
		
		ChangeSerif();
		
		CrossFade("navi_sd_00" + num);
	}

	private void Update(){
		// With a single line there is nothing to rotate, so the timer does not advance.
		if( arrList.Count > 1 ){
			fCountTime += Time.deltaTime;
			// Because ChangeSerif zeroes fCountTime, changes repeat about every three seconds
			// whatever the frame rate.
			if( fCountTime > CHANGE_NAVI_TIME ){
				ChangeSerif();
				CrossFade("navi_sd_00" + num);
			}
		}
	}
}
