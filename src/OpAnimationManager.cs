/*
 * Plays a sequence of prefabs one at a time and then waits for a tap. Start instantiates the first
 * entry of OpAnimation. Each endAnimation call arms a timer in Update. When the timer runs out,
 * Update destroys the current instance and instantiates the next one. A tap during the sequence
 * jumps to entry 10. After the last entry, taps open the help popup in the "Op" scene; in any
 * other scene they offer a resume popup or go to the main menu.
 */
using UnityEngine;

public class OpAnimationManager : MonoBehaviour {

	private const float WAIT_ANIMATION = 2.0f;

	[SerializeField] private GameObject TopAnchor;
	[SerializeField] private GameObject OptionPopUPBlackBG;
	[SerializeField] private GameObject HelpDetailPopupPanel;
	[SerializeField] private GameObject popupResume;

	public GameObject[] OpAnimation;

	private GameObject[] prefabOpAnimation;

	/// <summary>
	/// bTouch is set by endAnimation and cleared when a step advances. bWait stays true until the
	/// delay after that call has run out.
	/// </summary>
	private bool bWait = true;
	private bool bTouch;
	private int animationCount;
	/// <summary>
	/// Seconds left before the next step. It is reloaded with WAIT_ANIMATION each time it expires.
	/// </summary>
	private float fWaitAnimation = WAIT_ANIMATION;

	private void PlayOpenShutter()
	{
		LoadingCardManager loader = GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>();
		loader.PlayOutro();
	}

	/// <summary>
	/// At index 9 this clears bWait directly and starts the OP music, so that step advances on the
	/// next frame without the two-second delay.
	/// </summary>
	public void endAnimation()
	{
		bTouch = true;
		if( animationCount == 9 )
		{
			bWait = false;
			SoundManager.Instance.PlayBGM(BGM_NUM.BGM_OP, true);
		}
	}
	
	// Use this for initialization
	void Start () {
		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_QUEST, true);
		PlayOpenShutter();
		fWaitAnimation = WAIT_ANIMATION;
		bWait = true;
		animationCount = 0;
		// Slot i holds the live instance of OpAnimation[i] while that entry is on screen.
		prefabOpAnimation = new GameObject[OpAnimation.Length];
		prefabOpAnimation[animationCount] = (GameObject)Instantiate(OpAnimation[animationCount], Vector3.zero, Quaternion.identity);
		prefabOpAnimation[animationCount].transform.parent = this.transform.parent;
		prefabOpAnimation[animationCount].transform.localScale = Vector3.one;
		popupResume.SetActive(false);
		
		// Only in the "Title" scene, the current member id is registered as the banner SDK's GUID.
		if(Application.loadedLevelName == "Title")
		{
			Debug.Log("SetGUID");
			
			Debug.Log ("------------------------------------------------------------------------------------------");
			Debug.Log ("------------------------------------------------------------------------------------------");
			Debug.Log("TMemberID:" + DataManager.Instance.GetTMember().id);
			NoahUnity.Noah.Instance.SetGUID(DataManager.Instance.GetTMember().id.ToString());
			Debug.Log ("------------------------------------------------------------------------------------------");
			Debug.Log ("------------------------------------------------------------------------------------------");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (bTouch) {
			if (animationCount < OpAnimation.Length) {
				// At 60 fps the 2.0 second delay lasts about 120 frames. In the frame it expires,
				// the step below advances at once.
				if( fWaitAnimation > 0 )
				{
					fWaitAnimation -= Time.deltaTime;
				}
				else
				{
					bWait = false;
					fWaitAnimation = WAIT_ANIMATION;
				}
			}
			// Once past the end, bTouch stays true, so this branch keeps polling for a tap. It
			// only acts in the "Op" scene and while TopAnchor is hidden.
			if (animationCount >= OpAnimation.Length) {
				if(Application.loadedLevelName == "Op" && Input.GetMouseButtonDown(0) && !TopAnchor.activeSelf)
				{
					OptionPopUPBlackBG.SetActive(true);
					HelpDetailPopupPanel.SetActive(true);
					TweenAlphaAll tal = HelpDetailPopupPanel.GetComponent<TweenAlphaAll>();
					tal.PlayForward();
					tal.enabled = true;
				}
			} else {
				if (!bWait) {
					bTouch = false;
					bWait = true;
					animationCount++;
					if(animationCount == 9)
					{
						SoundManager.Instance.PlayBGM(BGM_NUM.BGM_OP, true);
					}
					if(animationCount == 10)
					{
						showWallAd();
						showNoahBanner();						
					}
					if (animationCount < OpAnimation.Length)
					{
						// The previous instance is destroyed only when a next one exists. After
						// the final entry the last instance stays on screen, and bTouch is set
						// again so the end branch runs.
						Destroy(prefabOpAnimation[animationCount-1]);
						prefabOpAnimation[animationCount] = (GameObject)Instantiate(OpAnimation[animationCount], Vector3.zero, Quaternion.identity);
						prefabOpAnimation[animationCount].transform.parent = this.transform.parent;
						prefabOpAnimation[animationCount].transform.localScale = Vector3.one;
					} else {
						bTouch = true;
					}
				}
			}
		}
		
		// This runs after the step logic, so it sees this frame's index. Entries 10 and 11 and the
		// finished sequence cannot be skipped.
		if(Input.GetMouseButtonDown(0) && animationCount != 11 && animationCount != 10 && animationCount < OpAnimation.Length)
		{
			animationSkip();
		}
	}

