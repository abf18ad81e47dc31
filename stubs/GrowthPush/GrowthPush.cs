// Stands in for the push-notification plug-in (GrowthPush). There is no push service here: the
// calls do nothing.
public static class GrowthPush
{
	public enum Environment { Debug, Production }

	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId)
	{
	}

	public static void TrackEvent(string name)
	{
	}

	public static void SetDeviceTags()
	{
	}

	public static void ClearBadge()
	{
	}
}
