// Stands in for the ad-tracking plug-in (GMOMarsPlugin). There is no tracking service here: the
// calls do nothing.
public static class GMOMarsPlugin
{
	public static void setConfig(string name, bool value)
	{
	}

	public static void track(string appId, string appSecret, string url)
	{
	}

	public static void doEvent(string appId, string appKey, string eventName)
	{
	}
}
