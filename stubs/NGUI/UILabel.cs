// Stands in for the UI library's UILabel: a widget that holds a text.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
