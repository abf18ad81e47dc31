using UnityEngine;

/// <summary>
/// Gesture input of the vertical gacha panel (ScrollManager): a drag up or down, read from the
/// mouse like InputManager. While the pointer is held more than swipeDistance up or down from where
/// it was pressed (more up or down than sideways), SwipeUp or SwipeDown answers true once a frame
/// and gives that offset from the press point, so the panel can follow the finger by the change
/// since the last answer. A press or a release clears it.
/// </summary>
public class InputManagerUpDown : MonoBehaviour, IGestureDetector
{
	private enum eState
	{
		None,
		SwipeUp,
		SwipeDown,
	}

	private static InputManagerUpDown mInstance = null;
	public static InputManagerUpDown Instance {
		get { return mInstance; }
	}

	private eState state = eState.None;

	// How far the pointer must move up or down from the press to be a swipe (pixels).
	public float swipeDistance = 20f;

	private bool isPressed = false;
	private Vector3 downPosition = Vector3.zero;
	private Vector3 gestureOffset = Vector3.zero;

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this) {
			mInstance = null;
		}
	}

	void Update()
	{
		Enqueue(CustomInput.Read(isPressed));
	}

	public void Enqueue(CustomInput currentInput)
	{
		switch (currentInput.phase) {
		case CustomInput.ePhase.Began:
			state = eState.None;
			isPressed = true;
			downPosition = currentInput.position;
			break;

		case CustomInput.ePhase.Held:
			float moveX = currentInput.position.x - downPosition.x;
			float moveY = currentInput.position.y - downPosition.y;
			state = eState.None;
			// Screen y grows upwards.
			if (Mathf.Abs(moveY) >= swipeDistance && Mathf.Abs(moveY) > Mathf.Abs(moveX)) {
				state = moveY > 0 ? eState.SwipeUp : eState.SwipeDown;
				gestureOffset = new Vector3(moveX, moveY, 0);
			}
			break;

		case CustomInput.ePhase.Ended:
			state = eState.None;
			isPressed = false;
			break;
		}
	}

	private bool TakeGesture(eState gesture, ref Vector3 offset)
	{
		if (state != gesture) {
			return false;
		}
		state = eState.None;
		offset = gestureOffset;
		return true;
	}

	// position receives the offset of the pointer from where it was pressed.
	public bool SwipeUp(ref Vector3 position)
	{
		return TakeGesture(eState.SwipeUp, ref position);
	}

	public bool SwipeDown(ref Vector3 position)
	{
		return TakeGesture(eState.SwipeDown, ref position);
	}
}
