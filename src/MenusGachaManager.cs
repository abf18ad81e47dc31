/*
 * Drives the gacha screen. At start it loads the gacha definitions. When the player picks a
 * category and count, it checks the player's gacha points, gold or crystals and unit capacity,
 * shows a confirmation, then posts the draw to the server. The server reply refreshes member data
 * and the global menu, builds a scrolling result list when more than one unit came back, and hands
 * the units to the effect manager for playback. selectedGachaCategory and selectedGachaCount carry
 * the choice from CheckGachaStatus to the parameterless ExecGacha, so the confirm button depends
 * on that earlier call. A separate request charges the gacha point gauge.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenusGachaManager : MonoBehaviour
{

    /// <summary>
    /// Category codes sent from the UI. GetCurrentGachaInfo maps each code to a type/gacha_type
    /// pair in the master data, and GetConfirmText maps each code to the currency label used in the
    /// confirmation text.
    /// </summary>
    public const int GACHA_CATEGORY_NORMAL = 0; //GachaP
    public const int GACHA_CATEGORY_NORMAL_10 = 1;  //GachaP10連
    public const int GACHA_CATEGORY_GOLD = 2;       //プレミアム
    public const int GACHA_CATEGORY_GOLD_10 = 3;    //プレミアム10連
    public const int GACHA_CATEGORY_NORMAL_MONEY_10 = 4; //GOLD10連
    public const int GACHA_CATEGORY_NORMAL_CRYSTAL_10 = 5;//クリスタル10連


    [SerializeField]
    private GameObject m_Tutorial;
    [SerializeField]
    private GameObject mObjectPopUpAlert;
    [SerializeField]
    private GameObject mObjectPopUpConfirm;
    [SerializeField]
    private GameObject mObjectEffectManager;

    [SerializeField]
    private GameObject mPanelGacha;
    [SerializeField]
    private GameObject mPanelEffect;
    [SerializeField]
    private GameObject mPanelResult;
    [SerializeField]
    private GameObject mPanelResultList;
    [SerializeField]
    private GameObject mPanelTutorial;
    [SerializeField]
    private GameObject mGachaPointBarManager;
    [SerializeField]
    private GameObject mPrefabResultUnit;    //ユニット情報のプレハブ
    [SerializeField]
    private GameObject mObjectResultScrollView;    //リザルトリストScrollViewオブジェクト
    [SerializeField]
    private GameObject mPrefabGachaPointCharge;

    [SerializeField]
    private GameObject mPanelError;
    
    [SerializeField]
    private GameObject SpriteFriendInvite;
    
    /// <summary>
    /// Rows created by SetResultList, kept so the next result list can destroy them before building
    /// new ones.
    /// </summary>
    private GameObject[] MemberUnitFrameList;    //メンバーユニットリストフレーム

    /// <summary>
    /// Gacha master records keyed by id, filled in Start. The lookup methods scan this in
    /// enumeration order and return the first record whose type/gacha_type pair matches.
    /// </summary>
    private Dictionary<int, m_gachas> gachaInfo;
    private string GachaTextCrystal = "クリスタル";
    private string GachaTextGachaP = "ガチャP";
    private string GachaTextGold = "GOLD";
    /// <summary>
    /// Placeholders in order: currency label, total cost, gacha name, draw count.
    /// </summary>
    private string GachaConfirmTextFormat = "{0}を{1}消費して\n{2}を{3}回\nまわしますか？";
    /// <summary>
    /// Written only by CheckGachaStatus after both checks pass, and read by the parameterless
    /// ExecGacha.
    /// </summary>
    private int selectedGachaCount;
    private int selectedGachaCategory;
    /// <summary>
    /// Vertical offset that re-centres the gacha panel for the UI root's manual height. It is
    /// computed in Start and re-applied after a point charge.
    /// </summary>
    private int diff_manual_height;
    [SerializeField]GameObject panelUserEquipDetail;

    private SUJAtlasCacheManager atlasManager;
    private enum ManagerStatus
    {
        Init,
        Open,
        Play,
    };

    public enum PanelType
    {
        Gacha,
        Effect,
        Result,
        ResultList,
        Tutorial
    }
    /// <summary>
    /// Hides all five panels first, so at most one remains visible. An unlisted value leaves every
    /// panel hidden.
    /// </summary>
    public void SetPanel(PanelType type)
    {
        mPanelGacha.SetActive(false);
        mPanelEffect.SetActive(false);
        mPanelResult.SetActive(false);
        mPanelResultList.SetActive(false);
        mPanelTutorial.SetActive(false);
        switch (type)
        {
            case PanelType.Gacha:
                mPanelGacha.SetActive(true);
                break;
            case PanelType.Effect:
                mPanelEffect.SetActive(true);
                break;
            case PanelType.Result:
                mPanelResult.SetActive(true);
                break;
            case PanelType.ResultList:
                mPanelResultList.SetActive(true);
                // Scrolls the freshly built list back to its first row each time it is shown.
                mObjectResultScrollView.GetComponent<UIScrollView>().ResetPosition();
                break;
            case PanelType.Tutorial:
                mPanelTutorial.SetActive(true);
                break;
            default:
                break;
        }
    }


    
    /// <summary>
    /// ガチャ実行 回数は固定
    /// </summary>
    public void ExecGacha()
    {
        // Uses the category and count stored by CheckGachaStatus. Without that call, both values
        // keep their defaults of zero.
        HidePopUpConfirm();
        m_gachas gachaInfo = GetCurrentGachaInfo(selectedGachaCategory);
        ExecGacha(gachaInfo.id,selectedGachaCount);
    }

    private m_gachas GetCurrentGachaInfo(int gachaCategory)
    {
        // Local variables below shadow the field of the same name, so the field is reached through
        // this.gachaInfo.
        foreach(int key in gachaInfo.Keys)
        {
            m_gachas gachaInfo = this.gachaInfo[key];
            switch (gachaCategory)
            {
                case GACHA_CATEGORY_GOLD : //プレミアム確定
                    if (gachaInfo.type == 1 && gachaInfo.gacha_type == 0)
                    {
                        return gachaInfo;
                    }
                    break;
                case GACHA_CATEGORY_GOLD_10 : //プレミアム10連
                    if (gachaInfo.type == 1 && gachaInfo.gacha_type == 1)
                    {
                        return gachaInfo;
                    }
                    break;
                case GACHA_CATEGORY_NORMAL :   //通常ガチャ
                    if (gachaInfo.type == 3 && gachaInfo.gacha_type == 0)
                    {
                        return gachaInfo;
                    }
                    break;
                case GACHA_CATEGORY_NORMAL_10 : //通常10連ガチャ
                    // Matches the same record as the single normal draw. Only the count passed
                    // alongside distinguishes ten draws.
                    if (gachaInfo.type == 3 && gachaInfo.gacha_type == 0)
                    {
                        return gachaInfo;
                    }
                    break;
                case GACHA_CATEGORY_NORMAL_CRYSTAL_10:  //クリスタル10連ガチャ
                    if (gachaInfo.type == 1 && gachaInfo.gacha_type == 2)
                    {
                        return gachaInfo;
                    }
                    break;
                case GACHA_CATEGORY_NORMAL_MONEY_10: //ゴールド10連ガチャ
                    if (gachaInfo.type == 4 && gachaInfo.gacha_type == 2)
                    {
                        return gachaInfo;
                    }
                    break;
            }
        }
        // Returned when no record matches the category or the code is unknown. isPlayGacha treats
        // null as "cannot play".
        return null;
    }

    private m_gachas GetCurrentNormalGachaInfo()
    {
        foreach (int key in gachaInfo.Keys)
        {
            m_gachas gachaInfo = this.gachaInfo[key];
            if (gachaInfo.type == 3 && gachaInfo.gacha_type == 0)
            {
                return gachaInfo;
            }
        }
        return null;
    }
    
    /// <summary>
    /// 通常ガチャを回す回数を返す
    /// </summary>
    /// <returns>The normal gacha count.</returns>
    public int GetNormalGachaCount()
    {
        m_gachas gachaInfo = GetCurrentNormalGachaInfo();
        int gachaPoint = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().gacha_point;
        // Caps the count at ten and otherwise truncates. With an amount of 100, 750 points gives 7
        // and 1200 points gives 10.
        if (gachaPoint >= gachaInfo.amount * 10)
        {
            return 10;
        }
        return gachaPoint / gachaInfo.amount;
    }

    public void CheckGachaStatus(int gachaCategory,int gacyaCount)
    {
        // The cost check runs before the capacity check. A shortfall shows the alert popup, and a
        // full unit box shows the error panel. Only when both pass is the selection stored and the
        // confirmation shown.
        if (!isPlayGacha(gachaCategory,gacyaCount))
        {
            ShowPopUpAlert();
            return;
        }
        if (!isCheckUnitMax(gachaCategory,gacyaCount))
        {
            ShowPopUpError();
            return;
        }
        selectedGachaCategory = gachaCategory;
        selectedGachaCount = gacyaCount;
        ShowPopUpConfirm(selectedGachaCategory,selectedGachaCount);
    }

    public void ShowPopUpAlert()
    {
        mObjectPopUpAlert.SetActive(true);
    }

    public void ShowPopUpError()
    {
        mPanelError.SetActive(true);
    }

    public void HidePopUpAlert()
    {
        mObjectPopUpAlert.SetActive(false);
    }

    public void HidePopUpError()
    {
        mPanelError.SetActive(false);
    }

    private string GetConfirmText(int gachaCategory)
    {
        switch (gachaCategory)
        {
            case GACHA_CATEGORY_GOLD : //プレミアム確定
                return GachaTextCrystal;
            case GACHA_CATEGORY_GOLD_10 : //プレミアム10連
                return GachaTextCrystal;
            case GACHA_CATEGORY_NORMAL :   //通常ガチャ
                return GachaTextGachaP;
            case GACHA_CATEGORY_NORMAL_10 : //通常10連ガチャ
                return GachaTextGachaP;
            case GACHA_CATEGORY_NORMAL_CRYSTAL_10://クリスタル10連
                return GachaTextCrystal;
            case GACHA_CATEGORY_NORMAL_MONEY_10: //ゴールド10連
                return GachaTextGold;
            default:
                return string.Empty;
        }
    }

    public void ShowPopUpConfirm(int gachaCategory,int gachaCount)
    {
        string gachaText = GetConfirmText(gachaCategory);
        m_gachas gachaInfo = GetCurrentGachaInfo(gachaCategory);
        // The total cost shown is the per-draw amount times the count. For example, 50 per draw
        // times 10 gives 500.
        int consumeCount = gachaInfo.amount * gachaCount;
        string confirmText = string.Format(GachaConfirmTextFormat,gachaText,consumeCount,gachaInfo.name,gachaCount);
        Debug.Log("ガチャテキスト:" + confirmText);
        // Expects a child named LabelText on the confirm popup.
        mObjectPopUpConfirm.transform.FindChild("LabelText").GetComponent<UILabel>().text = confirmText;
        mObjectPopUpConfirm.SetActive(true);
    }

    public void HidePopUpConfirm()
    {
        mObjectPopUpConfirm.SetActive(false);
    }


    private bool isPlayGacha(int gachaCategory,int count)
    {
        // A count of zero, as GetNormalGachaCount returns when points are short, is refused before
        // any data is read.
        if (count == 0)
        {
            return false;
        }
        // Reloads member data before reading it, so the balance checks use current values.
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
        t_members member = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();
        m_gachas gachaInfo = GetCurrentGachaInfo(gachaCategory);
        if (gachaInfo == null)
        {
            return false;
        }

        // Each branch compares a different balance: gacha points for the normal draws, money for
        // the gold ten-draw, and the crystal count for every other category.
        if(gachaCategory == GACHA_CATEGORY_NORMAL || gachaCategory == GACHA_CATEGORY_NORMAL_10)
        {
            //通常ガチャ
            int useCount = gachaInfo.amount * count;
            if (useCount > member.gacha_point)
            {
                return false;
            }
        }
        else if(gachaCategory == GACHA_CATEGORY_NORMAL_MONEY_10)
        {
            //ゴールドガチャ
            int useCount = gachaInfo.amount;
            // In this branch only the per-draw amount is compared, and count is not applied.
            if (useCount > member.money)
            {
                return false;
            }
        }
        else
        {
            //プレミアム
            int useCount = gachaInfo.amount * count;
            // The crystal balance comes from a fresh TMemberCrystal query, not from the member
            // record.
            TMemberCrystal crystal = new TMemberCrystal();
            if (useCount > crystal.getData().num)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// ユニットがMAXにならないか判定
    /// </summary>
    /// <returns><c>true</c>, if check unit max was ised, <c>false</c> otherwise.</returns>
    private bool isCheckUnitMax(int gachaCategory,int count){
        // Reloads the member record so that unit_max is current before the comparison.
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
        t_members member = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();
        int unitCount    = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
        int unitMax      = member.unit_max;

        //ゴールド10連はユニット10枚增えるため
        if(gachaCategory == GACHA_CATEGORY_NORMAL_MONEY_10 || gachaCategory == GACHA_CATEGORY_NORMAL_CRYSTAL_10){
            // These ten-draw categories always add ten units, whatever count the caller passed.
            count = 10;
        }

        //10連以上のガチャで判定
        if(gachaCategory == GACHA_CATEGORY_NORMAL 
           || gachaCategory == GACHA_CATEGORY_NORMAL_10
           || gachaCategory == GACHA_CATEGORY_NORMAL_MONEY_10
           || gachaCategory == GACHA_CATEGORY_NORMAL_CRYSTAL_10
        )
        {
            // A draw that would push the total past unit_max fails. For example, 95 units held, a
            // maximum of 100 and a count of 10 gives 105, so the error panel is shown.
            if(unitCount + count> unitMax){
                return false;
            }
        }
        // The premium categories (GOLD and GOLD_10) skip the capacity check and always pass.
        return true;
    }

    public void ExecGacha(int gachaId,int count)
    {
        // Sends the gacha id and draw count. The reply arrives later in CallBackGachaExec through
        // the coroutine.
        Hashtable hash = new Hashtable();
        hash.Add("m_gacha_id",gachaId);
        hash.Add("num",count);
        StartCoroutine(new WwwUtility().PostRequest(
            "https://game.example/public_html/ArcanaFiling/index.php/gacha/exec",
            hash,
            CallBackGachaExec,
            false,
            false,
            false
        ));
    }



	
    /// <summary>
    /// ガチャ引いた後.
    /// </summary>
    /// <param name="json">Json.</param>
    /// <param name="resultCode">Result code.</param>
    public void CallBackGachaExec(string json,string resultCode)
    {

        Debug.Log(json);
        // Any result code other than "0200" ends the handling silently, leaving the current panel
        // as it is.
        if(resultCode != "0200")
        {
            return;
        }
        // Refreshes the point bar, member record, unit list and global menu before the reply is
        // parsed, so the displays show post-draw balances.
        mGachaPointBarManager.GetComponent<GachaPointBarManager>().SetMyPoint();
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
        RefleshGlobalMenu();

        // The reply must contain unit_count, gift_count and a gain_units list of dictionaries,
        // each carrying m_unit_id and new_flg.
        IDictionary gachaResult = (IDictionary)MiniJSON.Json.Deserialize(json);
        int unitCount = int.Parse(gachaResult["unit_count"].ToString());
        int itemCount = int.Parse(gachaResult["gift_count"].ToString());
        IList units   = (IList)gachaResult["gain_units"];

        GachaEffectManager effectManager = mObjectEffectManager.GetComponent<GachaEffectManager>();
        //1回ならリザルト画面はださない
        if (unitCount > 1)
        {
            // The list is built before the effect starts, so it is ready when the ResultList panel
            // is shown after a multi-unit draw.
            SetResultList(units);
        }
        // The effect panel is shown before Play, and the full unit list is always passed, even for
        // a single draw.
        SetPanel(PanelType.Effect);
        effectManager.Play(units);

    }

    public void SetResult(int unitId)
    {
        // Fills the single-unit result panel from master data by unit id. The header shows rarity,
        // name and attribute, and the footer shows stats and skill.
        m_units unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[unitId];
        GameObject objectHeader = mPanelResult.transform.FindChild("Header").gameObject;
        GameObject objectFooter = mPanelResult.transform.FindChild("Footer").gameObject;
        UnitUtil.SetUnitRare(objectHeader,unitInfo.rare);
        Utility.SetLabelText(objectHeader,"LabelUnitName",unitInfo.name);
        Utility.SetLabelText(objectFooter,"LabelHp",unitInfo.hp_default);
        Utility.SetLabelText(objectFooter,"LabelCost",unitInfo.cost);
        Utility.SetLabelText(objectFooter,"LabelAtk",unitInfo.atk_default);

        // The large unit image uses the first atlas held by the effect manager.
        SetUnitSprite(mPanelResult.transform.FindChild("UnitEdit_DetailUnit").gameObject,unitInfo.id);
        SetAttribute(objectHeader.transform.FindChild("SpriteAttribute").gameObject,unitInfo.nature_type);
        // A newly drawn unit is shown at level 1 with no limit breaks.
        Utility.SetLabelText(objectFooter,"LabelLevel",1);
        Utility.SetLabelText(objectFooter,"LabelLimitBreak",0);
        m_skills skillInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[unitInfo.m_skill_id];
        Utility.SetLabelText(objectFooter,"LabelSkillName",skillInfo.name);
        Utility.SetLabelText(objectFooter,"LabelSkillTurn",string.Format("ターン:{0}",skillInfo.need_turn));
        Utility.SetLabelText(objectFooter,"LabelSkillExplain",skillInfo.getDescription(1,unitInfo.rare));
    }

    private void SetAttribute(GameObject obj,int natureType)
    {
        UISprite attributeSprite = obj.GetComponent<UISprite>();
        if (attributeSprite == null)
        {
            return;
        }
        // Only codes 1 to 4 have icons. For example, code 3 becomes "at_icon03_s-hd", and any
        // other code clears the sprite.
        switch (natureType)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                attributeSprite.spriteName = string.Format("at_icon0{0}_s-hd",natureType);
                break;
            default:
                attributeSprite.spriteName = string.Empty;
                break;
        }
    }
    


    /// <summary>
    /// 所持ユニット情報の開く
    /// </summary>
    /// <param name="sender">Sender.</param>
    public void OnClickResultUnit(GameObject sender)
    {
        // Reads the unit id from the hidden LabelUnitId sibling that SetResultList wrote into each
        // row, then opens the master detail for that unit.
        int unitId = int.Parse(sender.transform.parent.FindChild ("LabelUnitId").GetComponent<UILabel>().text);
        Detail detail = GameObject.Find("PanelDetail").GetComponent<Detail>();
        detail.UnitMasterDetail (unitId);
    }

    //ガチャ結果ユニットリストフレーム セット
    private void SetResultList(IList gainUnits)
    {
        //子オブジェクトのクリア
        if (MemberUnitFrameList != null)
        {
            // Destroys the previous rows so repeated draws do not stack old results inside the
            // scroll view.
            foreach (GameObject obj in MemberUnitFrameList)
            {
                Destroy(obj);
            }
        }

        // Sized from the reply, so row index i runs from 0 to gainUnits.Count minus one.
        this.MemberUnitFrameList = new GameObject[gainUnits.Count];

        int i = 0;  //繰り返し数
        // The first three rows get fixed Y positions, and each later row is placed 150 below the
        // one before. Rows therefore sit at 176, 26, -124, -274, -424, and so on.
        int tmpPositionY = 176;
        int positionYSecond = 26;
        int positionYMin = -124;
        int positionYAdd = -150;
        int positionY = 0;

        foreach (IDictionary unit in gainUnits)
        {
            int unitId = int.Parse (unit ["m_unit_id"].ToString ());
            bool newFlg = unit["new_flg"].ToString() == "1"?true:false;
            GameObject tmp = (GameObject)Instantiate (this.mPrefabResultUnit);
            tmp.transform.parent = mObjectResultScrollView.transform;

            tmp.transform.localScale = Vector3.one;
            //位置調整
            if (i == 0) {
                positionY = tmpPositionY;
            } else if(i == 1){
                positionY = positionYSecond;
            } else if(i == 2){
                positionY = positionYMin;
            }else
            {
                positionY = positionY + positionYAdd;
            }
            tmp.transform.localPosition = new Vector3 (0, positionY, 0);

            
            
            //ボタンにイベント
            UIButtonMessage btnMsg = tmp.transform.FindChild ("SpriteUnitInfoBg").GetComponent<UIButtonMessage> ();
            // Sends the row's button message to this manager, where OnClickResultUnit handles it.
            btnMsg.target = gameObject;

            MemberUnitFrameList[i] = tmp;
            i++;

            m_units unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[unitId];

            UnitUtil.SetUnitRare(tmp,unitInfo.rare);
            Utility.SetLabelText(tmp,"LabelUnitName",unitInfo.name);
            Utility.SetLabelText(tmp,"LabelUnitHP",unitInfo.hp_default);
            Utility.SetLabelText(tmp,"LabelUnitCost",unitInfo.cost);
            Utility.SetLabelText(tmp,"LabelUnitATK",unitInfo.atk_default);
            tmp.transform.FindChild("SpriteNEW").gameObject.SetActive(newFlg);
            SetUnitFace(tmp.transform.FindChild ("SpriteUnitFace").gameObject,unitInfo.id);
            // Stores the id in a label so OnClickResultUnit can recover it from the clicked row.
            Utility.SetLabelText(tmp,"LabelUnitId",unitInfo.id);
        }
    }

    private void SetUnitSprite(GameObject go,int unitId)
    {
        GachaEffectManager effectManager = mObjectEffectManager.GetComponent<GachaEffectManager>();
        UISprite poke = go.GetComponent<UISprite>();
        // Always uses the first entry of the effect manager's atlas list.
        poke.atlas = effectManager.GachaUnitAtlasList[0];
        poke.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(unitId);
    }

    private void SetUnitFace(GameObject go,int unitId)
    {
        // atlasManager is set only when Start finds the cache object. Without it, face images are
        // not loaded.
        if (atlasManager == null)
        {
            return;
        }
        // An id of zero skips the face load, and the face image is loaded asynchronously by a
        // coroutine.
        if (unitId != 0)
        {
            //ユニット画像表示
            StartCoroutine(atlasManager.SetUnitFaceAtlas(go,unitId));
        }
    }

    /// <summary>
    /// グローバルメニューを更新します。
    /// </summary>
    private void RefleshGlobalMenu()
    {
        // Requires an object named MenuManager with a MainMenuManager component in the scene.
        var mainMenuManager = GameObject.Find("MenuManager").GetComponent<MainMenuManager>();
        mainMenuManager.UpdateGlobalNaviInformation();
    }
    
    /// <summary>
    /// ゲージをチャージする
    /// </summary>
    public void ChargePoint()
    {
        GachaPointBarManager gachaManager = mGachaPointBarManager.GetComponent<GachaPointBarManager>();
        // The request is skipped when the gauge has nothing to charge or the member's points have
        // reached 9999.
        int myPoint = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().gacha_point;
        //チャージポイントが0か9999のときは何もしない
        if (gachaManager.chargePoint == 0 || myPoint >= 9999)
        {
            return;
        }
        //ボタンを消す
        gachaManager.DeleteMaxButton();
        
        // The charge request carries no parameters, and the max button is removed before the reply
        // arrives.
        Hashtable hash = new Hashtable();
        StartCoroutine(new WwwUtility().PostRequest(
            "https://game.example/public_html/ArcanaFiling/index.php/charge_point/exec",
            hash,
            CallBackChargePointExec,
            false,
            false,
            true
            ));
    }

    /// <summary>
    /// ゲージをチャージする
    /// </summary>
    /// <param name="json">Json.</param>
    /// <param name="resultCode">Result code.</param>
    private void CallBackChargePointExec(string json,string resultCode)
    {
        Debug.Log(json);
        if(resultCode != "0200")
        {
            return;
        }
        // Re-applies the same offset computed in Start, then starts the gauge animation.
        mPanelGacha.transform.localPosition = new Vector3(0f, diff_manual_height, 0);
        GachaPointBarManager gachaManager = mGachaPointBarManager.GetComponent<GachaPointBarManager>();
        gachaManager.StartChargeEffect();
    }
    
    public void OnClickBack()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        // Returns from the result views to the main gacha panel.
        SetPanel(PanelType.Gacha);
    }
    
    public void OnClickToEdit(){
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        // A scene switch is requested only when the loader is not already running, which prevents
        // a second switch from being queued.
        if(!SceneLoader.instance.sceanLoaderStart) SceneLoader.instance.SendMessage("SwitchSubScene","UnitEdit");
    }

    public void OnClickToTraining(){
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if(!SceneLoader.instance.sceanLoaderStart) SceneLoader.instance.SendMessage("SwitchSubScene","UnitTraining");
    }


    void Start()
    {

        // The gacha table must be loaded before any lookup. The check and confirm methods all
        // depend on it.
        gachaInfo = new MGacha().getAllData();

        int manualHeight = (GameObject.Find("UI Root") ?? gameObject).transform.GetComponent<UIRoot>().manualHeight;
        // Centres the 960-high layout within the root's height. For example, 1136 gives (1136 −
        // 960) / 2 = 88, and integer division drops any half unit.
        diff_manual_height = (manualHeight - 960) / 2;

        mPanelGacha.transform.localPosition = new Vector3(0f, diff_manual_height, 0);

        SetPanel(PanelType.Gacha);
        // The atlas cache is optional. Without it, SetUnitFace does nothing.
        if(GameObject.Find("SUJAtlasCacheManager") != null)
        {
            atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        }

        //BGMを再生.
        SoundManager.Instance.PlayBGM(BGM_NUM.BGM_GACHA,true);

        HidePopUpAlert();
        HidePopUpConfirm();
        // No tutorial record of type 2 means the tutorial has not been seen, so the header and
        // footer are hidden and the tutorial panel is shown instead of the gacha panel.
        t_tutorials data = new TTutorial().getDataByType(2);
        if (data == null) {
            GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter(false);
            SetPanel(PanelType.Tutorial);
            m_Tutorial.SetActive(true);
            Debug.Log("tutorial");
        } else {
            Debug.Log("normal");
        }
        
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();

        // Runs once per Start. A second call would shift the header and footer and grow the sprite
        // again.
        ChangePanelResultPos();

        //実行中のキャンペーンイベントの確認
        SpriteFriendInvite.SetActive(false);

        Dictionary<int, m_campaigns> campainInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        // The invite sprite starts hidden and is shown if any type 1 campaign is running now.
        foreach (int key in campainInfo.Keys)
        {
            if (campainInfo[key].type == 1)
            {
                DateTime now = DateTime.Now;
                DateTime start = DateTime.Parse(campainInfo[key].start_date);
                DateTime end = DateTime.Parse(campainInfo[key].end_date);
                
                // A campaign tagged with this build_version is ignored, even when it is in its
                // date window.
                if (campainInfo[key].build_version == "3.3.1") continue;
                
                // Both bounds are strict, so a campaign is not shown at its exact start or end
                // time.
                if (start < now && end > now)
                {
                    SpriteFriendInvite.SetActive(true);
                }
            }
        }

        wait = 0;
    }

    private void ChangePanelResultPos()
    {
        //showheaderの下がりを調整
        Vector3 diff = mPanelResult.transform.FindChild("Footer").transform.localPosition;
        // Moves the footer down and the header up by the same height difference.
        diff = new Vector3(diff.x, diff.y - Utility.getDiffHeight(), diff.z);
        mPanelResult.transform.FindChild("Footer").transform.localPosition = diff;
        diff = mPanelResult.transform.FindChild("Header").transform.localPosition;
        diff = new Vector3(diff.x, diff.y + Utility.getDiffHeight(), diff.z);
        mPanelResult.transform.FindChild("Header").transform.localPosition = diff;

        UISprite sprite = mPanelResult.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
        // Both dimensions grow by twice the difference. For example, a difference of 40 adds 80 to
        // the width and 80 to the height.
        sprite.width += (Utility.getDiffHeight() * 2);
        sprite.height += (Utility.getDiffHeight() * 2);
    }

    /// <summary>
    /// Advances Init → Open → Play over successive frames in Update.
    /// </summary>
    private ManagerStatus myStatus;

    /// <summary>
    /// Frames to skip before the state machine advances. Start sets it to zero, so no frames are
    /// skipped.
    /// </summary>
    int wait;
    void Update()
    {
        // While wait is positive, each frame only counts down.
        if(wait > 0){wait--;return;} 
    
        // The first frame moves only to Open, so the outro is triggered one frame later.
        if(myStatus == ManagerStatus.Init)
        {
            myStatus = ManagerStatus.Open;
        }
        else if (myStatus == ManagerStatus.Open)
        {
            myStatus = ManagerStatus.Play;
            // Plays the loading outro once, on the Open → Play transition. This requires a
            // SceneLoader object carrying LoadingCardManager.
            GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();

        }else if(myStatus == ManagerStatus.Play){
            // In Play, the tutorial flag is read every frame, and the method ends either way.
            if(PlayerPrefsBool.GetBool("Gacha.Tutorial")) return;
        }
    }
}
