// Stand-in for the engine's Screen, SleepTimeout and QualitySettings: values that are held and
// change nothing. The screen is 640 x 960 pixels (the game's reference size).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 640; }
		}

		public static int height
		{
			get { return 960; }
		}

		// SleepTimeout.NeverSleep, SleepTimeout.SystemSetting or seconds.
		public static int sleepTimeout = SleepTimeout.SystemSetting;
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
