// Stands in for the UI library's UIScrollBar: value is the scroll position and barSize the visible
// share of the content (both 0..1). Nothing is drawn: the values are held.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public float value = 1f;
	public float barSize = 1f;
}
