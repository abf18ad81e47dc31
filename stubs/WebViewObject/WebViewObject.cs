// Stands in for the in-app web view plug-in (WebViewObject). Nothing is drawn: the component
// keeps the page address, visibility and margins it is given, and a message from the page
// (PageMessage, called by a test or the start in place of the page's script) goes to the
// callback given to Init.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int[] Margins { get; private set; }

	public void Init(Action<string> cb = null)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void PageMessage(string message)
	{
		if (callback != null) {
			callback(message);
		}
	}
}
