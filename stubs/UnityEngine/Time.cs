// Stands in for the engine's Time: a clock that Host.Step advances by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static float now;
		internal static int frames;

		public static float time { get { return now; } }
		public static float deltaTime { get { return Host.FrameStep; } }
		public static float realtimeSinceStartup { get { return now; } }
		public static int frameCount { get { return frames; } }

		internal static void Reset()
		{
			now = 0f;
			frames = 0;
		}

		internal static void Advance()
		{
			now += Host.FrameStep;
		}
	}
}
