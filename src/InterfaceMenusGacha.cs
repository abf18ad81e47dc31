/*
 * Button handlers for the gacha screen. Each draw button plays a click and asks MenusGachaManager
 * to check status with a draw-type code and a count. Popup buttons close alerts, errors or
 * confirmations, or run the draw after a confirmation. Error shortcuts reset a PlayerPrefs type
 * where needed and switch to the sell, training or shop sub scene. Banners and the item list open
 * a WebView on layer 18.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterfaceMenusGacha : MonoBehaviour
{
    [SerializeField]
    private GameObject mGachaManager;
    
	// キャンペーン表示用Webview
	[SerializeField]
	private GameObject WebViewPrefab;
    /// <summary>
    /// Filled on first use by the handlers that null-check it. OnClickButtonPointCharge reads the
    /// component from mGachaManager directly instead.
    /// </summary>
    private MenusGachaManager gachaManager;

    public void OnClickButtonGachaNormal()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        // Type code 0 with a count of 1.
        gachaManager.CheckGachaStatus(0, 1);
    }

    public void OnClickButtonGachaNormal10()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        // Type 1 takes its count from the manager's GetNormalGachaCount rather than a fixed
        // number.
        gachaManager.CheckGachaStatus(1, gachaManager.GetNormalGachaCount());
    }

    public void OnClickButtonGachaNormaMoneyl10()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        // Types 4, 5, 2 and 3 below each pass a count of 1.
        gachaManager.CheckGachaStatus(4, 1);
    }

    public void OnClickButtonGachaNormalCrystal10()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        gachaManager.CheckGachaStatus(5, 1);
    }
    
    public void OnClickButtonGachaPremium()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        gachaManager.CheckGachaStatus(2, 1);
    }
    
    public void OnClickButtonGachaPremium10()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        gachaManager.CheckGachaStatus(3, 1);
    }
    
    public void OnClickButtonPointCharge()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        var menuManager = GameObject.Find("MenuManager").GetComponent<MainMenuManager>();
        // Global navigation info is refreshed before ChargePoint is called.
        menuManager.UpdateGlobalNaviInformation();
        
		mGachaManager.GetComponent<MenusGachaManager>().ChargePoint();
    }
    
    public void OnClickGachaItemList()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var target = WebViewPrefab.GetComponent<WebView>();
		// レイヤー変更 -> ガチャ画面
		WebViewPrefab.layer = 18;
		// The item list opens the most recent campaign.
		target.open(new MCampaign().getRecentCampaign());
    }
    
    public void OnClickPopUpAlertClose()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        gachaManager.GetComponent<MenusGachaManager>().HidePopUpAlert();
    }
    
    public void OnClickPopUpErrorClose()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        gachaManager.GetComponent<MenusGachaManager>().HidePopUpError();
    }
    
    public void OnClickPopUpErrorSell()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        // The sell type is saved as 0 before switching to UnitSell, as the mix type is for
        // UnitTraining below.
        PlayerPrefs.SetInt("DungeonSelect.SellType", 0);
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitSell");
    }
    
    public void OnClickPopUpErrorTraining()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        PlayerPrefs.SetInt("DungeonSelect.MixType", 0);
        PlayerPrefs.Save();
        SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
    }
    
    public void OnClickPopUpErrorShop()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        SceneLoader.instance.SendMessage("SwitchSubScene", "ShopMenu");
    }
    
    public void OnClickPopUpConfirmYes()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        // The draw itself only runs from the confirm popup's Yes button.
        gachaManager.GetComponent<MenusGachaManager>().ExecGacha();
    }
    
    public void OnClickPopUpConfirmNo()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        gachaManager.GetComponent<MenusGachaManager>().HidePopUpConfirm();
    }
    
    public void OnClickResultOK()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (gachaManager == null) gachaManager = mGachaManager.GetComponent<MenusGachaManager>();
        // Returns to the main gacha panel after a result.
        gachaManager.SetPanel(MenusGachaManager.PanelType.Gacha);
    }
    
    public void OnClickResultTraining()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        // Ignored while a scene load is in progress.
        if (!SceneLoader.instance.sceanLoaderStart) SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
    }

	public void OnClickBanner(GameObject go) {

		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var target = WebViewPrefab.GetComponent<WebView>();
		// レイヤー変更 -> ガチャ画面
		WebViewPrefab.layer = 18;

		// すべてのキャンペーン取得
		Dictionary<int, m_campaigns> m_campaigns_dict = new MCampaign().getAllData();

		int id = 0;
		// The campaign id is the banner's atlas name with every "ug" removed; e.g. an atlas named
		// "ug12" opens campaign 12. A name that doesn't parse opens nothing, and a parsed id
		// missing from the dictionary throws KeyNotFoundException.
		if (int.TryParse(go.GetComponent<UISprite>().atlas.name.Replace("ug", string.Empty), out id)) {
			target.open(m_campaigns_dict[id]);
		}
	}

    private void onPressInvite()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        // Opens the invite menu only when no scene load is running.
        if (!SceneLoader.instance.sceanLoaderStart) SceneLoader.instance.SendMessage("SwitchSubScene", "InviteMenu");
    }
    
    private void Start()
    {

    }
    
    private void Update()
    {

    }
}
