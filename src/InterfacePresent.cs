/*
 * Back handler: unless SceneLoader is already loading, it plays the cancel sound and switches the
 * sub scene to HomeMenu.
 */
using UnityEngine;

public class InterfacePresent : MonoBehaviour {
	private void onPressBack()
	{
		if (SceneLoader.instance.sceanLoaderStart == false) 
		{
			SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);
			SceneLoader.instance.SendMessage("SwitchSubScene", "HomeMenu");
		}
	}

	
	private void Start () {
	}
	
	
	private void Update () {
	}
}
