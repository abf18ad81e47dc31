using UnityEngine;

public class DeviceResolutionType
{
	public const int hdpi = 1;
    public const int xhdpi = 2;
    public const int iPhone5 = 3;
    public const int iPhone4s = 4;
    public const int inch7 = 5;
    public const int inch10 = 6;

}

public class DeviceTool
{

    /// <summary>
    /// 実行中の解像度を返す
    /// </summary>
    /// <returns></returns>
    public static int GetResolutionType()
    {
        if (Screen.width < 480)
        {
        	return DeviceResolutionType.hdpi;
        }
        else if (Screen.width < 640)
        {
        	return DeviceResolutionType.xhdpi;
        }
        else if (Screen.width < 720)
        {
            return DeviceResolutionType.inch7;
        }
        else
        {
            return DeviceResolutionType.inch10;
        }
    }

    public static string GetResolutionName()
    {
        string ret = string.Empty;
        switch (GetResolutionType())
        {
             case DeviceResolutionType.hdpi:
                ret = ret = "hdpi";
                break;
            case DeviceResolutionType.xhdpi:
                ret = ret = "xhdpi";
                break;
            case DeviceResolutionType.inch7:
                ret = ret = "7inch";
                break;
            case DeviceResolutionType.inch10:
                ret = ret = "10inch";
                break;
            case DeviceResolutionType.iPhone4s:
                ret = ret = "iPhone4s";
                break;
            case DeviceResolutionType.iPhone5:
                ret = ret = "iPhone5";
                break;
        }

        return ret;
    }
	public static string GetPlatformName() {
	#if (UNITY_ANDROID)
        return "Android";
	#elif (UNITY_IPHONE)
        if (GetResolutionType() == DeviceResolutionType.xhdpi)
        {
            return "iPhone5";
        }
        else
        {
            return "iPhone4s";
        }
#else
        return string.Empty;
#endif
    }
}
