/*
 * Plays a day's login bonus as a chain of prefab instances, showing one at a time.
 * StartLoginBonusAnimation picks that day's array, creates the entry at animationCount under this
 * object's parent and plays the login sound. Update then swaps in the next entry on a mouse press,
 * but only after endAnimation has armed it. After the last entry it shows the header and footer,
 * shows the web view and hides the parent. animationCount is the shared index of the current
 * instance and is set to zero in Start.
 */
using UnityEngine;

public class LoginBonusAnimationManager : MonoBehaviour {
	[SerializeField]
	private GameObject[] LoginBonusAnimation_1;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_2;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_3;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_4;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_5;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_6;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_7;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_8;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_9;

	[SerializeField]
	private GameObject[] LoginBonusAnimation_10;

	[SerializeField]
	private GameObject WebView;

	private GameObject[] LoginBonusAnimation;

	private GameObject[] prefabLoginBonusAnimation;

	private bool bTouch;

	private int animationCount;

	private int dayCount;

	private string param = string.Empty;

	/// <summary>
	/// Arms a single press. Update advances only while bTouch is true and clears it on that press,
	/// so each shown entry needs its own call before the next press counts.
	/// </summary>
	public void endAnimation() {
		bTouch = true;
		Debug.Log( "this.animationCount:" + animationCount );
	}

	public void StartLoginBonusAnimation( int day ) {
		// Days 1 to 10 pick the matching inspector array. Any other day keeps whatever array was
		// selected before.
		switch ( day ) {
		case 1:
			LoginBonusAnimation = LoginBonusAnimation_1;
			break;
		case 2:
			LoginBonusAnimation = LoginBonusAnimation_2;
			break;
		case 3:
			LoginBonusAnimation = LoginBonusAnimation_3;
			break;
		case 4:
			LoginBonusAnimation = LoginBonusAnimation_4;
			break;
		case 5:
			LoginBonusAnimation = LoginBonusAnimation_5;
			break;
		case 6:
			LoginBonusAnimation = LoginBonusAnimation_6;
			break;
		case 7:
			LoginBonusAnimation = LoginBonusAnimation_7;
			break;
		case 8:
			LoginBonusAnimation = LoginBonusAnimation_8;
			break;
		case 9:
			LoginBonusAnimation = LoginBonusAnimation_9;
			break;
		case 10:
			LoginBonusAnimation = LoginBonusAnimation_10;
			break;
		default:
			break;
		}

		// One slot per entry, but only the slot at animationCount is filled here. Update fills the
		// later slots as presses advance.
		prefabLoginBonusAnimation = new GameObject [ LoginBonusAnimation.Length ];
		prefabLoginBonusAnimation[animationCount] = (GameObject)Instantiate( LoginBonusAnimation[animationCount], Vector3.zero, Quaternion.identity );
		prefabLoginBonusAnimation[animationCount].transform.parent = transform.parent;
		prefabLoginBonusAnimation[animationCount].transform.localScale = Vector3.one;

		// ログインボーナスSE
		SoundManager.Instance.PlayVOICE( VOICE_NUM.SE_LOGIN, 0, false );
	}

	void Start () {
		animationCount = 0;
		dayCount = 0;
	}


	void Update () {
		if ( bTouch && Input.GetMouseButtonDown(0) ) {
		// アニメーション中一回だけ、スクリーンタッチ可能
			bTouch = false;
			// With 3 entries, presses move the index 0 to 1 to 2. The third press makes it 3,
			// which reaches Length, so instance 2 is destroyed and the sequence ends.
			animationCount++;
			if ( animationCount >= LoginBonusAnimation.Length ) {
				Debug.Log( "アニメーション終了" );
				// アニメーションオブジェクト破棄
				Destroy( prefabLoginBonusAnimation[animationCount-1] );
				// ヘッダ、フッタ表示
				GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter( true );
				// The web view is shown only if the Mid/PanelWebView child carries a
				// WebViewObject.
				WebViewObject webView = this.WebView.transform.FindChild ("Mid/PanelWebView").gameObject.GetComponent<WebViewObject>();
				if (webView != null) webView.SetVisibility (true);
				// LoginBonusAnimationManager使用済みオブジェクトを非表示
				transform.parent.gameObject.SetActive( false );
			}
			else {
				// 前アニメーションオブジェクト破棄
				Destroy( prefabLoginBonusAnimation[animationCount-1] );
				// 次アニメーションオブジェクト生成
				prefabLoginBonusAnimation[animationCount] = (GameObject)Instantiate( LoginBonusAnimation[animationCount], Vector3.zero, Quaternion.identity );
				prefabLoginBonusAnimation[animationCount].transform.parent = transform.parent;
				prefabLoginBonusAnimation[animationCount].transform.localScale = Vector3.one;
			}
		}
	}
}
