/*
 * Runs the co-op request list screen. Start reads the player's rank and campaign multipliers, then
 * RequestRanklist posts the selected rank and CallBackRequestRanklist fills ten fixed scroll rows
 * named "0" to "9" from the JSON "requests" array, which it keeps in ListRequest. Next and Back
 * move the selected rank in steps of RANK_UP and fetch again. Tapping a row's cooperate button
 * opens a popup through SetPopup, which reads the same ListRequest entry and stores
 * t_member_request_id. onPressOk sends that id, and on success the callback writes dungeon
 * settings to PlayerPrefs and switches to the Dungeon scene.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestCoopManager : MonoBehaviour {
    /// <summary>
    /// Rank step per page: Next adds it and Back subtracts it. It is also the look-ahead used to
    /// decide whether Next stays usable.
    /// </summary>
    private const int RANK_UP = 3;
    /// <summary>
    /// Vertical spacing between rows; row i is placed at y = i * -200, so row 3 sits at -600.
    /// </summary>
    private const float DISTANCE_Y = -200;
    /// <summary>
    /// Tint for the Next button when the following page is above the player's rank; COLOR_NORMAL
    /// restores it.
    /// </summary>
    private Color COLOR_GRAY = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    private Color COLOR_NORMAL = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Y value the scroll view's SpringPanel is sent to by setScrollTop.
    /// </summary>
    private const float TOP_SPRING_TARGET_Y = 57;

    [SerializeField]
    GameObject Label_NoRequest;

    [SerializeField]
    GameObject ScrollView;

    [SerializeField]
    GameObject Sprite_ButtonBack;

    [SerializeField]
    GameObject Sprite_ButtonNext;

    [SerializeField]
    GameObject PopupPanel;

    [SerializeField]
    GameObject Top;

    [SerializeField]
    GameObject ErrorPopup;

    [SerializeField]
    UIAtlas itemAtlas;

    /// <summary>
    /// Last "requests" array received; SetPopup indexes it by the tapped row's name, so it must
    /// match what the rows currently show.
    /// </summary>
    IList ListRequest;

    /// <summary>
    /// Rank whose list is shown; Start overwrites this with 1 before the first request.
    /// </summary>
    int nowSelectRank = 2;
    int myRank = 2;

    /// <summary>
    /// Request id chosen in SetPopup and sent by onPressOk; it holds the last popup opened.
    /// </summary>
    int t_member_request_id;

    /// <summary>
    /// Campaign multipliers written by setCampaignParam; a value of 1 shows the plain amount,
    /// anything else appends "× n" to the labels.
    /// </summary>
    int paramMoney = 1;
    int paramFame = 1;

    SUJAtlasCacheManager atlasManager;

    /// <summary>
    /// True while rows show the reward pane instead of the quest pane; OnPressButtonReward and
    /// OnPressButtonDetail use it to ignore presses on the active tab.
    /// </summary>
    private bool isRewardDetail = false;
    void onPressBack() {
        // Leaves the screen only when SceneLoader is not already loading a scene.
        if(SceneLoader.instance.sceanLoaderStart == false) {
            SceneLoader.instance.SendMessage("SwitchSubScene", "Quest");
        }
    }

    /// <summary>
    /// Posts the player's person_id and the given rank; the reply arrives asynchronously in
    /// CallBackRequestRanklist, so the rows are only refreshed after the coroutine completes.
    /// </summary>
    public void RequestRanklist(int rank) {
        // リクエストを投げる
        Hashtable param = new Hashtable();
        param.Add("person_id", new TMember().getData().id);
        param.Add("rank", rank.ToString());
        Debug.Log("person_id:" + new TMember().getData().id);
        Debug.Log("rank:" + rank.ToString());

        // HTTPリクエストを投げる
        StartCoroutine(
            new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/request/rank_list",
            param,
            CallBackRequestRanklist, false, false, false)
        );
    }

    /// <summary>
    /// Handles the rank-list reply. Any code other than "0200" shows ErrorPopup and stops, leaving
    /// the rows as they were.
    /// </summary>
    private void CallBackRequestRanklist(string json, string resultCode) {
        //デシリアライズ
        if(resultCode != "0200") {
            // Code "1503" shows the rank-shortage text and rewires the OK button to
            // onPressErrorPopupBack so it only closes the popup; other codes show the raw code and
            // keep the button's current handler.
            if(resultCode == "1503") {
                ErrorPopup.SetActive(true);
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ランクが足りていません";
                ErrorPopup.transform.FindChild("Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
            } else {
                ErrorPopup.SetActive(true);
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ErrorCode：" + resultCode.ToString();
            }
            return;
        }

        // The reply must carry a "requests" list; its entries are dictionaries with values parsed
        // through ToString.
        var ret = Json.Deserialize(json) as IDictionary;
        IList requests = (IList)ret["requests"];
        // Kept so a later cooperate tap can look up the full entry for its row.
        ListRequest = requests;
        Debug.Log(requests.Count);
        //クエストがない
        if (requests.Count == 0) {
            Debug.Log("対象の依頼がありません");

            Label_NoRequest.SetActive(true);

            // The scene has exactly ten rows named "0" to "9"; all are hidden when the list is
            // empty.
            for (int i = 0; i < 10; i++) {
                GameObject childScrollView = ScrollView.transform.FindChild(i.ToString()).gameObject;
                childScrollView.SetActive(false);
            }
        } else {
            Debug.Log("対象の依頼がある");
            Label_NoRequest.SetActive(false);
            //クエストがある場合
            for (int i = 0; i < 10; i++) {
                GameObject childScrollView = ScrollView.transform.FindChild(i.ToString()).gameObject;
                if (i < requests.Count) {
                    IDictionary request = (IDictionary)requests[i];

                    childScrollView.SetActive(true);

                    // Only y is changed, so x and z keep their scene values.
                    Vector3 saveLocalPos = childScrollView.transform.localPosition;
                    saveLocalPos.y = i * DISTANCE_Y;
                    childScrollView.transform.localPosition = saveLocalPos;

                    // int.Parse throws if a field is missing or not numeric, which aborts filling
                    // the remaining rows.
                    int Id = int.Parse(          request[ "m_request_id"].ToString() );
                    string name = request[ "leader_name"].ToString();
                    
                    int joinStatus = int.Parse(request[ "join_status"].ToString());
                    int num = int.Parse(       request[ "num"].ToString() );
                    int restTime = int.Parse(request[ "rest_time"].ToString());
                    int friendFlg = int.Parse(request[ "friend_flg"].ToString());
                    int boostLeader = int.Parse(request[ "boost_flg"].ToString());

                    //依頼情報
                    m_requests requestInfo = new MRequest().getAllData()[Id];

                    //ボス情報
                    m_request_bosses requestBossInfo = new MRequestBosses().getAllData()[Id];

                    //クエストの詳細表示

                    //クエストの詳細全体のコンポーネント
                    //クエスト名の表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_Title").GetComponent<UILabel>().text = requestInfo.name;

                    //獲得名声の表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_GetFame").GetComponent<UILabel>().text = (paramFame != 1)
                        ? $"[241200]{requestInfo.item[0].item_num}[-]" + $"[FF0000] × {paramFame}[-]"
                        : $"[241200]{requestInfo.item[0].item_num}[-]";

                    //獲得報酬の表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_Reward").GetComponent<UILabel>().text = (paramMoney != 1)
                        ? $"[241200]{requestInfo.item[1].item_num}[-]" + $"[FF0000] × {paramMoney}[-]"
                        : $"[241200]{requestInfo.item[1].item_num}[-]"; ;

                    //受注者の表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_Recipient").GetComponent<UILabel>().text = name;

                    //必要ランクの表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_RequireRank").GetComponent<UILabel>().text = Utility.getRank(requestInfo.rank) + "以上";

                    //参加人数の表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_JoinLimit").GetComponent<UILabel>().text = (joinStatus == 1 ? "だれでも" : "仲間のみ");

                    //残り時間の表示
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_LimitTime").GetComponent<UILabel>().text = restTime.ToString();
                    // The raw rest_time seconds are written first, and then the CountDown on the
                    // same label is started.
                    childScrollView.transform.FindChild("Detail/QuestDetail/Label_LimitTime").GetComponent<CountDown>().SetDate(true);


                    //仲間依頼の場合
                    if (friendFlg == 1) {
                        childScrollView.transform.FindChild("Sprite_Friend").gameObject.SetActive(true);
                    }else {
                        childScrollView.transform.FindChild("Sprite_Friend").gameObject.SetActive(false);
                    }

                    //支援依頼の場合
                    if (boostLeader == 1) {
                        childScrollView.transform.FindChild("Sprite_Boost").gameObject.SetActive(true);
                    }else {
                        childScrollView.transform.FindChild("Sprite_Boost").gameObject.SetActive(false);
                    }

                    //アイコンセット
                    //最初のアイコン
                    UISprite Sprite_First_Reward = ScrollView.transform.FindChild(i.ToString() + "/Detail/RewardDetail/Sprite_First_Reward").GetComponent<UISprite>();
                    int f_Item_Type = requestInfo.f_item_type;
                    int f_m_item_id = requestInfo.f_m_item_id;
                    // First-clear reward icon, taken from the request master data.
                    SetSpriteReward(Sprite_First_Reward, f_Item_Type, f_m_item_id);

                    //リワードモンスターアイテム
                    UISprite Sprite_Monster_Reward1 = ScrollView.transform.FindChild(i.ToString() + "/Detail/RewardDetail/Sprite_Reward1").GetComponent<UISprite>();
                    // The boss master data must list at least three monster items, one for each
                    // reward slot.
                    SetSpriteReward(Sprite_Monster_Reward1, requestBossInfo.monster.items[0].type, requestBossInfo.monster.items[0].id);
                    UISprite Sprite_Monster_Reward2 = ScrollView.transform.FindChild(i.ToString() + "/Detail/RewardDetail/Sprite_Reward2").GetComponent<UISprite>();
                    SetSpriteReward(Sprite_Monster_Reward2, requestBossInfo.monster.items[1].type, requestBossInfo.monster.items[1].id);

                    UISprite Sprite_Monster_Reward3 = ScrollView.transform.FindChild(i.ToString() + "/Detail/RewardDetail/Sprite_Reward3").GetComponent<UISprite>();
                    SetSpriteReward(Sprite_Monster_Reward3, requestBossInfo.monster.items[2].type, requestBossInfo.monster.items[2].id);

                    //Sptite_Enemyにもアイコンの設定
                    StartCoroutine(atlasManager.SetQuestIconAtlas(childScrollView.transform.FindChild("Sprite_Enemy").gameObject, requestInfo.m_request_boss_id));
                    //Sprite_Attributeにはm_request_bossテーブル->モンスターアイコン属性で設定
                    childScrollView.transform.FindChild("Sprite_Attribute").GetComponent<UISprite>().spriteName = "at_icon_0" + requestBossInfo.monster.nature_type + "_ss";

                }else {
                    childScrollView.SetActive(false);
                }
            }

            // After refilling, the scroll view is sprung back to its top position.
            setScrollTop(ScrollView);

        }
    }

    //スプライト表示の処理
    private void SetSpriteReward(UISprite sprite, int itemType, int itemId) {
        // Chooses the atlas by item type. Types 1 and 2 ask atlasManager for unit-face or
        // equipment atlases by id. Types 4, 5 and 7 use itemAtlas with the type number as the
        // sprite name. Type 3, type 6 and any other value leave the sprite unchanged.
        switch (itemType) {
            case 1:
                sprite.atlas = atlasManager.GetUnitFaceAtlas(itemId);
                sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName((itemId));
                break;
            case 2:
                sprite.atlas = atlasManager.GetEquipListAtlas(itemId);
                sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(itemId);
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

    private void setScrollTop(GameObject sv) {
        // Sets the SpringPanel target and enables it; the panel then moves toward that y on its
        // own.
        SpringPanel sp = sv.transform.GetComponent<SpringPanel>();
        sp.target.y = TOP_SPRING_TARGET_Y;
        sp.enabled = true;
    }

    private void onPressButtonNext() {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0);
        // Ranks run 1, 4, 7, … from the start value of 1 set in Start.
        nowSelectRank = nowSelectRank + RANK_UP;

        // Past 28 the Next button is hidden; from 28 a press gives 31, which hides it.
        if (nowSelectRank > 28) {
            Sprite_ButtonNext.SetActive(false);
        } else if (myRank < nowSelectRank + RANK_UP) {
            Sprite_ButtonNext.GetComponent<UISprite>().color = COLOR_GRAY;
            Sprite_ButtonNext.GetComponent<BoxCollider>().enabled = false;
        }
        // Any forward move makes Back available again.
        Sprite_ButtonBack.SetActive(true);

        // The rank is advanced before the request, so the reply is for the new page.
        RequestRanklist(nowSelectRank);

        Debug.Log("nowSelectRank" + nowSelectRank);
    }

    void onPressButtonBack() {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0);
        nowSelectRank = nowSelectRank - RANK_UP;

        // Back hides itself once the first page is reached; from 4 a press gives 1, and 1 < 3
        // hides it.
        if (nowSelectRank < RANK_UP) {
            Sprite_ButtonBack.SetActive(false);
        }
        // Going back always makes Next visible, restores its color and re-enables its collider,
        // undoing either disabled state set by onPressButtonNext.
        Sprite_ButtonNext.SetActive(true);
        Sprite_ButtonNext.GetComponent<UISprite>().color = COLOR_NORMAL;
        Sprite_ButtonNext.GetComponent<BoxCollider>().enabled = true;


        RequestRanklist(nowSelectRank);
    }

    void onPressCooperate(GameObject go) {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0);

        // The panel is activated before SetPopup fills its labels.
        PopupPanel.SetActive(true);
        SetPopup(go);
    }

    /// <summary>
    /// Depends on SetPopup having stored t_member_request_id from the row that opened the popup.
    /// </summary>
    void onPressOk() {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0);

        // リクエストを投げる
        Hashtable param = new Hashtable();
        param.Add("t_request_id", t_member_request_id.ToString());
        param.Add("comment", "test");


        // HTTPリクエストを投げる
        StartCoroutine(
            new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/request/cooperation",
            param,
            CallBackRequestCooperation, false, false, true)
        );
    }

    /// <summary>
    /// Handles the cooperation reply; each known failure code shows its own message, and any other
    /// non-"0200" code shows the raw code.
    /// </summary>
    private void CallBackRequestCooperation(string json, string resultCode) {
        //デシリアライズ
        if(resultCode != "0200") {
            if(resultCode == "1501") {
                ErrorPopup.SetActive(true);
                //体力が足りない
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "体力が足りません";
                // Only code "1501" rewires the OK button to just close the popup; the other
                // branches keep whatever handler it already had.
                ErrorPopup.transform.FindChild("Sprite_PopupBG/SpriteButtonOk").GetComponent<UIButtonMessage>().functionName = "onPressErrorPopupBack";
            } else if(resultCode == "1503") {
                ErrorPopup.SetActive(true);
                //依頼を受けるのに必要なランクが足りてない
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ランクが足りません";
            } else if (resultCode == "1505") {
                ErrorPopup.SetActive(true);
                //協力する際、参加選択しているキャラ数がオーバーしている
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "パーティーのメンバー数がオーバーしています";
            } else if(resultCode == "1507") {
                ErrorPopup.SetActive(true);
                //すでにクリアしている
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "既にクエストが終わっています";
            } else if(resultCode == "1518") {
                ErrorPopup.SetActive(true);
                //受領中の依頼がある
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "受領中の依頼が存在します";
            } else {
                ErrorPopup.SetActive(true);
                ErrorPopup.transform.FindChild("Sprite_PopupBG/LabelFix").GetComponent<UILabel>().text = "ErrorCode：" + resultCode.ToString();
            }

            return;
        }

        // On success, the quest id is taken from TMemberRequest data rather than from
        // t_member_request_id, and the raid party from the member's second deck.
        PlayerPrefs.SetInt("Dungeon.QuestId", new TMemberRequest().getData().m_request_id);
        PlayerPrefs.SetInt("Dungeon.RaidPartyId", new TMember().getData().main_t_member_deck_second_id);
        PlayerPrefs.SetInt("Dungeon.Type", (int)Dungeon.MAP_TYPE.RAID);
        PlayerPrefs.SetInt("Dungeon.QuestStart", 0);
        PlayerPrefs.SetInt("Dungeon.EventId", 0);
        // Saved before the scene switch so the Dungeon scene can read these keys when it loads.
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchScene", "Dungeon");
    }

    //協力を押したときの参加選択の内容
    void SetPopup(GameObject go) {
        // The tapped button sits three levels below its row, whose name is its index "0" to "9".
        // That index selects the matching ListRequest entry, so row names must stay numeric and in
        // step with the list.
        int float_num = int.Parse(go.transform.parent.transform.parent.transform.parent.name);
        IDictionary request = (IDictionary)ListRequest[float_num];
        int Id = int.Parse (request[ "m_request_id"]    .ToString());
            // Stored for onPressOk; opening another popup replaces it.
            t_member_request_id = int.Parse(request[ "t_request_id"].ToString());
        Debug.Log("m_request_id" + Id);
        Debug.Log("t_request_id" + t_member_request_id);

        int joinStatus = int.Parse(request[ "join_status"].ToString());
        int num = int.Parse(request[ "num"]       .ToString());
        long restTime = long.Parse(request[ "rest_time"]  .ToString());

        //依頼情報
        m_requests requestInfo = new MRequest().getAllData()[Id];

        //クエストの詳細全体のコンポーネント
        //クエスト名の表示
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Title").GetComponent<UILabel>().text = requestInfo.name;
        
        //獲得名声の表示
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_GetFame").GetComponent<UILabel>().text = (paramFame != 1)
            ? $"[241200]{requestInfo.item[0].item_num}[-]" + $"[FF0000]×{paramFame}[-]"
            : $"[241200]{requestInfo.item[0].item_num}[-]";

        //獲得報酬の表示
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Detail/QuestDetail/Label_Reward").GetComponent<UILabel>().text = (paramMoney != 1) 
            ? $"[241200]{requestInfo.item[1].item_num}[-]" + $"[FF0000]×{paramMoney}[-]" 
            : $"[241200]{requestInfo.item[1].item_num}[-]";

        //クリアステータスの表示
        t_member_request_clears check = new TMemberRequestClear().getDataById(Id);

        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Label_ClearStatus").GetComponent<UILabel>().text = (check != null) ? "クリア済" : "未クリア";
        //参加人数の表示
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/LabelJoinPeople").GetComponent<UILabel>().text =  num + "/" + requestInfo.max_member + "人";

        //必要ランクの表示
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Label_RequireRank").GetComponent<UILabel>().text = Utility.getRank(requestInfo.rank) + "以上";

        //参加制限の表示
        PopupPanel.transform.FindChild("OptionPopUP/LabelLimitPeople").GetComponent<UILabel>().text = (joinStatus == 1 ? "だれでも" : "仲間のみ");

        //残り時間
        PopupPanel.transform.FindChild("OptionPopUP/LabelLimitTime").GetComponent<UILabel>().text = go.transform.parent.parent.parent.transform.FindChild("Detail/QuestDetail/Label_LimitTime").GetComponent<UILabel>().text;

        //クエスト画像の取得&設定
        StartCoroutine(atlasManager.SetQuestIconAtlas(PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Enemy").gameObject, requestInfo.m_request_boss_id));
        // The stamp sprite is always hidden here.
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Stamp").gameObject.SetActive(false);
        // The attribute icon follows the same naming rule as the rows, looked up by the request
        // id.
        PopupPanel.transform.FindChild("OptionPopUP/QuestStatus/Sprite_Attribute").GetComponent<UISprite>().spriteName = "at_icon_0" + new MRequestBosses().getAllData()[Id].monster.nature_type + "_ss";

    }
    void onPressPopupBack() {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0);
        PopupPanel.SetActive(false);
    }

    void onPressErrorPopupOk() {
        // Goes to the home menu only when no scene load is already under way.
        if(SceneLoader.instance.sceanLoaderStart == false) {
            SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
        }
    }

    void onPressErrorPopupBack() {
        ErrorPopup.SetActive(false);
    }

    /// <summary>
    /// Switches rows back to the quest pane. It does nothing if that pane is already active, and
    /// otherwise swaps which tab sprite is grey.
    /// </summary>
    void OnPressButtonReward(GameObject go) {
        //詳細ボタンを組み替える
        if (isRewardDetail == false) { return; }
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0);
        isRewardDetail = false;

        go.GetComponent<UISprite>().spriteName = "details_gray_btn";
        go.transform.parent.FindChild("Sprite_Reward").GetComponent<UISprite>().spriteName = "getitem_btn";

        // Each row's first TweenScale on "Detail" is restarted with ChangeDetail added to its
        // finish event, so the pane swap happens when that tween finishes.
        for (int i = 0; i < 10; ++i) {
            TweenScale ts = ScrollView.transform.FindChild(i.ToString() + "/Detail").GetComponents<TweenScale>()[0];
            EventDelegate.Add(ts.onFinished, ChangeDetail);
            ts.enabled = true;
            ts.ResetToBeginning();
        }
    }

    void OnPressButtonDetail(GameObject go) {
        //詳細ボタンを組み替える
        if (isRewardDetail == true) { return; }
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0);
        isRewardDetail = true;
        go.transform.parent.FindChild("Sprite_Detail").GetComponent<UISprite>().spriteName = "details_btn";
        go.GetComponent<UISprite>().spriteName = "getitem_gray_btn";

        for (int i = 0; i < 10; ++i) {
            TweenScale ts = ScrollView.transform.FindChild(i.ToString() + "/Detail").GetComponents<TweenScale>()[0];
            EventDelegate.Add(ts.onFinished, ChangeDetail);
            ts.enabled = true;
            ts.ResetToBeginning();
        }
    }

    /// <summary>
    /// Called when the first tweens finish; shows QuestDetail or RewardDetail on all ten rows
    /// according to isRewardDetail, then plays each row's second TweenScale.
    /// </summary>
    public void ChangeDetail() {
        //クエスト要項の表示 / 切り替え
        for (int i = 0; i < 10; ++i) {
            if (isRewardDetail == true) {
                ScrollView.transform.FindChild(i.ToString() + "/Detail/QuestDetail").gameObject.SetActive(false);
                ScrollView.transform.FindChild(i.ToString() + "/Detail/RewardDetail").gameObject.SetActive(true);
            } else {
                ScrollView.transform.FindChild(i.ToString() + "/Detail/QuestDetail").gameObject.SetActive(true);
                ScrollView.transform.FindChild(i.ToString() + "/Detail/RewardDetail").gameObject.SetActive(false);
            }
            // Each "Detail" object needs at least two TweenScale components; index 0 is started by
            // the button handlers and index 1 here.
            TweenScale ts2 = ScrollView.transform.FindChild(i.ToString() + "/Detail").GetComponents<TweenScale>()[1];
            ts2.enabled = true;
            ts2.ResetToBeginning();
        }
    }
    /// <summary>
    /// Fills paramMoney and paramFame through the out arguments; the returned flags are stored in
    /// check but not used.
    /// </summary>
    private void setCampaignParam() {
        bool check = false;

        check = Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MONEY_UP_REQUEST, out paramMoney);
        check = Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_FAIR_UP_REQUEST, out paramFame);
    }

    void Start() {
        // Needs a GameObject named "SUJAtlasCacheManager" in the scene; all icon setup goes
        // through it.
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

        //画面の大きさにより、位置を調整
        int screenHeight = (GameObject.Find("UI Root") ?? this.gameObject).transform.GetComponent<UIRoot>().manualHeight;
        Vector3 pos = Top.transform.localPosition;
        // Shifts Top by half the height beyond 960 using integer division; a manualHeight of 1136
        // moves it up by 88.
        pos.y += (screenHeight - 960) / 2;
        Top.transform.localPosition = pos;

        myRank = new TMember().getData().rank;
        // Lists always start at rank 1, whatever the field's initial value.
        nowSelectRank = 1;

        // Multipliers are read before the first request so its reply formats the labels with them.
        setCampaignParam();

        // The request is only started here; the button setup below runs before the reply arrives.
        RequestRanklist(nowSelectRank);

        Sprite_ButtonBack.SetActive(false);

        // Same rule as onPressButtonNext: with myRank below 4, the page after rank 1 is out of
        // reach and Next starts disabled.
        if (myRank < nowSelectRank + RANK_UP) {
            Sprite_ButtonNext.GetComponent<UISprite>().color = COLOR_GRAY;

            Sprite_ButtonNext.GetComponent<BoxCollider>().enabled = false;
        }

    }

    // Update is called once per frame
    void Update() {

    }


}
