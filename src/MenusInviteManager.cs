/*
 * Runs the invite screen. It shows the player's own invite ID and lets them copy it or enter
 * someone else's. It posts the entered ID to the server and reports the result in a popup, and it
 * offers buttons that post to SNS endpoints and open the returned or built link. The press
 * handlers only toggle panels and start requests; the responses come back through the CallBack
 * methods. Start lays out the screen and requests the invite reward state, and that callback fills
 * the invite count and, through isFinished and bStart, lets Update play the loading outro once.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class MenusInviteManager : MonoBehaviour
{
    [SerializeField]
    private GameObject Top;
    [SerializeField]
    private GameObject Bottom;
    [SerializeField]
    private GameObject InviteWindow;
    [SerializeField]
    private GameObject PanelInviteId;
    [SerializeField]
    private GameObject PanelAttention;
    [SerializeField]
    private GameObject IdCopyPopup;
    [SerializeField]
    private GameObject InviteErrorPopup;
    [SerializeField]
    private GameObject SpriteInviteReward;
    [SerializeField]
    private GameObject SpriteTitle;
    [SerializeField]
    private GameObject SpriteNavi;
    [SerializeField]
    private GameObject TwitterPopup;

    /// <summary>
    /// Set by a successful invite reward response and cleared by Update once the outro has played.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Stays true only until the first outro plays, so later reward refreshes after an ID is
    /// entered do not replay it.
    /// </summary>
    bool bStart = true;

    //--------------------------------------------------
    // ADボタン押下
    //--------------------------------------------------
    private void onPressAttention()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        PanelAttention.SetActive(true);
    }

    //--------------------------------------------------
    // 戻るボタン押下
    //--------------------------------------------------
    private void onPressAttentionBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f);

        PanelAttention.SetActive(false);
    }

    //--------------------------------------------------
    // 報酬ボタン押下
    //--------------------------------------------------
    private void onPressReward()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        // Mirrors onPressRewardBack: the reward sprite replaces the invite window, bottom bar,
        // title and navi, and the back handler restores exactly these five.
        SpriteInviteReward.SetActive(true);
        InviteWindow.SetActive(false);
        Bottom.SetActive(false);
        SpriteTitle.SetActive(false);
        SpriteNavi.SetActive(false);
    }

    //--------------------------------------------------
    // 戻るボタン押下
    //--------------------------------------------------
    private void onPressRewardBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f);
        SpriteInviteReward.SetActive(false);
        InviteWindow.SetActive(true);
        Bottom.SetActive(true);
        SpriteTitle.SetActive(true);
        SpriteNavi.SetActive(true);
    }

    //--------------------------------------------------
    // 招待ウィンドウで戻るボタン押下
    //--------------------------------------------------
    private void onPressPanelInviteBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f);

        PanelInviteId.SetActive(false);
    }

    //--------------------------------------------------
    // エラーポップアップ閉じる
    //--------------------------------------------------
    private void onPressInviteErrorPopupClose()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f);

        InviteErrorPopup.SetActive(false);
    }

    //--------------------------------------------------
    // 招待ボタン押下
    //--------------------------------------------------
    private void onPressInvite()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        PanelInviteId.SetActive(true);

        // The label is reset to gray prompt text and the input value cleared so each opening
        // starts empty; onPressInviteIdOk later reads this same label's text, not the input value.
        UILabel uiLabel = PanelInviteId.transform.FindChild("Sprite_PopupBG/Input/InputLabel").transform.GetComponent<UILabel>();
        uiLabel.text = "IDを入力してください";
        uiLabel.color = new Color(0.5f, 0.5f, 0.5f);

        UIInput uiInput = PanelInviteId.transform.FindChild("Sprite_PopupBG/Input").transform.GetComponent<UIInput>();
        uiInput.value = string.Empty;
    }

    //--------------------------------------------------
    // IDコピーボタン押下
    //--------------------------------------------------
    private void onPressCopyId()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        // Copies the ID from a freshly built TMember record, then shows a popup confirming the
        // copy.
        ClipBoard.ExportString(new TMember().getData().invite_id.ToString());
        IdCopyPopup.SetActive(true);
    }

    //--------------------------------------------------
    // IDコピーポップアップ閉じるボタン押下
    //--------------------------------------------------
    private void onPressCopyIdClose()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        IdCopyPopup.SetActive(false);
    }

    //--------------------------------------------------
    // 戻るボタン押下
    //--------------------------------------------------
    private void onPressBack()
    {
        // Ignored while the scene loader is already running, so repeated presses cannot start a
        // second scene switch.
        if (!SceneLoader.instance.sceanLoaderStart)
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

            SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
        }
    }

    //--------------------------------------------------
    // デバッグ投稿Twitterボタン押下
    //--------------------------------------------------
    private void onPressDebugTwitter()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);


        Hashtable qs = new Hashtable();
        qs.Add("comment", "test");
        qs.Add("t_member_id", new TMember().getData().id);

        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/sns/tw_exec", qs, CallBackTwExec, false, false, true));
    }

    void onPressTwitterPopupClose()
    {
        TwitterPopup.SetActive(false);
    }

    void CallBackTwExec(string json, string resultCode)
    {
        // Deserializes before the result code is checked, so the first_flag lookup also runs on
        // failed responses.
        IDictionary resultSet = (IDictionary)Json.Deserialize(json);

        Debug.Log("first_flg:" + resultSet["first_flag"].ToString());
        // The popup opens only when first_flag is "0"; the message below is written either way, so
        // with any other flag it stays hidden.
        if (resultSet["first_flag"].ToString() == "0")
        {
            TwitterPopup.SetActive(true);
        }

        UILabel labelMessage = TwitterPopup.transform.FindChild("LabelMessage").GetComponent<UILabel>();

        //失敗の場合
        if (resultCode != "0200")
        {
            //メッセージ表示
            labelMessage.text = "投稿は１日に１回までとなります。";
            return;
        }

        // On success the server supplies the URL that is then opened outside the app.
        string login_url = resultSet["login_url"].ToString();
        labelMessage.text = "投稿に成功しました。";

        Application.OpenURL(login_url);
    }

    //--------------------------------------------------
    // Debug Line Invite Button Pressed
    //--------------------------------------------------
    private void onPressDebugLine()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        Hashtable qs = new Hashtable();
        qs.Add("comment", "test");
        qs.Add("t_member_id", new TMember().getData().id);

        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/sns/ln_exec", qs, CallBackLnExec, false, false, true));
    }


    void CallBackLnExec(string json, string resultCode)
    {

        //失敗の場合
        if (resultCode != "0200")
        {
            // A failed request shows the shared popup with the once-a-day message; a successful
            // one shows no popup.
            TwitterPopup.SetActive(true);

            UILabel labelMessage2 = TwitterPopup.transform.FindChild("LabelMessage").GetComponent<UILabel>();
            labelMessage2.text = "投稿は１日に１回までとなります。";
            return;
        }


        // The invite ID comes from DataManager's member data here, unlike the other handlers,
        // which build a new TMember.
        string invite_Id = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().invite_id.ToString();
        string message = string.Format("【超コンボの疾走感が気持ちイイ！】\nアルティメットジョーカー！\nゲーム内で招待ID「{0}」を入力すると豪華特典Get！\nhttp://promo.example/index.aspx", invite_Id);
        Debug.Log("text1:" + message);
        // The message is URL-escaped as UTF-8 so its line breaks, brackets and Japanese text
        // travel as one query value.
        Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(message, System.Text.Encoding.UTF8));
    }


    //--------------------------------------------------
    // デバッグ投稿Facebookボタン押下
    //--------------------------------------------------
    private void onPressDebugFacebook()
    {
        Hashtable qs = new Hashtable();
        qs.Add("comment", "test");
        qs.Add("t_member_id", new TMember().getData().id);

        // Unlike the Twitter and LINE posts, this one plays no click sound and passes no extra
        // arguments to PostRequest.
        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/sns/fb_exec", qs, CallBackFbExec));
    }

    void CallBackFbExec(string json, string resultCode)
    {
        //失敗の場合
        if (resultCode != "0200")
        {
            // Failures return silently, with no popup.
            return;
        }

        IDictionary resultSet = (IDictionary)Json.Deserialize(json);

        string login_url = resultSet["login_url"].ToString();

        Application.OpenURL(login_url);
    }

    void onPressInviteIdOk()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);


        UILabel uiLabel = PanelInviteId.transform.FindChild("Sprite_PopupBG/Input/InputLabel").transform.GetComponent<UILabel>();

        Hashtable qs = new Hashtable();
        // Only invite_id is posted; no member ID is added to this request.
        qs.Add("invite_id", uiLabel.text);

        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/invite/exec", qs, CallBackFriendSearch, false, false, true));
    }

    void CallBackFriendSearch(string json, string resultCode)
    {
        // The error popup opens for every result, including success, where it carries the
        // acceptance message.
        InviteErrorPopup.SetActive(true);
        UILabel labelError = InviteErrorPopup.transform.FindChild("Sprite_PopupBG/LabelError").GetComponent<UILabel>();

        //失敗の場合
        if (resultCode != "0200")
        {
            // Codes 2301 to 2304 each get their own message; any other failure code leaves the
            // label with whatever text it already had.
            if (resultCode == "2301")
            {
                labelError.text = "招待IDが間違っています\nもう一度入力し直してください";
            }

            if (resultCode == "2302")
            {
                labelError.text = "既に招待コードを入力済みです";
            }

            if (resultCode == "2303")
            {
                labelError.text = "自分の招待コードです\nもう一度入力し直してください";
            }

            //相互招待
            if (resultCode == "2304")
            {
                labelError.text = "相互招待はできません";
            }

            return;
        }
        
        //成功の場合
        labelError.text = "招待IDの入力を受け付けました\n報酬はプレゼントに贈られます";
        // On success the input panel closes and the reward state is requested again, so the count
        // and the already-entered state refresh through CallBackInviteGetReward.
        PanelInviteId.SetActive(false);

        Hashtable qs = new Hashtable();
        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/invite/get_reward", qs, CallBackInviteGetReward));
    }




    void onPressInvitErrorClose()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        InviteErrorPopup.SetActive(false);
    }

    //--------------------------------------------------
    // Use this for initialization
    //--------------------------------------------------
    void Start()
    {
        // Re-armed on every Start so the outro can play once per scene load.
        bStart = true;

        GameObject goUIRoot = GameObject.Find("UI Root");
        if (goUIRoot == null)
        {
            goUIRoot = gameObject;
        }

        UIRoot root = goUIRoot.transform.GetComponent<UIRoot>();
        int height = root.manualHeight;

        // Shifts the edge blocks for screens taller than the 960-unit base: with manualHeight
        // 1136, (1136 - 960) / 2 gives 88, so Top and SpriteNavi rise 88 and Bottom drops 88;
        // because this is integer division, a height of 1137 also gives 88.
        Vector3 v = Top.transform.localPosition;
        v.y += (height - 960) / 2;
        Top.transform.localPosition = v;

        v = Bottom.transform.localPosition;
        v.y -= (height - 960) / 2;
        Bottom.transform.localPosition = v;

        v = SpriteNavi.transform.localPosition;
        v.y += (height - 960) / 2;
        SpriteNavi.transform.localPosition = v;

        //招待IDの設定
        InviteWindow.transform.FindChild("LabelInviteId").GetComponent<UILabel>().text = new TMember().getData().invite_id.ToString();

        // Requests the invite count and entry state; the outro in Update waits on this response.
        var qs = new Hashtable();
        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/invite/get_reward", qs, CallBackInviteGetReward));
    }

    void CallBackInviteGetReward(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            return;
        }

        IDictionary resultSet = (IDictionary)Json.Deserialize(json);

        //招待数の設定
        InviteWindow.transform.FindChild("LabelInviteCount").GetComponent<UILabel>().text = resultSet["invite_success_count"].ToString();

        //登録済みの場合
        if (resultSet["already_input"].ToString() == "True")
        {
            // already_input is compared with the string "True", so the invite button is hidden and
            // the already-entered label shown only for that exact text.
            InviteWindow.transform.FindChild("SpriteInvite").gameObject.SetActive(false);
            InviteWindow.transform.FindChild("LabelAlreadyInput").gameObject.SetActive(true);
        }

        // Reached only on a 0200 response, so a failed request never arms the outro in Update.
        isFinished = true;
    }

    //--------------------------------------------------
    // Update is called once per frame
    //--------------------------------------------------
    void Update()
    {
        if(isFinished && bStart)
        {
            // Waits until the scene loader is idle, then plays the outro once and clears both
            // flags.
            if (SceneLoader.instance.sceanLoaderStart == false)
            {
                GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
                isFinished = false;
                bStart = false;
            }
        }
    }
}
