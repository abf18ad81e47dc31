/*
 * Runs a leaderboard screen. It requests one page of rankings from the game server and writes the
 * rows into twenty fixed row objects under a scroll view, then redraws a five-button pager. Input
 * handlers (list-type tabs, metric buttons, page buttons, jump-to-own-rank) change the shared
 * state m_page, m_rankType, type and ranking, then call ChangeOtherUserRanking or
 * getFriendRanking. The request's callback parses the JSON into data, fills the player's own rank
 * block and the rows, and calls ChangePager. bTypeChange blocks a second tab switch until a
 * response arrives. isFinished and bStart let Update play the scene loader's outro once, after the
 * first overall-ranking response.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// MonoBehaviour that must share its object with a UIPanel. The serialized fields at the bottom
/// point at the rows, pager, headings and popups it rewrites.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class InterfaceRanking : MonoBehaviour
{
    /// <summary>
    /// One leaderboard row parsed from the server JSON. The callbacks read and write only the
    /// properties. Each parsed row gets id, leader_id, equip_id, name and ranking, plus only the
    /// score that matches the current metric; the other three scores stay 0.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public int _id;
        public int _total_combo;
        public int _max_combo;
        public int _max_attack;
        public int _total_overkill;
        public int _ranking;
        public int _leader_id;
        public int _equip_id;
        public string _name;
		
		public int id { get; set; }
		public int total_combo { get; set; }
		public int max_combo { get; set; }
		public int max_attack { get; set; }
		public int total_overkill { get; set; }
		public int ranking { get; set; }
		public int leader_id { get; set; }
		public int equip_id { get; set; }
		public string name { get; set; }
    }

    private string errortext = string.Empty;			// エラーメッセージ

    /// <summary>
    /// Requests the overall list for the current m_page and m_rankType. Callers must set those
    /// fields first, because both are read at call time.
    /// </summary>
    void ChangeOtherUserRanking()
    {
        SetRanking(m_page,m_rankType);
    }
    #region メソッド
    /// <summary>
    /// Plays the popup's TweenScale backwards, undoing the forward play that ChangeRankAround
    /// starts for the out-of-range case.
    /// </summary>
    void onPressAroundErrorPopUPClose()
    {
        //アランド圏外ポップアップを閉じる
        TweenScale ts = AroundErrorPopUP.transform.GetComponent<TweenScale>();
        ts.PlayReverse();

    }
    /// <summary>
    /// Jumps to the page that holds the player's own position and scrolls so that row is near the
    /// top. Both come from user_count in m_userRank, which only a successful ranking response sets.
    /// </summary>
    void ChangeRankAround()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        //\u3000自分の位置
        int UserRanking = int.Parse(m_userRank["user_count"].ToString());
        Debug.Log("count:" + UserRanking);
        Debug.Log("PAGELIMIT * MAX_PAGE:" + PAGELIMIT * MAX_PAGE);

		// In the overall list, a position beyond 1000 is not shown: the popup opens with an
		// explanation and the page is left unchanged. The friend list skips this check.
		if (UserRanking > 1000 && type == TYPE.TYPE_ALL) {
			TweenScale ts_tmp = AroundErrorPopUP.transform.GetComponent<TweenScale>();
			ts_tmp.PlayForward();
			AroundErrorPopUP.transform.FindChild( "Label" ).GetComponent<UILabel>().text = 1000.ToString() + "位以降の場合は圏外となり\n「全体」の「順位前後」が表示されません。\n「フレンド」の場合は圏外も表示されます。";
			return;

		}
        //ページ取得
        this.m_page = UserRanking / PAGELIMIT;
        if (UserRanking % PAGELIMIT != 0 || UserRanking == 0)
            this.m_page++;
        Debug.Log("this.m_page:" + this.m_page);
        

        //指定ページに行った時に上に表示されるINDEXの値を指定
        SpringPanel sp = m_ScrollView.transform.GetComponent<SpringPanel>();
        // amari is the row within the page, 1..19, or 0 for the twentieth row. Rows 1–2 keep the
        // top offset 65. Rows 3–16 add 100 per row past 2, so amari 7 gives 65 + 500 = 565. Rows
        // 17–19 and 0 use the bottom offset 1678, minus how far the UIRoot manual height exceeds
        // 960.
        int amari = UserRanking % PAGELIMIT;
        if (amari == 1 || amari == 2)
        {
            sp.target.y = 65;
        }
        else if (amari > 2 && amari < 17)
        {
            float position = ((amari-2) * 100);
            sp.target.y = 65 + position;            
        }
        else
        {
            Debug.Log("amari:" + amari);
            sp.target.y = 1678;
            // Falls back to this object when no "UI Root" exists, which only works if this object
            // carries a UIRoot itself. Example: a manual height of 1136 gives 1678 − 176 = 1502.
            GameObject tmp = GameObject.Find("UI Root") != null ? GameObject.Find("UI Root") : this.gameObject;
            int manualHeight = tmp.transform.GetComponent<UIRoot>().manualHeight;
            sp.target.y -= (manualHeight-960);
        }
        // Enabling the SpringPanel makes it animate the scroll view toward the new target.
        sp.enabled = true;

        //フレンドorその他によって切り替え
        if (type == TYPE.TYPE_ALL)
            ChangeOtherUserRanking();
        else
            getFriendRanking();
       
    }
    /// <summary>
    /// Switches to the friend list only when it is not already shown and no switch is pending.
    /// bTypeChange stays set until the friend callback clears it, so repeated taps are ignored
    /// meanwhile.
    /// </summary>
    void onPressFriend()
    {
        if (this.type != TYPE.TYPE_FRIEND && bTypeChange == false)
        {
            bTypeChange = true;
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            spriteAll.spriteName = "ranking_btn_all";
            m_RankingType.spriteName = "ranking_font_flend";
            this.type = TYPE.TYPE_FRIEND;
            // Scrolls to the top and resets to page 1 before the request goes out, so the response
            // is drawn at the head of the first page.
            setScrollTop();
            this.m_page = 1;

            getFriendRanking();
        }
    }
    /// <summary>
    /// Posts page and rank_type to the friend endpoint for the current mode, normal or weekly. Both
    /// endpoints answer through CallBackRequestRankingFriend.
    /// </summary>
    void getFriendRanking()
    {
        System.Action<string, string> callback;
        Hashtable request = new Hashtable();
        request.Add("page", m_page);
        request.Add("rank_type", m_rankType);
		
		if ( ranking == RANKING.RANKING_NORMAL ) {
			callback = CallBackRequestRankingFriend;
	
	        StartCoroutine(new WwwUtility().PostRequest(
	            "http://game-server.example/public_html/ArcanaFiling/index.php/ranking/get_friend_ranking",
	            request,
	            callback
	       ));
		} else if ( ranking == RANKING.RANKING_WEEKLY ) {
			callback = CallBackRequestRankingFriend;
	
	        StartCoroutine(new WwwUtility().PostRequest(
	            "http://game-server.example/public_html/ArcanaFiling/index.php/weekly_ranking/weekly_get_friend_ranking",
	            request,
	            callback
	       ));
		}
    }
    /// <summary>
    /// Draws one page of the friend ranking from the response. It reads population, the ranking
    /// list, user_ranking, and the top-level key named by m_rankType. Any result code other than
    /// "0200" only clears bTypeChange and leaves the screen as it was.
    /// </summary>
    void CallBackRequestRankingFriend(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            bTypeChange = false;
            return;
        }
		
        IDictionary jsonObject = MiniJSON.Json.Deserialize(json) as IDictionary;

        // The whole response is kept so ChangeRankAround can later read user_count; the own-score
        // lookup below reads it too.
        m_userRank = jsonObject;
        // The page count is the ceiling of population / PAGELIMIT, capped at MAX_PAGE. For
        // example, 1005 gives 50 remainder 5, so 51, which is cut to 50.
        int population = int.Parse(jsonObject["population"].ToString());
        m_maxPage = population / PAGELIMIT;
        if (population % PAGELIMIT != 0)
            m_maxPage++;

        if (m_maxPage > MAX_PAGE)
            m_maxPage = MAX_PAGE;

        // The "as" cast yields null when "ranking" is absent or not a list. In that case the
        // not-ranked panel is shown, and the rows and pager are not touched.
        IList rankingList = jsonObject["ranking"] as IList;
        if (rankingList == null)
        {
            //圏外表示
            NoUserErrorPanel.SetActive(true);
            bTypeChange = false;
            return;
        }
        // data holds every returned entry, but only the first PAGELIMIT of them are drawn by the
        // loop below.
        data = new Data[(rankingList.Count)];

        int tmp = 0;
        foreach (IDictionary ranking in rankingList)
        {
            data[tmp] = new Data();
            data[tmp].id = int.Parse(ranking["id"].ToString());
            data[tmp].leader_id = int.Parse(ranking["leader_id"].ToString());
            data[tmp].equip_id = int.Parse(ranking["equip_id"].ToString());
            data[tmp].name = ranking["name"].ToString();

            // Only the score named by m_rankType is parsed. An unrecognised metric leaves all four
            // scores at 0.
            switch (m_rankType)
            {
                case "max_combo":
                    data[tmp].max_combo = int.Parse(ranking[m_rankType].ToString());
                    break;
                case "total_combo":
                    data[tmp].total_combo = int.Parse(ranking[m_rankType].ToString());
                    break;
                case "max_attack":
                    data[tmp].max_attack = int.Parse(ranking[m_rankType].ToString());
                    break;
                case "total_overkill":
                    data[tmp].total_overkill = int.Parse(ranking[m_rankType].ToString());
                    break;
            }
            data[tmp].ranking = int.Parse(ranking["ranking"].ToString());
            tmp++;
        }
        //自分のランキング用
        UILabel label = m_RankObject.transform.FindChild("Label").GetComponent<UILabel>();
        UISprite sprite = m_RankObject.transform.GetComponent<UISprite>();
        // An own rank of 0 means not registered: the text says so and the jump-to-own-rank button
        // is hidden. Ranks 1–3 show the sprite "ranking_" plus the rank, for example "ranking_2".
        // Higher ranks show the number with 位.
        int userrank = int.Parse(m_userRank["user_ranking"].ToString());
        if (userrank == 0)
        {
            label.text = "未登録";
            RankingBtnPosition.SetActive(false);
        }
        else if (userrank <= 3 && userrank > 0)
        {
            label.enabled = false;
            sprite.enabled = true;
            sprite.spriteName = "ranking_" + m_userRank["user_ranking"].ToString();
        }
        else
        {
            label.enabled = true;
            sprite.enabled = false;
            label.text = m_userRank["user_ranking"].ToString() + "位";
        }
        // All four score blocks are hidden, then only the one named like m_rankType is shown. This
        // needs a child whose name equals the metric key.
        GameObject max_damage = m_MyInformation.transform.FindChild("max_attack").gameObject;
        max_damage.SetActive(false);
        GameObject max_comba = m_MyInformation.transform.FindChild("max_combo").gameObject;
        max_comba.SetActive(false);
        GameObject total_comba = m_MyInformation.transform.FindChild("total_combo").gameObject;
        total_comba.SetActive(false);
        GameObject total_overkill = m_MyInformation.transform.FindChild("total_overkill").gameObject;
        total_overkill.SetActive(false);
        GameObject my = m_MyInformation.transform.FindChild(m_rankType).gameObject;
        my.SetActive(true);
        UILabel labelMy = my.transform.FindChild("LabelNum").transform.GetComponent<UILabel>();
        labelMy.text = m_userRank[m_rankType].ToString();

        //スクロールビューの分回す
        for (tmp = 1; tmp <= PAGELIMIT; tmp++)
        {
            // Row objects are named "1".."20". tmp is the row name and tmp − 1 is the data index.
            // Rows past data.Length are hidden so a short last page shows no leftover rows.
            if (tmp <= data.Length)
            {
                // Hiding all four score children first keeps a previous metric's score from
                // staying visible on a reused row.
                AllTypeReset(tmp);

                GameObject panel = m_ScrollView.transform.FindChild(tmp.ToString()).gameObject;
                if (panel.activeSelf == false)
                    panel.SetActive(true);
                GameObject rankingtype = m_ScrollView.transform.FindChild(tmp.ToString() + "/" + m_rankType).gameObject;
                rankingtype.SetActive(true);
                UILabel label1 = rankingtype.transform.FindChild("LabelNum").transform.GetComponent<UILabel>();
                switch (m_rankType)
                {
                    case "max_combo":
                        label1.text = data[tmp - 1].max_combo.ToString();
                        break;
                    case "total_combo":
                        label1.text = data[tmp - 1].total_combo.ToString();
                        break;
                    case "max_attack":
                        label1.text = data[tmp - 1].max_attack.ToString();
                        break;
                    case "total_overkill":
                        label1.text = data[tmp - 1].total_overkill.ToString();
                        break;
                }

                UILabel label2 = m_ScrollView.transform.FindChild(tmp.ToString() + "/name").transform.GetComponent<UILabel>();
                label2.text = data[tmp - 1].name;
                UILabel label3 = m_ScrollView.transform.FindChild(tmp.ToString() + "/rank").transform.GetComponent<UILabel>();
                UISprite sprite1 = m_ScrollView.transform.FindChild(tmp.ToString() + "/rank/Sprite").transform.GetComponent<UISprite>();

                // Ranks up to 3 use the rank sprite instead of text, as in the own-rank block
                // above.
                if (data[tmp - 1].ranking <= 3)
                {
                    sprite1.enabled = true;
                    sprite1.spriteName = "ranking_" + data[tmp - 1].ranking.ToString();
                    label3.enabled = false;
                }
                else
                {
                    label3.enabled = true;
                    // Friend rows past 1000 show the out-of-range text with the 1000 threshold
                    // instead of the number, the same cutoff ChangeRankAround uses.
                    if (data[tmp - 1].ranking > 1000)
                        label3.text = "圏外" + "\n" + 1000.ToString() + "～";
                    else
                        label3.text = data[tmp - 1].ranking.ToString() + "位";
                    sprite1.enabled = false;
                }
                UISprite userTexture = m_ScrollView.transform.FindChild(tmp.ToString() + "/Face").transform.GetComponent<UISprite>();
                // Here the face atlas and sprite name are set directly from the atlas manager's
                // lookups. The overall callback starts coroutines instead.
                userTexture.atlas = atlasManager.GetUnitFaceAtlas(data[tmp - 1].leader_id);
                userTexture.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(data[tmp - 1].leader_id);
                // The first child of Face is renamed to the user id. getUnitInformation reads the
                // id back from that name, and getEquipInformation does the same for Equip.
                m_ScrollView.transform.FindChild(tmp.ToString() + "/Face").transform.GetChild(0).transform.name = data[tmp - 1].id.ToString();

                UISprite Equip = m_ScrollView.transform.FindChild(tmp.ToString() + "/Equip").transform.GetComponent<UISprite>();

                if (data[tmp - 1].equip_id != 0)
                {
                    Equip.atlas = atlasManager.GetEquipListAtlas(data[tmp - 1].equip_id);
                    Equip.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(data[tmp - 1].equip_id);
                    m_ScrollView.transform.FindChild(tmp.ToString() + "/Equip").transform.GetChild(0).transform.name = data[tmp - 1].id.ToString();
                }
                else
                {
                    // "0", as in the overall callback, so that getEquipInformation ignores the tap.
                    m_ScrollView.transform.FindChild(tmp.ToString() + "/Equip").transform.GetChild(0).transform.name = "0";
                    Equip.atlas = commonAtlas;
                    Equip.spriteName = "blank-hd";
                }
            }
            else
            {
                // Row has no data on this page, so it is hidden.
                GameObject panel = m_ScrollView.transform.FindChild(tmp.ToString()).gameObject;
                panel.SetActive(false);
            }
        }
        // The pager is redrawn only after m_maxPage is updated. Clearing bTypeChange last allows
        // the next tab switch.
        ChangePager();
        bTypeChange = false;
    }

    /// <summary>
    /// One button toggles the list. From any type other than overall it switches to the overall
    /// list; from the overall list it switches to friends. Each branch resets to page 1 and the top
    /// before requesting.
    /// </summary>
    void ChangeAll()
    {
        if (bTypeChange != true)
        {
            if (type != TYPE.TYPE_ALL)
            {
                bTypeChange = true;
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
                this.type = TYPE.TYPE_ALL;
                spriteAll.spriteName = "ranking_btn_all";
                m_RankingType.spriteName = "ranking_font_all";
                m_page = 1;
                setScrollTop();
                // ChangePager runs right away, against the old m_maxPage and the new page 1. The
                // callback redraws it once the new page count is known.
                ChangeOtherUserRanking();
                ChangePager();
            }
            else if (type != TYPE.TYPE_FRIEND)
            {
                bTypeChange = true;
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

                spriteAll.spriteName = "ranking_btn_friend";
                m_RankingType.spriteName = "ranking_font_flend";
                this.type = TYPE.TYPE_FRIEND;
                m_page = 1;
                setScrollTop();
                getFriendRanking();
            }
        }
    }

    private System.Collections.IEnumerator SetUnitFace(ArrayList param)
    {
		yield return null;
    }

    /// <summary>
    /// Zero-pads the unit id to three digits: 7 gives "007-hd" and 1234 gives "1234-hd".
    /// </summary>
    private string GetUnitFaceSpriteName(int unitId)
    {
        return string.Format("{0:D3}-hd", unitId);
    }
    /// <summary>
    /// Groups ten unit ids per atlas by integer division: ids 120–129 give 12.
    /// </summary>
    private int GetAtlasId(int unitId)
    {
        return unitId / 10;
    }
    /// <summary>
    /// Pads the atlas id to four digits: unit 123 gives "uf0012".
    /// </summary>
    private string GetAtlasName(int unitId)
    {
        return string.Format("uf{0:D4}", GetAtlasId(unitId));
    }
    /// <summary>
    /// Builds the bundle path from the same atlas id: unit 123 gives "/UnitFace/uf0012.unity3d".
    /// </summary>
    private string GetUnitFaceAssetBundleName(int unitId)
    {
        return string.Format("/UnitFace/uf{0:D4}.unity3d", GetAtlasId(unitId));
    }

    /// <summary>
    /// Stores rank_type in the field, then posts the page as a string with rank_type to the overall
    /// endpoint for the current mode. The parameter shadows the field, hence this.rank_type.
    /// </summary>
    void SetRanking(int page, string rank_type)
    {
        this.rank_type = rank_type;
        System.Action<string, string> callback;
        Hashtable request = new Hashtable();
        request.Add("page", page.ToString());
        request.Add("rank_type", rank_type);

        if ( ranking == RANKING.RANKING_NORMAL ) {
	        callback = CallBackRequestRanking;
	        StartCoroutine(new WwwUtility().PostRequest(
	            "http://game-server.example/public_html/ArcanaFiling/index.php/ranking/get_ranking",
	            request,
	            callback
	       ));
		} else if ( ranking == RANKING.RANKING_WEEKLY ) {
	        callback = CallBackRequestRanking;
	        StartCoroutine(new WwwUtility().PostRequest(
	            "http://game-server.example/public_html/ArcanaFiling/index.php/weekly_ranking/weekly_get_ranking",
	            request,
	            callback
	       ));
		}
    }

    /// <summary>
    /// Draws one page of the overall ranking, in the same steps as the friend callback, with these
    /// differences: every exit sets isFinished; the jump button is shown again for ranked players;
    /// faces and equipment load through coroutines; ranks past 1000 are printed as numbers.
    /// </summary>
    void CallBackRequestRanking(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            bTypeChange = false;
            isFinished = true;
            return;
        }
        IDictionary jsonObject = MiniJSON.Json.Deserialize(json) as IDictionary;

        m_userRank = jsonObject;
        
        int population = int.Parse(jsonObject["population"].ToString());
        m_maxPage = population / PAGELIMIT;
        if (population % PAGELIMIT != 0)
            m_maxPage++;
        
        if (m_maxPage > MAX_PAGE)
            m_maxPage = MAX_PAGE;

        IList rankingList = jsonObject["ranking"] as IList;
        if (rankingList == null)
        {
            //圏外表示
            NoUserErrorPanel.SetActive(true);
            bTypeChange = false;
            isFinished = true;
            return;
        }
        data = new Data[(rankingList.Count)];

        int tmp = 0;
        foreach (IDictionary ranking in rankingList)
        {
            data[tmp] = new Data();
            data[tmp].id = int.Parse(ranking["id"].ToString());
            data[tmp].leader_id = int.Parse(ranking["leader_id"].ToString());
            data[tmp].equip_id = int.Parse(ranking["equip_id"].ToString());
            data[tmp].name = ranking["name"].ToString();

            // The case is picked by the current m_rankType, while the value is read under
            // rank_type, the key SetRanking stored with the request.
            switch (m_rankType)
            {
                case "max_combo":
                    data[tmp].max_combo = int.Parse(ranking[rank_type].ToString());
                    break;
                case "total_combo":
                    data[tmp].total_combo = int.Parse(ranking[rank_type].ToString());
                    break;
                case "max_attack":
                    data[tmp].max_attack = int.Parse(ranking[rank_type].ToString());
                    break;
                case "total_overkill":
                    data[tmp].total_overkill = int.Parse(ranking[rank_type].ToString());
                    break;
            }
            data[tmp].ranking = int.Parse(ranking["ranking"].ToString());
            tmp++;
        }
        //自分のランキング用
        UILabel label = m_RankObject.transform.FindChild("Label").GetComponent<UILabel>();
        UISprite sprite = m_RankObject.transform.GetComponent<UISprite>();
        int userrank = int.Parse(m_userRank["user_ranking"].ToString());
        if (userrank == 0)
        {
            label.text = "未登録";
            RankingBtnPosition.SetActive(false);
        }
        else if (userrank <= 3 && userrank > 0)
        {
            label.enabled = false;
            sprite.enabled = true;
            sprite.spriteName = "ranking_" + m_userRank["user_ranking"].ToString();
            // Shown again here because an earlier unregistered response may have hidden it.
            RankingBtnPosition.SetActive(true);
        }
        else
        {
            label.enabled = true;
            sprite.enabled = false;
            label.text = m_userRank["user_ranking"].ToString() + "位";
            RankingBtnPosition.SetActive(true);
        }
        GameObject max_damage = m_MyInformation.transform.FindChild("max_attack").gameObject;
        max_damage.SetActive(false);
        GameObject max_comba = m_MyInformation.transform.FindChild("max_combo").gameObject;
        max_comba.SetActive(false);
        GameObject total_comba = m_MyInformation.transform.FindChild("total_combo").gameObject;
        total_comba.SetActive(false);
        GameObject total_overkill = m_MyInformation.transform.FindChild("total_overkill").gameObject;
        total_overkill.SetActive(false);
        GameObject my = m_MyInformation.transform.FindChild(m_rankType).gameObject;
        my.SetActive(true);
        UILabel labelMy = my.transform.FindChild("LabelNum").transform.GetComponent<UILabel>();
        labelMy.text = m_userRank[m_rankType].ToString();

        //スクロールビューの分回す
        for (tmp = 1; tmp <= PAGELIMIT; tmp++)
        {
            if (tmp <= data.Length)
            {
                AllTypeReset(tmp);

                GameObject panel = m_ScrollView.transform.FindChild(tmp.ToString()).gameObject;
                if (panel.activeSelf == false)
                    panel.SetActive(true);
                GameObject rankingtype = m_ScrollView.transform.FindChild(tmp.ToString() + "/" + m_rankType).gameObject;
                rankingtype.SetActive(true);
                UILabel label1 = rankingtype.transform.FindChild("LabelNum").transform.GetComponent<UILabel>();
                switch (m_rankType)
                {
                    case "max_combo":
                        label1.text = data[tmp - 1].max_combo.ToString();
                        break;
                    case "total_combo":
                        label1.text = data[tmp - 1].total_combo.ToString();
                        break;
                    case "max_attack":
                        label1.text = data[tmp - 1].max_attack.ToString();
                        break;
                    case "total_overkill":
                        label1.text = data[tmp - 1].total_overkill.ToString();
                        break;
                }

                UILabel label2 = m_ScrollView.transform.FindChild(tmp.ToString() + "/name").transform.GetComponent<UILabel>();
                label2.text = data[tmp - 1].name;
                UILabel label3 = m_ScrollView.transform.FindChild(tmp.ToString() + "/rank").transform.GetComponent<UILabel>();
                UISprite sprite1 = m_ScrollView.transform.FindChild(tmp.ToString() + "/rank/Sprite").transform.GetComponent<UISprite>();

                if (data[tmp - 1].ranking <= 3)
                {
                    sprite1.enabled = true;
                    sprite1.spriteName = "ranking_" + data[tmp - 1].ranking.ToString();
                    label3.enabled = false;
                }
                else
                {
                    label3.enabled = true;
                    label3.text = data[tmp - 1].ranking.ToString() + "位";
                    sprite1.enabled = false;
                }
                GameObject userFace = m_ScrollView.transform.FindChild(tmp.ToString() + "/Face").gameObject;
                UISprite userTexture = userFace.transform.GetComponent<UISprite>();

                // The atlas manager's coroutine fills in the face sprite, possibly after this
                // method has returned.
                StartCoroutine(atlasManager.SetUnitFaceAtlas(userFace, data[tmp - 1].leader_id));
                userFace.transform.GetChild(0).transform.name = data[tmp - 1].id.ToString();

                GameObject equipObj = m_ScrollView.transform.FindChild(tmp.ToString() + "/Equip").gameObject;
                UISprite Equip = equipObj.transform.GetComponent<UISprite>();
                if (data[tmp - 1].equip_id != 0)
                {
                    StartCoroutine(atlasManager.SetEquipListAtlas(equipObj, data[tmp - 1].equip_id));
                    equipObj.transform.GetChild(0).transform.name = data[tmp - 1].id.ToString();
                }
                else
                {
                    // The blank sprite from commonAtlas replaces whatever equipment the reused row
                    // showed before.
                    equipObj.transform.GetChild(0).transform.name = "0";
                    Equip.atlas = commonAtlas;
                    Equip.spriteName = "blank-hd";
                }


            }
            else
            {
                GameObject panel = m_ScrollView.transform.FindChild(tmp.ToString()).gameObject;
                panel.SetActive(false);
            }
        }
        ChangePager();
        bTypeChange = false;
        // Marks the first load as finished. Failures set it before returning, so the outro also
        // plays after a failed request.
        isFinished = true;
    }

    /// <summary>
    /// Reads the target page from the tapped button's label, because ChangePager relabels the five
    /// buttons. Blank labels fail TryParse, and the current page or pages past m_maxPage are
    /// ignored.
    /// </summary>
    void onPressPage(GameObject go)
    {
        string page = go.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>().text;
        int tmp = 1;

        if (int.TryParse(page, out tmp))
        {
            if (this.m_page != tmp && m_maxPage >= tmp)
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
                setScrollTop();
                // Parses the same text again, giving the same value as tmp.
                this.m_page = int.Parse(page);
                if (this.type == TYPE.TYPE_ALL)
                    ChangeOtherUserRanking();
                else
                    getFriendRanking();
            }
        }

    }

    /// <summary>
    /// Goes to page 1 of the current list and metric, unless it is already shown.
    /// </summary>
    void onPressFirstPage()
    {
        if (this.m_page != 1)
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            setScrollTop();
            this.m_page = 1;
            if (this.type == TYPE.TYPE_ALL)
                ChangeOtherUserRanking();
            else
                getFriendRanking();
        }
    }

    /// <summary>
    /// Goes to m_maxPage, which is at most MAX_PAGE. The page count comes from the last response,
    /// so before any response it is the default 1.
    /// </summary>
    void onPressLastPage()
    {
        
        if (this.m_page != m_maxPage)
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            setScrollTop();
            if (this.m_page != m_maxPage)
            {
                this.m_page = m_maxPage;
                if (this.type == TYPE.TYPE_ALL)
                    ChangeOtherUserRanking();
                else
                    getFriendRanking();
            }
        }
    }

    /// <summary>
    /// Selects the max_combo metric. It resets to page 1 and the top, highlights this button with
    /// its "_on" sprite, resets the other three buttons, swaps the metric heading, redraws the
    /// pager, and re-requests the current list type. Tapping the active metric does nothing.
    /// </summary>
    void onClickMaxCombo()
    {
        if (m_rankType != "max_combo")
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            setScrollTop();
            m_page = 1;
            m_rankType = "max_combo";
            spriteMaxCombo.spriteName = "ranking_btn2_on";
            spriteTotalCombo.spriteName = "ranking_btn3";
            spriteMaxDamage.spriteName = "ranking_btn1";
            spriteTotalOverkill.spriteName = "ranking_btn4";
            m_RankingType2.spriteName = "ranking_font_maxcommbo";
            ChangePager();
            
            if (this.type == TYPE.TYPE_ALL)
                ChangeOtherUserRanking();
            else
                getFriendRanking();
        }
    }

    /// <summary>
    /// Same steps as onClickMaxCombo for the total_combo key, highlighting "ranking_btn3_on".
    /// </summary>
    void onClickTotalCombo()
    {
        if (m_rankType != "total_combo")
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            setScrollTop();
            m_page = 1;
            m_rankType = "total_combo";
            spriteMaxCombo.spriteName = "ranking_btn2";
            spriteTotalCombo.spriteName = "ranking_btn3_on";
            spriteMaxDamage.spriteName = "ranking_btn1";
            spriteTotalOverkill.spriteName = "ranking_btn4";
            m_RankingType2.spriteName = "ranking_font_totalcommbo";
            ChangePager();

            if (this.type == TYPE.TYPE_ALL)
                ChangeOtherUserRanking();
            else
                getFriendRanking();
        }
    }

    /// <summary>
    /// Same steps as onClickMaxCombo for the max_attack key, highlighting "ranking_btn1_on" and
    /// using the "ranking_font_maxdamage" heading.
    /// </summary>
    void onClickMaxAttack()
    {
        if (m_rankType != "max_attack")
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            setScrollTop();
            m_page = 1;
            m_rankType = "max_attack";
            spriteMaxCombo.spriteName = "ranking_btn2";
            spriteTotalCombo.spriteName = "ranking_btn3";
            spriteMaxDamage.spriteName = "ranking_btn1_on";
            spriteTotalOverkill.spriteName = "ranking_btn4";
            m_RankingType2.spriteName = "ranking_font_maxdamage";
            ChangePager();

            if (this.type == TYPE.TYPE_ALL)
                ChangeOtherUserRanking();
            else
                getFriendRanking();
        }
    }

    /// <summary>
    /// Same steps as onClickMaxCombo for the total_overkill key, highlighting "ranking_btn4_on".
    /// </summary>
    void onClickTotalOverkill()
    {
        if (m_rankType != "total_overkill")
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            setScrollTop();
            m_page = 1;
            m_rankType = "total_overkill";
            spriteMaxCombo.spriteName = "ranking_btn2";
            spriteTotalCombo.spriteName = "ranking_btn3";
            spriteMaxDamage.spriteName = "ranking_btn1";
            spriteTotalOverkill.spriteName = "ranking_btn4_on";
            m_RankingType2.spriteName = "ranking_font_overkill";
            ChangePager();

            if (this.type == TYPE.TYPE_ALL)
                ChangeOtherUserRanking();
            else
                getFriendRanking();
        }
    }

    /// <summary>
    /// Hides the four score children of row i. Each row needs all four; otherwise FindChild returns
    /// null and .gameObject throws.
    /// </summary>
    void AllTypeReset(int i)
    {
        GameObject m_max_attack = m_ScrollView.transform.FindChild(i.ToString() + "/max_attack").gameObject;
        m_max_attack.SetActive(false);
        GameObject m_max_combo = m_ScrollView.transform.FindChild(i.ToString() + "/max_combo").gameObject;
        m_max_combo.SetActive(false);
        GameObject m_total_combo = m_ScrollView.transform.FindChild(i.ToString() + "/total_combo").gameObject;
        m_total_combo.SetActive(false);
        GameObject m_total_overkill = m_ScrollView.transform.FindChild(i.ToString() + "/total_overkill").gameObject;
        m_total_overkill.SetActive(false);
    }

    /// <summary>
    /// Relabels and restyles the five page buttons and the first/last arrows from m_page and
    /// m_maxPage. "list_btn02-hd" goes both to the current page's button and to blank buttons;
    /// "list_btn01-hd" goes to the other numbered pages.
    /// </summary>
    void ChangePager()
    {
        //ページャーの処理

        GameObject ButtonOne1 = m_SortButton.transform.FindChild("1").gameObject;
        UILabel labelOne = ButtonOne1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
        UISprite ButtonOneSprite = ButtonOne1.transform.GetComponent<UISprite>();

        GameObject ButtonTwo1 = m_SortButton.transform.FindChild("2").gameObject;
        UILabel labelTwo = ButtonTwo1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
        UISprite ButtonTwoSprite = ButtonTwo1.transform.GetComponent<UISprite>();

        GameObject ButtonThree1 = m_SortButton.transform.FindChild("3").gameObject;
        UILabel labelThree = ButtonThree1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
        UISprite ButtonThreeSprite = ButtonThree1.transform.GetComponent<UISprite>();

        GameObject ButtonFour1 = m_SortButton.transform.FindChild("4").gameObject;
        UILabel labelFour = ButtonFour1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
        UISprite ButtonFourSprite = ButtonFour1.transform.GetComponent<UISprite>();

        GameObject ButtonFive1 = m_SortButton.transform.FindChild("5").gameObject;
        UILabel labelFive = ButtonFive1.transform.FindChild("LabelPageNum").transform.GetComponent<UILabel>();
        UISprite ButtonFiveSprite = ButtonFive1.transform.GetComponent<UISprite>();

        GameObject First = m_SortButton.transform.FindChild("FirstSortButton").gameObject;
        UISprite FirstSprite = First.GetComponent<UISprite>();
        GameObject Last = m_SortButton.transform.FindChild("LastSortButton").gameObject;
        UISprite LastSprite = Last.GetComponent<UISprite>();


        // With a single page, only "1" is labelled, and every button and both arrows get the 02
        // variants.
        if (m_maxPage == 1)
        {
            ButtonOneSprite.spriteName = "list_btn02-hd";
            ButtonTwoSprite.spriteName = "list_btn02-hd";
            ButtonThreeSprite.spriteName = "list_btn02-hd";
            ButtonFourSprite.spriteName = "list_btn02-hd";
            ButtonFiveSprite.spriteName = "list_btn02-hd";
            FirstSprite.spriteName = "list_first_btn02-hd";
            LastSprite.spriteName = "list_last_btn02-hd";
            labelOne.text = "1";
            labelTwo.text = string.Empty;
            labelThree.text = string.Empty;
            labelFour.text = string.Empty;
            labelFive.text = string.Empty;
        }
        else if (m_page == 1)
        {
            // Pages 1–3, and page 4 when it is the last, keep the window fixed at 1..5 and blank
            // the labels past m_maxPage. For example, m_maxPage 3 on page 1 shows 1 2 3 and blanks
            // 4 and 5.
            ButtonOneSprite.spriteName = "list_btn02-hd";
            labelOne.text = "1";
            FirstSprite.spriteName = "list_first_btn02-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            // Each nested check blanks one more button from the right. m_maxPage 2 leaves only 1
            // and 2.
            if (m_maxPage < 5)
            {
                ButtonFiveSprite.spriteName = "list_btn02-hd";
                labelFive.text = string.Empty;
                ButtonTwoSprite.spriteName = "list_btn01-hd";
                labelTwo.text = "2";
                ButtonThreeSprite.spriteName = "list_btn01-hd";
                labelThree.text = "3";
                ButtonFourSprite.spriteName = "list_btn01-hd";
                labelFour.text = "4";

                if (m_maxPage < 4)
                {
                    ButtonFourSprite.spriteName = "list_btn02-hd";
                    labelFour.text = string.Empty;
                    ButtonTwoSprite.spriteName = "list_btn01-hd";
                    labelTwo.text = "2";
                    ButtonThreeSprite.spriteName = "list_btn01-hd";
                    labelThree.text = "3";

                    if (m_maxPage < 3)
                    {
                        ButtonThreeSprite.spriteName = "list_btn02-hd";
                        labelThree.text = string.Empty;
                        ButtonTwoSprite.spriteName = "list_btn01-hd";
                        labelTwo.text = "2";
                    }
                }
            }
            else
            {
                ButtonTwoSprite.spriteName = "list_btn01-hd";
                labelTwo.text = "2";
                ButtonThreeSprite.spriteName = "list_btn01-hd";
                labelThree.text = "3";
                ButtonFourSprite.spriteName = "list_btn01-hd";
                labelFour.text = "4";
                ButtonFiveSprite.spriteName = "list_btn01-hd";
                labelFive.text = "5";
            }
        }
        else if (m_page == 2)
        {
            // Page 2 gets the second button highlighted and the first arrow enabled. With
            // m_maxPage 2 the last arrow is disabled as well.
            FirstSprite.spriteName = "list_first_btn-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            labelOne.text = "1";
            ButtonTwoSprite.spriteName = "list_btn02-hd";
            labelTwo.text = "2";
            LastSprite.spriteName = "list_last_btn-hd";
            if (m_maxPage < 5)
            {
                ButtonFiveSprite.spriteName = "list_btn02-hd";
                labelFive.text = string.Empty;
                ButtonThreeSprite.spriteName = "list_btn01-hd";
                labelThree.text = "3";
                ButtonFourSprite.spriteName = "list_btn01-hd";
                labelFour.text = "4";

                if (m_maxPage < 4)
                {
                    ButtonFourSprite.spriteName = "list_btn02-hd";
                    labelFour.text = string.Empty;
                    labelFive.text = string.Empty;
                    ButtonThreeSprite.spriteName = "list_btn01-hd";
                    labelThree.text = "3";

                    if (m_maxPage < 3)
                    {
                        ButtonThreeSprite.spriteName = "list_btn02-hd";
                        labelThree.text = string.Empty;
                        LastSprite.spriteName = "list_last_btn02-hd";
                    }
                }
            }
            else
            {
                ButtonThreeSprite.spriteName = "list_btn01-hd";
                labelThree.text = "3";
                ButtonFourSprite.spriteName = "list_btn01-hd";
                labelFour.text = "4";
                ButtonFiveSprite.spriteName = "list_btn01-hd";
                labelFive.text = "5";
            }

        }
        else if (m_page == 3)
        {
            // Page 3 is highlighted in the middle of the fixed 1..5 window. With m_maxPage 3,
            // button four is blanked and the last arrow is disabled.
            FirstSprite.spriteName = "list_first_btn-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            labelOne.text = "1";
            ButtonTwoSprite.spriteName = "list_btn01-hd";
            labelTwo.text = "2";
            ButtonThreeSprite.spriteName = "list_btn02-hd";
            labelThree.text = "3";
            LastSprite.spriteName = "list_last_btn-hd";
            if (m_maxPage < 5)
            {
                ButtonFiveSprite.spriteName = "list_btn02-hd";
                labelFive.text = string.Empty;
                ButtonFourSprite.spriteName = "list_btn01-hd";
                labelFour.text = "4";

                if (m_maxPage < 4)
                {
                    ButtonFourSprite.spriteName = "list_btn02-hd";
                    labelFour.text = string.Empty;
                    LastSprite.spriteName = "list_last_btn02-hd";
                }
            }
            else
            {
                ButtonFourSprite.spriteName = "list_btn01-hd";
                labelFour.text = "4";
                ButtonFiveSprite.spriteName = "list_btn01-hd";
                labelFive.text = "5";
            }
        }
        else if (m_page == 4 && m_maxPage == m_page)
        {
            // Page 4 uses the fixed window only when it is the last page. Otherwise it falls
            // through: m_maxPage 5 lands in the second-to-last branch, and m_maxPage 10 lands in
            // the centred branch, showing 2..6.
            FirstSprite.spriteName = "list_first_btn-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            labelOne.text = "1";
            ButtonTwoSprite.spriteName = "list_btn01-hd";
            labelTwo.text = "2";
            ButtonThreeSprite.spriteName = "list_btn01-hd";
            labelThree.text = "3";
            ButtonFourSprite.spriteName = "list_btn02-hd";
            labelFour.text = "4";
            LastSprite.spriteName = "list_last_btn-hd";

            if (m_maxPage < 5)
            {
                ButtonFiveSprite.spriteName = "list_btn02-hd";
                labelFive.text = string.Empty;
                LastSprite.spriteName = "list_last_btn02-hd";
            }
            else
            {
                ButtonFiveSprite.spriteName = "list_btn01-hd";
                labelFive.text = "5";
            }
        }
        else if (m_page == m_maxPage)
        {
            // Reached only with m_maxPage of 5 or more, so the window m_maxPage−4..m_maxPage
            // starts at 1 or higher. Example: 50 shows 46..50 with the fifth button highlighted.
            FirstSprite.spriteName = "list_first_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            ButtonTwoSprite.spriteName = "list_btn01-hd";
            ButtonThreeSprite.spriteName = "list_btn01-hd";
            ButtonFourSprite.spriteName = "list_btn01-hd";
            ButtonFiveSprite.spriteName = "list_btn02-hd";
            labelOne.text = (m_maxPage - 4).ToString();
            labelTwo.text = (m_maxPage - 3).ToString();
            labelThree.text = (m_maxPage - 2).ToString();
            labelFour.text = (m_maxPage - 1).ToString();
            labelFive.text = m_maxPage.ToString();
            LastSprite.spriteName = "list_last_btn02-hd";
        }
        else if (m_page == m_maxPage - 1)
        {
            // Second-to-last page: same window ending at m_maxPage, with the fourth button
            // highlighted. Example: m_maxPage 20, page 19 shows 16..20.
            FirstSprite.spriteName = "list_first_btn-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            ButtonTwoSprite.spriteName = "list_btn01-hd";
            ButtonThreeSprite.spriteName = "list_btn01-hd";
            ButtonFourSprite.spriteName = "list_btn02-hd";
            ButtonFiveSprite.spriteName = "list_btn01-hd";
            labelOne.text = (m_maxPage - 4).ToString();
            labelTwo.text = (m_maxPage - 3).ToString();
            labelThree.text = (m_maxPage - 2).ToString();
            labelFour.text = (m_maxPage - 1).ToString();
            labelFive.text = m_maxPage.ToString();
        }
        else if (m_page == m_maxPage - 2)
        {
            // Third-from-last page: same window, with the middle button highlighted. Here m_page
            // is at least 4, so the first label is at least 2.
            FirstSprite.spriteName = "list_first_btn-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            ButtonTwoSprite.spriteName = "list_btn01-hd";
            ButtonThreeSprite.spriteName = "list_btn02-hd";
            ButtonFourSprite.spriteName = "list_btn01-hd";
            ButtonFiveSprite.spriteName = "list_btn01-hd";
            labelOne.text = (m_maxPage - 4).ToString();
            labelTwo.text = (m_maxPage - 3).ToString();
            labelThree.text = (m_maxPage - 2).ToString();
            labelFour.text = (m_maxPage - 1).ToString();
            labelFive.text = m_maxPage.ToString();

        }
        else
        {
            // Any other page is centred: page 10 shows 8..12. Earlier branches take pages 1–3 and
            // the last three, so every label here falls within 2..m_maxPage.
            FirstSprite.spriteName = "list_first_btn-hd";
            LastSprite.spriteName = "list_last_btn-hd";
            ButtonOneSprite.spriteName = "list_btn01-hd";
            ButtonTwoSprite.spriteName = "list_btn01-hd";
            ButtonThreeSprite.spriteName = "list_btn02-hd";
            ButtonFourSprite.spriteName = "list_btn01-hd";
            ButtonFiveSprite.spriteName = "list_btn01-hd";
            labelOne.text = (m_page - 2).ToString();
            labelTwo.text = (m_page - 1).ToString();
            labelThree.text = (m_page).ToString();
            labelFour.text = (m_page + 1).ToString();
            labelFive.text = (m_page + 2).ToString();
        }
    }

    /// <summary>
    /// Springs the scroll view back to offset 65, the same position ChangeRankAround uses for the
    /// first rows.
    /// </summary>
    void setScrollTop()
    {
        SpringPanel sp = m_ScrollView.transform.GetComponent<SpringPanel>();
        sp.target.y = 65;
        sp.enabled = true;
    }
      #endregion

    /// <summary>
    /// Leaves for the home menu only when no scene load is running. SendMessage calls
    /// SwitchSubScene on the scene loader with "HomeMenu".
    /// </summary>
    private void onPressHomeBack()
    {
        if (SceneLoader.instance.sceanLoaderStart == false)
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
            SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
        }
    }

    /// <summary>
    /// Posts the four metric keys with the constant values 3, 2, 1 and 2 to the ranking update
    /// endpoint.
    /// </summary>
    private void onPressUpdate()
    {
        System.Action<string, string> callback;
        Hashtable request = new Hashtable();
        request.Add("total_combo", 3);
        request.Add("max_combo", 2);
        request.Add("max_attack", 1);
        request.Add("total_overkill", 2);
        callback = CallBackUpdateRanking;

        StartCoroutine(new WwwUtility().PostRequest(
            "http://game-server.example/public_html/ArcanaFiling/index.php/ranking/update_ranking",
            request,
            callback
       ));
    }

    void CallBackUpdateRanking(string json, string resultCode)
    {
        if (resultCode != "0200")
        {
            return;
        }
    }
    //コンテキストメニュー呼び出し
    private void getMyUnitInformation(GameObject go)
    {
        // The id is parsed from the tapped object's own name; Start renames m_SpriteFace and
        // m_SpriteEquip to record ids. A non-numeric name does nothing.
        int id = 0;
        if (int.TryParse(go.name, out id))
        {
            // Needs an active object named "PanelDetail" with a Detail component; otherwise Find
            // returns null and this throws.
            Detail PanelUnit = GameObject.Find("PanelDetail").GetComponent<Detail>();

            PanelUnit.UnitLocalDetail(id,false,null,string.Empty);
        }
    }
    private void getMyEquipInformation(GameObject go)
    {
        int id = 0;
        if (int.TryParse(go.name, out id))
        {
            // Same lookup as above, opening the equipment detail from the local record id instead.
            Detail PanelUnit = GameObject.Find("PanelDetail").GetComponent<Detail>();

            PanelUnit.EquipLocalDetail(id,false,null,string.Empty);
        }
    }
    private void getUnitInformation(GameObject go)
    {
        // The id comes from the first child's name, which the ranking callbacks set to the row's
        // user id. int.Parse throws on a non-numeric name, unlike the equipment handler below.
        Detail PanelUnit = GameObject.Find("PanelDetail").GetComponent<Detail>();

        PanelUnit.UnitServerDetail(int.Parse(go.transform.GetChild(0).name)); 
    }
    private void getEquipInformation(GameObject go)
    {
        int id = 0;
        // Skips taps on rows whose child name is "0" or non-numeric, which the callbacks use for
        // rows without equipment.
        if (int.TryParse(go.transform.GetChild(0).name, out id) && id != 0)
        {
            Detail PanelUnit = GameObject.Find("PanelDetail").GetComponent<Detail>();
            PanelUnit.EquipServerDetail(id);
        }

    }
    void Start()
    {

        // The atlas manager must be cached here before any response arrives, because both
        // callbacks use it.
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        memberList = DataManager.Instance.GetTMember();
        TMemberDecks member = new TMemberDecks();
        // The leader unit and its equipment are looked up from the deck whose id is stored in
        // main_t_member_deck_second_id.
        int deckID = memberList.main_t_member_deck_second_id;
        int tMemberUnitID = member.getLeaderUnitIdByDeckId(deckID);
        int tMemberEquipID = member.getLeaderSkillIdByDeckId(deckID);

        // bStart arms Update to play the outro once the first overall response sets isFinished.
        this.bStart = true;
        m_rankType = "max_combo";
        ranking = RANKING.RANKING_NORMAL;
        // SetRankingType selects normal mode and sends the first request. type is still its
        // default TYPE_ALL, so this requests the overall list.
        SetRankingType(ranking);
        // The sprite is chosen by the unit's m_unit_id, while the object is renamed to the record
        // id so getMyUnitInformation can parse it.
        m_SpriteFace.atlas = atlasManager.GetUnitFaceAtlas(DataManager.Instance.GetTMemberUnitList()[tMemberUnitID].m_unit_id);
        m_SpriteFace.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(DataManager.Instance.GetTMemberUnitList()[tMemberUnitID].m_unit_id);
        m_SpriteFace.name = DataManager.Instance.GetTMemberUnitList()[tMemberUnitID].id.ToString();
        // A zero equipment id leaves m_SpriteEquip as placed in the scene.
        if (tMemberEquipID != 0)
        {
            m_SpriteEquip.atlas = atlasManager.GetEquipListAtlas(DataManager.Instance.GetTMemberEquipList()[tMemberEquipID].m_equip_id);
            m_SpriteEquip.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(DataManager.Instance.GetTMemberEquipList()[tMemberEquipID].m_equip_id);
            m_SpriteEquip.name = DataManager.Instance.GetTMemberEquipList()[tMemberEquipID].id.ToString();
        }

        m_labelName.text = memberList.name;
       

    }
    /// <summary>
    /// Once the first load has finished, Start has run and no scene load is active, the outro plays
    /// once. Clearing both flags keeps later responses from replaying it.
    /// </summary>
    void Update()
    {
        if (isFinished && bStart && SceneLoader.instance.sceanLoaderStart == false)
        {
            this.isFinished = false;
            this.bStart = false;

            GameObject LoadCardManagerObject = GameObject.Find("SceneLoader");
            LoadingCardManager LoadCardManager = LoadCardManagerObject.GetComponent<LoadingCardManager>();
            LoadCardManager.PlayOutro();
            
        }
    }
   
    /// <summary>
    /// Switches between normal and weekly rankings. It toggles the reward sprite, title and the two
    /// arrow buttons, then resets to page 1, re-requests the current list type and scrolls to the
    /// top.
    /// </summary>
    void SetRankingType(RANKING Ranking){
		ranking = Ranking;
		
		if ( ranking == RANKING.RANKING_NORMAL ) {
			spriteReward.SetActive( false );
            labelTitle.text = "ランキング";
            SpriteBtnRight.SetActive(false);
            SpriteBtnLeft.SetActive(true);
		}
		else if ( ranking == RANKING.RANKING_WEEKLY ) {
			spriteReward.SetActive( true );
            labelTitle.text = "週間ランク";
            SpriteBtnRight.SetActive(true);
            SpriteBtnLeft.SetActive(false);
		}
		
        m_page = 1;
        if (this.type == TYPE.TYPE_ALL)
            ChangeOtherUserRanking();
        else
            getFriendRanking();
        this.setScrollTop();
	}
	
	/// <summary>
	/// Opens the reward page in the web view after moving the web view object to layer 18.
	/// </summary>
	void onClickRewardList() {
	    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

        WebView web = WebViewPrefab.GetComponent<WebView>();
        WebViewPrefab.layer = 18;
        
	    web.open( "http://game-server.example/public_html/campaign/3000/" );
	}


    /// <summary>
    /// Shows the player's name, set in Start.
    /// </summary>
    [SerializeField]
    UILabel m_labelName;
	
    /// <summary>
    /// The player's leader face. Start also renames this object to the unit record id.
    /// </summary>
    [SerializeField]
    UISprite m_SpriteFace;    
    /// <summary>
    /// The player's leader equipment, renamed to its record id in Start when the deck has
    /// equipment.
    /// </summary>
    [SerializeField]
    UISprite m_SpriteEquip;

    /// <summary>
    /// Parent of the row objects "1".."20". Each row needs four score children, name, rank,
    /// rank/Sprite, Face and Equip, each with a first child. The object also carries the
    /// SpringPanel used for scrolling.
    /// </summary>
    [SerializeField]
    GameObject m_ScrollView;
    /// <summary>
    /// Own-rank block: a UISprite on this object for ranks 1–3 and a child "Label" for text.
    /// </summary>
    [SerializeField]
    GameObject m_RankObject;
    /// <summary>
    /// Holds four children named after the metric keys, each with a LabelNum showing the player's
    /// own score.
    /// </summary>
    [SerializeField]
    GameObject m_MyInformation;

    /// <summary>
    /// Holds the page buttons "1".."5", each with a LabelPageNum child, plus FirstSortButton and
    /// LastSortButton.
    /// </summary>
    [SerializeField]
    GameObject m_SortButton;

    /// <summary>
    /// Heading sprite for the list type, overall or friends.
    /// </summary>
    [SerializeField]
    UISprite m_RankingType;

    /// <summary>
    /// Heading sprite for the selected metric.
    /// </summary>
    [SerializeField]
    UISprite m_RankingType2;

    /// <summary>
    /// The four metric buttons, restyled whenever the metric changes.
    /// </summary>
    [SerializeField]
    UISprite spriteMaxCombo;
    [SerializeField]
    UISprite spriteTotalCombo;
    [SerializeField]
    UISprite spriteMaxDamage;
    [SerializeField]
    UISprite spriteTotalOverkill;
    /// <summary>
    /// The list-type toggle button.
    /// </summary>
    [SerializeField]
    UISprite spriteAll;
	/// <summary>
	/// Shown only in weekly mode.
	/// </summary>
	[SerializeField]
	GameObject spriteReward;

    /// <summary>
    /// The jump-to-own-rank button, hidden when the player has no rank.
    /// </summary>
    [SerializeField]
    GameObject RankingBtnPosition;

    [SerializeField]
    GameObject PanelUnitDetail;

    [SerializeField]
    GameObject panelLoaclUserDetail;

    /// <summary>
    /// Supplies the "blank-hd" sprite for rows without equipment.
    /// </summary>
    [SerializeField]
    UIAtlas commonAtlas;

    /// <summary>
    /// Out-of-range popup with a TweenScale and a child "Label".
    /// </summary>
    [SerializeField]
    GameObject AroundErrorPopUP;

    /// <summary>
    /// Shown when a response carries no ranking list.
    /// </summary>
    [SerializeField]
    GameObject NoUserErrorPanel;

    /// <summary>
    /// The two arrow buttons; SetRankingType shows one per mode.
    /// </summary>
    [SerializeField]
    GameObject SpriteBtnRight;

    [SerializeField]
    GameObject SpriteBtnLeft;

    /// <summary>
    /// Title text set per mode in SetRankingType.
    /// </summary>
    [SerializeField]
    UILabel labelTitle;

    /// <summary>
    /// Holds the WebView used by onClickRewardList.
    /// </summary>
    [SerializeField]
    GameObject WebViewPrefab;

        

    //変数---------------------------
    //一ページ何件表示するか
    const int PAGELIMIT = 20;
    //最大ページ保存用
    int m_maxPage = 1;
    //最大ページ指定
    const int MAX_PAGE = 50;

    /// <summary>
    /// Source of the list: the overall ranking or friends only.
    /// </summary>
    enum TYPE
    {
        TYPE_ALL,
        TYPE_FRIEND,
        TYPE_MAX
    }

    /// <summary>
    /// Selects which endpoint set, normal or weekly, both requests use.
    /// </summary>
    enum RANKING
    {
		RANKING_NORMAL,
		RANKING_WEEKLY,
		RANKING_MAX
	};

    /// <summary>
    /// Defaults to TYPE_ALL, the first member, so the first load from Start requests the overall
    /// list.
    /// </summary>
    TYPE type;
	/// <summary>
	/// Set by SetRankingType and read by both request builders.
	/// </summary>
	RANKING ranking;

    //ユーザー一覧
    Data[] data;
    //ユーザーランキング格納
    Data myData;
    /// <summary>
    /// The last successful response, used for the own rank, own score and ChangeRankAround.
    /// </summary>
    IDictionary m_userRank;
    /// <summary>
    /// 1-based current page, sent with every request and used by ChangePager.
    /// </summary>
    int m_page = 1;
    /// <summary>
    /// Metric key, used as the request parameter, a JSON key and a child object name. It must be
    /// one of the four metric names.
    /// </summary>
    string m_rankType = "max_combo";

    /// <summary>
    /// The player's member record, read in Start for the name and deck.
    /// </summary>
    t_members memberList;

    /// <summary>
    /// Found by name in Start and used for face and equipment atlases.
    /// </summary>
    private SUJAtlasCacheManager atlasManager;
    /// <summary>
    /// Metric key stored by SetRanking for the overall callback.
    /// </summary>
    string rank_type = string.Empty;
    /// <summary>
    /// Set by every exit of the overall callback. Update consumes it.
    /// </summary>
    bool isFinished = false;

    /// <summary>
    /// True while a tab switch's request is pending; both callbacks clear it.
    /// </summary>
    bool bTypeChange = false;
    /// <summary>
    /// True from Start until Update has played the outro.
    /// </summary>
    bool bStart = false;
}
