using UnityEngine;

/// <summary>
/// Tweens the colour of every widget under this object, inactive ones included, from from to to,
/// so a whole dialogue changes colour (or fades, through alpha) together.
/// </summary>
public class TweenColorAll : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Color color = Color.Lerp(from, to, factor);
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget widget in widgets)
		{
			widget.color = color;
		}
	}
}
