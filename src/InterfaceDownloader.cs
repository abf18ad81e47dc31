/*
 * Runs a looping three-dot loading animation. Each dot's TweenAlpha finish listener starts the
 * next dot, and the third listener hides all three and restarts the first. The close handler hides
 * the sender's parent window and asks SceneLoader to switch to the "Logo" scene.
 */
using UnityEngine;

public class InterfaceDownloader : MonoBehaviour {

	[SerializeField]
	GameObject mDownloaderManager;

	[SerializeField]
	GameObject mNaviTextLabel;

	[SerializeField]
	GameObject mLoadingDot1;
	
	[SerializeField]
	GameObject mLoadingDot2;

	[SerializeField]
	GameObject mLoadingDot3;

	// Use this for initialization
	void Start ()
	{
		mLoadingDot1.SetActive(true);
	}
	
	public void OnClickLoadingWindowClose(GameObject sender)
	{
		sender.transform.parent.gameObject.SetActive(false);
		SceneLoader.instance.SendMessage( "SwitchScene", "Logo" );
	}

	void OnClickRetry()
	{
	}
	
	/// <summary>
	/// ローディングアニメーション用リスナー
	/// </summary>
	
	public void OnFinishedDot1Play() {
		TweenAlpha _displayLoadingDot2 = mLoadingDot2.GetComponent<TweenAlpha>();
		// Resetting before PlayForward makes a tween that has already finished replay from its
		// start value.
		_displayLoadingDot2.ResetToBeginning();
		mLoadingDot2.SetActive(true);
		_displayLoadingDot2.PlayForward();
	}
	
	public void OnFinishedDot2Play() {
		TweenAlpha _displayLoadingDot3 = mLoadingDot3.GetComponent<TweenAlpha>();
		_displayLoadingDot3.ResetToBeginning();
		mLoadingDot3.SetActive(true);
		_displayLoadingDot3.PlayForward();
	}
	
	public void OnFinishedDot3Play() {
		// Dots 2 and 3 are hidden here so each reappears only when the previous dot's tween
		// finishes.
		mLoadingDot1.SetActive(false);
		mLoadingDot2.SetActive(false);
		mLoadingDot3.SetActive(false);
		TweenAlpha _displayLoadingDot1 = mLoadingDot1.GetComponent<TweenAlpha>();
		_displayLoadingDot1.ResetToBeginning();
		mLoadingDot1.SetActive(true);
		_displayLoadingDot1.PlayForward();
	}
}
