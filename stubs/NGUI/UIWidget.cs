// Stands in for the UI library's UIWidget: a drawn element's state (colour, alpha, depth, size).
// Nothing is drawn; the values are held for the callers. Its Pivot kinds are named by the grid.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
	}

	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
