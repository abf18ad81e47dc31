/*
 * Displays the failed request-battle result: the player's own row (child "0" of the scroll view),
 * one instantiated row per contributor stacked beneath it, then the boss icon, title and two
 * reward numbers from the request master data for the current event, followed by a game-over
 * jingle and a delayed loss sound. Rows are filled either from a BattleClear passed to
 * SetRequestBattleFailure or, in the QuestResult scene, from the JSON answer to the time-over
 * request that Start posts. tmr and tmrc must be loaded before that answer arrives, because the
 * callback compares member ids against tmr and reads its request id. Update then waits out fWait
 * and steps myStatus once to start the loading outro.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestFailureManager : MonoBehaviour {
  /// <summary>
  /// Vertical spacing between contributor rows; row n sits at START_POS_Y + DISTANCE_Y * n, so row
  /// 1 lands at 53 - 140 = -87 and row 2 at -227, below the player's own row.
  /// </summary>
  private const float DISTANCE_Y = -140;
  private const float START_POS_X = 600f;
  private const float START_POS_Y = 53f;

  [SerializeField] GameObject PanelFailure;
  [SerializeField] GameObject QuestResultPrefab;
  [SerializeField] GameObject Boss;
  [SerializeField] GameObject panelUserDetail;
  /// <summary>
  /// Looked up by name in the two setup methods; SetQuestIcon does nothing while it is still null.
  /// </summary>
  private SUJAtlasCacheManager atlasManager;

  /// <summary>
  /// Current request record; its t_member_id decides which JSON row gets the requester label and
  /// its m_request_id selects the boss data, so it must be set before CallBackRequestBattleTimeover
  /// runs.
  /// </summary>
  private t_member_requests tmr;
  private Dictionary<int, t_member_request_coops> tmrc;
  private int eventId;
  private enum ManagerStatus {
    Init = 0,
    Open = 1,
    Play = 2,
  };
  /// <summary>
  /// Starts at Init, the enum default; Update advances it from Init to Open to Play, one step per
  /// frame once fWait has run out, and Play is never left.
  /// </summary>
  private ManagerStatus myStatus;
  /// <summary>
  /// Countdown in seconds, set to 1 in Start only in the QuestResult scene; while it is positive,
  /// Update just subtracts Time.deltaTime and does nothing else.
  /// </summary>
  private float fWait = 0.0f;

  // Timeover Callback
  private void CallBackRequestWatchUpdate(string json, string resultCode) {
    // Any result code other than "0200" drops the response, so no time-over request is sent.
    if (resultCode != "0200") {
      return;
    }

    // 結果を取得するAPIをコール
    Hashtable args = new Hashtable();
    args.Add("person_id", new TMember ().getData ().id);
    args.Add("t_request_id", new TMemberRequest ().getData ().id.ToString ()); // 報告されているt_request_idを指定

    // Reloads the request and its cooperators before posting, so the callback's requester check
    // uses current data; these constructors take no event argument, unlike the ones in Start.
    tmr = (new TMemberRequest()).getData();
    tmrc = (new TMemberRequestCoop()).getAllData();

    // Reports the time-over with the member id and request id; the reply is rendered by
    // CallBackRequestBattleTimeover.
    StartCoroutine(new WwwUtility ().PostRequest("http://game-api.example/public_html/ArcanaFiling/index.php/request_battle/time_over", args, this.CallBackRequestBattleTimeover));
  }

  /// <summary>
  /// Fills the failure panel from a BattleClear already on hand, without a server call;
  /// bc.m_request_id must exist in the event's request master data and its item list needs at least
  /// two entries, or the dictionary or list indexer throws.
  /// </summary>
  public void SetRequestBattleFailure(BattleClear bc) {
    PanelFailure.SetActive(true);

    // カードの表示
    t_members data = new TMember().getData();
    TMemberDecks dataDecks = new TMemberDecks();
    int MainDeckId = data.main_t_member_deck_second_id;
    // The face in the player's row is the leader of the member's main_t_member_deck_second_id
    // deck.
    int unitId = dataDecks.getLeaderUnitIdByDeckId(MainDeckId);
    t_member_units_with_master unit = new TMemberUnit().getForId(unitId);
    atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
    GameObject accountScrollGo = PanelFailure.transform.FindChild ("Top/Scroll/ScrollPanel/Base/Scroll View").gameObject;

    // Instance
    GameObject go = accountScrollGo.transform.FindChild ("0").gameObject;
    go.GetComponent<TweenPosition> ().enabled = true;
    GameObject Sprite_Unitface = go.transform.FindChild("Sprite_Unitface").gameObject;
    // The face sprite is renamed to the member id because onPressUnit and onPressEquip read the
    // pressed object's name back with int.TryParse.
    Sprite_Unitface.name = data.id.ToString();
    UISprite sprite_UnitList = Sprite_Unitface.GetComponent<UISprite> ();
    // Here the atlas and sprite name are set directly; the JSON path loads the same face through
    // the SetUnitFaceAtlas coroutine instead.
    sprite_UnitList.atlas = atlasManager.GetUnitFaceAtlas (unit.m_unit_id);
    sprite_UnitList.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName (unit.m_unit_id);
    UILabel Label_YourName = go.transform.FindChild("Label_Name").GetComponent<UILabel>();
    Label_YourName.text = data.name;
    UILabel Label_TotalDamage = go.transform.FindChild("Label_TotalDamage").GetComponent<UILabel>();
    Label_TotalDamage.text = bc.damage.ToString();
    UILabel Label_Contribution = go.transform.FindChild("Label_Contribution").GetComponent<UILabel>();
    Label_Contribution.text = bc.contribute_point.ToString();
    UILabel Label_MaxCombo = go.transform.FindChild("Label_MaxCombo").GetComponent<UILabel>();
    Label_MaxCombo.text = bc.max_combo.ToString();
    UILabel Label_Type = go.transform.FindChild("Label_Type").GetComponent<UILabel>();
    // The requester label is chosen when the player's id equals bc.req_member_id, otherwise the
    // cooperator label.
    Label_Type.text = (bc.req_member_id == data.id)? "依頼者" : "協力者";

    var goContribute = new GameObject[bc.contributes.Count];
    // Row numbering starts at 1 because the existing child named "0" is the player's own row.
    int num = 1;
    Vector3 pos = Vector3.zero;
    GameObject instGo = null;
    foreach (var contribute in bc.contributes) {
      instGo = Instantiate(QuestResultPrefab , Vector3.zero, Quaternion.identity) as GameObject;
      instGo.name = num.ToString();
      // Instantiating at the origin, then parenting and writing localPosition and localScale,
      // places the row in the scroll view's local space at scale one.
      instGo.transform.parent = accountScrollGo.transform;
      pos = instGo.transform.localPosition;
      pos.x = START_POS_X;
      pos.y = START_POS_Y + DISTANCE_Y * num;
      instGo.transform.localPosition = pos;
      instGo.transform.localScale = Vector3.one;
      TweenPosition tp = instGo.GetComponent<TweenPosition>();
      // from.y and to.y both get the row height, so the tween keeps each row at its own y while
      // the other axes follow the prefab's from/to values; the delay staggers rows by 0.2 s each
      // (0.2, 0.4, 0.6 ...).
      tp.from.y = pos.y;
      tp.to.y = pos.y;
      tp.delay = 0.2f * num;
      //名前と、スプライトの変更
      Sprite_Unitface = instGo.transform.FindChild("Sprite_Unitface").gameObject;
      // Clicks on the face are sent to this object, and the sprite is named after the
      // contributor's member id for the press handlers to parse.
      Sprite_Unitface.GetComponent<UIButtonMessage>().target = gameObject;
      Sprite_Unitface.name = contribute.t_member_id.ToString();

      // m_unit_id passes through ToString and int.Parse, so a value that does not print as an
      // integer throws here.
      StartCoroutine (atlasManager.SetUnitFaceAtlas (Sprite_Unitface, int.Parse(contribute.m_unit_id.ToString())));

      UILabel Label_Name = instGo.transform.FindChild("Label_Name").GetComponent<UILabel>();
      Label_Name.text = contribute.name.ToString();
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

    // The event id stored in PlayerPrefs selects which request master table is read; the entry
    // found decides the boss icon and the two reward labels below.
    Dictionary<int, m_requests> list1 = new MRequest((Dungeon.EVENT)PlayerPrefs.GetInt ("Dungeon.EventId")).getAllData();
    Dictionary<int, m_request_bosses> list2 = new MRequestBosses((Dungeon.EVENT)PlayerPrefs.GetInt ("Dungeon.EventId")).getAllData();

    UISprite bossSprite = Boss.transform.FindChild("Sprite_Enemy").GetComponent<UISprite>();
    Debug.Log ("bc.m_request_id:" + bc.m_request_id);
    Debug.Log ("m_request_boss_id:" + list1 [bc.m_request_id].m_request_boss_id);

    SetQuestIcon (Boss.transform.FindChild("Sprite_Enemy").gameObject, list1[bc.m_request_id].m_request_boss_id);
    Boss.transform.FindChild("Label_Title").GetComponent<UILabel>().text = list1[bc.m_request_id].name;
    // item[0] feeds the fame label and item[1] the reward label.
    Boss.transform.FindChild("Label_GetFame").GetComponent<UILabel>().text = list1[bc.m_request_id].item[0].item_num.ToString();
    Boss.transform.FindChild("Label_Reward").GetComponent<UILabel>().text = list1[bc.m_request_id].item[1].item_num.ToString ();

    SoundManager.Instance.PlaySE(SE_NUM.JIN_GAMEOVER, 0.0f);

    // The loss sound follows the game-over jingle after one second.
    StartCoroutine(WaitForVoice());
  }

  /// <summary>
  /// Same layout as SetRequestBattleFailure, but every number comes from the JSON reply; it must
  /// hold damage, contribute_point, max_combo and a contributes list, and each contributor must
  /// hold t_member_id, m_unit_id, name, damage, point and max_combo, since each is read with
  /// ToString without a presence check.
  /// </summary>
  private void CallBackRequestBattleTimeover(string json, string resultCode) {
    if (resultCode != "0200") {
      return;
    }

    IDictionary dst = (IDictionary)MiniJSON.Json.Deserialize(json);

    PanelFailure.SetActive(true);

    // カードの表示
    t_members data = new TMember().getData();
    TMemberDecks dataDecks = new TMemberDecks();
    int MainDeckId = data.main_t_member_deck_second_id;
    int unitId = dataDecks.getLeaderUnitIdByDeckId(MainDeckId);
    t_member_units_with_master unit = new TMemberUnit().getForId(unitId);
    atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
    GameObject accountScrollGo = PanelFailure.transform.FindChild ("Top/Scroll/ScrollPanel/Base/Scroll View").gameObject;

    // Instance
    GameObject go = accountScrollGo.transform.FindChild ("0").gameObject;
    go.GetComponent<TweenPosition> ().enabled = true;
    GameObject Sprite_Unitface = go.transform.FindChild("Sprite_Unitface").gameObject;
    Sprite_Unitface.name = data.id.ToString();
    StartCoroutine(atlasManager.SetUnitFaceAtlas(Sprite_Unitface, unit.m_unit_id));
    UILabel Label_YourName = go.transform.FindChild("Label_Name").GetComponent<UILabel>();
    Label_YourName.text = data.name;
    UILabel Label_TotalDamage = go.transform.FindChild("Label_TotalDamage").GetComponent<UILabel>();
    Label_TotalDamage.text = dst ["damage"].ToString();
    UILabel Label_Contribution = go.transform.FindChild("Label_Contribution").GetComponent<UILabel>();
    Label_Contribution.text = dst ["contribute_point"].ToString();
    UILabel Label_MaxCombo = go.transform.FindChild("Label_MaxCombo").GetComponent<UILabel>();
    Label_MaxCombo.text = dst ["max_combo"].ToString();
    UILabel Label_Type = go.transform.FindChild("Label_Type").GetComponent<UILabel>();
    Label_Type.text = (tmr.t_member_id == data.id)? "依頼者" : "協力者";

    // The row count follows the server's contributes list, not the size of tmrc.
    IList contributes = (IList)dst ["contributes"];
    GameObject[] goContribute = new GameObject[tmrc.Count];
    int num = 1;
    Vector3 pos = Vector3.zero;
    GameObject instGo = null;
    foreach (IDictionary contribute in contributes) {
      instGo = Instantiate(QuestResultPrefab , Vector3.zero, Quaternion.identity) as GameObject;
      instGo.name = num.ToString();
      instGo.transform.parent = accountScrollGo.transform;
      pos = instGo.transform.localPosition;
      pos.x = START_POS_X;
      pos.y = START_POS_Y + DISTANCE_Y * num;
      instGo.transform.localPosition = pos;
      instGo.transform.localScale = Vector3.one;
      TweenPosition tp = instGo.GetComponent<TweenPosition>();
      tp.from.y = pos.y;
      tp.to.y = pos.y;
      tp.delay = 0.2f * num;
      //名前と、スプライトの変更
      Sprite_Unitface = instGo.transform.FindChild("Sprite_Unitface").gameObject;
      Sprite_Unitface.GetComponent<UIButtonMessage>().target = gameObject;
      Sprite_Unitface.name = contribute["t_member_id"].ToString();

      StartCoroutine (atlasManager.SetUnitFaceAtlas (Sprite_Unitface, int.Parse(contribute["m_unit_id"].ToString())));

      UILabel Label_Name = instGo.transform.FindChild("Label_Name").GetComponent<UILabel>();
      Label_Name.text = contribute["name"].ToString();
      UILabel Label_Rank = instGo.transform.FindChild("Label_TotalDamage").GetComponent<UILabel>();
      Label_Rank.text = contribute["damage"].ToString();
      UILabel Label_Score = instGo.transform.FindChild("Label_Contribution").GetComponent<UILabel>();
      Label_Score.text = contribute["point"].ToString();
      UILabel Label_MaxCombo2 = instGo.transform.FindChild("Label_MaxCombo").GetComponent<UILabel>();
      Label_MaxCombo2.text = contribute["max_combo"].ToString();
      UILabel Label_Type2 = instGo.transform.FindChild("Label_Type").GetComponent<UILabel>();
      // t_member_id arrives as a JSON value, so it is parsed to int before being compared with the
      // requester id in tmr.
      Label_Type2.text = (tmr.t_member_id == int.Parse(contribute["t_member_id"].ToString()))? "依頼者" : "協力者";
      num++;
    }

    Dictionary<int, m_requests> list1 = new MRequest((Dungeon.EVENT)PlayerPrefs.GetInt ("Dungeon.EventId")).getAllData();
    Dictionary<int, m_request_bosses> list2 = new MRequestBosses((Dungeon.EVENT)PlayerPrefs.GetInt ("Dungeon.EventId")).getAllData();

    UISprite bossSprite = Boss.transform.FindChild("Sprite_Enemy").GetComponent<UISprite>();
    Debug.Log ("m_request_boss_id:" + list1 [tmr.m_request_id].m_request_boss_id);

    // The boss data is keyed by tmr.m_request_id here, since no request id is read from the JSON
    // reply.
    SetQuestIcon (Boss.transform.FindChild("Sprite_Enemy").gameObject, list1[tmr.m_request_id].m_request_boss_id);
    Boss.transform.FindChild("Label_Title").GetComponent<UILabel>().text = list1[tmr.m_request_id].name;
    Boss.transform.FindChild("Label_GetFame").GetComponent<UILabel>().text = list1[tmr.m_request_id].item[0].item_num.ToString();
    Boss.transform.FindChild("Label_Reward").GetComponent<UILabel>().text = list1[tmr.m_request_id].item[1].item_num.ToString ();

    SoundManager.Instance.PlaySE(SE_NUM.JIN_GAMEOVER, 0.0f);

    StartCoroutine(WaitForVoice());
  }

  /// <summary>
  /// A questId of 0 leaves the sprite unchanged; any other id starts a coroutine that loads the
  /// quest icon atlas onto the object.
  /// </summary>
  private void SetQuestIcon(GameObject go, int questId) {
    if (atlasManager == null) {
      return;
    }

    UISprite sprite = go.GetComponent<UISprite>();
    if (questId != 0) {
      StartCoroutine(atlasManager.SetQuestIconAtlas(go, questId));
    }
  }

  void onPressBackHome() {
    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);
    // Switches straight to MainMenu without writing MainMenu.NextScene.
    SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
  }

  private void onPressToEdit() {
    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);
    // The destination is written to PlayerPrefs before the switch so it is stored when MainMenu
    // loads.
    PlayerPrefs.SetString("MainMenu.NextScene","UnitEdit");
    SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
  }

  private void onPressToTraining() {
    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f);
    PlayerPrefs.SetString("MainMenu.NextScene","UnitTraining");
    SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
  }

  private void onPressUnit(GameObject go) {
    int id = 0;
    // Names that do not parse as an integer are ignored; PanelDetail is looked up by name on every
    // press.
    if (int.TryParse(go.name, out id)) {
      Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
      detail.UnitServerDetail(id);
    }
  }

  private void onPressEquip(GameObject go) {
    int id = 0;
    if (int.TryParse(go.name, out id)) {
      Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
      detail.EquipServerDetail(id);
    }
  }

  /// <summary>
  /// Started right after the game-over jingle, so the loss sound plays one second later.
  /// </summary>
  private IEnumerator WaitForVoice() {
    yield return new WaitForSeconds(1.0f);
    SoundManager.Instance.PlaySE(SE_NUM.SE_LOST, 0.0f);
  }

  /// <summary>
  /// Start stops the BGM first; this restores the main BGM, looping, three seconds later.
  /// </summary>
  IEnumerator WaitForIt() {
    Debug.Log ("BGM");
    yield return new WaitForSeconds(3.0f);
    SoundManager.Instance.PlayBGM(BGM_NUM.BGM_MAIN, true);
  }

  void Start() {
    eventId = PlayerPrefs.GetInt ("Dungeon.EventId");

    SoundManager.Instance.StopBGM();
    StartCoroutine (WaitForIt());

    //イントロ読み込み画像の移動位置を調整
    Vector3 pos = transform.parent.localPosition;
    // The offset is added to the parent's current position rather than assigned, so it shifts from
    // wherever the parent already sits.
    pos.y += Utility.getDiffHeight();
    transform.parent.localPosition = pos;

    // Only the QuestResult scene contacts the server and starts the fWait countdown; elsewhere
    // nothing is fetched and the panel is filled only if SetRequestBattleFailure is called.
    if (Application.loadedLevelName == "QuestResult") {
      //現状救援依頼のみのパターン
      Hashtable args = new Hashtable();
      args.Add("person_id", new TMember().getData().id);

      // tmr and tmrc are loaded for the current event before any request is posted, so they are
      // ready when the callback reads them.
      tmr = (new TMemberRequest((Dungeon.EVENT)eventId)).getData();
      tmrc = (new TMemberRequestCoop((Dungeon.EVENT)eventId)).getAllData();

      // Event ids 0, 1 and 3 each post to their own time-over endpoint with a differently named
      // request-id parameter; any other id sends nothing, so the callback never fills the panel.
      switch (eventId){
        case 0:
          args.Add("t_request_id", new TMemberRequest ((Dungeon.EVENT)eventId).getData().id.ToString()); // 報告されているt_request_idを指定
          StartCoroutine(new WwwUtility().PostRequest("http://game-api.example/public_html/ArcanaFiling/index.php/request_battle/time_over", args, this.CallBackRequestBattleTimeover));
        break;
        case 1:
          args.Add("t_e_gorgeous_request_id", new TMemberRequest ((Dungeon.EVENT)eventId).getData().id.ToString()); // 報告されているt_request_idを指定
          StartCoroutine(new WwwUtility().PostRequest("http://game-api.example/public_html/ArcanaFiling/index.php/events/gorgeous_request_battle/time_over", args, this.CallBackRequestBattleTimeover));
        break;
        case 3:
          args.Add("t_e_quest_2_request_id", new TMemberRequest ((Dungeon.EVENT)eventId).getData().id.ToString()); // 報告されているt_request_idを指定
          StartCoroutine(new WwwUtility().PostRequest("http://game-api.example/public_html/ArcanaFiling/index.php/events/quest_2_request_battle/time_over", args, this.CallBackRequestBattleTimeover));
        break;
        default:
          break;
      }
      // Gives one second before Update begins its status steps.
      fWait = 1f;

    }
  }

  void Update() {
    // Example: with fWait at 1, Update idles for about one second of frames, moves Init to Open on
    // the next frame, and on the frame after that moves to Play and calls PlayOutro once.
    if (Application.loadedLevelName == "QuestResult") {
      if (fWait > 0f) {
        fWait -= Time.deltaTime;
        return;
      }

      if (myStatus == ManagerStatus.Init) {
        myStatus = ManagerStatus.Open;
      } else if (myStatus == ManagerStatus.Open) {
        myStatus = ManagerStatus.Play;
        GameObject.Find ("SceneLoader").GetComponent<LoadingCardManager> ().PlayOutro ();
      } else if (myStatus == ManagerStatus.Play) {
        //コールをもらうまで待つ
      }
    }
  }
}
