using UnityEngine;

/// <summary>
/// Gesture input of the unit screens: a tap, a tap and hold, and a swipe left or right, read from
/// the mouse (which a touch also drives). Each frame the pointer is sampled into a CustomInput and
/// the gesture it completes is kept in state for that frame and the next (whichever order the
/// screens' Updates run in): Tap, TapAndHold, SwipeLeft and SwipeRight each answer true once for a
/// gesture, give its position and then clear the state. A gesture left unasked then (a screen
/// busy with a fade) is gone, as is one that a new press begins over.
/// </summary>
public class InputManager : MonoBehaviour, IGestureDetector
{
	public enum eState
	{
		None,
		Tap,
		TapAndHold,
		SwipeLeft,
		SwipeRight,
	}

	private static InputManager mInstance = null;
	public static InputManager Instance {
		get { return mInstance; }
	}

	public eState state = eState.None;

	// A press held this long without moving is a tap and hold (seconds).
	public float holdTime = 0.5f;
	// A press that moves less than this is a tap (pixels).
	public float tapDistance = 20f;
	// A release this far sideways from the press, more sideways than up or down, is a swipe (pixels).
	public float swipeDistance = 50f;

	private bool isPressed = false;
	private bool isHoldDone = false;
	private Vector3 downPosition = Vector3.zero;
	private float downTime = 0f;
	private Vector3 gesturePosition = Vector3.zero;
	private float gestureHoldTime = 0f;
	private int gestureFrame;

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
		float moveX = currentInput.position.x - downPosition.x;
		float moveY = currentInput.position.y - downPosition.y;
		float distance = Mathf.Sqrt(moveX * moveX + moveY * moveY);
		switch (currentInput.phase) {
		case CustomInput.ePhase.Began:
			state = eState.None;
			isPressed = true;
			isHoldDone = false;
			downPosition = currentInput.position;
			downTime = currentInput.time;
			break;

		case CustomInput.ePhase.Held:
			// 長押し
			if (!isHoldDone && currentInput.time - downTime >= holdTime && distance < tapDistance) {
				isHoldDone = true;
				SetGesture(eState.TapAndHold, currentInput.position, currentInput.time - downTime);
			}
			break;

		case CustomInput.ePhase.Ended:
			if (!isPressed) {
				break;
			}
			isPressed = false;
			if (Mathf.Abs(moveX) >= swipeDistance && Mathf.Abs(moveX) > Mathf.Abs(moveY)) {
				// スワイプ
				SetGesture(moveX > 0 ? eState.SwipeRight : eState.SwipeLeft, currentInput.position, 0f);
			} else if (!isHoldDone && distance < tapDistance) {
				// タップ
				SetGesture(eState.Tap, currentInput.position, 0f);
			}
			break;
		}
	}

	private void SetGesture(eState gesture, Vector3 position, float time)
	{
		state = gesture;
		gesturePosition = position;
		gestureHoldTime = time;
		gestureFrame = Time.frameCount;
	}

	private bool TakeGesture(eState gesture, ref Vector3 position)
	{
		if (state != gesture || Time.frameCount - gestureFrame > 1) {
			return false;
		}
		state = eState.None;
		position = gesturePosition;
		return true;
	}

	public bool Tap(ref Vector3 position)
	{
		return TakeGesture(eState.Tap, ref position);
	}

	/// <summary>
	/// holdTime receives how long the press had been held when it became a tap and hold.
	/// </summary>
	public bool TapAndHold(ref Vector3 position, ref float holdTime)
	{
		if (!TakeGesture(eState.TapAndHold, ref position)) {
			return false;
		}
		holdTime = gestureHoldTime;
		return true;
	}

	// 指が左へ
	public bool SwipeLeft(ref Vector3 position)
	{
		return TakeGesture(eState.SwipeLeft, ref position);
	}

	// 指が右へ
	public bool SwipeRight(ref Vector3 position)
	{
		return TakeGesture(eState.SwipeRight, ref position);
	}
}
