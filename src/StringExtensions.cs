/// <summary>
/// "Path/{0}.unity3d".F(name): string.Format called on the format string.
/// </summary>
public static class StringExtensions
{
	public static string F(this string format, params object[] args)
	{
		return string.Format(format, args);
	}
}
