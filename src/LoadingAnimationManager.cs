/*
 * Done reaches the LoadingCardManager two levels up the hierarchy and calls FinishIntro on it.
 */
using UnityEngine;

public class LoadingAnimationManager : MonoBehaviour {

	public LoadingAnimationManager() {
	}
	
	// プレイアニメーションの終端で呼ばれる関数
	void Done(){
		LoadingCardManager loadingCardManager = transform.parent.parent.GetComponent<LoadingCardManager>();
		loadingCardManager.FinishIntro();
	}
}
