/*
 * Shows or hides the blind sprite and both connecting labels together, and Start hides them all.
 * The labels are public, and MenusPanelPopUpManager hides them alone while the sprite stays shown.
 */
using UnityEngine;

public class MenusPanelBlindManager : MonoBehaviour {
	[SerializeField]
	private GameObject mSprite; 
	public GameObject mLabelConnecting; 
	public GameObject mLabelConnectingDot; 
	
	//----------------------------------
	//  表示・非表示
	//----------------------------------
	public void OnBlind()
	{
		//表示
		mSprite.SetActive( true );
		mLabelConnecting.SetActive( true );
		mLabelConnectingDot.SetActive( true );
	}
	
	public void OffBlind()
	{
		//非表示
		mSprite.SetActive( false );
		mLabelConnecting.SetActive( false );
		mLabelConnectingDot.SetActive( false );
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start() {
		OffBlind();
	}
}
