/*
 * Plays the opening BGM on start, and a background click plays a click sound and asks for the
 * MainMenu scene.
 */
using UnityEngine;

public class InterFaceTitle : MonoBehaviour {

void OnClickBG(){
    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
	// The flag keeps repeated clicks from requesting the scene switch twice.
	if(!SceneLoader.instance.sceanLoaderStart) { 
		SceneLoader.instance.SendMessage("SwitchScene", "MainMenu"); 
		SceneLoader.instance.sceanLoaderStart = true;
	}
}

	void Update () {


		
	}
	
	void Start () {

		//BGMの最初
		SoundManager.Instance.PlayBGM(BGM_NUM.BGM_OP, true);

	}
}
