// Stand-in for the engine's Input: one pointer, fed by the start program or a test, seen the way
// a phone gives it to the game, as mouse button 0.
//
// Feeding: Input.SetMouse(position, down) sets where the pointer is (pixels, origin at the
// bottom left) and whether it is pressed. The next frame sees the change: GetMouseButtonDown(0)
// is true in the frame the press is first seen, GetMouseButtonUp(0) in the frame the release is.
// A tap is SetMouse(p, true), Host.Step(), SetMouse(p, false), Host.Step(). A change that no frame
// looked at within one frame is taken as already over. ResetInputAxes lets go of everything.
namespace UnityEngine
{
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
		static bool wasDown;

		public static void SetMouse(Vector3 pointerPosition, bool pressed)
		{
			feedPosition = pointerPosition;
			feedDown = pressed;
			feedFrame = Time.frameCount;
		}

		public static void ResetInputAxes()
		{
			feedPosition = position = new Vector3(0f, 0f, 0f);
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
	}
}
