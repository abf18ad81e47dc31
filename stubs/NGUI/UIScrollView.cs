// Stands in for the UI library's UIScrollView: the panel beside it is the scrolled view and the widgets
// under it are the content. A drag (from UIDragScrollView) moves the content with the pointer and,
// let go, calls onDragFinished; ResetPosition scrolls the content back to its start, its top-left
// corner on the clip region's top-left.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;

	/// A press stops the spring that is moving the view; the release ends the drag.
	public void Press(bool pressed)
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (pressed && spring != null) spring.enabled = false;
		if (!pressed && onDragFinished != null) onDragFinished();
	}

	/// Moves the content by delta, the clip region staying where it is.
	public void Drag(Vector2 delta)
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x + delta.x, pos.y + delta.y, pos.z);
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - delta.x, panel.clipOffset.y - delta.y);
	}

	/// Scrolls so that the content's top-left corner meets the clip region's.
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) return;

		float xMin, yMax;
		if (ContentTopLeft(panel, out xMin, out yMax))
		{
			Vector4 clip = panel.clipRange;
			float dx = (clip.x - clip.z * 0.5f) - xMin;
			float dy = (clip.y + clip.w * 0.5f) - yMax;
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(pos.x + dx, pos.y + dy, pos.z);
			Vector2 offset = panel.clipOffset;
			panel.clipOffset = new Vector2(offset.x - dx, offset.y - dy);
		}
	}

	/// Left and top edges of the active widgets under the view (centred on their positions),
	/// in the panel's space.
	bool ContentTopLeft(UIPanel panel, out float xMin, out float yMax)
	{
		xMin = float.MaxValue;
		yMax = float.MinValue;
		bool found = false;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget w in widgets)
		{
			if (w.transform == transform) continue;
			Vector3 p = WidgetMath.InSpaceOf(w.transform, panel.transform);
			float left = p.x - 0.5f * w.width;
			float top = p.y + 0.5f * w.height;
			if (left < xMin) xMin = left;
			if (top > yMax) yMax = top;
			found = true;
		}
		return found;
	}

	/// Keeps the view where it is after its content or clip region changed (a drag is not
	/// pulled back within the content's bounds).
	public void UpdatePosition()
	{
	}

	/// The bars do not follow drags here: they keep their values.
	public void UpdateScrollbars()
	{
	}
}
