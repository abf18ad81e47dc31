// Stands in for the UI library's UIScrollBar: a progress bar whose value is the scroll position and
// barSize the visible share of the content (both 0..1).
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
	float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
