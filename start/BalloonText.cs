// The start's own print of a balloon's text: the engine stand-in draws nothing, so each time the
// label's text changes this logs it as `[balloon] LINE / LINE`, its blank lines left out (the
// tutorials' Label_Serif, whose lines TutorialManager sets).
using System;
using UnityEngine;

public class BalloonText : MonoBehaviour
{
	string shown;

	void LateUpdate()
	{
		string text = GetComponent<UILabel>().text;
		if (text == shown) return;
		shown = text;
		string[] lines = text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length > 0) {
			Debug.Log("[balloon] " + string.Join(" / ", lines));
		}
	}
}
