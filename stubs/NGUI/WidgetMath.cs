// Not a type of the UI library: the few helpers that the stand-in's own widgets
// share (src/ calls none of it).
using UnityEngine;

internal static class WidgetMath
{
	/// 0 at the left, 0.5 at the centre, 1 at the right.
	internal static float PivotX(UIWidget.Pivot p)
	{
		switch (p)
		{
			case UIWidget.Pivot.TopLeft: case UIWidget.Pivot.Left: case UIWidget.Pivot.BottomLeft: return 0f;
			case UIWidget.Pivot.TopRight: case UIWidget.Pivot.Right: case UIWidget.Pivot.BottomRight: return 1f;
			default: return 0.5f;
		}
	}

	/// 0 at the bottom, 0.5 at the centre, 1 at the top.
	internal static float PivotY(UIWidget.Pivot p)
	{
		switch (p)
		{
			case UIWidget.Pivot.TopLeft: case UIWidget.Pivot.Top: case UIWidget.Pivot.TopRight: return 1f;
			case UIWidget.Pivot.BottomLeft: case UIWidget.Pivot.Bottom: case UIWidget.Pivot.BottomRight: return 0f;
			default: return 0.5f;
		}
	}

	/// Position of t in the space of its ancestor root (local positions and scales on the way up).
	internal static Vector3 InSpaceOf(Transform t, Transform root)
	{
		Vector3 pos = t.localPosition;
		for (Transform p = t.parent; p != null && p != root; p = p.parent)
		{
			Vector3 s = p.localScale;
			Vector3 o = p.localPosition;
			pos = new Vector3(o.x + s.x * pos.x, o.y + s.y * pos.y, o.z + s.z * pos.z);
		}
		return pos;
	}

	/// The panel on t or on the nearest of its parents, or null.
	internal static UIPanel FindPanel(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null) return panel;
		}
		return null;
	}
}
