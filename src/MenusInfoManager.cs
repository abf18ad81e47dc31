using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class MenusInfoManager : MonoBehaviour
{
    private const float DISTANCE_Y = -180;

    [SerializeField]
    private GameObject labelStroageCount;
    [SerializeField]
    private GameObject prefabInfo;
    [SerializeField]
    private GameObject labelNoInformation;
    [SerializeField]
    private GameObject ScrollView;
    [SerializeField]
    private GameObject Top;
    [SerializeField]
    private GameObject TopLeft;
    [SerializeField]
    private GameObject TopDetail;
    [SerializeField]
    private GameObject DetailPanel;
    [SerializeField]
    private UILabel labelAttention;
    [SerializeField]
    private GameObject WebViewPrefab;
    [SerializeField]
    private GameObject SpriteZenvono;

    private WebView webView; //ウェブビューへのリファレンス
    private string zenvono_android_url = string.Empty;
    private string zenvono_ios_url = string.Empty;

    private float fWait = 1.0f;

    //--------------------------------------------------
    // お知らせ一覧取得
    //--------------------------------------------------
    private void CallBackInfoGetInfo(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            return;
        }

        IDictionary resultSet = (IDictionary)Json.Deserialize(json);

        labelAttention.text = "お知らせは最新" + resultSet["info_max"].ToString() + "件まで表示されます";

        int nCount = int.Parse(resultSet["info_count"].ToString());
        if (nCount != 0)
        {
            IList infos = (IList)resultSet["infos"];

            int count = 0;
            Vector3 pos = Vector3.zero;

            //取ってきた情報をスクロールビュー内に格納する
            foreach (IDictionary info in infos)
            {
                string strInfoID = info["t_info_id"].ToString();
                GameObject goInfo = (GameObject)Instantiate(prefabInfo, Vector3.zero, Quaternion.identity);
                goInfo.name = strInfoID + "-" + info["info_type"].ToString();
                goInfo.transform.parent = ScrollView.transform;
                pos = goInfo.transform.localPosition;
                pos.y = DISTANCE_Y * count;
                goInfo.transform.localPosition = pos;
                goInfo.transform.localScale = Vector3.one;

                string strTitle = info["title"].ToString();
                UILabel infoTitle = goInfo.transform.FindChild("LabelInfoTitle").GetComponent<UILabel>();
                infoTitle.text = strTitle;

                bool bReadFlag = bool.Parse(info["read_flg"].ToString());
                if (bReadFlag == true)
                {
                    goInfo.transform.FindChild("SpriteNew").gameObject.SetActive(false);
                    --nCount;
                }

                DateTime dt = Utility.FromUnixTimeLocal(long.Parse(info["created"].ToString()));
                goInfo.transform.FindChild("LabelInfoTime").GetComponent<UILabel>().text = dt.ToString("yyyy年MM月dd日\nHH時mm分");

                GameObject goButton = goInfo.transform.FindChild("SpriteReceive").gameObject;
                goButton.name = strInfoID + "-" + info["info_type"].ToString(); ;
                goButton.GetComponent<UIButtonMessage>().target = this.gameObject;

                ++count;
            }

            labelNoInformation.SetActive(false);
        }
        else
        {
            childDestory(ScrollView);
            labelNoInformation.SetActive(true);
        }

        labelStroageCount.GetComponent<UILabel>().text = nCount.ToString();
    }

    //--------------------------------------------------
    // 子オブジェクト全削除
    //--------------------------------------------------
    private void childDestory(GameObject go)
    {
        foreach (Transform n in go.transform)
        {
            GameObject.Destroy(n.gameObject);
        }
    }

    //--------------------------------------------------
    // 詳細ボタン押下
    //--------------------------------------------------
    private void onPressDetail(GameObject go)
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);

        string[] names = go.name.Split('-');

        Hashtable qs = new Hashtable();
        qs.Add("person_id", new TMember().getData().id);
        qs.Add("t_info_id", int.Parse(names[0]));
        qs.Add("info_type", names[1]);

        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/info/detail", qs, CallBackInfoDetail));
    }

    //--------------------------------------------------
    // お知らせ詳細情報取得
    //--------------------------------------------------
    private void CallBackInfoDetail(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            return;
        }

        IDictionary resultSet = (IDictionary)Json.Deserialize(json);
        IDictionary info = (IDictionary)resultSet["info"];

        GameObject goLabelTitle = DetailPanel.transform.FindChild("Top/LabelTitle").gameObject;
        UILabel labelTitle = goLabelTitle.GetComponent<UILabel>();
        labelTitle.text = info["title"].ToString();

        UILabel labelCreate = DetailPanel.transform.FindChild("Top/LabelCreate").GetComponent<UILabel>();
        DateTime dt = Utility.FromUnixTimeLocal(long.Parse(info["created"].ToString()));
        labelCreate.text = dt.ToString("yyyy年MM月dd日 HH時mm分");

        GameObject goLabelBody = DetailPanel.transform.FindChild("Top/ScrollPanel/Base/Scroll View/LabelBody").gameObject;
        UILabel labelBody = goLabelBody.GetComponent<UILabel>();
        labelBody.text = info["body"].ToString().Replace("\\n", "\n");

        DetailPanel.SetActive(true);

        UIScrollView sv = DetailPanel.transform.FindChild("Top/ScrollPanel/Base/Scroll View").GetComponent<UIScrollView>();
        sv.ResetPosition();
    }

    //--------------------------------------------------
    // 戻るボタン押下
    //--------------------------------------------------
    private void onPressDetailBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f);

        DetailPanel.SetActive(false);
        childDestory(ScrollView);

        Hashtable qs = new Hashtable();
        qs.Add("person_id", new TMember().getData().id);

        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/info/get_info", qs, CallBackInfoGetInfo));
    }

    //--------------------------------------------------
    // スクロールビュー先頭に移動
    //--------------------------------------------------
    private void SpringPanelTop()
    {
        SpringPanel SV = DetailPanel.transform.FindChild("Top/ScrollPanel/Base/Scroll View").GetComponent<SpringPanel>();
        SV.target = new Vector3(0, 74f);
        SV.enabled = true;
        SV.strength = 1000f;
    }

    //--------------------------------------------------
    // キャンペーンリンクボタン押下
    //--------------------------------------------------
    public void onPressZenvono()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f);
