// Stands in for the UI library's UICamera: the camera that turns touches into OnClick/OnPress messages.
// Here a test or the start sends those messages itself (GameObject.SendMessage("OnClick")) and
// may set the touch position and camera that the handlers read.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// The camera of the touch being handled.
	public static Camera currentCamera;

	/// Screen position of the last touch.
	public static Vector2 lastTouchPosition = new Vector2(0f, 0f);
}
