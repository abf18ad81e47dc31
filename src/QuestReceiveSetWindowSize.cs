/*
 * Stretches a window and its scroll list to the UI root's manual height. Start replaces Root with
 * the scene's "UI Root" object and calls setScrollSize once. That method takes the difference
 * between the root's manualHeight and 960. It grows the middle and top-2 window sprites by that
 * difference and moves the two under sprites down by it. It then extends the scroll view's clip
 * region and scroll bar by the same amount.
 */
using UnityEngine;

public class QuestReceiveSetWindowSize : MonoBehaviour {

	[SerializeField]GameObject Root;
	[SerializeField]GameObject m_ScrollPanel;

	// Use this for initialization
	void Start () {
		// Any Root assigned in the inspector is overwritten here, so setScrollSize always reads
		// the object found in the scene.
		Root = GameObject.Find("UI Root");
		setScrollSize();
	}
	
	// Update is called once per frame
	void Update () {

	}

	void setScrollSize(){
		int Height = Root.transform.GetComponent<UIRoot>().manualHeight;
		// Height becomes the extra height over 960, e.g. a manualHeight of 1136 gives 176, while a
		// smaller root gives a negative value that shrinks the sprites and moves the under parts
		// up.
		Height -= 960;
		GameObject sprite = this.transform.FindChild("Window_Middle").gameObject;
		UISprite sprite_sp = sprite.transform.GetComponent<UISprite>();
		sprite_sp.height += Height;
		sprite = this.transform.FindChild("Window_Top_2").gameObject;
		sprite_sp = sprite.transform.GetComponent<UISprite>();
		sprite_sp.height += Height;
		sprite = this.transform.FindChild("Window_Under_1").gameObject;
		sprite_sp = sprite.transform.GetComponent<UISprite>();
		Vector3 pos = sprite_sp.transform.localPosition;
		pos.y -= Height;
		sprite_sp.transform.localPosition = pos;
		sprite = this.transform.FindChild("Window_Under_2").gameObject;
		sprite_sp = sprite.transform.GetComponent<UISprite>();
		pos = sprite_sp.transform.localPosition;
		pos.y -= Height;
		sprite_sp.transform.localPosition = pos;
		UIPanel panel = m_ScrollPanel.transform.FindChild("Base/Scroll View").transform.GetComponent<UIPanel>();
		Vector4 cr = panel.baseClipRegion;
		// NGUI's clip region is (center x, center y, width, height): lowering the center by half
		// the extra height while adding all of it keeps the top edge fixed, e.g. 176 moves the
		// center down 88 and extends the height by 176; integer division drops the half pixel on
		// odd values.
		cr [1] -= Height/2;
		cr [3] += Height;
		panel.baseClipRegion = cr;
		GameObject scroll_Under = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Background/sc_under1").gameObject;
		pos = scroll_Under.transform.localPosition;
		pos.y -= Height;
		scroll_Under.transform.localPosition = pos;
		sprite_sp = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Background").transform.GetComponent<UISprite>();
		sprite_sp.height += Height;
		sprite_sp = m_ScrollPanel.transform.FindChild("Base/Scroll Bar/Foreground").transform.GetComponent<UISprite>();
		sprite_sp.height += Height;
	}
}