#if UNITY_ANDROID
        Application.OpenURL(zenvono_android_url);
#else
        Application.OpenURL(zenvono_ios_url);
#endif
    }

    //--------------------------------------------------
    // キャンペーンリンクの設定
    //--------------------------------------------------
    private void SetZenvono()
    {
        SpriteZenvono.SetActive(false);

        Dictionary<int, m_campaigns> map_mcampaign = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in map_mcampaign.Keys)
        {
            if (map_mcampaign[id].type == 19)
            {
                DateTime now = System.DateTime.Now;
                DateTime start_date = System.DateTime.Parse(map_mcampaign[id].start_date);
                DateTime end_date = System.DateTime.Parse(map_mcampaign[id].end_date);

                if(map_mcampaign[id].build_version == "3.3.1")
                {
                    continue;
                }

                if (start_date < now && end_date > now)
                {
                    string page_url = map_mcampaign[id].page_url;
                    string[] url = page_url.Split(',');
                    if (url.Length == 2)
                    {
                        zenvono_android_url = url[0];
                        zenvono_ios_url = url[1];
                    }

                    SpriteZenvono.SetActive(true);
                    break;
                }
            }
        }
    }

    //--------------------------------------------------
    // Use this for initialization
    //--------------------------------------------------
    void Start()
    {
        GameObject goUIRoot = GameObject.Find("UI Root");
        if (goUIRoot == null)
        {
            goUIRoot = gameObject;
        }

        UIRoot root = goUIRoot.transform.GetComponent<UIRoot>();
        int height = root.manualHeight;

        Vector3 v = Top.transform.localPosition;
        v.y += (height - 960) / 2;
        Top.transform.localPosition = v;

        v = TopLeft.transform.localPosition;
        v.y += (height - 960) / 2;
        TopLeft.transform.localPosition = v;

        v = TopDetail.transform.localPosition;
        v.y += (height - 960) / 2;
        TopDetail.transform.localPosition = v;

        ScrollView.transform.transform.localPosition = new Vector3(ScrollView.transform.transform.localPosition.x, 25);

        //キャンペーンリンクの設定
        SetZenvono();

        Hashtable qs = new Hashtable();
        qs.Add("person_id", new TMember().getData().id);

        StartCoroutine(new WwwUtility().PostRequest("http://api.example/public_html/ArcanaFiling/index.php/info/get_info", qs, CallBackInfoGetInfo));
    }

    //--------------------------------------------------
    // Update is called once per frame
    //--------------------------------------------------
    void Update()
    {
        if (this.fWait > 0f)
        {
            if ((this.fWait = this.fWait - Time.deltaTime) <= 0f)
            {
                GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
                fWait = 0f;
            }
        }
    }
}
