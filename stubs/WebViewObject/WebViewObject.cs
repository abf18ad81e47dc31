// Stands in for the in-app web view plug-in (WebViewObject). There is no web view here: nothing is
// drawn and no page runs, so LoadURL only logs the page asked for, the other calls do nothing and
// the callback given to Init is never called.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public void Init(Action<string> cb)
	{
	}

	public void LoadURL(string url)
	{
		Debug.Log("[web view] " + url);
	}

	public void SetVisibility(bool visibility)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}
}
