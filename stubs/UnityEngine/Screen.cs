// Stand-in for the engine's Screen, SleepTimeout and QualitySettings: values that are held and
// change nothing. The screen is 640 x 960 pixels (the game's reference size) until
// Screen.SetResolution sets another.
namespace UnityEngine
{
	public static class Screen
	{
		static int screenWidth = 640;
		static int screenHeight = 960;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}

		// SleepTimeout.NeverSleep, SleepTimeout.SystemSetting or seconds.
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}
}
