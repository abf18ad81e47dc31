// Stands in for the native clipboard bridge (ClipBoard). There is no device clipboard here:
// ExportString logs the text it is given.
using UnityEngine;

public static class ClipBoard
{
	public static void ExportString(string text)
	{
		Debug.Log("[clipboard] " + text);
	}
}
