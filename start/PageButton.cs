// The start's own paging of the leader pick in Op: a click on an arrow springs the scroll view
// one page (step, in x) on, as a swipe on the device would; OpManager reads the page from the
// scroll view's position.
using UnityEngine;

public class PageButton : MonoBehaviour
{
	public GameObject scrollView;
	public float step;

	void OnClick()
	{
		Vector3 p = scrollView.transform.localPosition;
		float page = (float)System.Math.Round((p.x + step) / 640f) * 640f;
		if (page > 0f || page < -1920f) return;
		SpringPanel.Begin(scrollView, new Vector3(page, p.y, p.z), 13f);
	}
}
