using UnityEngine;

/// <summary>
/// Tweens the alpha of every widget under this object, inactive ones included, from from to to,
/// so a whole popup fades in or out together.
/// </summary>
public class TweenAlphaAll : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float alpha = from + (to - from) * factor;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget widget in widgets)
		{
			widget.alpha = alpha;
		}
	}
}
