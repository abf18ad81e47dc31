/// <summary>
/// Server URLs that the raid quest screens post to.
/// </summary>
public class ApiURL {
	public const string REQUEST_BATTLE_UPDATE = SUJDefinition.URL_REQUEST_BATTLE_UPDATE;
	public const string REQUEST_RECEIVE = SUJDefinition.URL_REQUEST_RECEIVE;
	public const string FRIEND_UPDATE = SUJDefinition.URL_FRIEND_UPDATE;
	public const string ITEM_ACT_RECOVERY = SUJDefinition.URL_ITEM_ACT_RECOVERY;
}
