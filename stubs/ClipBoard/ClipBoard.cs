// Stands in for the native clipboard bridge (ClipBoard). There is no device clipboard here:
// ExportString logs the text it is given, in one line, through the engine's Debug.Log.
public static class ClipBoard
{
	public static void ExportString(string text)
	{
		UnityEngine.Debug.Log("ClipBoard: " + text);
	}
}
