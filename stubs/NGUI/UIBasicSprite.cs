// Stands in for the UI library's UIBasicSprite: the part of a sprite that holds how much of it is filled.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	/// Share of a filled sprite that shows, kept within 0..1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
