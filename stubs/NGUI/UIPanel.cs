// Stands in for the UI library's UIPanel: a group of widgets with an alpha, a depth and a clip region
// (centre x, y and size z, w) shifted by clipOffset. Nothing is clipped or drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = new Vector2(0f, 0f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	/// The clip region where it is now: baseClipRegion moved by clipOffset.
	public Vector4 clipRange
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	/// Sets the clip region to centre (x, y) and size width by height.
	public void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x, y, width, height);
	}
}
