// Stands in for the UI library's UIInput: a text field. Setting value runs onChange when the text
// changes; Submit runs onSubmit (the Enter key on a device). A test or the start types by
// setting value and submits by calling Submit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			if (label != null) label.text = v;
			EventDelegate.Execute(onChange);
		}
	}

	/// The older name of value.
	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
