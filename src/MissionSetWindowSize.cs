/*
 * Stretches the mission window to fit the UIRoot's manual height, once at Start. The difference
 * from 960 is added to the heights of the middle sprite and both scroll bar sprites. The lower
 * window parts and the bottom scroll cap move down by the same amount. The clip region grows by it
 * too, with its centre moving down by half. For example, a height of 1136 gives 176: heights grow
 * by 176, pieces move down 176, and the clip centre shifts 88.
 */
using UnityEngine;

public class MissionSetWindowSize : MonoBehaviour {
	[SerializeField]
	private GameObject m_ScrollPanel;
	// Use this for initialization
	void Start () {
		setScrollSize ();
	}
	
	private void setScrollSize () {		
		Debug.Log ("manualheight:" + this.transform.GetComponent<UIRoot>().manualHeight);
		int size = this.transform.GetComponent<UIRoot>().manualHeight;
		// A manual height under 960 gives a negative size, which shrinks and raises the same parts
		// in the same way.
		size -= 960;
		
		GameObject obj;
		UISprite sprite;
		
		obj = this.transform.FindChild("Contents/GUIPanel/Top/Window_Middle").gameObject;
		sprite = obj.transform.GetComponent<UISprite>();
		sprite.height += size;
		
		obj = this.transform.FindChild("Contents/GUIPanel/Top/Window_Under_1").gameObject;
		sprite = obj.transform.GetComponent<UISprite>();
		Vector3 pos = sprite.transform.localPosition;
		pos.y -= size;
		sprite.transform.localPosition = pos;
		
		obj = this.transform.FindChild ("Contents/GUIPanel/Top/Window_Under_2").gameObject;
		sprite = obj.transform.GetComponent<UISprite>();
		pos = sprite.transform.localPosition;
		pos.y -= size;
		sprite.transform.localPosition = pos;
		
		UIPanel panel = m_ScrollPanel.transform.FindChild("Base/Scroll View").transform.GetComponent<UIPanel>();
		Vector4 clipRegion = panel.baseClipRegion;
		// baseClipRegion is centre x, centre y, width and height; size/2 is integer division, so
		// an odd size such as 177 moves the centre by 88 while the height grows by 177.
		clipRegion[1] -= size/2;
		clipRegion[3] += size;
		panel.baseClipRegion = clipRegion;
		
		obj = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Background/sc_under1").gameObject;
		pos = obj.transform.localPosition;
		pos.y -= size;
		obj.transform.localPosition = pos;
		
		sprite = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Background").transform.GetComponent<UISprite>();
		sprite.height += size;
		
		sprite = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Foreground").transform.GetComponent<UISprite>();
		sprite.height += size;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
