/*
 * Stretches the ranking background, the scroll view's clip area and its scroll bar by how far this
 * object's UIRoot manualHeight exceeds 960, once when the object starts.
 */
using UnityEngine;

/// <summary>
/// スクロール領域の大きさを画面の高さに合わせる
/// </summary>
public class SetScrollSize : MonoBehaviour {
	//スクロールパネル
	[SerializeField]
	private GameObject m_ScrollPanel;
	/// <summary>
	/// スクロールの高さを調整
	/// </summary>
	void setScrollSize() {
		Debug.Log("manualheight:" + this.transform.GetComponent<UIRoot>().manualHeight);
		int height = this.transform.GetComponent<UIRoot>().manualHeight;
		// From here on, height is the extra height beyond 960; it is negative on shorter screens,
		// which shrinks everything instead.
		height -= 960;
		GameObject BgPanel;
		UISprite BgSprite;
		Vector3 pos;
		/*背景*/
		BgPanel = this.transform.FindChild("Contents/GUIPanel/Top/Ranking_Bg2").gameObject;
		BgSprite = BgPanel.transform.GetComponent<UISprite>();
		// Bg2 grows by the extra height while Bg3 moves down by the same amount, so Bg3 stays at
		// Bg2's lower edge.
		BgSprite.height += height;
		BgPanel = this.transform.FindChild("Contents/GUIPanel/Top/Ranking_Bg3").gameObject;
		BgSprite = BgPanel.transform.GetComponent<UISprite>();
		pos = BgSprite.transform.localPosition;
		pos.y -= height;
		BgSprite.transform.localPosition = pos;
		/*スクロール領域*/
		UIPanel _ScrollPanel = m_ScrollPanel.transform.FindChild("Base/Scroll View").transform.GetComponent<UIPanel>();
		Vector4 _pos = _ScrollPanel.baseClipRegion;
		// baseClipRegion holds the centre in x and y and the size in z and w. Moving the centre
		// down by half while growing the height by the full amount keeps the top edge fixed: extra
		// 176 moves the centre down 88 and adds 176 to the height.
		_pos[1] -= (height/2);
		_pos[3] += height;
		_ScrollPanel.baseClipRegion = _pos;
		// The bottom cap of the scroll bar moves down, and the background and foreground grow, by
		// the same extra height, so the bar spans the taller clip area.
		BgPanel = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Background/sc_under1").gameObject;
		pos = BgPanel.transform.localPosition;
		pos.y -= height;
		BgPanel.transform.localPosition = pos;
		BgSprite = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Background").transform.GetComponent<UISprite>();
		BgSprite.height += height;
		BgSprite = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Foreground").transform.GetComponent<UISprite>();
		BgSprite.height += height;
	}

	// Use this for initialization
	void Start () {
		setScrollSize();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
