// Stands in for the native clipboard bridge (ClipBoard). The clipboard is this process's own:
// ExportString puts the text there and Text reads it back.
public static class ClipBoard
{
	public static string Text { get; private set; }

	public static void ExportString(string text)
	{
		Text = text;
	}
}
