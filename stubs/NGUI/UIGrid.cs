// Stands in for the UI library's UIGrid: places its active children in cells of cellWidth by cellHeight,
// in rows (Horizontal) or columns (Vertical) of maxPerLine (0: one line), on Start and whenever
// repositionNow is set. The pivot says which corner of the whole grid sits at the origin.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool keepWithinPanel;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	/// The active children, in their order.
	List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			list.Add(t);
		}
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		if (list.Count == 0) return;

		int perLine = maxPerLine > 0 ? maxPerLine : list.Count;
		int lines = (list.Count + perLine - 1) / perLine;
		int cols = arrangement == Arrangement.Horizontal ? System.Math.Min(perLine, list.Count) : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : System.Math.Min(perLine, list.Count);

		// The cells' centres span (0, 0) to (right, -bottom); the pivot picks the point of that
		// span that lands on the grid's origin.
		float right = (cols - 1) * cellWidth;
		float bottom = (rows - 1) * cellHeight;
		float px = WidgetMath.PivotX(pivot);
		float py = WidgetMath.PivotY(pivot);
		float dx = right * px;
		float dy = -bottom * (1f - py);

		for (int i = 0; i < list.Count; ++i)
		{
			int along = i % perLine;
			int across = i / perLine;
			int col = arrangement == Arrangement.Horizontal ? along : across;
			int row = arrangement == Arrangement.Horizontal ? across : along;
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			t.localPosition = new Vector3(col * cellWidth - dx, -row * cellHeight - dy, pos.z);
		}
	}
}
