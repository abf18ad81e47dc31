// Stands in for the native clipboard bridge (ClipBoard). There is no device clipboard here:
// ExportString does nothing.
public static class ClipBoard
{
	public static void ExportString(string text)
	{
	}
}
