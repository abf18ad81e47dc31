// Stand-in for the engine's Input: one pointer, fed by the start program or a test, seen the way
// a phone gives it to the game, as mouse button 0 and as touch 0.
//
// Feeding: Input.SetMouse(position, down) sets where the pointer is (pixels, origin at the
// bottom left) and whether it is pressed. The next frame sees the change: GetMouseButtonDown(0)
// is true in the frame the press is first seen, GetMouseButtonUp(0) in the frame the release is,
// GetMouseButton(0) while it is held, and touch 0 goes Began, Moved/Stationary, Ended. A tap is
// SetMouse(p, true), Host.Step(), SetMouse(p, false), Host.Step(). A change that no frame looked
// at within one frame is taken as already over. ResetInputAxes lets go of everything.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		// What was fed, and the frame then.
		static Vector3 feedPosition;
		static bool feedDown;
		static int feedFrame = int.MinValue;

		// What the current frame sees, and what the frame before it saw.
		static int seenFrame = int.MinValue;
		static Vector3 position;
		static bool down;
		static Vector3 lastPosition;
		static bool wasDown;

		public static void SetMouse(Vector3 pointerPosition, bool pressed)
		{
			feedPosition = pointerPosition;
			feedDown = pressed;
			feedFrame = Time.frameCount;
		}

		public static void ResetInputAxes()
		{
			feedPosition = position = lastPosition = new Vector3(0f, 0f, 0f);
			feedDown = down = wasDown = false;
			feedFrame = seenFrame = int.MinValue;
		}

		// Takes the fed state into the current frame the first time the frame asks.
		static void See()
		{
			int frame = Time.frameCount;
			if (frame == seenFrame)
				return;
			if (frame < seenFrame)
			{
				// Time went back: a new world, nothing held over.
				seenFrame = int.MinValue;
				down = feedDown;
				position = feedPosition;
			}
			bool passed = feedFrame != int.MinValue && frame > feedFrame + 1;
			wasDown = passed ? feedDown : down;
			lastPosition = passed ? feedPosition : position;
			down = feedDown;
			position = feedPosition;
			seenFrame = frame;
		}

		public static Vector3 mousePosition
		{
			get
			{
				See();
				return position;
			}
		}

		public static bool GetMouseButton(int button)
		{
			See();
			return button == 0 && down;
		}

		public static bool GetMouseButtonDown(int button)
		{
			See();
			return button == 0 && down && !wasDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			See();
			return button == 0 && !down && wasDown;
		}

		// The finger counts from the frame it touches to the frame it lifts.
		public static int touchCount
		{
			get
			{
				See();
				return down || wasDown ? 1 : 0;
			}
		}

		public static Touch GetTouch(int index)
		{
			See();
			Touch touch = new Touch();
			if (index != 0 || !(down || wasDown))
				return touch;
			touch.position = new Vector2(position.x, position.y);
			touch.deltaPosition = new Vector2(position.x - lastPosition.x, position.y - lastPosition.y);
			touch.deltaTime = Time.deltaTime;
			touch.tapCount = 1;
			if (down && !wasDown)
				touch.phase = TouchPhase.Began;
			else if (!down)
				touch.phase = TouchPhase.Ended;
			else if (touch.deltaPosition.x != 0f || touch.deltaPosition.y != 0f)
				touch.phase = TouchPhase.Moved;
			else
				touch.phase = TouchPhase.Stationary;
			return touch;
		}

		public static Touch[] touches
		{
			get { return touchCount > 0 ? new Touch[] { GetTouch(0) } : new Touch[0]; }
		}
	}
}
