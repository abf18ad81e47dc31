// Stands in for the UI library's UICenterOnChild: centres the scrolled panel above it on one of this
// object's children, with a SpringPanel, and names that child centeredObject. Recenter picks
// the active child nearest to the middle of the clip region; it runs on Start and at the end of
// each drag of the panel's scroll view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start()
	{
		UIPanel panel = WidgetMath.FindPanel(transform);
		UIScrollView view = panel != null ? panel.GetComponent<UIScrollView>() : null;
		if (view != null) view.onDragFinished = Recenter;
		Recenter();
	}

	/// How far t is from the middle of the panel's clip region, in the panel's space.
	static Vector3 FromMiddle(UIPanel panel, Transform t)
	{
		Vector4 clip = panel.clipRange;
		Vector3 pos = WidgetMath.InSpaceOf(t, panel.transform);
		return new Vector3(pos.x - clip.x, pos.y - clip.y, 0f);
	}

	public void Recenter()
	{
		UIPanel panel = WidgetMath.FindPanel(transform);
		if (panel == null) return;

		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector3 d = FromMiddle(panel, t);
			float dist = d.x * d.x + d.y * d.y;
			if (dist < best)
			{
				best = dist;
				closest = t;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	/// Springs the panel so that target comes to the middle of its clip region.
	public void CenterOn(Transform target)
	{
		UIPanel panel = WidgetMath.FindPanel(transform);
		if (panel == null) return;

		mCenteredObject = target.gameObject;
		Vector3 d = FromMiddle(panel, target);
		Vector3 from = panel.transform.localPosition;
		SpringPanel.Begin(panel.gameObject, new Vector3(from.x - d.x, from.y - d.y, from.z), 8f);

		if (onCenter != null) onCenter(mCenteredObject);
	}
}
