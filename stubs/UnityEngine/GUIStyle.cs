// Stand-in for the engine's GUIStyle and GUIStyleState: a style holds its values; nothing is
// drawn with it.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}
}
