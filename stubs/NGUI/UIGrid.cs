// Stands in for the UI library's UIGrid: places its active children in one line of cells, cellWidth
// apart (Horizontal) or cellHeight apart going down (Vertical), the first at the origin (the
// top-left pivot), on Start and whenever repositionNow is set.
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

	void Reposition()
	{
		repositionNow = false;
		int cell = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.Horizontal) t.localPosition = new Vector3(cell * cellWidth, 0f, pos.z);
			else t.localPosition = new Vector3(0f, -cell * cellHeight, pos.z);
			++cell;
		}
	}
}
