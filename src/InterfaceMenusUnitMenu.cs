/*
 * Drives the unit menu hub, where each button sends SceneLoader a "SwitchSubScene" message with a
 * target name unless a load is already running. Start plays the unit BGM, decides whether to show
 * the tutorial and the training campaign banner, and resets the frame delay. Update then steps
 * through ManagerStatus, one state per frame: Open closes the loading screen, Play starts the
 * intro tweens and the greeting voice, and None stops further work.
 */
using UnityEngine;

public class InterfaceMenusUnitMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Tutorial;
	
	[SerializeField]
	private GameObject UnitMenuBg;
	
	[SerializeField]
	private GameObject CharacterSprite;

	[SerializeField]
	private GameObject CharacterCommentBg;

	[SerializeField]
	private GameObject TrainingCampaign;

	[SerializeField]
	private GameObject ButtonList;

	/// <summary>
	/// Both flags are set in Start and read once, in the Play step of Update, to choose the voice.
	/// </summary>
	private bool isTutorial;
	private bool isCampaign;

	private ManagerStatus myStatus;
	/// <summary>
	/// Frame delay counted down by Update; while it stays above zero, Update returns early.
	/// </summary>
	private int wait;

	private void OnClickButtonEdit()
	{
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitEdit");
		}
	}

	private void OnClickButtonTraining()
	{
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
		}
	}

	private void OnClickButtonLimitBreak()
	{
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitLimitBreak");
		}
	}

	private void OnClickButtonSell()
	{
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitSell");
		}
	}

	private void OnClickButtonList()
	{
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitList");
		}
	}
	
	private void OnClickButtonBack()
	{
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
			SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
	}

	private bool viewCampaign()
	{
		int camp_value;
		// When the mix-up campaign is open, the banner shows its multiplier. For example,
		// camp_value 2 gives "経験値2倍".
		if (Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MIX_UP, out camp_value)){
			TrainingCampaign.SetActive(true);
			TrainingCampaign.transform.FindChild("GameObject/Label").GetComponent<UILabel>().text = string.Format("経験値{0}倍",camp_value);
			return true;
		} else {
			TrainingCampaign.SetActive(false);
			return false;
		}
	}
	
	private void Start()
	{
		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_UNIT, true);

		// チュートリアルで一度開いた場合はチュートリアルポップアップを表示しない
		t_tutorials lTable = new TTutorial().getDataByType(3);
		// When the tutorial popup is shown, the header/footer and ButtonList are hidden, and the
		// Play step later skips the greeting voice.
		if (lTable == null)
		{
			GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter(false);
			m_Tutorial.SetActive(true);
			isTutorial = true;
			ButtonList.SetActive(false);
		}
		else
		{
			isTutorial = false;
		}

		isCampaign = viewCampaign();

		// ロード画面が完了するまで処理を停止
		wait = 0;
	}
	
	// Update is called once per frame
	private void Update()
	{
		// ロード画面が完了するまで処理を停止
		if (wait-- > 0)
		{
			return;
		}

		// With wait at 0, the check above fails on the first frame and wait drops to -1, so the
		// states advance at once. A wait of 2 would skip two frames first.
		if (myStatus == ManagerStatus.Init)
		{
			myStatus = ManagerStatus.Open;
		}
		else if (myStatus == ManagerStatus.Open)
		{
			myStatus = ManagerStatus.Play;
			// ローディング画面を閉じる
			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
		}
		else if (myStatus == ManagerStatus.Play)
		{
			UnitMenuBg.transform.GetComponent<TweenScale>().enabled           = true;
			CharacterSprite.transform.GetComponent<TweenPosition>().enabled   = true;
			CharacterSprite.transform.GetComponent<TweenAlpha>().enabled      = true;
			CharacterCommentBg.transform.GetComponent<TweenScale>().enabled   = true;

			// チュートリアルの場合はそのままにする
			if (isTutorial == false)
			{
				// キャンペーン中は専用のセリフにする
				if (isCampaign == true)
				{
					SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_UNIT_2);
				}
				else
				{
					SoundManager.Instance.PlayVOICE(VOICE_NUM.SE_UNIT_1);
				}
			}

			myStatus = ManagerStatus.None;
		}
	}

	/// <summary>
	/// Init is 0, the enum's default value, so myStatus starts the sequence at Init without any
	/// assignment.
	/// </summary>
	private enum ManagerStatus
	{
		Init = 0,
		Open,
		Play,
		None
	}
}