	/// <summary>
	/// Needs OpAnimation to hold at least eleven entries. Because bWait is cleared, if bTouch is
	/// already set, the next Update moves straight on to entry 11.
	/// </summary>
	private void animationSkip()
	{
		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_OP, true);
		Destroy(prefabOpAnimation[animationCount]);
		animationCount = 10;
		bWait = false;
		prefabOpAnimation[animationCount] = (GameObject)Instantiate(OpAnimation[animationCount], Vector3.zero, Quaternion.identity);
		prefabOpAnimation[animationCount].transform.parent = this.transform.parent;
		prefabOpAnimation[animationCount].transform.localScale = Vector3.one;
		showWallAd();
		showNoahBanner();						
	}

	public void btnYes_OnClick(){
		// Setting sceanLoaderStart makes onPressWall ignore further presses.
		SceneLoader.instance.SendMessage ("SwitchScene", "Dungeon");
		SceneLoader.instance.sceanLoaderStart = true;
	}

	public void btnNo_OnClick(){
		BattleResume resume = new BattleResume ();
		// Calls disableResume(true) before leaving for "MainMenu".
		resume.disableResume ( true );
		SceneLoader.instance.SendMessage ("SwitchScene", "MainMenu");
		SceneLoader.instance.sceanLoaderStart = true;
	}

	private void showWallAd()
	{
		if(Application.loadedLevelName == "Title")
		{
		}
	}

	private void showNoahBanner()
	{
		// Shows the looping top banner only in the "Title" scene; in other scenes it only logs.
		Debug.Log("ShowBannerView");
		Debug.Log ("------------------------------------------------------------------------------------------");
		Debug.Log ("------------------------------------------------------------------------------------------");
		if(Application.loadedLevelName == "Title")
		{
			NoahUnity.Noah.Instance.ShowBannerView(NoahUnity.Noah.BannerSize.TOP_BANNER, 0, 0);
			NoahUnity.Noah.Instance.SetBannerEffect(NoahUnity.Noah.BannerEffect.LOOP);
		}
		Debug.Log ("------------------------------------------------------------------------------------------");
		Debug.Log ("------------------------------------------------------------------------------------------");
	}

	/// <summary>
	/// Does nothing until every entry has played. Outside "Op", a scene switch already under way
	/// blocks it.
	/// </summary>
	public void onPressWall()
	{
		if (animationCount >= OpAnimation.Length) {
			if(Application.loadedLevelName == "Op")
			{
				if(!TopAnchor.activeSelf)
				{
					OptionPopUPBlackBG.SetActive(true);
					HelpDetailPopupPanel.SetActive(true);
					TweenAlphaAll tal = HelpDetailPopupPanel.GetComponent<TweenAlphaAll>();
					tal.PlayForward();
					tal.enabled = true;
				}
			}
			else
			{
				SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

				if (!SceneLoader.instance.sceanLoaderStart) {
					if( new BattleResume().checkResume() ){
						popupResume.SetActive(true);
						// In both branches the banner is closed.
						bWait = true;
						NoahUnity.Noah.Instance.CloseBanner();
					} else {
						SceneLoader.instance.SendMessage ("SwitchScene", "MainMenu");
						SceneLoader.instance.sceanLoaderStart = true;
						NoahUnity.Noah.Instance.CloseBanner();
					}
					// Clearing bTouch switches off the whole bTouch block in Update once a choice
					// is made.
					bTouch = false;
				}
			}
		}
	}
}
