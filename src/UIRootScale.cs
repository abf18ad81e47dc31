/*
 * On start, sets the sibling UIRoot to constrained scaling and, on screens taller than the
 * manualWidth:manualHeight aspect, raises its design height so the full design width stays
 * visible.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour
{
	private UIRoot uiRoot_ = null;

	public int manualWidth = 640;
	public int manualHeight = 960;

	public float ratio
	{
		get
		{
			if (!uiRoot_)
				return 1.0f;

			// 界面适配，会影响图片的大小位置
			return (float)Screen.height / uiRoot_.manualHeight;
		}
	}

	void Awake()
	{
		uiRoot_ = GetComponent<UIRoot>();
	}

	void Start()
	{
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0)
			return;

		int refHeight = this.manualHeight;
		// For example, a 640x960 design on a 1080x2340 screen gives ratio ≈ 1.444 and refHeight
		// 1386.
		float ratio = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
		if(ratio > 1.0f)
		{
			refHeight = (int)(refHeight * ratio);
		}

		if (uiRoot_.scalingStyle != UIRoot.Scaling.Constrained)
			uiRoot_.scalingStyle = UIRoot.Scaling.Constrained;

		if (uiRoot_.manualHeight != refHeight)
			uiRoot_.manualHeight = refHeight;

		// Widening the height limits keeps them from clamping refHeight.
		if (uiRoot_.minimumHeight > 1)
			uiRoot_.minimumHeight = 1;

		if (uiRoot_.maximumHeight < int.MaxValue)
			uiRoot_.maximumHeight = int.MaxValue;
	}
}
