/*
 * Runs the crystal shop window, with startup driven from Update by the shopStep counter. Startup
 * finds or creates the Google billing listener and waits up to five seconds for it to initialize.
 * It then requests product ids, boost data and a review flag from the server, and setShopItems
 * completes setup when it receives the store's SKU list. openWindow waits on that counter and then
 * either animates the panel in or shows the stored error. A purchase passes a server age check,
 * the store purchase, and a server receipt post in finishPurchase, with each outcome shown by
 * openMessage in a modal dialog over the shared fade panel.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopWindow : MonoBehaviour
{
	[SerializeField]
	private GameObject panelWindow;

	[SerializeField]
	private GameObject panelMessage;

	[SerializeField]
	private GameObject panelFade;

	[SerializeField]
	private GameObject prefabWindow;

	[SerializeField]
	private GameObject prefabShopItem;

	[SerializeField]
	private GameObject prefabAgeVerify;

	/// <summary>
	/// Set by createShopListener, which also gives the listener a back-reference to this window.
	/// </summary>
	private GoogleIABEventListener purchaseListener;

	/// <summary>
	/// Startup state: 0 means not started, 2 means waiting for billing init, 3 means the product
	/// request was sent, and 4 or more means ready. Negative values mark a failure whose text is in
	/// errorMessage.
	/// </summary>
	public int shopStep = 0;

	/// <summary>
	/// Seconds left for billing initialization before step 2 gives up.
	/// </summary>
	public float shopWait = 0f;

	/// <summary>
	/// Set by openWindow and cleared by Update the same frame it runs the opening tween, so the
	/// tween plays once per openWindow call.
	/// </summary>
	private bool shopOpen = false;

	public string buyItemId;

	public string errorMessage;

	/// <summary>
	/// Crystal count taken just before the store purchase starts, shown as the "before" value in
	/// the PURCHASE_OK message.
	/// </summary>
	private int crystalNum = 0;

	/// <summary>
	/// Callback run when the window finishes closing, or after the error message closes when
	/// startup failed.
	/// </summary>
	private EventDelegate.Callback clickClose = null;

	/// <summary>
	/// Entries 1000 and 1001 supply the agreement and payment labels and the dialogs behind those
	/// buttons.
	/// </summary>
	private Dictionary<int, m_help_middles> helpMiddle = null;

	private Dictionary<int, m_help_smalls> helpSmall = null;

	private string boost1EndDate;

	private string boost2EndDate;

	private IList m_boosts;

	private IList t_member_boosts;

	private float boostTimeSecond;

	public IList getMBoosts()
	{
		return this.m_boosts;
	}

	public IList getTMemberBoosts()
	{
		return this.t_member_boosts;
	}

	public float getBoostTimeSecond()
	{
		return this.boostTimeSecond;
	}

	private int getCrystalNum
	{
		get
		{
			// Returns 0 when no crystal row exists, so the before/after display never dereferences
			// null.
			t_member_crystals tMemberCrystals = new TMemberCrystal().getData();
			int result;
			if (tMemberCrystals == null)
			{
				result = 0;
			}
			else
			{
				result = tMemberCrystals.num;
			}
			return result;
		}
	}

	public void setCloseEvent(EventDelegate.Callback click)
	{
		this.clickClose = click;
	}

	/// <summary>
	/// Clears a failed state so the next Update restarts startup from step 0.
	/// </summary>
	public void reInitialize()
	{
		if (this.shopStep < 0)
		{
			this.shopStep = 0;
		}
	}

	public bool initFinished
	{
		get
		{
			// Both a failure (for example -90) and readiness (4 or more) count as finished, so
			// waiters stop either way.
			return this.shopStep < 0 || this.shopStep >= 4;
		}
	}

	protected void Awake()
	{
		this.shopStep = 0;
		this.shopOpen = false;
		this.helpMiddle = new MHelpMiddle().getByIds(new int[]
		{
			1000,
			1001
		});
		this.helpSmall = new MHelpSmall().getByIds(new int[]
		{
			1000,
			1001
		});
		// The panel stays hidden until the product request succeeds.
		this.panelWindow.SetActive(false);
	}

	protected void Update()
	{
		if (this.shopStep == 0)
		{
			// On success createShopListener increments the step itself, so with the next line the
			// step goes from 0 to 2. On failure it sets -99, and the next line leaves it at -98,
			// still negative.
			this.createShopListener();
			this.shopStep++;
			this.shopWait = 5f;
		}
		else if (this.shopStep == 2)
		{
			if (this.purchaseListener == null || !this.purchaseListener.isInitialized)
			{
				// Counts down the 5-second budget. Reaching 0 without an initialized listener is
				// recorded as failure -90.
				if ((this.shopWait -= Time.deltaTime) <= 0f)
				{
					this.shopStep = -90;
					this.errorMessage = "ショップの初期化に失敗しました";
				}
			}
			else
			{
				// Moves to step 3 before posting, so the request is sent only once.
				this.shopStep++;
				base.StartCoroutine(new WwwUtility().PostRequest("http://game-server.example/public_html/ArcanaFiling/index.php/shop/product", null, delegate(string json, string result)
				{
					if (result != "0200")
					{
						// Any code other than "0200" goes through openMessage as EXT_MAX, which
						// turns codes it does not recognize into the generic communication error.
						this.openMessage(ShopWindow.MESSAGE.EXT_MAX, result);
					}
					else
					{
						this.panelWindow.SetActive(true);
						this.setWindowPanel();
						if (this.helpMiddle.ContainsKey(1000))
						{
							Utility.SetLabelText(this.panelWindow, "Under/LabelAgreement", this.helpMiddle[1000].category);
						}
						if (this.helpMiddle.ContainsKey(1001))
						{
							Utility.SetLabelText(this.panelWindow, "Under/LabelPayment", this.helpMiddle[1001].category);
						}
						IDictionary dictionary = Json.Deserialize(json) as IDictionary;
						IList list = dictionary["product_ids"] as IList;
						// The inventory query runs only for a non-empty id list and only when
						// subscriptions are supported.
						if (list != null && list.Count > 0)
						{
							string[] array = new string[list.Count];
							for (int i = 0; i < list.Count; i++)
							{
								array[i] = (list[i] as string);
							}
							if (GoogleIAB.areSubscriptionsSupported())
							{
								GoogleIAB.queryInventory(array);
							}
						}
						this.m_boosts = (dictionary["m_boosts"] as IList);
						this.t_member_boosts = (dictionary["t_member_boosts"] as IList);
						this.boostTimeSecond = float.Parse(dictionary["boost_time_second"].ToString());
						GameObject gameObject = GameObject.Find("SpriteReview");
						if (gameObject != null)
						{
							gameObject.gameObject.SetActive(bool.Parse(dictionary["review_flg"].ToString()));
						}
					}
				}, false, false, true));
			}
		}
		else if (this.shopStep >= 4 && this.shopOpen)
		{
			this.shopOpen = false;
			Utility.SetBoxColliderEnabled(this.panelWindow, false);
			this.panelWindow.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			Utility.StartTween<TweenScale>(this.panelWindow, 0, new EventDelegate.Callback(delegate
			{
				// GetInt returns 0 for an unset key, so a player with no stored agreement gets the
				// age check before input is enabled.
				if (PlayerPrefs.GetInt("Shop.AgeAgreement") == 0)
				{
					this.openAgeVerify();
				}
				else
				{
					Utility.SetBoxColliderEnabled(this.panelWindow, true);
				}
			}));
		}
	}

	private void createShopListener()
	{
		// The leading slash limits the search to a root-level object, so a single listener is
		// reused across shop windows.
		GameObject gameObject = GameObject.Find("/GoogleIABEventListener");
		if (gameObject != null)
		{
			this.purchaseListener = gameObject.GetComponent<GoogleIABEventListener>();
			this.purchaseListener.shopWindow = this;
		}
		else
		{
			gameObject = new GameObject("GoogleIABEventListener");
			this.purchaseListener = gameObject.AddComponent<GoogleIABEventListener>();
			this.purchaseListener.shopWindow = this;
		}
		// An already initialized listener skips init. If init throws, the step is set to -99 and
		// the increment below is skipped.
		if (!this.purchaseListener.isInitialized)
		{
			try
			{
				GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
			}
			catch
			{
				this.errorMessage = "Googleアカウントが未登録か\n使用できない状態です";
				this.shopStep = -99;
				return;
			}
		}
		this.shopStep++;
	}

	public void setShopItems(List<GoogleSkuInfo> skus)
	{
		GameObject gameObject = Utility.Find(this.panelWindow, "Mid/ScrollView");
		for (int i = 0; i < skus.Count; i++)
		{
			// Each SKU gets one item prefab named by its product id, placed under the scroll view.
			GameObject gameObject2 = Utility.CreatePrefab(skus[i].productId, this.prefabShopItem, gameObject, -1);
			ShopItem objectComponent = Utility.GetObject<ShopItem>(gameObject2, null);
			objectComponent.title = "[241200]" + Utility.setColorChangeUILabel(skus[i].description, "+", Color.red);
			objectComponent.price = skus[i].price;
		}
		Utility.AttachUIGrid(gameObject, new Vector2(540f, 144f), UIGrid.Arrangement.Vertical, "../ScrollBar");
		// Moves from step 3 to 4, the last startup step; openWindow then stops waiting.
		this.shopStep++;
	}

	public IEnumerator openWindow()
	{
		// Yields one frame at a time until startup succeeds or fails.
		while (this.shopStep >= 0 && this.shopStep < 4)
		{
			yield return null;
		}
		if (this.shopStep >= 4)
		{
			this.shopOpen = true;
		}
		else if (this.shopStep < 0)
		{
			// Resetting to 0 lets Update retry startup on the next frame after the error dialog
			// appears.
			this.shopStep = 0;
			this.openMessage(ShopWindow.MESSAGE.SHOP_FAILED, this.errorMessage);
		}
		yield break;
	}

	private void closeWindow()
	{
		Utility.SetBoxColliderEnabled(this.panelWindow, false);
		// Input is disabled during the closing tween, and the owner's callback runs only after it
		// completes.
		Utility.StartTween<TweenScale>(this.panelWindow, 1, new EventDelegate.Callback(delegate
		{
			if (this.clickClose != null)
			{
				this.clickClose();
			}
		}));
	}

	public void OnPressClose()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f, false);
		this.closeWindow();
	}

	public void OnPressAgreement()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		// The dialog opens only when both help tables have the entry; otherwise the button does
		// nothing.
		if (this.helpMiddle.ContainsKey(1000) && this.helpSmall.ContainsKey(1000))
		{
			GameObject gameObject = Utility.CreatePrefab("Window", this.prefabWindow, this.transform.parent.gameObject, -1);
			ShopAgree objectComponent = Utility.GetObject<ShopAgree>(gameObject, null);
			objectComponent.init(this.helpMiddle[1000].category, this.helpSmall[1000].description);
		}
	}

	public void OnPressPayment()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		if (this.helpMiddle.ContainsKey(1001) && this.helpSmall.ContainsKey(1001))
		{
			GameObject gameObject = Utility.CreatePrefab("Window", this.prefabWindow, this.transform.parent.gameObject, -1);
			ShopAgree objectComponent = Utility.GetObject<ShopAgree>(gameObject, null);
			objectComponent.init(this.helpMiddle[1001].category, this.helpSmall[1001].description);
		}
	}

	public void buyItem(string productId)
	{
		// Window input stays off until a message is closed or canclePurchase runs.
		Utility.SetBoxColliderEnabled(this.panelWindow, false);
		this.buyItemId = productId;
		Debug.Log("Buy: " + productId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("product_id", productId);
		hashtable.Add("age", PlayerPrefs.GetInt("Shop.AgeAgreement"));
		base.StartCoroutine(new WwwUtility().PostRequest("http://game-server.example/public_html/ArcanaFiling/index.php/shop/check_age", hashtable, delegate(string json, string result)
		{
			Debug.Log(json);
			if (result != "0200")
			{
				// "2204" shows the monthly purchase-limit message; every other non-success code is
				// a generic purchase failure.
				if (result == "2204")
				{
					this.openMessage(ShopWindow.MESSAGE.CHECK_AGE, result);
				}
				else
				{
					this.openMessage(ShopWindow.MESSAGE.PURCHASE_NG, result);
				}
			}
			else
			{
				// Recorded before purchaseProduct so PURCHASE_OK can show the count change after
				// the server credits crystals.
				this.crystalNum = this.getCrystalNum;
				GoogleIAB.purchaseProduct(productId);
			}
		}, false, false, true));
	}

	public void finishPurchase(GooglePurchase purchase)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("product_id", purchase.productId);
		hashtable.Add("order_id", purchase.orderId);
		hashtable.Add("shop_token", purchase.purchaseToken);
		base.StartCoroutine(new WwwUtility().PostRequest("http://game-server.example/public_html/ArcanaFiling/index.php/shop/buy_google", hashtable, delegate(string json, string result)
		{
			// "2202" is handled like "0200": the product is consumed, the event is sent and the
			// menu refreshes. "2203" means crystals went to the present box.
			if (result == "0200" || result == "2202")
			{
				GoogleIAB.consumeProduct(purchase.productId);
				this.sendGMOMars(purchase.productId);
				this.updateMainMenu();
				this.openMessage(ShopWindow.MESSAGE.PURCHASE_OK, string.Empty);
			}
			else if (result == "2203")
			{
				this.openMessage(ShopWindow.MESSAGE.MAX_CRYSTAL, string.Empty);
			}
			else
			{
				this.openMessage(ShopWindow.MESSAGE.PURCHASE_NG, result);
			}
		}, false, false, true));
	}

	public void canclePurchase()
	{
		// Re-enables window input after a purchase that did not complete.
		Utility.SetBoxColliderEnabled(this.panelWindow, true);
	}

	public void updateMainMenu()
	{
		GameObject gameObject = GameObject.Find("MenuManager");
		if (gameObject != null)
		{
			MainMenuManager component = gameObject.GetComponent<MainMenuManager>();
			component.UpdateGlobalNaviInformation();
		}
	}

	private void openAgeVerify()
	{
		// Created as a child of this window; its result comes back through closeAgeVerify.
		GameObject gameObject = Utility.CreatePrefab("AGE", this.prefabAgeVerify, this.gameObject, -1);
		AgeVerification component = gameObject.GetComponent<AgeVerification>();
		component.Open(0, new Action<bool>(this.closeAgeVerify));
	}

	private void closeAgeVerify(bool ok)
	{
		if (ok)
		{
			Utility.SetBoxColliderEnabled(this.panelWindow, true);
		}
		else
		{
			// Declining the age check closes the whole shop.
			this.closeWindow();
		}
	}

	private void sendGMOMars(string productId)
	{
		string[] array = new string[]
		{
			"crystal1",
			"crystal6",
			"crystal15",
			"crystal30",
			"crystal60",
			"crystal100",
			"crystal2",
			"crystal3",
			"crystal8",
			"crystal10",
			"crystal20",
			"crystal25",
			"crystal40",
			"crystal45",
			"crystal75",
			"crystal80",
			"crystal120",
			"crystal130",
			"crystal140",
			"crystal150"
		};
		int num;
		// Reads the last three characters as a number. For example, an id ending in "007" gives 7,
		// then index 6, which is "crystal2". If parsing fails, num stays 0, becomes -1 and no
		// event is sent.
		int.TryParse(productId.Substring(productId.Length - 3), out num);
		Debug.Log("GMO : " + productId + ", " + num);
		num--;
		if (num >= 0 && num < array.Length)
		{
			Debug.Log("GMO : " + array[num]);
			GMOMarsPlugin.doEvent("YOUR_GMO_MARS_APP_ID", "YOUR_GMO_MARS_APP_KEY", array[num]);
		}
	}

	/// <summary>
	/// メッセージ
	/// </summary>
	public void openMessage(ShopWindow.MESSAGE type, string result = "")
	{
		// Messages ordered before CHECK_AGE are remapped when a code is present: "1811" becomes
		// ZERO_CRYSTAL, and codes other than 1816/1817/1818 become FAILED. For example, EXT_MAX
		// with "0500" shows "CODE:0500" under the default case.
		if (type < ShopWindow.MESSAGE.CHECK_AGE && result != string.Empty)
		{
			if (result == "1811")
			{
				type = ShopWindow.MESSAGE.ZERO_CRYSTAL;
			}
			else if (result != "1817" && result != "1816" && result != "1818")
			{
				type = ShopWindow.MESSAGE.FAILED;
			}
		}
		string message;
		string text;
		switch (type)
		{
		case ShopWindow.MESSAGE.ACT_MAX:
			message = "体力を回復";
			// An empty result or the matching limit code shows the at-limit text; other codes show
			// a failure with the code.
			text = ((!(result == string.Empty) && !(result == "1817")) ? string.Format("体力回復に失敗しました\nCODE:{0}", result) : "現在、体力は最大です");
			break;
		case ShopWindow.MESSAGE.EXT_MAX:
			message = "ユニット/装備所持枠の拡張";
			text = ((!(result == string.Empty) && !(result == "1816")) ? string.Format("所持枠の拡張に失敗しました\nCODE:{0}", result) : "ユニット/装備の所持枠は\nこれ以上拡張できません");
			break;
		case ShopWindow.MESSAGE.GOLD_MAX:
			message = "ゴールド交換";
			text = ((!(result == string.Empty) && !(result == "1818")) ? string.Format("ゴールドの交換に失敗しました\nCODE:{0}", result) : "ゴールドの所持数が限界値を\n超えるため購入できません");
			break;
		case ShopWindow.MESSAGE.BOOST_ALREADY:
			message = "経験値・名声ブースト";
			text = "すでにブースト中です";
			break;
		case ShopWindow.MESSAGE.ZERO_CRYSTAL:
			message = "クリスタル不足";
			text = "クリスタルが不足しています\nショップでクリスタルを購入しましょう";
			break;
		case ShopWindow.MESSAGE.CHECK_AGE:
			message = "クリスタル購入";
			text = "今月の購入制限を超えましたので、\nこれ以上、購入することはできません。";
			break;
		case ShopWindow.MESSAGE.MAX_CRYSTAL:
			message = "クリスタル購入";
			text = "クリスタルの最大所持数を超えたため\n購入したクリスタルはプレゼントに送られました";
			break;
		case ShopWindow.MESSAGE.PURCHASE_OK:
			message = "クリスタル購入";
			// The format "#,0" groups thousands, so 12345 prints as "12,345".
			text = string.Format("【所持クリスタル】\n{0:#,0} → [E8FF00]{1:#,0}", this.crystalNum, this.getCrystalNum);
			break;
		case ShopWindow.MESSAGE.PURCHASE_NG:
			message = "クリスタル購入";
			// Numeric results get a "CODE:" prefix, while text results are shown as they are.
			if (Utility.isNumeric(result))
			{
				result = string.Format("CODE:{0}", result);
			}
			text = string.Format("クリスタルの購入に失敗しました\n{0}", result);
			break;
		case ShopWindow.MESSAGE.SHOP_LOCK:
			message = "クリスタル購入";
			text = "購入が制限されています。\n「設定→一般→機能制限→App内での購入」をオンにしてください。";
			break;
		case ShopWindow.MESSAGE.SHOP_FAILED:
			message = "ストアエラー";
			text = result;
			break;
		default:
			message = "通信エラー";
			text = string.Format("通信に失敗しました\nCODE:{0}", result);
			break;
		}
		this.panelMessage.SetActive(true);
		Utility.SetLabelText(this.panelMessage, "LabelTitle", message);
		Utility.SetLabelText(this.panelMessage, "LabelMessage", text);
		this.openDialog(this.panelMessage);
	}

	public void closeMessage()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		this.closeDialog(this.panelMessage);
		Utility.SetBoxColliderEnabled(this.panelWindow, true);
	}

	private void openDialog(GameObject gobj)
	{
		this.panelFade.SetActive(true);
		// Puts the fade on the dialog's layer so it draws and blocks input together with the
		// dialog.
		Utility.SetLayer(this.panelFade, gobj.layer);
		Utility.GetObject<UIPanel>(this.panelFade, null).alpha = 0.5f;
		gobj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		Utility.SetBoxColliderEnabled(gobj, false);
		Utility.StartTween<TweenScale>(gobj, 0, new EventDelegate.Callback(delegate
		{
			Utility.SetBoxColliderEnabled(gobj, true);
		}));
	}

	private void closeDialog(GameObject gobj)
	{
		Utility.SetBoxColliderEnabled(gobj, false);
		Utility.StartTween<TweenScale>(gobj, 1, new EventDelegate.Callback(delegate
		{
			gobj.SetActive(false);
			Utility.GetObject<UIPanel>(this.panelFade, null).alpha = 0f;
			this.panelFade.SetActive(false);
			// On a failed startup, closing the error message also closes the shop through
			// clickClose.
			if (this.shopStep < 0 && this.clickClose != null)
			{
				this.clickClose();
			}
		}));
	}

	private void setWindowPanel()
	{
		// Extra height beyond 960 stretches the window. For example, 1136 gives 176: the window
		// moves up 88, Under moves down 176, and the sprite grows by 176. Integer division halves
		// odd values downward.
		int num = this.transform.root.GetComponent<UIRoot>().manualHeight;
		num -= 960;
		Transform transform = this.panelWindow.transform;
		transform.localPosition += new Vector3(0f, (float)(num / 2));
		// Scale 0 keeps the panel invisible until the opening tween in Update.
		transform.localScale = new Vector3(0f, 0f, 0f);
		transform.Find("Under").localPosition -= new Vector3(0f, (float)num);
		transform = transform.Find("Mid");
		UISprite component = transform.Find("Mid").GetComponent<UISprite>();
		component.height += num;
		UISpriteData atlasSprite = component.GetAtlasSprite();
		atlasSprite.borderTop = 1;
		atlasSprite.borderBottom = 1;
		// Grows the clip height by num and moves its centre down by half, so the top edge stays
		// put.
		transform.Find("ScrollView").GetComponent<UIPanel>().baseClipRegion += new Vector4(0f, (float)(-num / 2), 0f, (float)num);
		transform = transform.Find("ScrollBar");
		transform.Find("Background/sc_base").GetComponent<UISprite>().height += num;
		transform.Find("Background/sc_under").localPosition -= new Vector3(0f, (float)num);
		transform = transform.Find("Foreground");
		// Keeps the scroll bar foreground centred within the taller background.
		transform.localPosition -= new Vector3(0f, (float)(num / 2));
		transform.GetComponent<UISprite>().height += num;
	}

	// A failed start, as in createShopListener; any step below 0 ends openWindow with SHOP_FAILED.
	public static class STEP
	{
		public const int ERR = -99;
	}

	/// <summary>
	/// Order matters: openMessage remaps a result code only for values before CHECK_AGE.
	/// </summary>
	public enum MESSAGE
	{
		FAILED,
		ACT_MAX,
		EXT_MAX,
		GOLD_MAX,
		ZERO_CRYSTAL,
		CHECK_AGE,
		PURCHASE_OK,
		PURCHASE_NG,
		MAX_CRYSTAL,
		SHOP_FAILED,
		SHOP_LOCK,
		BOOST_ALREADY
	}
}
