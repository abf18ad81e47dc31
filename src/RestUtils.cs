/// <summary>
/// Result codes of the game server as the callers of WwwUtility compare them.
/// </summary>
public class RestUtils {
	// 通信成功
	public const string RESP_CODE_OK = SUJDefinition.SUCCESS_CODE;
}
