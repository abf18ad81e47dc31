// Not a type of the UI library: the few helpers that the stand-in's own widgets
// share (src/ calls none of it).
using UnityEngine;

internal static class WidgetMath
{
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
