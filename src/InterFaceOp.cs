using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using NoahUnity;

public class InterFaceOp : MonoBehaviour {

	private const int MAX_NAME_LENGTH = 12;
	private const int HELP_ID = 1000;

	[SerializeField] private GameObject OpManager;
	[SerializeField] private GameObject TouchScreen;
    [SerializeField] private GameObject InfoNameChangePopup;
	[SerializeField] private GameObject InfoNameChangeConfirmationPopup;
	[SerializeField] private GameObject OptionPopUPBlackBG;
	[SerializeField] private GameObject TopAnchor;
	[SerializeField] private GameObject UnitSelectConfirmationPopup;
	[SerializeField] private GameObject InputName;
	[SerializeField] private GameObject SelectLeaderUnit;
	[SerializeField] private GameObject ChangeNameError;
	[SerializeField] private UIScrollView scrollview;
	[SerializeField] private GameObject HelpDetailPopupPanel;
	[SerializeField] private GameObject Label;
	
	private t_members memberList;
	private int m_id;
	private bool isCreateMember;

	private void OnClickBG(){
	}

    //--名前の変更を決定する--
    //決定
    private void onPressNameChangeOK()
    {
        string CurrName = InfoNameChangePopup.transform.FindChild("Input/InputLabel").GetComponent<UILabel>().text;
        if(CurrName != "タッチして入力"){

            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

            InfoNameChangePopup.SetActive(false);
			InfoNameChangeConfirmationPopup.GetComponent<TweenAlphaAll>().ResetToBeginning();
			InfoNameChangeConfirmationPopup.GetComponent<TweenAlphaAll>().enabled = true;
            InfoNameChangeConfirmationPopup.SetActive(true);
            InfoNameChangeConfirmationPopup.transform.FindChild("InputLabel").GetComponent<UILabel>().text = CurrName;
        }else{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			InfoNameChangePopup.SetActive(false);
			ChangeNameError.SetActive(true);
		}
    }

