/*
 * Shows the cleared request-battle result and its rewards. SetRequestBattleClear fills the
 * player's row, one row per contributor, the boss icon and rewards, and the fame, money and gacha
 * labels, and when the player owns the request and its emergency record has not yet alerted, it
 * marks that record and sets isAnimBossAlert. Start plays the victory sounds, moves the win effect
 * to layer 9 and preloads the alert animation. The first Update starts the BGM timer and, if
 * flagged, the boss alert, so SetRequestBattleClear has to run before that frame for the alert to
 * play. The back button hides this panel and hands control to the parent PanelResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultQuestManager : MonoBehaviour {
  /// <summary>
  /// Same row layout as the failure screen: row n sits at y = 53 - 140n, so the first contributor
  /// is at -87.
  /// </summary>
  private const float DISTANCE_Y = -140;
  private const float START_POS_X = 600f;
  private const float START_POS_Y = 53f;

  [SerializeField] GameObject QuestResultPrefab;
  [SerializeField] GameObject Boss;
  [SerializeField] UILabel LabelFame;
  [SerializeField] UILabel LabelMoney;
  [SerializeField] UILabel LabelGacha;
  [SerializeField] GameObject Quest_Result_Win_00;
  [SerializeField] GameObject animBossAlert;
  [SerializeField] UIAtlas effect2;
  private SUJAtlasCacheManager atlasManager;
  private t_member_requests tmr;
  private Dictionary<int, t_member_request_coops> tmrc;

  /// <summary>
  /// Stored by SetRequestBattleClear; nothing else here reads it.
  /// </summary>
  private GameObject PanelResultGameObject;
  /// <summary>
  /// Read only on the first Update, so setting it after that frame has no effect.
  /// </summary>
  private bool isAnimBossAlert = false;
  /// <summary>
  /// Makes the work in Update run once, on the first frame.
  /// </summary>
  private bool se_check = false;

  /// <summary>
  /// bc.m_request_id must be present in the event's request master data with at least two items, or
  /// the indexers throw.
  /// </summary>
  public void SetRequestBattleClear(BattleClear bc, GameObject panelResult) {
    PanelResultGameObject = panelResult;

    // カードの表示
    t_members data = new TMember().getData();
    TMemberDecks dataDecks = new TMemberDecks();
    int MainDeckId = data.main_t_member_deck_second_id;
    int unitId = dataDecks.getLeaderUnitIdByDeckId(MainDeckId);
    t_member_units_with_master unit = new TMemberUnit().getForId(unitId);
    atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
    GameObject accountScrollGo = transform.FindChild ("Scroll/ScrollPanel/Base/Scroll View").gameObject;

    // Instance
    GameObject go = accountScrollGo.transform.FindChild ("0").gameObject;
    go.GetComponent<TweenPosition> ().enabled = true;
    GameObject Sprite_Unitface = go.transform.FindChild("Sprite_Unitface").gameObject;
    // The player's face is the leader unit of the main_t_member_deck_second_id deck, loaded by
    // coroutine.
    StartCoroutine(atlasManager.SetUnitFaceAtlas(Sprite_Unitface, unit.m_unit_id));   UILabel Label_YourName = go.transform.FindChild("Label_Name").GetComponent<UILabel>();
    Label_YourName.text = data.name;
    UILabel Label_TotalDamage = go.transform.FindChild("Label_TotalDamage").GetComponent<UILabel>();
    Label_TotalDamage.text = bc.damage.ToString();
    UILabel Label_Contribution = go.transform.FindChild("Label_Contribution").GetComponent<UILabel>();
    Label_Contribution.text = bc.contribute_point.ToString();
    UILabel Label_MaxCombo = go.transform.FindChild("Label_MaxCombo").GetComponent<UILabel>();
    Label_MaxCombo.text = bc.max_combo.ToString();
    UILabel Label_Type = go.transform.FindChild("Label_Type").GetComponent<UILabel>();
    Label_Type.text = (bc.req_member_id == data.id)? "依頼者" : "協力者";

    // With no contributors only the player's row is shown.
    if (bc.contributes.Count > 0) {
      //Instance
      var goContribute = new GameObject[bc.contributes.Count];
      int num = 1;
      Vector3 pos = Vector3.zero;
      GameObject instGo = null;
      foreach (var contribute in bc.contributes) {
        instGo = Instantiate(QuestResultPrefab , Vector3.zero, Quaternion.identity) as GameObject;
        instGo.name = num.ToString();
        instGo.transform.parent = accountScrollGo.transform;
        pos = instGo.transform.localPosition;
        pos.x = START_POS_X;
        pos.y = START_POS_Y + DISTANCE_Y * num;
        instGo.transform.localPosition = pos;
        instGo.transform.localScale = Vector3.one;
        TweenPosition tp = instGo.GetComponent<TweenPosition>();
        // Both tween ends use the row height so each row stays on its own line; the delay staggers
        // rows 0.2 s apart.
        tp.from.y = pos.y;
        tp.to.y = pos.y;
        tp.delay = 0.2f * num;
        //名前と、スプライトの変更
        StartCoroutine (atlasManager.SetUnitFaceAtlas (instGo.transform.FindChild("Sprite_Unitface").gameObject, int.Parse(contribute.m_unit_id.ToString())));
        UILabel Label_Name = instGo.transform.FindChild("Label_Name").GetComponent<UILabel>();
        Label_Name.text = contribute.name;
        UILabel Label_Rank = instGo.transform.FindChild("Label_TotalDamage").GetComponent<UILabel>();
        Label_Rank.text = contribute.damage.ToString();
        UILabel Label_Score = instGo.transform.FindChild("Label_Contribution").GetComponent<UILabel>();
        Label_Score.text = contribute.point.ToString();
        UILabel Label_MaxCombo2 = instGo.transform.FindChild("Label_MaxCombo").GetComponent<UILabel>();
        Label_MaxCombo2.text = contribute.max_combo.ToString();
        UILabel Label_Type2 = instGo.transform.FindChild("Label_Type").GetComponent<UILabel>();
        Label_Type2.text = (bc.req_member_id == contribute.t_member_id)? "依頼者" : "協力者";
        num++;
      }
    }

    // The event id from PlayerPrefs picks the request master table for the boss data and the
    // emergency table below.
    Dungeon.EVENT eventDungeon = (Dungeon.EVENT)PlayerPrefs.GetInt ("Dungeon.EventId");
    Dictionary<int, m_requests> list1 = new MRequest(eventDungeon).getAllData();
    Dictionary<int, m_request_bosses> list2 = new MRequestBosses(eventDungeon).getAllData();

    StartCoroutine(atlasManager.SetQuestIconAtlas(Boss.transform.FindChild("Sprite_Enemy").gameObject, list1[bc.m_request_id].m_request_boss_id));
    Boss.transform.FindChild("Label_Title").GetComponent<UILabel>().text = list1[bc.m_request_id].name;
    Boss.transform.FindChild("Label_GetFame").GetComponent<UILabel>().text = list1[bc.m_request_id].item[0].item_num.ToString();
    Boss.transform.FindChild("Label_Reward").GetComponent<UILabel>().text = list1[bc.m_request_id].item[1].item_num.ToString ();
    //パネルの表示
    LabelFame.text = bc.fair_name.ToString();
    LabelMoney.text = bc.money.ToString();
    LabelGacha.text = bc.gacha_point_get.ToString();

    //自分の依頼がアラート対象なら演出起動
    if (bc.req_member_id == data.id) {
      TMemberRequestEmergency emg = new TMemberRequestEmergency(eventDungeon);
      // 緊急クエのIDと一致
      Dictionary<int, t_member_requests_emergency> q = emg.getDataByBossId(list1[bc.m_request_id].emergency_id);
      // 撃破を表示していない
      if (q.Count == 1 && q[0].alert_flg == 0) {
        // 撃破フラグを表示済みに
        emg.SetAlertFlag(list1[bc.m_request_id].emergency_id);
        // 演出フラグを立てる
        isAnimBossAlert = true;
      }
    }
  }

  /// <summary>
  /// Accepts a server reply but does nothing with it.
  /// </summary>
  private void CallBackRequestBattleTimeover(string json, string resultCode) {
  }

  /**
   * 帰還ボタンが押された時
   */
  void onPressBackHome() {
    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);

    // Deactivating this object also halts its running coroutines, so any WaitForVoice, WaitForIt
    // or bossAlert still waiting stops here.
    this.gameObject.SetActive(false);
    Utility.SetTweenAlpha(GameObject.Find("_TopLayer"), 0.5f, 1.0f);

    // PanelResult must sit on the direct parent; its reward setup and fade to RESULT_START take
    // over once this panel is hidden.
    PanelResult pResult = transform.parent.gameObject.GetComponent<PanelResult>();

    // _TopLayer にさせることによって、パネルをタッチ可能にする
    pResult.initClearReward();
    pResult.fadeScreen(0.5f,0.0f, PanelResult.DRES_STEP.RESULT_START);
  }

  void Start() {
    // WaitForVoice follows this jingle with the win sound 2.1 seconds later.
    SoundManager.Instance.PlaySE(SE_NUM.JIN_RANK_UP, 0.0f);
    StartCoroutine (WaitForVoice());

    GameObject temp = this.Quest_Result_Win_00;
    // GetComponentsInChildren includes the root but, by default, only active descendants, so
    // inactive children keep their old layer.
    temp.layer = 9;
    Transform[] children = temp.GetComponentsInChildren<Transform>();
    foreach (Transform child in children){
      child.gameObject.layer = 9;
    }

    // アニメーションのプリロード
    Utility.CachePrefab(animBossAlert);
  }

  void Update() {
    if (se_check == false) {
      se_check = true;
      // The BGM timer starts on the first frame rather than in Start.
      StartCoroutine(WaitForIt());

      if (isAnimBossAlert) {
        // Started on the same frame as WaitForIt, so the alert's StopBGM runs first and the main
        // BGM returns after three seconds, about when the alert object is destroyed.
        StartCoroutine(bossAlert(null));
      }
    }
  }

  IEnumerator WaitForVoice() {
    yield return new WaitForSeconds(2.1f);
    SoundManager.Instance.PlaySE(SE_NUM.SE_WIN, 0.0f);
  }

  IEnumerator WaitForIt() {
    Debug.Log ("BGM");
    yield return new WaitForSeconds(3.0f);
    SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN, true);
  }

  /**
   * ボス撃破アラートアニメーション
   */
  IEnumerator bossAlert (System.Action callback){
    SoundManager.Instance.StopBGM();
    SoundManager.Instance.PlaySE (SE_NUM.SE_BOSS_ALERT, 0.0f);
    // The animation is placed under the sibling BossAlert object reached through the parent path.
    GameObject gobj = Utility.SetAnimation("BossAlert", Utility.Find(transform, "../BossAlert"), animBossAlert);

    UISprite wk_bg = gobj.transform.FindChild("Boss_Alert_Boss_Alert_01").GetComponent<UISprite>();
    // The background is moved to y -340 with height 1138, and the text sprite is switched to the
    // effect2 atlas before the animation stays up for three seconds.
    wk_bg.transform.localPosition = new Vector3(0f, -340f, 0f);
    wk_bg.height = 1138;

    UISprite wk_atlas = gobj.transform.FindChild("Boss_Alert_Boss_Alert_02").GetComponent<UISprite>();
    wk_atlas.atlas = effect2;
    wk_atlas.spriteName = "bossappear_txt_2-hd";

    yield return new WaitForSeconds(3f);
    Destroy(gobj);
  }

}
