/*
 * Runs a speech-bubble dialogue between a left character sprite (navi) and a right one (unit),
 * moving on one line per click. SetData loads mission talk rows into mmc, and SetDataEvent loads
 * event talk rows into met and sets isEvent. One of the two must run before any click handler,
 * since they cache the child objects, the bubble label and the tween the handlers use.
 * onPressClick steps m_CountPattern through rows keyed from 1 to Count, cross-fading portraits and
 * swapping which side is highlighted. Past the last row it opens a follow-up popup chosen by
 * missionType and alreadyClear, or in event mode fades the view out; the skip menu handlers reach
 * a similar ending early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionCommentManager : MonoBehaviour
{
    [SerializeField]
    private UIAtlas atlasTutorial;
    [SerializeField]
    private UIAtlas atlasNavi;
	[SerializeField]
	private GameObject BossMissionClearTermPopUP;
	[SerializeField]
	private GameObject BossMissionClearAfterPopup;
	
    /// <summary>
    /// Rotation of the bubble sprite. SetData and the click handlers read it, set its y component
    /// to 0 or 180 by speaker, and write it back.
    /// </summary>
    Quaternion qua = Quaternion.identity;
    GameObject m_Hukidashi;
    GameObject m_NaviBack;
    GameObject m_NaviFront;
    GameObject m_UnitFront;
    GameObject m_UnitBack;
    SUJAtlasCacheManager atlasManager;
    /// <summary>
    /// Mission talk rows for the current stage and type, read by key from 1 up to Count, so the
    /// keys must run 1..Count without gaps.
    /// </summary>
    Dictionary<int, m_mission_talks> mmc;
    /// <summary>
    /// Event talk rows filled by SetDataEvent and walked the same way as mmc; each row carries
    /// separate left and right speakers, positions and facings.
    /// </summary>
    Dictionary<int, m_event_talks> met;
    /// <summary>
    /// 1-based index of the row on screen, shared by both modes; every advance increments it before
    /// reading the row.
    /// </summary>
    int m_CountPattern;
    UILabel labelSerif;
    TweenScale ts;
    /// <summary>
    /// Chooses the follow-up after the last mission row: 0 opens BossMissionClearTermPopUP, any
    /// other value opens BossMissionClearAfterPopup.
    /// </summary>
    int missionType;
	private bool alreadyClear;//true:済 false:未
	private bool isClear;//true:満 false:未
	private bool isEvent;
    /// <summary>
    /// The speaking side is tinted white and the listener gray at half brightness; the _a0 copies
    /// are the same tints with alpha 0, used when event rows start transparent.
    /// </summary>
    Color gray = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    Color white = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Color gray_a0 = new Color(0.5f, 0.5f, 0.5f, 0.0f);
    Color white_a0 = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    /// <summary>
    /// Unit atlases per speaker id, filled in SetDataEvent for each positive id so SetLeftSprite
    /// and SetRightSprite can index them for speaker type 2.
    /// </summary>
    private Dictionary<int, UIAtlas> mAtlasLeft;
    private Dictionary<int, UIAtlas> mAtlasRight;
    /// <summary>
    /// Depths for listener and speaker; the speaker always gets the larger value so it sorts above
    /// the other portrait.
    /// </summary>
    const int DEPTH_BACK = 1100;
    const int DEPTH_FRONT = 1200;
    /// <summary>
    /// Aliases to the front navi and unit sprites that the highlight code recolors and re-depths;
    /// reassigned each time a row is shown.
    /// </summary>
    UISprite sprNavi;
    UISprite sprUnit;
	
	/// <summary>
	/// Equipment atlases cached by equip id so SetDetailEquipSprite fetches each one only once per
	/// instance.
	/// </summary>
	Hashtable AtlasListEquip = new Hashtable();
    /// <summary>
    /// ミッションチャレンジ前のセリフスキップ
    /// 
    /// MissionPopupでのクリック処理
    /// </summary>
    private void onPressSkip()
    {
        // Plays the skip menu's scale tween forward to open it; onPressSkipCancel plays the same
        // tween in reverse to close it.
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
        TweenScale ts = transform.FindChild("MenuPopUP").transform.GetComponent<TweenScale>();
        ts.PlayForward();
    }

    /// <summary>
    /// ミッションチャレンジ前のセリフスキップOK
    /// </summary>
    private void onPressSkipOk()
    {
		// In event mode the confirm goes straight to onPressBossMissionClearTermPopupOk, which
		// starts the closing color tween and flags the battle, without showing either popup.
		if(isEvent)
		{
			onPressBossMissionClearTermPopupOk();
		}
		else
		{
	        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);        
	        // Mission mode hides the skip menu and the back navi sprite, then opens the same
	        // follow-up popup that onPressClick shows after the last row; keep both copies of this
	        // setup in step when changing the texts.
	        transform.FindChild("MenuPopUP").gameObject.SetActive(false);
	        m_NaviBack.SetActive(false);
	
			TweenScale ts = null;
			
			if(missionType == 0)
			{
				ts = BossMissionClearTermPopUP.transform.GetComponent<TweenScale>();
			
				UILabel labelText = BossMissionClearTermPopUP.transform.FindChild("Label_Text4").GetComponent<UILabel>();
		        // alreadyClear false picks the first-clear wording, true the repeat-clear wording.
		        if (!alreadyClear)
		        {
					 labelText.text = "条件達成でBOSSミッションクリア！";
		        }
		        else
		        {
		            labelText.text = "条件達成時に一定の確率でユニット獲得！";
		        }
				
				// Enabling the TweenScale is what starts the popup's animation; no Play call is
				// made here.
				ts.enabled = true;
			}
			else
			{
				ts = BossMissionClearAfterPopup.transform.GetComponent<TweenScale>();
				
				UILabel label2 = BossMissionClearAfterPopup.transform.FindChild("Label_Text2").GetComponent<UILabel>();
				UILabel label3 = BossMissionClearAfterPopup.transform.FindChild("Label_Text3").GetComponent<UILabel>();
		        if (!alreadyClear)
		        {
					 label2.text = "「ミッション」画面の\nBOSSミッション一覧から\n倒したBOSSを仲間にしよう！";
				    // label3 is written in both branches, empty on a first clear and a unit-get
				    // line on a repeat clear, so no text is left over from an earlier call.
				    label3.text = string.Empty;
		        }
		        else
		        {
		            label2.text = "Bossミッションは何度でも\nチャレンジ出来るよ！\n\nいっぱい集めて強化すると\nスキルLVが上げやすいよっ♪";
				    label3.text = "ユニットGET！！";
		        }
				
				ts.enabled = true;
			}
		}
    }

    /// <summary>
    /// ミッションチャレンジ前のセリフスキップキャンセル
    /// </summary>
    private void onPressSkipCancel()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
        TweenScale ts = transform.FindChild("MenuPopUP").transform.GetComponent<TweenScale>();
        ts.PlayReverse();
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Delete()
    {
        // Destroy takes effect at the end of the frame, so the BGM call below still runs and
        // switches to the boss quest track in place of the dialogue music.
        Destroy(this.gameObject);
        SoundManager.Instance.PlayBGM(BGM_NUM.BGM_QUEST_BOSS,true);
    }

    /// <summary>
    /// Mission-mode portrait swap: the back sprite takes over the front's current image at alpha 1
    /// and the front gets nextSpriteName at alpha 0, then both TweenAlpha components restart.
    /// Example: going from speaker_type 1 to 2, back shows navi001 from atlasTutorial and front
    /// shows navi002 from atlasNavi.
    /// </summary>
    private void CrossFade(string nextSpriteName, GameObject back, GameObject front)
    {
        UISprite sprFront = front.GetComponent<UISprite>();
        UISprite sprBack = back.GetComponent<UISprite>();
        TweenAlpha taFront = front.GetComponent<TweenAlpha>();
        TweenAlpha taBack = back.GetComponent<TweenAlpha>();

        // Copying the name first keeps the outgoing face on the back sprite while the front
        // changes; the name navi001 maps to atlasTutorial, any other name to atlasNavi.
        sprBack.spriteName = sprFront.spriteName;
        if(sprBack.spriteName == "navi001")
        {
            sprBack.atlas = atlasTutorial;
        }
        else
        {
            sprBack.atlas = atlasNavi;
        }

        sprFront.spriteName = nextSpriteName;
        if(sprFront.spriteName == "navi001")
        {
            sprFront.atlas = atlasTutorial;
        }
        else
        {
            sprFront.atlas = atlasNavi;
        }
        sprFront.color = new Color(sprFront.color.r, sprFront.color.g, sprFront.color.b, 0);
        // The back color takes the front's RGB with alpha 1, so the outgoing image carries the
        // front's current tint.
        sprBack.color = new Color(sprFront.color.r, sprFront.color.g, sprFront.color.b, 1);

        m_NaviFront.SetActive(true);
        m_NaviBack.SetActive(true);
        // ResetToBeginning before PlayForward restarts both fades even if an earlier one was still
        // running or had finished.
        taFront.ResetToBeginning();
        taBack.ResetToBeginning();
        taFront.PlayForward();
        taBack.PlayForward();

    }

    /// <summary>
    /// Sets up mission mode and must run before any click handler, because it caches the child
    /// objects, the bubble label and its TweenScale. It starts start_bgm for type 0 and end_bgm
    /// otherwise, places and orients the unit portrait from the stage's unit row, shows row 1, and
    /// fills the term popup's title from the category 3 mission list, whose Dictionary indexer
    /// throws if stage is not a key.
    /// </summary>
    public void SetData(int stage, int type, bool alreadyClear, bool isClear)
    {
		Debug.Log("ミッションクリア済フラグ：" + alreadyClear);
		Debug.Log("条件クリアフラグ：" + isClear);
		
		this.alreadyClear = alreadyClear;
		this.isClear = isClear;
		
        missionType = type;
        m_Hukidashi = transform.FindChild("Hukidashi").gameObject;
        m_NaviBack = transform.FindChild("Sprite_Navi_Back").gameObject;
        m_NaviFront = transform.FindChild("Sprite_Navi_Front").gameObject;
        m_UnitFront = transform.FindChild("Sprite_Unit_Front").gameObject;
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        UISprite sprBack = m_NaviBack.GetComponent<UISprite>();
        UISprite sprFront = m_NaviFront.GetComponent<UISprite>();
        UISprite sprUnitFront = m_UnitFront.GetComponent<UISprite>();
        mmc = DataManager.Instance.getData(stage, type);
		m_mission_talk_units mu = DataManager.Instance.getData(stage);
		
		if (type == 0)
		{
			SoundManager.Instance.PlayBGM((BGM_NUM)mu.start_bgm,true);
		}
		else
		{
			SoundManager.Instance.PlayBGM((BGM_NUM)mu.end_bgm,true);
		}
		
        m_CountPattern = 1;
        // The unit atlas is applied inside a coroutine, so the unit sprite can change after this
        // method has returned.
        StartCoroutine(atlasManager.SetUnitAtlas(m_UnitFront, mu.m_unit_id));
        m_UnitFront.transform.localPosition = new Vector3((int)mu.pos_x, (int)mu.pos_y);
        Quaternion q = m_UnitFront.transform.localRotation;
        // rotation 1 sets the y component to 180; any other value sets 0.
        q.y = mu.rotation == 1 ? 180 : 0;
        m_UnitFront.transform.localRotation = q;

        // The portrait name is navi00 followed by speaker_type, e.g. speaker_type 3 gives navi003;
        // back and front start on the same image so the first CrossFade begins from a matching
        // pair.
        sprBack.spriteName = "navi00" + mmc[m_CountPattern].speaker_type;
        if(sprBack.spriteName == "navi001")
        {
            sprBack.atlas = atlasTutorial;
        }
        else
        {
            sprBack.atlas = atlasNavi;
        }
        
        sprFront.spriteName = "navi00" + mmc[m_CountPattern].speaker_type;
        if(sprFront.spriteName == "navi001")
        {
            sprFront.atlas = atlasTutorial;
        }
        else
        {
            sprFront.atlas = atlasNavi;
        }
        labelSerif = m_Hukidashi.transform.FindChild("Label_Serif").transform.GetComponent<UILabel>();
        // m_CountPattern is 1 at this point, so row 1 here is the same row the click handler
        // treats as current.
        labelSerif.text = mmc[1].comment;
        ts = m_Hukidashi.transform.GetComponent<TweenScale>();
        // qua is read from the bubble sprite before its y component is overwritten below.
        qua = m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation;
        
        sprNavi = sprFront;
        sprUnit = sprUnitFront;
        // speaker 1 highlights the navi side (white, front depth) and grays the unit; any other
        // value does the reverse and turns the bubble to y 180.
        if (mmc[m_CountPattern].speaker == 1)
        {
            qua.y = 0;
            sprNavi.color = white;
            sprUnit.color = gray;
            sprNavi.depth = DEPTH_FRONT;
            sprUnit.depth = DEPTH_BACK;
        }
        else
        {
            qua.y = 180;
            sprNavi.color = gray;
            sprUnit.color = white;
            sprNavi.depth = DEPTH_BACK;
            sprUnit.depth = DEPTH_FRONT;
        }
        m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation = qua;
		
		UILabel text3 = BossMissionClearTermPopUP.transform.FindChild("Label_Text3").GetComponent<UILabel>();
		
		Dictionary<int,m_missions> missions1 = new MMission().getAllDataByCategoryNormal(3);
		
		text3.text = missions1[stage].name;
    }

    /// <summary>
    /// ミッションチャレンジ前のセリフをクリック
    /// </summary>
    private void onPressClick()
    {
		// Each click advances one row while m_CountPattern < Count. Example with 3 rows: clicks
		// move 1 to 2 and 2 to 3, and the third click runs the ending branch instead of advancing.
		if(!isEvent)
        {
            if (m_CountPattern < mmc.Count)
            {
                m_CountPattern++;
                // The portrait cross-fades only when speaker_type differs from the previous row;
                // after the increment m_CountPattern is at least 2, so the previous row always
                // exists.
                if (m_CountPattern > 1 && mmc[m_CountPattern].speaker_type != mmc[m_CountPattern - 1].speaker_type)
                {
                    CrossFade("navi00" + mmc[m_CountPattern].speaker_type, m_NaviBack, m_NaviFront);
                }
                labelSerif.text = mmc[m_CountPattern].comment;
                // Restarting the bubble's scale tween replays its animation for each new line.
                ts.ResetToBeginning();
                ts.PlayForward();
                if (mmc[m_CountPattern].speaker == 1)
                {
                    qua.y = 0;
                    sprNavi.color = white;
                    sprUnit.color = gray;
                    sprNavi.depth = DEPTH_FRONT;
                    sprUnit.depth = DEPTH_BACK;
                }
                else
                {
                    qua.y = 180;
                    sprNavi.color = gray;
                    sprUnit.color = white;
                    sprNavi.depth = DEPTH_BACK;
                    sprUnit.depth = DEPTH_FRONT;
                }
                m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation = qua;
            }
			else
			{
				//ここがチュートリアルの終了。
				//missionType==0の場合は、Bossミッションの説明の終了のため、次のポップアップを出す。
				//missionType==1の場合は、Bossミッションクリア後の説明のポップアップを出す。
				
				TweenScale ts = null;
			
				if(missionType == 0)
				{
					ts = BossMissionClearTermPopUP.transform.GetComponent<TweenScale>();
				
					UILabel labelText = BossMissionClearTermPopUP.transform.FindChild("Label_Text4").GetComponent<UILabel>();
			        if (!alreadyClear)
			        {
						 labelText.text = "条件達成でBOSSミッションクリア！";
			        }
			        else
			        {
			            labelText.text = "条件達成時に一定の確率でユニット獲得！";
			        }
					
					ts.enabled = true;
				}
				else
				{
					ts = BossMissionClearAfterPopup.transform.GetComponent<TweenScale>();
					
					UILabel label2 = BossMissionClearAfterPopup.transform.FindChild("Label_Text2").GetComponent<UILabel>();
					UILabel label3 = BossMissionClearAfterPopup.transform.FindChild("Label_Text3").GetComponent<UILabel>();
			        if (!alreadyClear)
			        {
						 label2.text = "「ミッション」画面の\nBOSSミッション一覧から\n倒したBOSSを仲間にしよう！";
					    label3.text = string.Empty;
			        }
			        else
			        {
			            label2.text = "Bossミッションは何度でも\nチャレンジ出来るよ！\n\nいっぱい集めて強化すると\nスキルLVが上げやすいよっ♪";
					    label3.text = "ユニットGET！！";
			        }
					
					ts.enabled = true;
				}
				
				// The back navi copy is hidden once the mission dialogue ends, leaving only the
				// front portrait.
				m_NaviBack.SetActive(false);
			}
        }
        else
        {
            // Event mode: CrossFadeEvent runs after the increment so it can put row m_CountPattern
            // - 1 on the back sprites and the new row on the front ones.
            if (m_CountPattern < met.Count)
            {
                m_CountPattern++;
                CrossFadeEvent();

                UISprite sprBack = m_NaviBack.GetComponent<UISprite>();
                UISprite sprFront = m_NaviFront.GetComponent<UISprite>();
                UISprite sprUnitFront = m_UnitFront.GetComponent<UISprite>();
                UISprite sprUnitBack = m_UnitBack.GetComponent<UISprite>();
                atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
                // Only the front sprites are repositioned here; the back copies keep the position
                // SetEventComment gave them.
                m_NaviFront.transform.localPosition = new Vector3((int)met[m_CountPattern].speaker_pos_x_left, (int)met[m_CountPattern].speaker_pos_y_left);
                Quaternion q = m_NaviFront.transform.localRotation;
                q.y = met[m_CountPattern].speaker_rotation_left == 1 ? 180 : 0;
                m_NaviFront.transform.localRotation = q;
                m_UnitFront.transform.localPosition = new Vector3((int)met[m_CountPattern].speaker_pos_x_right, (int)met[m_CountPattern].speaker_pos_y_right);
                q = m_UnitFront.transform.localRotation;
                q.y = met[m_CountPattern].speaker_rotation_right == 1 ? 180 : 0;
                m_UnitFront.transform.localRotation = q;

                sprNavi = sprFront;
                sprUnit = sprUnitFront;
                // The _a0 tints keep the front sprites transparent, matching the alpha 0 that
                // CrossFadeEvent just set, while still marking which side speaks.
                if (met[m_CountPattern].speaker == 1)
                {
                    qua.y = 0;
                    sprNavi.color = white_a0;
                    sprUnit.color = gray_a0;
                    sprNavi.depth = DEPTH_FRONT;
                    sprUnit.depth = DEPTH_BACK;
                }
                else
                {
                    qua.y = 180;
                    sprNavi.color = gray_a0;
                    sprUnit.color = white_a0;
                    sprNavi.depth = DEPTH_BACK;
                    sprUnit.depth = DEPTH_FRONT;
                }
                m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation = qua;
                labelSerif = m_Hukidashi.transform.FindChild("Label_Serif").transform.GetComponent<UILabel>();
                labelSerif.text = met[m_CountPattern].comment;
                ts = m_Hukidashi.transform.GetComponent<TweenScale>();
                // qua is re-read after the write above so the next row starts from the bubble's
                // current rotation.
                qua = m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation;
                // A bgm value of 9999 stops the music; any other value is cast to BGM_NUM and
                // played.
                if (met[m_CountPattern].bgm != 9999)
                {
                    SoundManager.Instance.PlayBGM((BGM_NUM)met[m_CountPattern].bgm, true);
                }
                else
                {
                    SoundManager.Instance.StopBGM();
                }
            }
            else
            {
                // After the last event row both back copies are hidden and the TweenColorAll on
                // this object is enabled to run the closing color tween; no popup is shown in
                // event mode.
                m_UnitBack.SetActive(false);
                m_NaviBack.SetActive(false);
                TweenColorAll ta = transform.GetComponent<TweenColorAll>();
                ta.enabled = true;
            }
        }
    }


	/// <summary>
	/// チュートリアル終了後の説明が終わった時の処理
	/// </summary>
	private void onPressBossMissionClearTermPopupOk()
	{
		// Reached from the popup's OK and from skip confirm in event mode. The battle lookup is
		// optional: without PanelMain/PanelBattle under the root, or without a Battle on it, only
		// the color tween starts.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);

		TweenColorAll ta = transform.GetComponent<TweenColorAll>();
        	ta.enabled = true;
		
		Transform parent = this.transform.root.Find("PanelMain/PanelBattle");
				
		if(parent != null)
		{
			Battle battle = parent.GetComponent<Battle>();
			
			if(battle != null)
			{				
				battle.tmResume.missionTalk = true;
			}
		}
	}

    void Start()
    {

    }
    void Update()
    {

    }
	
	
	/// <summary>
	/// Sets up event mode; isEvent switches onPressClick and onPressSkipOk to their event branches.
	/// Unlike SetData it also caches m_UnitBack, which CrossFadeEvent and SetEventComment need,
	/// then preloads unit atlases and shows row 1 through SetEventComment.
	/// </summary>
	public void SetDataEvent(int stage, int type)
    {
        isEvent = true;
        missionType = type;
        m_Hukidashi = transform.FindChild("Hukidashi").gameObject;
        m_NaviBack = transform.FindChild("Sprite_Navi_Back").gameObject;
        m_NaviFront = transform.FindChild("Sprite_Navi_Front").gameObject;
        m_UnitFront = transform.FindChild("Sprite_Unit_Front").gameObject;
        m_UnitBack = transform.FindChild("Sprite_Unit_Back").gameObject;
        met = DataManager.Instance.GetMEventTalkListByStageSituation(stage, type);
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        
        m_CountPattern = 1;
        // The atlas maps outlive repeated calls, so ids already loaded are not fetched again.
        if (null == mAtlasLeft)
        {
            mAtlasLeft = new Dictionary<int, UIAtlas>();
        }
        if (null == mAtlasRight)
        {
            mAtlasRight = new Dictionary<int, UIAtlas>();
        }
        foreach (int key in met.Keys)
        {
            Debug.Log("this.met[key].speaker_id_left:" + met[key].speaker_id_left);
            // Ids of 0 or less are skipped, so a row with speaker type 2 needs a positive id for
            // SetLeftSprite or SetRightSprite to find its atlas.
            if (!mAtlasLeft.ContainsKey(met[key].speaker_id_left) && 0 < met[key].speaker_id_left)
            {
                mAtlasLeft[met[key].speaker_id_left] = atlasManager.GetUnitAtlas(met[key].speaker_id_left);
            }
            if (!mAtlasRight.ContainsKey(met[key].speaker_id_right) && 0 < met[key].speaker_id_right)
            {
                mAtlasRight[met[key].speaker_id_right] = atlasManager.GetUnitAtlas(met[key].speaker_id_right);
            }
        }

        SetEventComment();
    }

    /// <summary>
    /// Draws row m_CountPattern with no fade: on each side the back and front copies get the same
    /// image, position and facing, and the highlight, bubble text and BGM follow the row.
    /// SetDataEvent calls it once for row 1.
    /// </summary>
    private void SetEventComment()
    {
        UISprite sprBack = m_NaviBack.GetComponent<UISprite>();
        UISprite sprFront = m_NaviFront.GetComponent<UISprite>();
        UISprite sprUnitFront = m_UnitFront.GetComponent<UISprite>();
        UISprite sprUnitBack = m_UnitBack.GetComponent<UISprite>();
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        SetLeftSprite(m_NaviBack, m_CountPattern);
        SetLeftSprite(m_NaviFront, m_CountPattern);
        m_NaviFront.transform.localPosition = new Vector3((int)met[m_CountPattern].speaker_pos_x_left, (int)met[m_CountPattern].speaker_pos_y_left);
        m_NaviBack.transform.localPosition = new Vector3((int)met[m_CountPattern].speaker_pos_x_left, (int)met[m_CountPattern].speaker_pos_y_left);
        Quaternion q = m_NaviFront.transform.localRotation;
        q.y = met[m_CountPattern].speaker_rotation_left == 1 ? 180 : 0;
        m_NaviFront.transform.localRotation = q;
        q = m_NaviBack.transform.localRotation;
        q.y = met[m_CountPattern].speaker_rotation_left == 1 ? 180 : 0;
        m_NaviBack.transform.localRotation = q;
        SetRightSprite(m_UnitBack, m_CountPattern);
        SetRightSprite(m_UnitFront, m_CountPattern);
        m_UnitFront.transform.localPosition = new Vector3((int)met[m_CountPattern].speaker_pos_x_right, (int)met[m_CountPattern].speaker_pos_y_right);
        m_UnitBack.transform.localPosition = new Vector3((int)met[m_CountPattern].speaker_pos_x_right, (int)met[m_CountPattern].speaker_pos_y_right);
        q = m_UnitFront.transform.localRotation;
        q.y = met[m_CountPattern].speaker_rotation_right == 1 ? 180 : 0;
        m_UnitFront.transform.localRotation = q;

        // speaker 1 highlights the left side and any other value the right, as in mission mode.
        sprNavi = sprFront;
        sprUnit = sprUnitFront;
        if (met[m_CountPattern].speaker == 1)
        {
            qua.y = 0;
            sprNavi.color = white;
            sprUnit.color = gray;
            sprNavi.depth = DEPTH_FRONT;
            sprUnit.depth = DEPTH_BACK;
        }
        else
        {
            qua.y = 180;
            sprNavi.color = gray;
            sprUnit.color = white;
            sprNavi.depth = DEPTH_BACK;
            sprUnit.depth = DEPTH_FRONT;
        }
        m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation = qua;
        labelSerif = m_Hukidashi.transform.FindChild("Label_Serif").transform.GetComponent<UILabel>();
        labelSerif.text = met[m_CountPattern].comment;
        ts = m_Hukidashi.transform.GetComponent<TweenScale>();
        qua = m_Hukidashi.transform.FindChild("Sprite_Hukidashi").transform.localRotation;
        if (met[m_CountPattern].bgm != 9999)
        {
            SoundManager.Instance.PlayBGM((BGM_NUM)met[m_CountPattern].bgm, true);
        }
        else
        {
            SoundManager.Instance.StopBGM();
        }
    }

    /// <summary>
    /// Prepares an event-mode fade on both sides at once: each back copy shows the previous row at
    /// alpha 1 and each front copy the current row at alpha 0, then all four TweenAlpha components
    /// restart. It needs m_CountPattern of at least 2, which onPressClick ensures by incrementing
    /// first.
    /// </summary>
    private void CrossFadeEvent()
    {
        UISprite sprNaviBack = m_NaviBack.GetComponent<UISprite>();
        UISprite sprNaviFront = m_NaviFront.GetComponent<UISprite>();
        UISprite sprUnitFront = m_UnitFront.GetComponent<UISprite>();
        UISprite sprUnitBack = m_UnitBack.GetComponent<UISprite>();
        TweenAlpha taNaviBack = m_NaviBack.GetComponent<TweenAlpha>();
        TweenAlpha taNaviFront = m_NaviFront.GetComponent<TweenAlpha>();
        TweenAlpha taUnitFront = m_UnitFront.GetComponent<TweenAlpha>();
        TweenAlpha taUnitBack = m_UnitBack.GetComponent<TweenAlpha>();
        sprNaviFront.color = new Color(sprNaviFront.color.r, sprNaviFront.color.g, sprNaviFront.color.b, 0);
        sprNaviBack.color = new Color(sprNaviBack.color.r, sprNaviBack.color.g, sprNaviBack.color.b, 1);
        sprUnitFront.color = new Color(sprUnitFront.color.r, sprUnitFront.color.g, sprUnitFront.color.b, 0);
        sprUnitBack.color = new Color(sprUnitBack.color.r, sprUnitBack.color.g, sprUnitBack.color.b, 1);
        // Alphas are set before the images change; SetLeftSprite and SetRightSprite leave color
        // untouched.
        SetRightSprite(m_UnitBack, m_CountPattern - 1);
        SetRightSprite(m_UnitFront, m_CountPattern);
        SetLeftSprite(m_NaviBack, m_CountPattern - 1);
        SetLeftSprite(m_NaviFront, m_CountPattern);
        m_NaviFront.SetActive(true);
        m_NaviBack.SetActive(true);
        m_UnitFront.SetActive(true);
        m_UnitBack.SetActive(true);
        taNaviBack.ResetToBeginning();
        taNaviFront.ResetToBeginning();
        taUnitFront.ResetToBeginning();
        taUnitBack.ResetToBeginning();
        taNaviBack.PlayForward();
        taNaviFront.PlayForward();
        taUnitFront.PlayForward();
        taUnitBack.PlayForward();
    }

    /// <summary>
    /// Shows the left speaker of row cnt on go and sets its facing. speaker_type_left picks the
    /// source: 0 clears the sprite name, 1 a navi image (navi00 plus id, navi001 from
    /// atlasTutorial), 2 a unit card from mAtlasLeft, 3 an equipment image loaded by coroutine. Any
    /// other type changes only the rotation.
    /// </summary>
    private void SetLeftSprite(GameObject go ,int cnt)
    {
        UISprite Sprite = go.GetComponent<UISprite>();
        Quaternion q = go.transform.localRotation;
        q.y = met[cnt].speaker_rotation_left == 1 ? 180 : 0;
        go.transform.localRotation = q;
        switch (met[cnt].speaker_type_left)
        {
            case 0:
                Sprite.spriteName = string.Empty;
                break;
            case 1:
                Sprite.spriteName = "navi00" + met[cnt].speaker_id_left;
                if(Sprite.spriteName == "navi001")
                {
                    Sprite.atlas = atlasTutorial;
                }
                else
                {
                    Sprite.atlas = atlasNavi;
                }
                Sprite.spriteName = "navi00" + met[cnt].speaker_id_left;
                if(Sprite.spriteName == "navi001")
                {
                    Sprite.atlas = atlasTutorial;
                }
                else
                {
                    Sprite.atlas = atlasNavi;
                }
                Sprite.width = 580;
                Sprite.height = 790;
                break;
            case 2:
                Sprite.atlas = mAtlasLeft[met[cnt].speaker_id_left];
                // D4 pads the id to four digits, so id 45 gives card_l_0045-hd.
                Sprite.spriteName = string.Format("card_l_{0:D4}-hd", met[cnt].speaker_id_left);
                Sprite.width = 640;
                Sprite.height = 640;
                break;
            case 3:
                // The coroutine assigns atlas and name a frame later; the size is set right away.
                this.StartCoroutine(SetDetailEquipSprite(go, met[cnt].speaker_id_left));
                Sprite.width = 500;
                Sprite.height = 500;
                break;
        }
    }

    /// <summary>
    /// Right-hand counterpart of SetLeftSprite, reading the right fields; for type 2 the id must be
    /// in mAtlasRight, which SetDataEvent filled from positive right ids.
    /// </summary>
    private void SetRightSprite(GameObject go, int cnt)
    {
        UISprite Sprite = go.GetComponent<UISprite>();
        Quaternion q = go.transform.localRotation;
        q.y = met[cnt].speaker_rotation_right == 1 ? 180 : 0;
        go.transform.localRotation = q;
        switch (met[cnt].speaker_type_right)
        {
            case 0:
                Sprite.spriteName = string.Empty;
                break;
            case 1:
                Sprite.spriteName = "navi00" + met[cnt].speaker_id_right;
                if(Sprite.spriteName == "navi001")
                {
                    Sprite.atlas = atlasTutorial;
                }
                else
                {
                    Sprite.atlas = atlasNavi;
                }
                Sprite.spriteName = "navi00" + met[cnt].speaker_id_right;
                if(Sprite.spriteName == "navi001")
                {
                    Sprite.atlas = atlasTutorial;
                }
                else
                {
                    Sprite.atlas = atlasNavi;
                }
                Sprite.width = 580;
                Sprite.height = 790;
                break;
            case 2:
                Sprite.atlas = mAtlasRight[met[cnt].speaker_id_right];
                Sprite.spriteName = string.Format("card_l_{0:D4}-hd", met[cnt].speaker_id_right);
                Sprite.width = 640;
                Sprite.height = 640;
            	break;
            case 3:
                this.StartCoroutine(SetDetailEquipSprite(go, met[cnt].speaker_id_right));
                Sprite.width = 500;
                Sprite.height = 500;
                break;
        }
    }
        
	
	
	/// <summary>
	/// Shows the Indicator child while loading, fetches the equipment atlas through atlasManager
	/// once per equip id into AtlasListEquip, waits one frame, then applies atlas and sprite name
	/// and hides the indicator. If atlasManager is null nothing is cached, the Hashtable lookup
	/// yields null and the sprite gets a null atlas.
	/// </summary>
	IEnumerator SetDetailEquipSprite(GameObject go, int equipId)
    {
        UISprite sprite = go.GetComponent<UISprite>();
        
        go.transform.FindChild("Indicator").gameObject.SetActive(true);
        
        string atlasName    = SUJAtlasCacheManager.GetEquipAtlasName(equipId);
		string bundleName   = SUJAtlasCacheManager.GetEquipAssetBundleName(equipId);
		if(!AtlasListEquip.Contains(equipId))
		{
			if(atlasManager != null)
			{
		        AtlasListEquip[equipId] = atlasManager.GetAtlas(atlasName,   bundleName);
			}
	    }

        yield return null;
        sprite.atlas = (UIAtlas)AtlasListEquip[equipId];
		sprite.spriteName = SUJAtlasCacheManager.GetEquipSpriteName(equipId);
         
        go.transform.FindChild("Indicator").gameObject.SetActive(false);
        yield return null;
    }

}
