/*
 * Shows the gacha charge gauge. Points accrue at 5 per full minute since the member's last charge,
 * or since last login if there has been no charge, and are capped at 1500. They are drawn as five
 * 300-point bars with a countdown label. While idle, Update recomputes every second, redraws bars
 * every ten seconds and spawns a max button once at the cap. StartChargeEffect switches Update
 * into a frame-stepped animation that empties the bars, spawns a flash and counts the gacha point
 * label up.
 */
using UnityEngine;

public class GachaPointBarManager : MonoBehaviour {
    public enum GachaChargeAnimatiomStatus
    {
        DecreaseGage,
        CreateFlush,
        AddPoint,
        EndAnimation,
    }

    // 最大ポイント数
    private static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
    private static int MAX_CHARGE_POINT = 1500;
    private static long MAX_CHARGE_TIME = 18000;
    // インスペクタから設定するオブジェクト
    [SerializeField] private GameObject mCardBar1;
    [SerializeField] private GameObject mCardBar2;
    [SerializeField] private GameObject mCardBar3;
    [SerializeField] private GameObject mCardBar4;
    [SerializeField] private GameObject mCardBar5;
    [SerializeField] private GameObject mGachaPoint;
    [SerializeField] private GameObject mChargeTime;
    [SerializeField] private GameObject mChargePoint;
    [SerializeField] private GameObject mPrefabGachaPointChargeButton;
    // チャージ完了までの残り時間
    private string chargeTime = string.Empty;
    private UILabel mLabelChargeTime;
    // チャージポイントの総数
    public int chargePoint;
    // 現在のポイント
    public int currentPoint;
    /// <summary>
    /// timer1 paces the once-per-second recompute; timer10 starts at 0, so bars are redrawn on the
    /// first idle frame and then every 10 seconds.
    /// </summary>
    private float timer1 = 1f;
    private float timer10;
    [SerializeField] private GameObject mPrefabChargeEffect;
    private GachaChargeAnimatiomStatus chargeStatus;
    /// <summary>
    /// True while the charge animation runs; the idle timers are paused meanwhile.
    /// </summary>
    private bool isCharging = false;
    private int wait = 0;
    /// <summary>
    /// Incremented before each counting step and reset after 9, so the steps go 11, 12 … 19, then
    /// 10, then repeat.
    /// </summary>
    private int pointLowerDigit = 0;
    /// <summary>
    /// Guards CreateMaxButton so the max effect is spawned once; InitChargeGage clears it.
    /// </summary>
    public bool isPlayMaxCharge = false;

    private void CalcChargePoint()
    {
        // Timestamps are Unix seconds stored as strings; long.Parse throws on a non-numeric value.
        var last_charge = long.Parse(SingletonMonoBehaviour<DataManager>.Instance.GetTMember().last_charge_date);
        var last_login = long.Parse(SingletonMonoBehaviour<DataManager>.Instance.GetTMember().last_login_date);
        // A zero last charge means there has been no charge, so accrual counts from the last
        // login.
        if (last_charge == 0){
            last_charge = last_login;  
        }
        long now_time = GetUnixTime(System.DateTime.Now);
        long diff_time = now_time - last_charge;
        // Integer division drops partial minutes, so 3000 seconds gives 50 minutes and 250 points.
        // A negative difference clamps to 0 below.
        this.currentPoint = (int)(diff_time / 60) * 5;
        
        // マイナスチェック
        if (this.currentPoint < 0) {
            this.currentPoint = 0;
        }
        // マックスチェック
        if (this.currentPoint > MAX_CHARGE_POINT) {
            this.currentPoint = MAX_CHARGE_POINT;
        }
        // 時間計算
        if (diff_time >= MAX_CHARGE_TIME)
        {
            this.chargeTime = "0:00:00";
        }
        else
        {
            this.chargeTime = GetDiffTime((MAX_CHARGE_TIME - (diff_time)));
        }
    }
    
    /// <summary>
    /// Each bar holds 300 points; the bar containing the value and all bars below it are switched
    /// on, and only that bar's fill is set. For 750, bars 1 to 3 are shown and bar 3 fills to (750
    /// - 600) / 300 = 0.5. Bars are only switched on here; InitChargeGage switches them off.
    /// </summary>
    private void SetChargeGageBar()
    {
        this.chargePoint = this.currentPoint;
        if (chargePoint <= 300)
        {
            mCardBar1.SetActive(true);
            mCardBar1.GetComponent<UISprite>().fillAmount = (float)chargePoint / (float)300;
        }
        else if (chargePoint <= 600)
        {
            mCardBar1.SetActive(true);
            mCardBar2.SetActive(true);
            mCardBar2.GetComponent<UISprite>().fillAmount = ((float)chargePoint - 300f) / (float)300;
        }
        else if (chargePoint <= 900)
        {
            mCardBar1.SetActive(true);
            mCardBar2.SetActive(true);
            mCardBar3.SetActive(true);
            mCardBar3.GetComponent<UISprite>().fillAmount = ((float)chargePoint - 600f) / (float)300;
        }
        else if (chargePoint <= 1200)
        {
            mCardBar1.SetActive(true);
            mCardBar2.SetActive(true);
            mCardBar3.SetActive(true);
            mCardBar4.SetActive(true);
            mCardBar4.GetComponent<UISprite>().fillAmount = ((float)chargePoint - 900f) / (float)300;
        }
        else if (chargePoint <= 1500)
        {
            mCardBar1.SetActive(true);
            mCardBar2.SetActive(true);
            mCardBar3.SetActive(true);
            mCardBar4.SetActive(true);
            mCardBar5.SetActive(true);
            mCardBar5.GetComponent<UISprite>().fillAmount = ((float)chargePoint - 1200f) / (float)300;
        }
        // Also refreshes the numeric charge label.
        SetChargePoint(chargePoint);
    }

