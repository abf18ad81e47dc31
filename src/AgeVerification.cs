/*
 * Shows an age check that records which of three purchase-limit brackets the player picked, saves
 * it in PlayerPrefs, posts it to the server and then closes itself. A caller must call Open first,
 * passing a display type and the callback that Close will invoke. Type 1 shows the panel at full
 * size straight away, while any other type shows a half-transparent backdrop and scales the panel
 * up with a tween. Bracket 3 reports at once, but brackets 1 and 2 first switch to a second panel
 * that asks about parental permission.
 */
using UnityEngine;
using System.Collections;
using System.Timers;

public class AgeVerification : MonoBehaviour {
	[SerializeField] private GameObject panelFade;
	[SerializeField] private GameObject panelAgeVerify;
	[SerializeField] private GameObject panelUnder20;
	/// <summary>
	/// Display mode stored by Open; 1 means no backdrop and no scale tweens, on both opening and
	/// closing.
	/// </summary>
	private int openType;
	/// <summary>
	/// Chosen bracket: 0 for none or refused permission, 1 and 2 for the limited brackets, 3 for no
	/// limit; this exact value is saved and sent.
	/// </summary>
	private int selectAge;

	/// <summary>
	/// Stored by Open and invoked once by Close, so Open has to run before any button handler here.
	/// </summary>
	private System.Action<bool> callbackFunction;

	//初期化
	protected void Awake()
	{
		//各変数の初期化
		openType = 0;
		selectAge = 0;

		//背景及びパネルを非表示にする
		panelFade.SetActive(false);
		// Both panels stay hidden until Open, or until a bracket 1 or 2 press switches to the
		// second panel.
		panelAgeVerify.SetActive(false);
		panelUnder20.SetActive(false);

		//レイヤの調整
		Utility.SetLayer(panelFade, gameObject.layer);
		Utility.SetLayer(panelAgeVerify, gameObject.layer);
		Utility.SetLayer(panelUnder20, gameObject.layer);
	}

	public void Open(int type, System.Action<bool> callback)
	{
		openType = type;

		callbackFunction = callback;

		//パネルを表示する
		panelAgeVerify.SetActive(true);

		//表示内容を設定
		Utility.SetLabelText(panelAgeVerify, "LabelTitle", "あなたの年齢を選んでください");
		Utility.SetLabelText(panelAgeVerify, "LabelMessage", "あなたの年齢(ねんれい)によって\nクリスタルを購入できる金額(きんがく)が\n決まっています");
		Utility.SetLabelText(panelAgeVerify, "LabelAge1", "1ヶ月 5,000円まで");
		Utility.SetLabelText(panelAgeVerify, "LabelAge2", "1ヶ月 30,000円まで");
		Utility.SetLabelText(panelAgeVerify, "LabelAge3", "制限なし");

		if(openType == 1){
			panelAgeVerify.transform.localScale = Vector3.one;
			Utility.SetBoxColliderEnabled(panelAgeVerify, true);
		}else {
			//背景を表示
			panelFade.SetActive(true);
			Utility.GetObject<UIPanel>(panelFade).alpha = 0.5f;
			Utility.SetBoxColliderEnabled(panelFade, true);

			//パネルを縮小表示
			panelAgeVerify.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			// The panel's colliders stay off while it grows from 1% scale and are turned back on
			// in the tween callback, so buttons cannot be pressed mid-animation.
			Utility.SetBoxColliderEnabled(panelAgeVerify, false);
			Utility.StartTween<TweenScale>(panelAgeVerify, 1, delegate() {
				//拡大表示
				Utility.SetBoxColliderEnabled(panelAgeVerify, true);
			});
		}
	}

	private void Close()
	{
		// Reports false only when selectAge is 0, as after the parent-permission refusal path, and
		// true for brackets 1 to 3; the object is destroyed right after.
		callbackFunction.Invoke(selectAge == 0?false:true);
		Destroy(gameObject);
	}

	//年齢報告
	private void setAge(GameObject gobj) {
		// Turning off the pressed panel's colliders first stops a second tap from saving and
		// posting again while the request is pending.
		Utility.SetBoxColliderEnabled(gobj, false);

		//年齢を保存
		PlayerPrefs.SetInt("Shop.AgeAgreement", selectAge);

		//同意情報を保存
		PlayerPrefs.Save();

		//年齢情報を送信する
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		// The server gets selectAge under the key age; the callback ignores the json and result
		// strings, and its firing is what lets the dialog close.
		hash.Add("age", selectAge);
		StartCoroutine(new WwwUtility().
		               PostRequest("http://game.example/public_html/ArcanaFiling/index.php/age/exec", hash, (string json, string result) => {
			// With type 1 the dialog closes as soon as the reply arrives, otherwise only after
			// tween 0 on the panel finishes.
			if(openType == 1){
				Close();
			}else {
				Utility.StartTween<TweenScale>(gobj, 0, delegate() {
					Close();
				});
			}
		}));
	}
	
	//選択年齢：21歳以上
	public void OnPressAge3()
	{
		selectAge = 3;
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		setAge(panelAgeVerify);
	}
	
	//選択年齢：20歳以下
	public void OnPressAge1()
	{
		onPressUnder20(1);
	}
	
	//選択年齢：20歳以下
	public void OnPressAge2()
	{
		onPressUnder20(2);
	}

	private void onPressUnder20(int age){
		selectAge = age;
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		//次のパネルを表示
		panelAgeVerify.SetActive(false);
		panelUnder20.SetActive(true);
		
		//表示内容を設定
		Utility.SetLabelText(panelUnder20, "LabelTitle", "未成年の方へ");
		Utility.SetLabelText(panelUnder20, "LabelMessage", "かならずお父さんやお母さんの\nおゆるしをもらってから購入してください\n許可はもらいましたか？");
		Utility.SetVisible<UISprite>(panelUnder20, new string[]{"ButtonYes", "ButtonNo"}, true);
		Utility.SetVisible<UISprite>(panelUnder20, "ButtonRet", false);
		Utility.SetBoxColliderEnabled(panelUnder20, true);
	}
	
	//ペアレンタルコントロール：許可あり
	public void OnPressParentYes()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		//年齢報告
		setAge(panelUnder20);
	}
	
	//ペアレンタルコントール：許可なし
	public void OnPressParentNo()
	{
		// Resetting to 0 means the Return button later stores and sends 0, and Close then passes
		// false.
		selectAge = 0;
		SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);
		//表示更新
		Utility.SetLabelText(panelUnder20, "LabelMessage", "許可をもらわないと購入できません");
		Utility.SetVisible<UISprite>(panelUnder20, new string[]{"ButtonYes", "ButtonNo"}, false);
		Utility.SetVisible<UISprite>(panelUnder20, "ButtonRet", true);
	}
	
	//戻る（許可なし用）
	public void OnPressParentRet()
	{
		// Saves and sends whatever selectAge holds, which is 0 on the refusal path.
		SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);
		//年齢報告
		setAge(panelUnder20);
	}
}
