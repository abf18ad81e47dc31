/*
 * Shows a pop-up over the blind and, on cancel, clears it and asks the scene loader to switch
 * sub-scene. DispPopUp records the target scene, hides the blind's connecting labels but not its
 * sprite, and shows the pop-up parts. OnClickCancel resets them, turns the blind off and forwards
 * the recorded name.
 */
using UnityEngine;

public class MenusPanelPopUpManager : MonoBehaviour {
	[SerializeField]
	public GameObject mBlindManager; 
	[SerializeField]
	public GameObject mSpriteBg; 
	[SerializeField]
	public GameObject mSpriteButton; 
	[SerializeField]
	public GameObject mSpriteText; 
	
	private string mNextSceneName = string.Empty;

	void Awake()
	{
		Init();
	}
	
	private void Init()
	{
		// Also run on cancel, restoring the default target "Normal" and hiding the pop-up parts.
		mNextSceneName = "Normal";
		mSpriteBg.SetActive( false );
		mSpriteButton.SetActive( false );
		mSpriteText.SetActive( false );
	}
	
	//----------------------------------
	//  pop up表示
	//----------------------------------
	public void DispPopUp(string nextSceneName = "Normal")
	{
		mNextSceneName = nextSceneName;
		mBlindManager.GetComponent<MenusPanelBlindManager>().mLabelConnecting.SetActive( false );
		mBlindManager.GetComponent<MenusPanelBlindManager>().mLabelConnectingDot.SetActive( false );
		mSpriteBg.SetActive( true );
		mSpriteButton.SetActive( true );
		mSpriteText.SetActive( true );
	}

	//----------------------------------
	//  キャンセル選択
	//----------------------------------
	private void OnClickCancel()
	{
		// Init resets mNextSceneName, so the name is kept first and passed on below.
		string nextSceneName = mNextSceneName;
		Init();
		mBlindManager.GetComponent<MenusPanelBlindManager>().OffBlind();
		// SendMessage calls a method named SwitchSubScene on the loader's game object, passing the
		// saved name.
		SceneLoader.instance.SendMessage("SwitchSubScene", nextSceneName );
	}
}
