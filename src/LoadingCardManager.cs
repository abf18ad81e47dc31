/*
 * Shows loading cards by spawning an intro or outro prefab as a child of this object, or by
 * activating an existing static child. PlayIntro and PlayOutro set isPlaying and clear finished.
 * LateUpdate then sets finished once neither named child remains, and FinishIntro can also set it.
 * PlayOutro calls StopIntro first, so the intro is gone before the outro appears.
 */
using UnityEngine;

public class LoadingCardManager : MonoBehaviour {
	[SerializeField] GameObject mPrefabIntro;
	[SerializeField] GameObject mPrefabOutro;
	public bool isPlaying;
	public bool finished;

	public void PlayIntro ( bool isStatic = false ) {
		isPlaying = true;
		finished = false;

		Debug.Log("play intro:" + Application.loadedLevelName);

		if (isStatic == true) {
			transform.FindChild("Loading_outro_static").gameObject.SetActive(true);
		} else if (isStatic == false) {
			GameObject obj = (GameObject)Instantiate(mPrefabIntro);
			// LateUpdate and StopIntro look this instance up by this exact name, so the name must
			// match their lookups.
			obj.name = "Loadhing_intro";
			obj.transform.parent = this.gameObject.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
	}

	protected void LateUpdate () {
		if (isPlaying == true) {
			if ((transform.FindChild("Loadhing_outro") == null) &&
				(transform.FindChild("Loadhing_intro") == null)) {
				finished = true;
			}
		}

		// finished takes priority over isPlaying, so a FinishIntro call ends playback on the next
		// LateUpdate.
		if (finished == true) {
			isPlaying = false;
		}
	}

	public void FinishIntro () {
		Debug.Log ("FinishIntro : " + this.name);
		finished = true;
	}

	public void StopIntro () {
		Debug.Log("stop intro:" + Application.loadedLevelName);

		if (transform.FindChild ("Loading_outro_static")) {
			transform.FindChild("Loading_outro_static").gameObject.SetActive(false);
		}

		Transform tranform = this.gameObject.transform.FindChild("Loadhing_intro");
		if (tranform != null) {
			// Destroy only takes effect at the end of the frame, so deactivating first hides the
			// intro at once.
			tranform.gameObject.SetActive(false);
			Destroy(tranform.gameObject);
		}
	}

	public void PlayOutro () {
		isPlaying = true;
		finished = false;

		StopIntro();

		Debug.Log("play outro:" + Application.loadedLevelName);
		GameObject obj = (GameObject)Instantiate(mPrefabOutro);
		obj.name = "Loadhing_outro";
		obj.transform.parent = this.gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
	}

	public void SetStaticCards () {
	}
}