    //--名前の変更を取り消す--
    private void onPressNameChangeConfirmationNo()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        InfoNameChangeConfirmationPopup.SetActive(false);
		InfoNameChangePopup.GetComponent<TweenAlphaAll>().ResetToBeginning();
		InfoNameChangePopup.GetComponent<TweenAlphaAll>().enabled = true;
        InfoNameChangePopup.SetActive(true);
    }

	//--はじめからをタッチしたら、戻ってきて、名前変更ポップアップを出す--
	public void onFinishTopAnchor(){
		InfoNameChangePopup.SetActive(true);
	}

	//ユニット選択決定ポップアップを開く
	private void onPressSelectUnitButton(){
		if(scrollview.enabled){//すでに選択していたらポップアップを開かない
			SelectLeaderUnit.transform.FindChild("SelectLeaderUnitPanel/BottumAnchor/Sprite_SelectUnit").GetComponent<UIButtonScale>().enabled = false;
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			UnitSelectConfirmationPopup.GetComponent<TweenAlphaAll>().enabled = true;
			UnitSelectConfirmationPopup.SetActive(true);
			scrollview.enabled = false;
		}
	}

    //--ユニットを決定する--
	private void onPressSelectUnitYes(){
		//セーブ
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		RegistLeader();
	}

    //--ユニットを取り消す--
    private void onPressSelectUnitNo()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        UnitSelectConfirmationPopup.SetActive(false);
		scrollview.enabled = true;
		SelectLeaderUnit.transform.FindChild("SelectLeaderUnitPanel/BottumAnchor/Sprite_SelectUnit").GetComponent<UIButtonScale>().enabled = true;
    }

    private void onPressNameChangeConfirmationYes()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

        string CurrName = InfoNameChangeConfirmationPopup.transform.FindChild("InputLabel").GetComponent<UILabel>().text;

        RegistName(CurrName.Trim());

        // 年齢入力開いてOKしたら年齢入力の履歴を削除
        PlayerPrefs.SetInt( "Shop.AgeAgreement", 0 );
        PlayerPrefs.Save();
    }

    private void RegistName(string name)
    {
        int platform = 0;
#if UNITY_ANDROID
		platform = 1;
#elif UNITY_IPHONE
		platform = 1;
#endif
        Hashtable args = new Hashtable();
        args.Add("name", name);
		args.Add("platform", platform);

		Debug.Log("person_id:" + m_id);
		bool isEncrypt = true;
		StartCoroutine(new WwwUtility().PostRequest( "http://game-api.example/public_html/ArcanaFiling/index.php/start_appli/regist_name", args, CallBackRegistName, false, false, false ));
    }
    
    private void CallBackRegistName(string json, string resultCode)
    {
		if(resultCode != "0200") {
			return;
		}

		IDictionary response = (IDictionary)MiniJSON.Json.Deserialize(json);
		int ngword_flg = int.Parse(response["ngword_flg"].ToString());
		int over_flg = int.Parse(response["over_flg"].ToString());

		Debug.Log(ngword_flg);

		if(ngword_flg == 1 || over_flg == 1)
		{
			InfoNameChangeConfirmationPopup.SetActive(false);
			ChangeNameError.SetActive(true);
		}else
		{
			//変更に成功したらリーダーユニット選択時
			InputName.SetActive(false);
			SelectLeaderUnit.SetActive(true);
		}
    }
    
	//--エラーを閉じる--
	private void onPressErrorPopupOk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		InfoNameChangePopup.SetActive(true);
		ChangeNameError.SetActive(false);
	}
    
	private void RegistLeader(){
		TMember tMember = new TMember();
		if(tMember.getData() == null || tMember.getData().tutorial == 0)
		{
			TMemberDecks tMemberDecks = new TMemberDecks();
			Dictionary<int, t_member_deck_seconds> tMemberDecksList = tMemberDecks.getAllData();
			if(tMemberDecksList == null || tMemberDecksList.Count == 0)
			{
				int leaderNo = OpManager.GetComponent<OpManager>().selectLaderNo;
				Hashtable args = new Hashtable();
				args.Add("leader_no", leaderNo);
				Debug.Log("person_id:" + m_id);
				StartCoroutine(new WwwUtility().PostRequest( "http://game-api.example/public_html/ArcanaFiling/index.php/start_appli/regist_leader", args, CallBackRegistLeader, false, false, false ));
				
			}else{
				//データ存在していたらチュートリアル終了
				Hashtable args = new Hashtable();
				Debug.Log("person_id:" + m_id);
				SingletonMonoBehaviour<DataManager>.Instance.SetTMemberDecksList();
				StartCoroutine(new WwwUtility().PostRequest( "http://game-api.example/public_html/ArcanaFiling/index.php/tutorial/end", args, CallBackTutorialEnd, false, false, false ));
			}
		}else{
			//おかしいのはまれ
			Debug.Log("こないはず");
			SceneLoader.instance.sceanLoaderStart = true;
	        SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
		}

		int tutorial = new TMember().getData().tutorial;
	}
    
    private void CallBackRegistLeader(string json, string resultCode)
    {
		if(resultCode != "0200") {
			return;
		}

		Hashtable args = new Hashtable();
		Debug.Log("person_id:" + m_id);
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberDecksList();
		StartCoroutine(new WwwUtility().PostRequest( "http://game-api.example/public_html/ArcanaFiling/index.php/tutorial/end", args, CallBackTutorialEnd, false, false, false ));
    }
	
    private void CallBackTutorialEnd(string json, string resultCode)
    {
		if(resultCode != "0200") {
			return;
		}
        //OPのように一回全部読む
        SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberDecksList();

        if(!SceneLoader.instance.sceanLoaderStart)
		{
	        SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
			SceneLoader.instance.sceanLoaderStart = true;
		}
    }

	//--ゲーム始めて初めて新規データ--
	private void CreateMember()
	{
		string device_tuken = System.Guid.NewGuid().ToString("N");
		string identity= System.Guid.NewGuid().ToString("N");
		Hashtable args = new Hashtable();
		args.Add("device_token", device_tuken);
		args.Add("identity", identity);
		bool isEncrypt = true;
		StartCoroutine(new WwwUtility().PostRequest( "http://game-api.example/public_html/ArcanaFiling/index.php/start_appli/create_member", args, CallBackCreateMember, isEncrypt, false, false ));
	}

	private void CallBackCreateMember(string json, string resultCode)
	{
        if(resultCode != "0200") {
			return;
		}
		
		Debug.Log("生成");
		memberList = new TMember().getData();
		m_id = memberList.id;
		
		Noah.Instance.SetGUID(m_id.ToString());
	}

	private void onPressHelpDetailPopupYes(){
		if(memberList == null)
		{
			CreateMember();
		}
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		TopAnchor.SetActive(true);
		HelpDetailPopupPanel.SetActive(false);
	}
	
	private void onPressHelpDetailPopupNo(){
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		TweenAlphaAll tw = HelpDetailPopupPanel.GetComponent<TweenAlphaAll>();	
		tw.PlayReverse();
		tw.enabled = true;
		OptionPopUPBlackBG.SetActive(false);
	}

	void Update () {
		

		
	}
	
	void Start () {

		isCreateMember = false;
		TMember t = new TMember();
		memberList = t.getData();
		
		if(memberList == null)
		{

		}else{
			m_id = memberList.id;
		}

		m_help_smalls mhs = new MHelpSmall().getById(HELP_ID);
		Debug.Log("mhs.length:" + mhs.description.Length);
		UILabel helpLabel = Label.GetComponent<UILabel>();
		helpLabel.text = "\n" + mhs.description;
	}

}
