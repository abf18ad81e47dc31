/*
 * Plays the gacha reveal as a frame-driven state machine. Play stores the pulled unit IDs and
 * raises isGachaAnimPlaying. Update then moves currentStatus from Loading (atlas coroutine)
 * through Start and Step1 (intro panel and rarity-weighted comment), alternates Step2 and Rare for
 * each unit card, and ends in Result, which destroys the effect objects and opens a result panel.
 * Button handlers OnClickNext and Skip push the state forward, and endGachaStep1Animation releases
 * the first card. A positive wait pauses all state handling for that many frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaEffectManager : MonoBehaviour {
    /// <summary>
    /// Loading and Start cover atlas loading, Step1 the intro, Step2 and Rare alternate once per
    /// card, and Result tears everything down.
    /// </summary>
    public enum GachaAnimatiomStatus
    {
      Loading,
      Start,
      Step1,
      Step2,
      Rare,
      Result,
      End
    }

    // インスペクタから設定するオブジェクト
    [SerializeField] private GameObject mPanelEffect;
    [SerializeField] private GameObject mPrefabGachaStep1;
    [SerializeField] private GameObject mPrefabGachaStep2;
    [SerializeField] private GameObject mObjectGachaManager;
    [SerializeField] private GameObject mPrefabRareText3;
    [SerializeField] private GameObject mPrefabRareText4;
    [SerializeField] private GameObject mPrefabRareText5;
    // ガチャで取得するユニットのリスト
    private SUJAtlasCacheManager atlasManager;
    /// <summary>
    /// Unit IDs in received order; list positions are the keys of GachaUnitAtlasList and are
    /// indexed by currentGachaCount.
    /// </summary>
    private List<int> GachaUnitIdList;
    // キー：ガチャでカウンター
    // 値：ユニットの画像が格納されたAtlas
    public Dictionary<int, UIAtlas> GachaUnitAtlasList;
    /// <summary>
    /// Set by endGachaStep1Animation; Step2 will not create a card until it is true, and Loading
    /// resets it for each run.
    /// </summary>
    private bool finishStep1Anim = false;
    // 現在描画されているオブジェクト
    private GameObject tmpObjStep1;
    private GameObject tmpObjStep2;
    private GameObject rareText;
    // ステップのウエイト
    private int wait;
    // ガチャ演出再生中か
    public bool isGachaAnimPlaying;
    /// <summary>
    /// Read only in Update, which checks it once per non-waiting frame; OnClickNext and Skip change
    /// it from outside.
    /// </summary>
    private GachaAnimatiomStatus currentStatus;
    // 必要な情報を全て読み込み終わったかどうか
    private bool loadFinished;
    // 今何体ガチャで取得したか
    private int currentGachaCount;
    /// <summary>
    /// Comment2 and Comment3 are the label texts SetGachaComment applies for the hotter outcomes.
    /// </summary>
    private string Comment1 = "それじゃあ、いっくよ～♪それ～！";
    private string Comment2 = "あれっ！？アツイかも～！？";
    private string Comment3 = "激アツ！？やった～～～～！";

    private string Sprite1 = "ms_win-hd";
    /// <summary>
    /// Sprite2 replaces the comment window sprite only on the top rarity-5 outcome.
    /// </summary>
    private string Sprite2 = "ms_win_2-hd";

    /// <summary>
    /// Expects each item to be a dictionary holding "m_unit_id"; a value int.Parse cannot read
    /// throws FormatException partway through building the list.
    /// </summary>
    public void Play(IList gainUnits)
    {
        var tmp = GameObject.Find("MenuManager").GetComponent<MainMenuManager>();
        // Hidden here and shown again only in the Result state.
        tmp.VisibleHeaderFooter(false);
        currentStatus = GachaAnimatiomStatus.Loading;

        this.GachaUnitIdList = new List<int>();
        GameObject atlasMgr = GameObject.Find("SUJAtlasCacheManager");
        atlasManager = atlasMgr.GetComponent<SUJAtlasCacheManager>();
        foreach (IDictionary gainUnit in gainUnits)
        {
            int unitId = int.Parse(gainUnit["m_unit_id"].ToString());
            GachaUnitIdList.Add(unitId);
        }

        // Resetting the count and raising isGachaAnimPlaying lets Update start at Loading on its
        // next non-waiting frame.
        this.currentGachaCount = 0;
        isGachaAnimPlaying = true;
    }

    /// <summary>
    /// Instantiates the intro prefab under mPanelEffect; localScale is reset to one because
    /// assigning transform.parent keeps the world scale.
    /// </summary>
    private GameObject CreateStep1()
    {
        GameObject tmp = (GameObject)Instantiate(mPrefabGachaStep1,
                                                 Vector3.zero,
                                                 Quaternion.identity);
        tmp.transform.parent = mPanelEffect.transform;
        tmp.transform.localScale = Vector3.one;
        return tmp;
    }

    /// <summary>
    /// Builds one result card. unitId selects the master data and counter selects the preloaded
    /// atlas, so both must refer to the same list position.
    /// </summary>
    private GameObject CreateStep2(int unitId, int counter)
    {
        GameObject tmp = (GameObject)Instantiate(mPrefabGachaStep2,
                                                 Vector3.zero,
                                                 Quaternion.identity);
        tmp.transform.parent = mPanelEffect.transform;
        tmp.transform.localScale = Vector3.one;

        // ユニット画像部分
        UISprite uSprite = tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_04").GetComponent<UISprite>();
        // Throws KeyNotFoundException if LoadUnitAtlas has not stored an entry for this position.
        uSprite.atlas = this.GachaUnitAtlasList[counter];
        uSprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(unitId);

        //開閉ボタン
        GameObject backButton = tmp.transform.FindChild("Back").gameObject;
        // Both buttons are pointed at this GameObject so that their configured messages reach this
        // component.
        backButton.GetComponent<UIButtonMessage>().target = gameObject;
        GameObject nextButton = tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_08").gameObject;
        nextButton.GetComponent<UIButtonMessage>().target = gameObject;

        // ユニット情報取得
        m_units unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[unitId];
        m_skills skillInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[unitInfo.m_skill_id];
        // 属性の設定
        SetAttribute(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_06/SpriteAttribute").gameObject, unitInfo.nature_type);
        // 名前部分
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_06").gameObject, "LabelUnitName", unitInfo.name);
        // レア部分
        UnitUtil.SetUnitRare(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_06").gameObject, unitInfo.rare);

        // 各値部分
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelLevel", 1);
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelCost", unitInfo.cost);
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelHp", unitInfo.hp_default);
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelLimitBreak", 0);
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelAtk", unitInfo.atk_default);
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelSkillName", skillInfo.name);
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelSkillTurn", string.Format("ターン:{0}", skillInfo.need_turn));
        // The description is built for skill level 1 at the unit's rarity.
        Utility.SetLabelText(tmp.transform.FindChild("UnitGacha_Step2_GachaMain_Step2_07").gameObject, "LabelSkillExplain", skillInfo.getDescription(1, unitInfo.rare));

        return tmp;
    }

    /// <summary>
    /// Nature types 1 to 4 map to a sprite name with a zero-padded digit, so 3 gives
    /// at_icon03_s-hd. Any other value clears the sprite name, and an object without a UISprite is
    /// left untouched.
    /// </summary>
    private void SetAttribute(GameObject obj, int natureType)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite == null) return;
        switch (natureType)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                sprite.spriteName = string.Format("at_icon0{0}_s-hd", natureType);
                break;
            default:
                sprite.spriteName = string.Empty;
                break;
        }
    }

    /// <summary>
    /// ガチャのコメント部分をレアリティ別に設定する
    /// 
    /// レア２：確定で通常
    /// レア３：確定で通常
    /// レア４：20％で通常　80％で押し出し(アツイかも)
    /// レア５：５％で通常　10％で押し出し　85％で激アツ(激ｱﾂ演出)
    /// </summary>
    private string SetGachaComment(int rare)
    {
        // The path finds the Step1 clone that CreateStep1 placed under mPanelEffect, so this must
        // run after it, as the Step1 state does.
        GameObject comment = mPanelEffect.transform.FindChild("UnitGacha_Step1_GachaMain_Step1(Clone)/UnitGacha_Step1_GachaMain_Step1_05").gameObject;
        UISprite gachaSprite = comment.GetComponent<UISprite>();
        UILabel labelComment = comment.transform.FindChild("LabelComment").GetComponent<UILabel>();
        string text = string.Empty;

        // Rarities 1 to 3 only play the normal voice and leave the label and sprite as the prefab
        // set them.
        if (rare == 1)
        {
            SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_NORMAL, 0f, false);
        }
        else if (rare == 2)
        {
            SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_NORMAL, 0f, false);
        }
        else if (rare == 3)
        {
            SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_NORMAL, 0f, false);
        }
        else if (rare == 4)
        {
            // The roll turns 0.01..1 into an integer from 1 to 100. A roll of 0.37 gives 37, which
            // is not below 20, so the rare-1 voice and Comment2 are used.
            int random2 = (int)(Random.Range(0.01f, 1f) * 100f);
            if (random2 < 20)
            {
                SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_NORMAL, 0f, false);
            }
            else
            {
                SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_RARE_1, 0f, false);
                labelComment.text = Comment2;
                labelComment.color = new Color(255f, 0f, 0f);
            }
        }
        else if (rare == 5)
        {
            // Three bands: below 5 is normal, 5 to 14 uses Comment2, and 15 or more is the top
            // outcome. For example, 0.12 gives 12, which falls in the middle band.
            int random3 = (int)(Random.Range(0.01f, 1f) * 100f);
            if (random3 < 5)
            {
                SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_NORMAL, 0f, false);
            }
            else if (random3 >= 5 && random3 < 15)
            {
                SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_RARE_1, 0f, false);
                labelComment.text = Comment2;
                labelComment.color = new Color(255f, 0f, 0f);
            }
            else
            {
                SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_GACHA_RARE_2, 0f, false);
                labelComment.text = Comment3;
                gachaSprite.spriteName = Sprite2;
                // The replacement sprite comes from the Gacha atlas loaded from Resources, so the
                // atlas is swapped along with the sprite name.
                gachaSprite.atlas = Resources.Load<UIAtlas>("Atlases/Gacha");
                labelComment.color = new Color(255f, 0f, 0f);
            }
        }
        // The returned string is still its empty initial value; results go straight to the label.
        return text;
    }

    // 次が押されたときの処理
    public void OnClickNext()
    {
        // Once every card has been shown, the next press ends the sequence. Otherwise the card and
        // rarity text are destroyed, so that after Unity finishes the destroy at frame end, Step2
        // sees tmpObjStep2 as null and creates the next card.
        if (this.currentGachaCount >= this.GachaUnitIdList.Count)
        {
            this.currentStatus = GachaAnimatiomStatus.Result;
        }
        else
        {
            if (this.tmpObjStep2 != null)
            {
                Destroy(this.tmpObjStep2);
            }
            if (this.rareText != null)
            {
                Destroy(this.rareText);
            }

            this.currentStatus = GachaAnimatiomStatus.Step2;
        }
    }

    // スキップが押されたときの処理
    public void Skip()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
        // Jumps straight to Result, which destroys whatever exists; the current wait countdown
        // still runs first.
        this.currentStatus = GachaAnimatiomStatus.Result;
    }

    // GachaUnitAtlasListを生成
    IEnumerator LoadUnitAtlas(System.Action<bool> callback)
    {
        // Entries from a previous run are removed and asset bundles released before the dictionary
        // is rebuilt.
        if (this.GachaUnitAtlasList != null)
        {
            for (int i = 0; i < this.GachaUnitAtlasList.Count; i++)
            {
                this.GachaUnitAtlasList.Remove(i);
            }
            AssetBundleManager.Release();
        }
        this.GachaUnitAtlasList = new Dictionary<int, UIAtlas>();
        // ユニットのAtlas読み込み
        int counter = 0;
        // Stores one atlas per list position, keyed 0, 1, 2 and so on, and yields after each so
        // loading spreads over frames; the callback receives true once the loop completes.
        foreach (int unitId in this.GachaUnitIdList)
        {
            this.GachaUnitAtlasList.Add(counter, atlasManager.GetUnitAtlas(unitId));
            counter++;
            yield return null;
        }
        //終わったら実行メソッドにコールバック
        callback(true);
    }

    /// <summary>
    /// Releases the first card; this class never calls it itself.
    /// </summary>
    public void endGachaStep1Animation()
    {
        this.finishStep1Anim = true;
    }

    /// <summary>
    /// Returns the highest rarity among the pulled units, or 0 for an empty list; the result drives
    /// the intro comment.
    /// </summary>
    private int GetMaxRare()
    {
        int maxRare = 0;
        int rare = 0;
        foreach (int unit_id in this.GachaUnitIdList)
        {
            rare = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[unit_id].rare;
            if (rare >= maxRare)
            {
                maxRare = rare;
            }
        }
        return maxRare;
    }

    /// <summary>
    /// While wait is positive, each frame only counts it down, so a value of 30 skips state
    /// handling for 30 frames.
    /// </summary>
    void Update()
    {
        // 一定時間処理が行われないように
        if (this.wait > 0)
        {
            this.wait--;
        }
        else
        {
            if (this.isGachaAnimPlaying)
            {
                // ガチャアニメースョン開始
                if (this.currentStatus == GachaAnimatiomStatus.Loading)
                {
                    this.finishStep1Anim = false;
                    this.loadFinished = false;
                    // The coroutine runs across frames; the state moves to Start at once, and
                    // Start polls loadFinished.
                    StartCoroutine(LoadUnitAtlas((result) =>
                    {
                        if (result)
                        {
                            this.loadFinished = true;
                        }
                        return;
                    }));
                    this.currentStatus = GachaAnimatiomStatus.Start;
                }
                // Atlasが読み込み終わったら
                else if (this.currentStatus == GachaAnimatiomStatus.Start)
                {
                    if (this.loadFinished)
                    {
                        // With a single pull, the result is handed to the gacha manager as soon as
                        // atlases are ready; the single Result panel is opened at the end.
                        if (this.GachaUnitIdList.Count == 1)
                        {
                            this.mObjectGachaManager.GetComponent<MenusGachaManager>().SetResult(this.GachaUnitIdList[0]);
                        }
                        this.currentStatus = GachaAnimatiomStatus.Step1;
                    }
                }
                else if (this.currentStatus == GachaAnimatiomStatus.Step1)
                {
                    if (this.tmpObjStep2 != null)
                    {
                        Destroy(this.tmpObjStep2);
                    }
                    
                    // CreateStep1 must come before SetGachaComment, which finds the intro panel by
                    // its clone path.
                    this.tmpObjStep1 = CreateStep1();
                    var text = SetGachaComment(GetMaxRare());
                    this.currentStatus = GachaAnimatiomStatus.Step2;
                }
                else if (this.currentStatus == GachaAnimatiomStatus.Step2)
                {
                    // A card is made only when cards remain, the intro has finished and the
                    // previous card is gone; otherwise this state waits, and the sequence idles
                    // here between clicks.
                    if (this.currentGachaCount < this.GachaUnitIdList.Count && finishStep1Anim && this.tmpObjStep2 == null)
                    {
                        this.tmpObjStep2 = CreateStep2(GachaUnitIdList[this.currentGachaCount], this.currentGachaCount);
                        currentStatus = GachaAnimatiomStatus.Rare;
                        this.currentGachaCount++;
                        
                        // A 30-frame pause comes before the Rare state adds the rarity banner.
                        this.wait = 30;

                        if (this.tmpObjStep1 != null)
                        {
                            Destroy(this.tmpObjStep1);
                        }
                    }
                }
                else if (this.currentStatus == GachaAnimatiomStatus.Rare)
                {
                    if (this.rareText != null)
                    {
                        Destroy(this.rareText);
                    }
                    Debug.Log("currentGachaCount:" + this.currentGachaCount);
                    // currentGachaCount has already been incremented, so the card on screen is at
                    // count minus 1; after the first card the count is 1 and index 0 is used.
                    var rare = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[GachaUnitIdList[this.currentGachaCount - 1]].rare;

                    // Rarity 3 shows its banner silently, 4 and above also play the rank-up
                    // jingle, and below 3 no banner is created.
                    if (rare == 3)
                    {
                        this.rareText = (GameObject)Instantiate(this.mPrefabRareText3);
                        this.rareText.transform.parent = mPanelEffect.transform;
                        this.rareText.transform.localScale = Vector3.one;
                    }
                    else if (rare == 4)
                    {
                        SoundManager.Instance.PlaySE(SE_NUM.JIN_RANK_UP, 0f, false);
                        this.rareText = (GameObject)Instantiate(this.mPrefabRareText4);
                        this.rareText.transform.parent = mPanelEffect.transform;
                        this.rareText.transform.localScale = Vector3.one;
                    }
                    else if (rare > 4)
                    {
                        SoundManager.Instance.PlaySE(SE_NUM.JIN_RANK_UP, 0f, false);
                        this.rareText = (GameObject)Instantiate(this.mPrefabRareText5,
                                                                           Vector3.zero,
                                                                           Quaternion.identity);
                        this.rareText.transform.parent = mPanelEffect.transform;
                        this.rareText.transform.localScale = Vector3.one;
                    }
                    // Returns to Step2, which waits for OnClickNext to clear the card.
                    currentStatus = GachaAnimatiomStatus.Step2;
                }
                else if (this.currentStatus == GachaAnimatiomStatus.Result)
                {
                    if (this.tmpObjStep1 != null)
                    {
                        Destroy(this.tmpObjStep1);
                    }
                    if (this.tmpObjStep2 != null)
                    {
                        Destroy(this.tmpObjStep2);
                    }
                    if (this.rareText != null)
                    {
                        Destroy(this.rareText);
                    }
                    var tmp = GameObject.Find("MenuManager").GetComponent<MainMenuManager>();
                    tmp.VisibleHeaderFooter(true);
                    MenusGachaManager tmpManager = this.mObjectGachaManager.GetComponent<MenusGachaManager>();

                    // One unit opens the single Result panel and more units open the list;
                    // clearing isGachaAnimPlaying stops Update until Play runs again.
                    if (GachaUnitIdList.Count == 1)
                    {
                        tmpManager.SetPanel(MenusGachaManager.PanelType.Result);
                    }
                    else
                    {
                        tmpManager.SetPanel(MenusGachaManager.PanelType.ResultList);
                    }
                    isGachaAnimPlaying = false;
                }
            }
        }
    }
}