    /// <summary>
    /// Converts to UTC first so the result does not depend on the local time zone, then truncates
    /// to whole seconds since UNIX_EPOCH.
    /// </summary>
    public static long GetUnixTime(System.DateTime targetTime)
    {
        //UTCに変換
        targetTime = targetTime.ToUniversalTime();

        //UTCとUNIXエポックの差を取得し、過ぎた時間の配列(TimeSpan[])を秒数換算して返します
        return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
    }

    /// <summary>
    /// Formats a seconds count as H:MM:SS. For example, 3725 yields second 5, minute 2 and hour 1,
    /// shown as 1:02:05. Hours wrap at 24.
    /// </summary>
    public static string GetDiffTime(long unixDiffTime)
    {
        //UNIX時間の取得
        long unixTime = unixDiffTime;

        //秒の取得
        int second = (int)(unixTime % 60);

        unixTime -= second;

        //分の取得
        int minute = (int)((unixTime / 60) % 60);

        unixTime -= minute;

        //時の取得
        int hour = (int)((unixTime / 3600) % 24);

        return string.Format("{0}:{1:D2}:{2:D2}", hour, minute, second);
    }
    // チャージゲージの初期設定を行う
    public void InitChargeGage()
    {
        // 初期化
        mCardBar1.SetActive(false);
        mCardBar2.SetActive(false);
        mCardBar3.SetActive(false);
        mCardBar4.SetActive(false);
        mCardBar5.SetActive(false);
        // Requires mLabelChargeTime, which Start caches first; the label stays empty until the
        // next one-second recompute.
        mLabelChargeTime.text = string.Empty;
        // SetMyPoint reloads member data before the point label is refreshed.
        this.SetMyPoint();

        chargePoint = currentPoint;
        SetChargePoint(chargePoint);
        SetChargeGageBar();
        // Allows the max button to be created again if points are still at the cap.
        this.isPlayMaxCharge = false;
    }

