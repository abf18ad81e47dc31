using UnityEngine;

/// <summary>
/// Gesture input of the vertical banner scroll (ScrollManager): a swipe up or down, read from the
/// mouse like InputManager. A swipe is kept until SwipeUp or SwipeDown is asked for it, which
/// answers true once and gives the release position; a new press clears an unasked swipe.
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

	// A release this far up or down from the press, more up or down than sideways, is a swipe (pixels).
	public float swipeDistance = 50f;

	private bool isPressed = false;
	private Vector3 downPosition = Vector3.zero;
	private Vector3 gesturePosition = Vector3.zero;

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
		CustomInput.ePhase phase = CustomInput.ePhase.None;
		if (Input.GetMouseButtonDown(0)) {
			phase = CustomInput.ePhase.Began;
		} else if (Input.GetMouseButtonUp(0)) {
			phase = CustomInput.ePhase.Ended;
		} else if (isPressed) {
			phase = CustomInput.ePhase.Held;
		}
		Enqueue(new CustomInput(phase, Input.mousePosition, Time.time));
	}

	public void Enqueue(CustomInput currentInput)
	{
		if (currentInput.phase == CustomInput.ePhase.Began) {
			state = eState.None;
			isPressed = true;
			downPosition = currentInput.position;
		} else if (currentInput.phase == CustomInput.ePhase.Ended && isPressed) {
			isPressed = false;
			float moveX = currentInput.position.x - downPosition.x;
			float moveY = currentInput.position.y - downPosition.y;
			// Screen y grows upwards.
			if (Mathf.Abs(moveY) >= swipeDistance && Mathf.Abs(moveY) > Mathf.Abs(moveX)) {
				state = moveY > 0 ? eState.SwipeUp : eState.SwipeDown;
				gesturePosition = currentInput.position;
			}
		}
	}

	private bool TakeGesture(eState gesture, ref Vector3 position)
	{
		if (state != gesture) {
			return false;
		}
		state = eState.None;
		position = gesturePosition;
		return true;
	}

	public bool SwipeUp(ref Vector3 position)
	{
		return TakeGesture(eState.SwipeUp, ref position);
	}

	public bool SwipeDown(ref Vector3 position)
	{
		return TakeGesture(eState.SwipeDown, ref position);
	}
}
