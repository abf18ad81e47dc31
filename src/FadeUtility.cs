/*
 * Covers the screen with a colored NGUI sprite and moves its alpha by a fixed step each frame.
 * ExecuteFadeIn and ExecuteFadeOut start a fade, Update advances it, and reaching 0 or 1 ends it
 * and activates panelFadeInfo.
 */
using UnityEngine;

public class FadeUtility : MonoBehaviour {
	/// <summary>
	/// While true, Update changes the alpha and further fade requests are ignored.
	/// </summary>
	private bool fadeRunning;
	private bool fadeInMode = true;

	private float addAlphaParFrame;

	public GameObject backgroundBasic;
	public GameObject panelFadeInfo;

	private UISprite backgroundSprite;

	public bool GetFadeRunning
	{
		get{ return fadeRunning; }
	}

	// Use this for initialization
	void Start () {
		backgroundSprite = backgroundBasic.GetComponent<UISprite> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (fadeRunning) {
			if (fadeInMode) backgroundSprite.alpha -= addAlphaParFrame;
			else backgroundSprite.alpha += addAlphaParFrame;

			// Fade-in starts at 1 and falls, and fade-out starts at 0 and rises, so each one stops
			// at the opposite bound.
			if (backgroundSprite.alpha >= 1 || backgroundSprite.alpha <= 0) {
				panelFadeInfo.SetActive(true);
				fadeRunning = false;
			}
		}

	}

	public void ExecuteFadeIn(float executeTime, Color color)
	{
		ExecuteFade (true, executeTime, color);
	}

	public void ExecuteFadeIn(float executeTime)
	{
		ExecuteFade (true, executeTime, Color.black);
	}

	public void ExecuteFadeOut(float executeTime, Color color)
	{
		ExecuteFade (false, executeTime, color);
	}


	public void ExecuteFadeOut(float executeTime)
	{
		ExecuteFade (false, executeTime, Color.black);
	}

	private void ExecuteFade(bool fadein, float executeTime, Color color)
	{
		if (!fadeRunning) {
			fadeRunning = true;
			fadeInMode = fadein;

			backgroundBasic.SetActive (true);
			// Fetched here as well, so a fade started before Start has run still has the sprite.
			if (backgroundSprite == null) backgroundSprite = backgroundBasic.GetComponent<UISprite> ();
			backgroundSprite.color = color;

			// For example, executeTime 2 gives a step of 1/120, so at 60 frames per second the
			// alpha crosses 0 to 1 in 120 frames, about 2 seconds.
			addAlphaParFrame = 1.0f / 60 / executeTime;
			if (fadein == true) backgroundSprite.alpha = 1;
			else backgroundSprite.alpha = 0;
		}
	}
}
