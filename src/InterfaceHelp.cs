/*
 * Runs a help screen: a main panel with category buttons, popups for help details and inquiries, a
 * confirmation after copying the player's invite ID, and a return to the home menu. Each category
 * button plays a click sound, hides the main panel, shows the popup panel and turns on one
 * numbered child under "Base"; back reverses this. Detail buttons look up their text in the
 * small-category data that Start loads, so that data must be loaded before any detail is opened.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class InterfaceHelp : MonoBehaviour
{  
	[SerializeField]
	private GameObject mBase;
	[SerializeField]
	private GameObject mBattle;
	[SerializeField]
	private GameObject mFormation;
	[SerializeField]
	private GameObject mParameter;
	[SerializeField]
	private GameObject mPanel;
	[SerializeField]
	private GameObject mPopupPanel;
	[SerializeField]
	private GameObject mHelpDetail;
	[SerializeField]
	private GameObject mInquiryPopupPanel;
	[SerializeField]
	private GameObject IDCopyPopup;
	private Dictionary<int, t_members> memberList;

	//小カテゴリデータ（全部）
	private Dictionary<int, m_help_smalls> mhs;	

	//ベース
	private void onPressButtonToBase()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mPanel.SetActive( false );
		mPopupPanel.SetActive( true );
		// The four category handlers differ only in the child name, "1" to "4"; onPressBack turns
		// all four off again, so the next category opens alone.
		GameObject go = mPopupPanel.transform.FindChild("Base").transform.FindChild("1").gameObject;
		go.SetActive(true);
	}


	//戦闘関連
	private void onPressButtonToBattle()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mPanel.SetActive( false );
		mPopupPanel.SetActive( true );
		GameObject go = mPopupPanel.transform.FindChild("Base").transform.FindChild("2").gameObject;
		go.SetActive(true);
	}

	//陣形
	private void onPressButtonToFormation()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mPanel.SetActive( false );
		mPopupPanel.SetActive( true );
		GameObject go = mPopupPanel.transform.FindChild("Base").transform.FindChild("3").gameObject;
		go.SetActive(true);
	}

	//プレイヤーステータスの見方
	private void onPressButtonToParameter()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mPanel.SetActive( false );
		mPopupPanel.SetActive( true );
		GameObject go = mPopupPanel.transform.FindChild("Base").transform.FindChild("4").gameObject;
		go.SetActive(true);
	}

	//戻る
	private void onPressBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		mPanel.SetActive( true );
		mPopupPanel.SetActive( false );
		// Any of the four children may be the open one, so back turns all of them off.
		GameObject go1 = mPopupPanel.transform.FindChild("Base").transform.FindChild("1").gameObject;
		go1.SetActive(false);
		GameObject go2 = mPopupPanel.transform.FindChild("Base").transform.FindChild("2").gameObject;
		go2.SetActive(false);
		GameObject go3 = mPopupPanel.transform.FindChild("Base").transform.FindChild("3").gameObject;
		go3.SetActive(false);
		GameObject go4 = mPopupPanel.transform.FindChild("Base").transform.FindChild("4").gameObject;
		go4.SetActive(false);
	}

	//詳細ボタンバック
	private void onPressHelpDetailBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		mHelpDetail.SetActive( false );
	}

	//詳細ボタン押下
	private void onPressHelpDetail(GameObject gameObject)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		GameObject libelObject = gameObject.transform.FindChild("Label").gameObject;
		string title = libelObject.GetComponent<UILabel>().text;

		//詳細文を取得、なんか改行がおかしくなるから整える
		StringReader reader = new StringReader(this.mhs[int.Parse(gameObject.name)].description);
		string line = string.Empty;
		string description = string.Empty;
		// ReadLine splits on "\r\n", "\r" or "\n", so joining the lines with "\n" gives one
		// line-ending style; the result always ends with "\n", and an empty description stays
		// empty.
		while ((line = reader.ReadLine()) != null) {
			description = description + line + "\n";
		}

		//初期化
		
		UILabel titleLabel = mHelpDetail.transform.FindChild("title").transform.GetComponent<UILabel> ();
		titleLabel.text = title;

		GameObject scrollBar = mHelpDetail.transform.FindChild("Scroll Bar").gameObject;
		UIScrollBar mUsb = scrollBar.transform.GetComponent<UIScrollBar> ();
		// Moves the scroll bar back to 0 so a new detail does not open at the last scroll
		// position.
		mUsb.value = 0;


		GameObject label = mHelpDetail.transform.FindChild("Scroll View/Label").gameObject;
		UILabel mLabel = label.transform.GetComponent<UILabel> ();
		mLabel.text = description;

		//当たり判定をサイズ変更
		Vector3 vector;
		BoxCollider box = label.GetComponent<BoxCollider>();
		vector = box.size;
		// The collider takes the label's height so the whole text can be dragged; with its center
		// at minus half of that, a height of 400 gives a center of -200, which spans y 0 down to
		// -400.
		vector.y = mLabel.height;
		box.size = vector;

		//当たり判定を真ん中に
		Vector3 vector2;
		vector2 = box.center;
		vector2.y = -mLabel.height / 2f;
		box.center = vector2;

		GameObject srollPanel = mHelpDetail.transform.FindChild("Scroll View").gameObject;

		//表示位置を一番上に
		SpringPanel pan = srollPanel.GetComponent<SpringPanel>();
		// Enabling the SpringPanel moves the scroll view toward the fixed position (-15, -35) at
		// strength 100, which returns it to the top.
		pan.target = new Vector3(-15, -35);
		pan.enabled = true;
		pan.strength = 100;


		mHelpDetail.SetActive( true );
	}

	private void onPressInquiry()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mInquiryPopupPanel.SetActive( true );
		mPanel.SetActive( false );
	}
	
	private void onPressInquiryBack()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		mInquiryPopupPanel.SetActive( false );
		mPanel.SetActive( true);
	}

	//copy展開
	private void onPressIdCopy()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Puts the invite_id from TMember's data on the clipboard as text, then shows a popup that
		// onPressButtonToCopyOk closes.
		ClipBoard.ExportString(new TMember().getData().invite_id.ToString());
		IDCopyPopup.SetActive(true);
	}
	
	//copy非展開
	private void onPressButtonToCopyOk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		IDCopyPopup.SetActive(false);
	}


	//サポートへ
	private void onPressInsuiryPlay()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Application.OpenURL( "http://game-support.example/support/index.aspx" );

	}

	private void onPressHomeBack()
	{
		
		// The switch to "HomeMenu" is sent only while no scene load is running, so presses during
		// a load do nothing.
		if(!SceneLoader.instance.sceanLoaderStart){
			SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
			SceneLoader.instance.SendMessage("SwitchSubScene","HomeMenu");
		}
	}

	// Use this for initialization
	void Start () {

		// Loads every small-category help entry once; onPressHelpDetail reads its descriptions
		// from this dictionary.
		mhs = new MHelpSmall().getAllData();	
	 }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
