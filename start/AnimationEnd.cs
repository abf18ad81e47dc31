// The start's own stand-in for the closing event of an animation clip: the engine stand-in plays
// no animations, so once the clip's length has passed this sends the event's method to its object
// (InterFaceLogo.FinishFadeIn, LoadingAnimationManager.Done, SpriteAnimataionManager.Delete and
// endOpAnimation), once.
using UnityEngine;

public class AnimationEnd : MonoBehaviour
{
	public string method;
	public float length;

	float played;
	bool done;

	void Update()
	{
		if (done) return;
		played += Time.deltaTime;
		if (played >= length) {
			done = true;
			gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
