/*
 * Shows web pages in an in-game panel with close, next and go-to-event buttons beneath it.
 * start_popup stores a list of popup dictionaries and opens them one at a time, and clickClose
 * moves start_popup_count on until it reaches end_view_popup_count. Each open path first calls
 * close, then enables the panel and adds a fresh WebViewObject to Mid/PanelWebView. Messages from
 * the page are routed to CheckCallBackMessage, and the margins are converted from UI units to
 * screen pixels. clickToEvent picks its target scene from the current popup, or from campaign when
 * no popup list is held.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO; //Stream, MemoryStream, StreamReader(for Deserialize)

public class WebView : MonoBehaviour {

	/// <summary>
	/// The current web view component; close() destroys it and sets this to null, so it is non-null
	/// only while a page is open.
	/// </summary>
	private WebViewObject webView;

	private m_campaigns campaign;

	/// <summary>
	/// Popup list from start_popup, indexed by start_popup_count; null outside the popup flow,
	/// which is how the open and click paths tell the two modes apart.
	/// </summary>
	private IDictionary[] popupsDictionary;
	private int start_popup_count;
	/// <summary>
	/// Index of the last popup that may be reached by pressing close; clickClose stops advancing
	/// once start_popup_count reaches it.
	/// </summary>
	private int end_view_popup_count;


	private bool button_push_flg;

	/// <summary>
	/// Layout height in UI units; dividing Screen.height by it gives pixels per UI unit for the
	/// margin maths.
	/// </summary>
	private int screenHeight;

	protected void Start()
	{
		this.init();
	}

	/// <summary>
	/// Resets all popup state and hides the panel, so every entry point except start_popup_open
	/// starts from a clean state.
	/// </summary>
	public void init()
	{
		screenHeight = transform.root.GetComponent<UIRoot>().manualHeight;

		webView = null;
		webViewEnabled (false);
		start_popup_count = 0;
		end_view_popup_count = 0;
		popupsDictionary = null;
		button_push_flg = false;
	}

	/// <summary>
	/// Start_popupの開始
	/// </summary>
	/// <param name="popups">Popups.</param>
	/// <param name="button_push_flg">If set to <c>true</c> button_push_flg.</param>
	public void start_popup(IList popups, bool button_push_flg = false)
	{
		init ();
		this.button_push_flg = button_push_flg;

		// An empty list opens nothing, and the panel stays disabled from init.
		if (popups.Count > 0) {
			int count = 0;
			popupsDictionary = new IDictionary[popups.Count];
			if (popups.Count > 0) {
				foreach (IDictionary popup in popups) {
					popupsDictionary [count] = popup;
					// view_flgが0の時はselect_flgの数を加算しない || buttonから呼ばれた時
					if (int.Parse (popupsDictionary [count] ["view_flg"].ToString ()) == 0 || button_push_flg) {
						// Example: view_flg values 0,1,0 leave this at 2. Values 1,1 leave it at
						// 0, so only the first popup shows. With button_push_flg it ends at the
						// last index.
						end_view_popup_count = count;
					}
					count++;
				}
			}

			// init has reset start_popup_count to 0, so the first popup is always shown first.
			start_popup_open(
				int.Parse (popupsDictionary [start_popup_count] ["view_flg"].ToString ()), 
				popupsDictionary [start_popup_count] ["url"].ToString (),
				int.Parse (popupsDictionary [start_popup_count] ["type"].ToString ()));
		}
	}

	public void start_popup_open(int open_flg, string page_url, int type)
	{
		Debug.Log ("open : " + page_url);
		close ();
		webViewEnabled (true);

		UISprite objWebViewBG = Utility.GetObject<UISprite> (gameObject, "WebViewBG");
		objWebViewBG.width = 640;
		objWebViewBG.height = 1138;

		GameObject under = Utility.Find (gameObject, "Under");
		// Types 3 and 4 swap the plain close button for ButtonClose2 plus an event button. type -
		// 3 picks the sprite: 3 gives to_event_dungeon and 4 gives to_event_battle.
		if ((type == 3) || (type == 4)) {
			Utility.SetVisible<UISprite> (under, "ButtonClose1", false);
			Utility.SetVisible<UISprite> (under, "ButtonClose2", true);
			Utility.SetVisible<UISprite> (under, "ButtonToEvent", true);

			string[] eventType = new string[] {"to_event_dungeon", "to_event_battle"};
			Utility.SetSprite (under, "ButtonToEvent", eventType [type - 3]);

			//キャンペーンが存在するか
			if (popupsDictionary != null) {
				// If no popup remains after this one, the close sprite is shown. Otherwise the
				// next sprite is shown, because clickClose will open the following popup.
				if (end_view_popup_count <= start_popup_count) {
					Utility.SetSprite (under, "ButtonClose2", "close_btn-hd");
				} else {
					Utility.SetSprite (under, "ButtonClose2", "next_red");
				}
			}
		} else {
			Utility.SetVisible<UISprite> (under, "ButtonClose1", true);
			Utility.SetVisible<UISprite> (under, "ButtonClose2", false);
			Utility.SetVisible<UISprite> (under, "ButtonToEvent", false);

			//キャンペーンが存在するか
			if (popupsDictionary != null) {
				if (end_view_popup_count <= start_popup_count) {
					Utility.SetSprite (under, "ButtonClose1", "close_btn-hd");
				} else {
					Utility.SetSprite (under, "ButtonClose1", "next_red");
				}
			}
		}
						

		// close() earlier in this method destroyed the previous component, so a new one is added
		// for each page.
		webView = transform.Find("Mid/PanelWebView").gameObject.AddComponent<WebViewObject>();
		if (webView != null) {
			webView.gameObject.layer = gameObject.layer;
			webView.Init(
				cb: (msg) =>
				{
					CheckCallBackMessage(msg);
					return;
				});
			webView.LoadURL(page_url);
			webView.SetVisibility(true);
			float scale = (float)Screen.height / (float)screenHeight;
			// The page area is 812 UI units tall, centred around a 960-unit layout. Example:
			// screenHeight 1136 gives top 22 + 88 = 110 and bottom 1136 - 110 - 812 = 214. With
			// Screen.height 2272 (scale 2), the margins become 220 and 428 pixels.
			int top = 22 + ((screenHeight - 960) / 2);
			int bottom = screenHeight - top - 812;
			webView.SetMargins(9, Mathf.FloorToInt(top * scale), 9, Mathf.FloorToInt(bottom * scale));

			// For the first popup opened automatically, the page is loaded but kept hidden; only
			// the panel and its buttons show.
			if ((start_popup_count == 0) && (!button_push_flg)) {
				webView.SetVisibility(false);
			}
		}
	}

	/// <summary>
	/// Same layout as the overload above but without the hide rule, and it keeps any popup state
	/// since it does not call init.
	/// </summary>
	public void start_popup_open(string page_url, int type)
	{
		Debug.Log ("open : " + page_url);
		close ();
		webViewEnabled (true);

		UISprite objWebViewBG = Utility.GetObject<UISprite> (gameObject, "WebViewBG");
		objWebViewBG.width = 640;
		objWebViewBG.height = 1138;

		GameObject under = Utility.Find (gameObject, "Under");
		if ((type == 3) || (type == 4)) {
			Utility.SetVisible<UISprite> (under, "ButtonClose1", false);
			Utility.SetVisible<UISprite> (under, "ButtonClose2", true);
			Utility.SetVisible<UISprite> (under, "ButtonToEvent", true);

			string[] eventType = new string[] {"to_event_dungeon", "to_event_battle"};
			Utility.SetSprite (under, "ButtonToEvent", eventType [type - 3]);

			//キャンペーンが存在するか
			if (popupsDictionary != null) {
				if (end_view_popup_count <= start_popup_count) {
					Utility.SetSprite (under, "ButtonClose2", "close_btn-hd");
				} else {
					Utility.SetSprite (under, "ButtonClose2", "next_red");
				}
			}
		} else {
			Utility.SetVisible<UISprite> (under, "ButtonClose1", true);
			Utility.SetVisible<UISprite> (under, "ButtonClose2", false);
			Utility.SetVisible<UISprite> (under, "ButtonToEvent", false);

			//キャンペーンが存在するか
			if (popupsDictionary != null) {
				if (end_view_popup_count <= start_popup_count) {
					Utility.SetSprite (under, "ButtonClose1", "close_btn-hd");
				} else {
					Utility.SetSprite (under, "ButtonClose1", "next_red");
				}
			}
		}


		webView = transform.Find("Mid/PanelWebView").gameObject.AddComponent<WebViewObject>();
		if (webView != null) {
			webView.gameObject.layer = gameObject.layer;
			webView.Init(
				cb: (msg) =>
				{
					CheckCallBackMessage(msg);
					return;
				});
			webView.LoadURL(page_url);
			webView.SetVisibility(true);
			float scale = (float)Screen.height / (float)screenHeight;
			int top = 22 + ((screenHeight - 960) / 2);
			int bottom = screenHeight - top - 812;
			webView.SetMargins(9, Mathf.FloorToInt(top * scale), 9, Mathf.FloorToInt(bottom * scale));
		}
	}

	/// <summary>
	/// Clears popup state and opens a full-width page with no button setup.
	/// </summary>
	public void start_zenvono_open(string page_url)
	{
		init ();
		Debug.Log ("open : " + page_url);
		close ();
		webViewEnabled (true);


		webView = transform.Find("Mid/PanelWebView").gameObject.AddComponent<WebViewObject>();
		if (webView != null) {
			webView.gameObject.layer = gameObject.layer;
			webView.Init(
				cb: (msg) =>
				{
					CheckCallBackMessage(msg);
					return;
				});
			webView.LoadURL(page_url);
			webView.SetVisibility(true);
			float scale = (float)Screen.height / (float)screenHeight;
			// The top margin is screenHeight - 205 UI units scaled to pixels, for example 1136 at
			// scale 2 gives 1862. The bottom margin of 170 is passed unscaled.
			int top = screenHeight - 205;
			int bottom = 170;
			Debug.Log("TOP:" + top);
			Debug.Log("SCALE:" + scale);
			Debug.Log("Mathf.FloorToInt(top * scale):" + Mathf.FloorToInt(top * scale));
			webView.SetMargins(0, Mathf.FloorToInt(top * scale), 0, bottom);
		}
	}

	public void open(m_campaigns camp)
	{
		// init nulls popupsDictionary, so clickToEvent will read campaign.type for this page.
		init ();

		campaign = camp;
		close();
		webViewEnabled (true);

		UISprite objWebViewBG = Utility.GetObject<UISprite> (this.gameObject, "WebViewBG");
		objWebViewBG.width = 640;
		objWebViewBG.height = 1138;
		GameObject under = Utility.Find (this.gameObject, "Under");
		if ((campaign.type == 3) || (campaign.type == 4)) {
			Utility.SetVisible<UISprite> (under, "ButtonClose1", false);
			Utility.SetVisible<UISprite> (under, "ButtonClose2", true);
			Utility.SetVisible<UISprite> (under, "ButtonToEvent", true);

			string[] eventType = new string[] {"to_event_dungeon", "to_event_battle"};
			Utility.SetSprite (under, "ButtonToEvent", eventType[campaign.type - 3]);
		} else {
			Utility.SetVisible<UISprite> (under, "ButtonClose1", true);
			Utility.SetVisible<UISprite> (under, "ButtonClose2", false);
			Utility.SetVisible<UISprite> (under, "ButtonToEvent", false);
		}

		webView = transform.Find("Mid/PanelWebView").gameObject.AddComponent<WebViewObject>();
		if (webView != null) {
			webView.gameObject.layer = gameObject.layer;
			webView.Init(
				cb: (msg) =>
				{
					CheckCallBackMessage(msg);
					return;
				});
			webView.LoadURL(campaign.page_url);
			webView.SetVisibility(true);
			float scale = (float)Screen.height / (float)screenHeight;
			int top = 22 + ((screenHeight - 960) / 2);
			int bottom = screenHeight - top - 812;
			webView.SetMargins(9, Mathf.FloorToInt(top * scale), 9, Mathf.FloorToInt(bottom * scale));
		}
	}

	public void open(string url)
	{
		init ();

		close();
		webViewEnabled (true);

		UISprite objWebViewBG = Utility.GetObject<UISprite> (this.gameObject, "WebViewBG");
		objWebViewBG.width = 640;
		objWebViewBG.height = 1138;
		GameObject under = Utility.Find (this.gameObject, "Under");
		Utility.SetVisible<UISprite> (under, "ButtonClose1", true);
		Utility.SetVisible<UISprite> (under, "ButtonClose2", false);
		Utility.SetVisible<UISprite> (under, "ButtonToEvent", false);

		webView = transform.Find("Mid/PanelWebView").gameObject.AddComponent<WebViewObject>();
		if (webView != null) {
			webView.gameObject.layer = gameObject.layer;
			webView.Init(
				cb: (msg) =>
				{
					CheckCallBackMessage(msg);
					return;
				});
			webView.LoadURL(url);
			webView.SetVisibility(true);
			float scale = (float)Screen.height / (float)screenHeight;
			int top = 22 + ((screenHeight - 960) / 2);
			int bottom = screenHeight - top - 812;
			webView.SetMargins(9, Mathf.FloorToInt(top * scale), 9, Mathf.FloorToInt(bottom * scale));
		}
	}

	/// <summary>
	/// Destroy removes only the WebViewObject component, not the PanelWebView object, so later
	/// opens can add a new one there.
	/// </summary>
	public void close()
	{
		if (webView != null) {
			Destroy(webView);
			webView = null;
		}
		webViewEnabled (false);
	}

	public void clickClose()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		close ();
		//popupDictionaryがnullでなく、まだ表示するポップアップが残っていればpopup_countを進めて次のポップアップを開く
		if (popupsDictionary != null && end_view_popup_count > start_popup_count) {
			start_popup_count++;
			start_popup_open(
				int.Parse (popupsDictionary [start_popup_count] ["view_flg"].ToString ()), 
				popupsDictionary [start_popup_count] ["url"].ToString (),
				int.Parse (popupsDictionary [start_popup_count] ["type"].ToString ()));
		} 
	}

	public void clickToEvent()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		GameObject objSceneLoader = GameObject.Find("SceneLoader");

		// Type 5 maps to GachaMenu here, though the open paths show ButtonToEvent only for types 3
		// and 4. Other types switch no scene but still close.
		if (popupsDictionary == null) {
			switch (campaign.type) {
			case 3:
				objSceneLoader.GetComponent<SceneLoader>().SwitchSubScene("DungeonSelect");
				break;
			case 4:
				objSceneLoader.GetComponent<SceneLoader>().SwitchSubScene("Quest");
				break;
			case 5:
				objSceneLoader.GetComponent<SceneLoader>().SwitchSubScene("GachaMenu");
				break;
			}
		} else {
			switch (int.Parse (popupsDictionary [start_popup_count] ["type"].ToString ())) {
			case 3:
				objSceneLoader.GetComponent<SceneLoader>().SwitchSubScene("DungeonSelect");
				break;
			case 4:
				objSceneLoader.GetComponent<SceneLoader>().SwitchSubScene("Quest");
				break;
			case 5:
				objSceneLoader.GetComponent<SceneLoader>().SwitchSubScene("GachaMenu");
				break;
			}
		}

		// popupsDictionary is not cleared, but no further popup is opened after leaving for
		// another scene.
		close ();
	}

	/// <summary>
	/// Toggles both the UIPanel and the box colliders so a closed view neither draws nor catches
	/// taps.
	/// </summary>
	private void webViewEnabled(bool enabled)
	{
		gameObject.GetComponent<UIPanel> ().enabled = enabled;
		Utility.SetBoxColliderEnabled (transform, enabled);
	}

	public void CallFromJS(string message)
	{
		Debug.Log ("hoge");
		Debug.Log ("message:" + message);
	}

	private void CheckCallBackMessage(string message)
	{
		// Remove(0, 4) drops "url" and the one character after it, and the rest is opened outside
		// the app. The close check below then tests the shortened message.
		if (message.StartsWith ("url")) {
			message = message.Remove (0, 4);
			Application.OpenURL (message);
		}

		if ( message.StartsWith("close") ) {
			close();
		}
	}
}