    /// <summary>
    /// The charge label drops to 0 and Update takes over, starting at DecreaseGage; currentPoint is
    /// left as computed.
    /// </summary>
    public void StartChargeEffect()
    {
        this.chargePoint = 0;
        SetChargePoint(this.chargePoint);
        chargeStatus = GachaChargeAnimatiomStatus.DecreaseGage;
        SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_WIND,0,false);
        this.isCharging = true;
    }

    private void SetChargePoint(int point)
    {
        mChargePoint.GetComponent<UILabel>().text = point.ToString();
    }

    public void SetMyPoint()
    {
        // Reloads member data via SetTMember before gacha_point is read.
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
        this.mGachaPoint.GetComponent<UILabel>().text = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().gacha_point.ToString();
    }

    private void Start()
    {
        // The label must be cached before InitChargeGage writes to it.
        mLabelChargeTime = mChargeTime.GetComponent<UILabel>();
        CalcChargePoint();
        InitChargeGage();
    }
    void Update()
    {
        // A positive wait consumes the whole frame, pausing both the animation and the idle
        // timers.
        if (this.wait > 0)
        {
            this.wait--;
            return;
        }
        if (this.isCharging)
        {
            if(this.chargeStatus == GachaChargeAnimatiomStatus.DecreaseGage)
            {
                // wait = 1 makes each step happen every second frame; bars empty from 5 down to 1,
                // and once all fills are zero the flash is created.
                this.wait = 1;
                // 5から順に減らしていく
                if (mCardBar5.GetComponent<UISprite>().fillAmount != 0f)
                {
                    mCardBar5.GetComponent<UISprite>().fillAmount--;
                }
                else if (mCardBar4.GetComponent<UISprite>().fillAmount != 0f)
                {
                    mCardBar4.GetComponent<UISprite>().fillAmount--;
                }
                else if (mCardBar3.GetComponent<UISprite>().fillAmount != 0f)
                {
                    mCardBar3.GetComponent<UISprite>().fillAmount--;
                }
                else if (mCardBar2.GetComponent<UISprite>().fillAmount != 0f)
                {
                    mCardBar2.GetComponent<UISprite>().fillAmount--;
                }
                else if (mCardBar1.GetComponent<UISprite>().fillAmount != 0f)
                {
                    mCardBar1.GetComponent<UISprite>().fillAmount--;
                }
                else
                {
                    this.chargeStatus = GachaChargeAnimatiomStatus.CreateFlush;
                }
            }
            else if (this.chargeStatus == GachaChargeAnimatiomStatus.CreateFlush)
            {
                GameObject chargeEffect;
                chargeEffect = (GameObject)Instantiate(mPrefabChargeEffect,
                                                       Vector3.zero,
                                                       Quaternion.identity);
                // Requires an active GachaMenu/Contents object, since GameObject.Find skips
                // inactive ones; the effect gets a fixed local position and rotation there.
                GameObject panelGacha = GameObject.Find("GachaMenu/Contents");
                chargeEffect.transform.parent = panelGacha.transform;
                chargeEffect.transform.localScale = Vector3.one;
                chargeEffect.transform.localPosition = new Vector3(-300f, 136f, 0f);
                chargeEffect.transform.eulerAngles = new Vector3(-10f, 90f, 90f);
                SoundManager.Instance.PlaySE(SE_NUM.SE_HEAL,0,false);
                // Five frames pass before the count-up begins.
                this.wait = 5;
                this.chargeStatus = GachaChargeAnimatiomStatus.AddPoint;
            }
            else if (this.chargeStatus == GachaChargeAnimatiomStatus.AddPoint)
            {
                // While currentPoint is positive, each step raises the label by 10 plus
                // pointLowerDigit, so 100 with digit 1 becomes 111. When the next step would pass
                // currentPoint, the label takes the reloaded gacha_point and currentPoint becomes
                // 0, which ends the count-up on the next pass.
                if (currentPoint>0)
                {
                    this.pointLowerDigit++;
                    if(this.pointLowerDigit>9)
                    {
                        this.pointLowerDigit = 0;
                    }
                    UILabel pointLabel = mGachaPoint.GetComponent<UILabel>();
                    // Parses the label text itself, so the label must hold a plain integer.
                    int pointNum = int.Parse(pointLabel.text);
                    // プラスしたときの値が充電ポイントを超したら、充電ポイントに補正
                    if(pointNum + 10 + this.pointLowerDigit > this.currentPoint)
                    {
                        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
                        pointNum = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().gacha_point;
                        currentPoint = 0;
                    }
                    else
                    {
                        pointNum=pointNum+10+ this.pointLowerDigit;
                    }
                    pointLabel.text = pointNum.ToString();
                }
                else 
                {
                    // The navi refresh is skipped when MenuManager is absent.
                    var tmp = GameObject.Find("MenuManager");
                    if (tmp != null)
                    {
                        tmp.GetComponent<MainMenuManager>().UpdateGlobalNaviInformation();
                    }
                    this.isCharging = false;
                    this.pointLowerDigit = 0;
                    this.chargeStatus = GachaChargeAnimatiomStatus.EndAnimation;
                }
            }
        }
        else
        {
            // Below the cap, points and countdown are recomputed each second. At the cap,
            // recomputation stops and the max button is created once, until a charge sets
            // currentPoint to 0.
            if (this.currentPoint < MAX_CHARGE_POINT)
            {
                this.timer1 -= Time.deltaTime;
                if (this.timer1 <= 0)
                {
                    this.timer1 = 1f;
                    CalcChargePoint();
                    mLabelChargeTime.text = chargeTime;
                }
                this.timer10 -= Time.deltaTime;
                if (this.timer10 <= 0)
                {
                    this.timer10 = 10f;
                    SetChargeGageBar();
                }
            }
            else
            {
                if (!this.isPlayMaxCharge)
                {
                    this.CreateMaxButton();
                    mLabelChargeTime.text = "0:00:00";
                    this.isPlayMaxCharge = true;
                }
            }
        }
    }

    private void CreateMaxButton()
    {
        GameObject tmp = (GameObject)Instantiate(this.mPrefabGachaPointChargeButton,
                                                 Vector3.zero,
                                                 Quaternion.identity);
        GameObject tmpPanel = GameObject.Find("GachaMenu/Contents/PanelGacha/StaticView");
        tmp.transform.parent = tmpPanel.transform;
        tmp.transform.localScale = Vector3.one;
        tmp.transform.localPosition = new Vector3(242f, 131f, 0f);
        // The name lets DeleteMaxButton find it by its full path under StaticView.
        tmp.name = "MaxButtonEffect";
    }

    public void DeleteMaxButton()
    {
        // Does nothing when no max button exists.
        GameObject tmp= GameObject.Find("GachaMenu/Contents/PanelGacha/StaticView/MaxButtonEffect");
        if(tmp!=null)
        {
            Destroy(tmp);
        }
    }
}
