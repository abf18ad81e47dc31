// Stands in for the UI library's TweenRotation: tweens its object's local rotation between two sets of
// Euler angles (degrees), from to to.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
