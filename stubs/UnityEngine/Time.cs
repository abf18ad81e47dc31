// Stands in for the engine's Time: a clock that Host.Step advances by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static float now;
		internal static float unscaledNow;
		internal static int frames;

		public static float timeScale = 1f;

		public static float time { get { return now; } }
		public static float deltaTime { get { return Host.FrameStep * timeScale; } }
		public static float unscaledDeltaTime { get { return Host.FrameStep; } }
		public static float unscaledTime { get { return unscaledNow; } }
		public static float realtimeSinceStartup { get { return unscaledNow; } }
		public static float timeSinceLevelLoad { get { return now - Application.levelLoadTime; } }
		public static int frameCount { get { return frames; } }

		internal static void Reset()
		{
			now = 0f;
			unscaledNow = 0f;
			frames = 0;
			timeScale = 1f;
		}

		internal static void Advance()
		{
			now += Host.FrameStep * timeScale;
			unscaledNow += Host.FrameStep;
		}
	}
}
