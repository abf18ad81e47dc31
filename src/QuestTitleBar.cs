/*
 * Handles the quest screen's back button. When none of the seven sub-pages is open, it asks the
 * SceneLoader to switch to the home menu. Otherwise each press steps back one level: a confirm
 * page showing its second scroll goes back to the first, and failing that every sub-page is hidden
 * and the top page shown. Returning to the top page posts a friend update. Its callback, on
 * success, posts a request-index call whose response goes to QuestTopManager.CallBackRequestIndex,
 * refreshing the friend request count and the boost timer there.
 */
using UnityEngine;
using System.Collections;

public class QuestTitleBar : MonoBehaviour {

	[SerializeField]GameObject TopPage;
	[SerializeField]GameObject ConfirmPage;
	[SerializeField]GameObject CoopPage;
	[SerializeField]GameObject ReceivePage;
	[SerializeField]GameObject QuestTopManager;
	
	[SerializeField]GameObject EventConfirmPage;
	[SerializeField]GameObject EventReceivePage;
	[SerializeField]GameObject EventCoopPage;
	[SerializeField]GameObject CampaignListPanel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void onPressGoQuestTitle()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0f, false);
		// All seven sub-pages must be inactive for the press to leave the quest screen; any single
		// open page turns it into a step back instead.
		if(!ConfirmPage.activeSelf && !CoopPage.activeSelf && !ReceivePage.activeSelf && 
		   !EventReceivePage.activeSelf && !EventConfirmPage.activeSelf && !EventCoopPage.activeSelf &&
		   !CampaignListPanel.activeSelf)
		{
			// A scene switch is only requested while the loader has not already started one, so
			// repeated presses during a load do nothing more.
			if(!SceneLoader.instance.sceanLoaderStart)
			{
				SceneLoader.instance.SendMessage("SwitchSubScene","HomeMenu");
			}
		}
		else
		{
			// The regular confirm page is checked before the event one, and only one of them is
			// stepped back per press.
			if(ConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll2").gameObject.activeSelf)
			{
				ConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll1").gameObject.SetActive(true);
				ConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll2").gameObject.SetActive(false);
			}
			else if(EventConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll2").gameObject.activeSelf)
			{
				EventConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll1").gameObject.SetActive(true);
				EventConfirmPage.transform.FindChild("GUIPanel/TopAnchor/Scroll2").gameObject.SetActive(false);
			}
			else
			{
				ConfirmPage.SetActive(false);
				CoopPage.SetActive(false);
				ReceivePage.SetActive(false);
				EventReceivePage.SetActive(false);
				EventConfirmPage.SetActive(false);
				EventCoopPage.SetActive(false);
				CampaignListPanel.SetActive(false);
				TopPage.SetActive(true);
				StartCoroutine(new WwwUtility().PostRequest("http://game.example/public_html/ArcanaFiling/index.php/friend/update", null, CallBackFriendUpdate, false, true, true));
			}
		}

	}

	private void CallBackFriendUpdate(string json, string resultCode)
	{
		// Any result other than "0200" ends the chain silently here, with no error popup and no
		// request-index call.
		if(resultCode != "0200") return;
		Hashtable sendData = new Hashtable();
		string url = "http://game.example/public_html/ArcanaFiling/index.php/request/index";
		WwwUtility wwwu = new WwwUtility();
		// The response is handed to QuestTopManager's own handler, so the QuestTopManager field
		// must point at an object that has that component.
		StartCoroutine(wwwu.PostRequest(url, sendData, this.QuestTopManager.GetComponent<QuestTopManager>().CallBackRequestIndex, false, true, true));
	}
}
