/*
 * Lays out a scrolling window that stretches by however much the screen's manualHeight exceeds
 * 960, and switches its two top tabs. Start runs the layout first and then attaches a vertical
 * grid of 606 by 140 cells to the scroll view. winType must be set before Start, because a nonzero
 * value raises the window by 140 units.
 */
using UnityEngine;

public class QBWindow : MonoBehaviour
{
	public int winType;

	protected void Start()
	{
		setWindowPanel();

		Utility.AttachUIGrid(Utility.Find(gameObject, "Mid/ScrollView"), new Vector2(606.0f, 140.0f), UIGrid.Arrangement.Vertical, "../ScrollBar");
	}

	public void setButtonClick(EventDelegate.Callback clickClose)
	{
		EventDelegate.Set(transform.Find("Under/ButtonClose").GetComponent<UIEventTrigger>().onClick, clickClose);
	}

	public void setButtonClick(EventDelegate.Callback clickClose, EventDelegate.Callback clickUser, EventDelegate.Callback clickLog)
	{
		EventDelegate.Set(transform.Find("Under/ButtonClose").GetComponent<UIEventTrigger>().onClick, clickClose);
		EventDelegate.Set(transform.Find("Top/ButtonUser").GetComponent<UIEventTrigger>().onClick, clickUser);
		EventDelegate.Set(transform.Find("Top/ButtonLog").GetComponent<UIEventTrigger>().onClick, clickLog);
	}

	public void setWinType(int type)
	{
		winType = type;

		// Type 0 leaves the tabs as they are. For 1 or 2, the active tab gets its on sprite and
		// loses its collider, so only the other tab can be pressed.
		if (type != 0)
		{
			bool[] flg =
			{
				winType == 1,
				winType == 2
			};
			GameObject button;

			button = Utility.Find(gameObject, "Top/ButtonUser");
			Utility.SetSprite(button, null, string.Format("partyinfo_btn_{0}-hd", flg[0] ? "on" : "off"));
			Utility.SetBoxColliderEnabled(button, flg[1]);

			button = Utility.Find(gameObject, "Top/ButtonLog");
			Utility.SetSprite(button, null, string.Format("bt_log_btn_{0}-hd", flg[1] ? "on" : "off"));
			Utility.SetBoxColliderEnabled(button, flg[0]);
		}
	}

	private void setWindowPanel()
	{
		// For example, manualHeight 1136 gives a shift_y of 176. A nonzero winType then puts the
		// window at y = 240 + 140 + 88 = 468, and the parts below move or stretch by 176. Integer
		// division drops the half unit on odd shifts.
		int shift_y = transform.root.GetComponent<UIRoot>().manualHeight - 960;

		Transform root = transform;

		root.localPosition = new Vector3(0.0f, 240 + (winType == 0 ? 0 : 140) + shift_y / 2);
		root.Find("Under").localPosition -= new Vector3(0.0f, shift_y);

		Transform mid = root.Find("Mid");

		UISprite sprite = mid.Find("Mid").GetComponent<UISprite>();
		sprite.height += shift_y;
		UISpriteData data = sprite.GetAtlasSprite();
		data.borderTop = 1;
		data.borderBottom = 1;

		UIPanel panel = mid.Find("ScrollView").GetComponent<UIPanel>();
		// The clip centre moves down by half the shift while the height grows by the whole shift,
		// so the top edge stays in place.
		panel.baseClipRegion += new Vector4(0.0f, -shift_y / 2, 0.0f, shift_y);

		Transform bar = mid.Find("ScrollBar");
		bar.Find("Background/sc_base").GetComponent<UISprite>().height += shift_y;
		bar.Find("Background/sc_under").localPosition -= new Vector3(0.0f, shift_y);

		bar = bar.Find("Foreground");
		bar.localPosition -= new Vector3(0.0f, shift_y / 2);
		bar.GetComponent<UISprite>().height += shift_y;
	}
}
