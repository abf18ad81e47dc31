/// <summary>
/// Server URLs and dungeon start result codes used by the dungeon select screen.
/// </summary>
public class Common {
	// URL
	public const string URL_AF_DUNGEON_COMPANION = SUJDefinition.URL_DUNGEON_COMPANION;
	/// <summary>
	/// Holds the same SUJDefinition value as ApiURL.ITEM_ACT_RECOVERY, so the dungeon select screen
	/// and the raid screens use one item recovery URL.
	/// </summary>
	public const string URL_AF_ITEM_ACT_RECOVERY = SUJDefinition.URL_ITEM_ACT_RECOVERY;

	// ダンジョン開始の結果コード
	public const string RESPONSE_CODE_OVER_DUNGEON_CLOSE = SUJDefinition.ERROR_CODE_EVENT_NONE_OPEN;		// イベント開催していない
	public const string RESPONSE_CODE_OVER_UNIT_EXIST_MAX = SUJDefinition.ERROR_CODE_MAX_UNIT_RARE2_OVER;	// ユニットのレア度2オーバー
	public const string RESPONSE_CODE_OVER_EQUIP_EXIST_MAX = SUJDefinition.ERROR_CODE_MAX_EQUIP_RARE2_OVER;	// 装備のレア度2オーバー
	/// <summary>
	/// Rarities 3 to 5 follow the rarity 2 pair above: each rarity has one unit code and one
	/// equipment code, both taken as they are from SUJDefinition and held as strings.
	/// </summary>
	public const string RESPONSE_CODE_OVER_RARE_UNIT_3 = SUJDefinition.ERROR_CODE_MAX_UNIT_RARE3_OVER;
	public const string RESPONSE_CODE_OVER_RARE_EQUIP_3 = SUJDefinition.ERROR_CODE_MAX_EQUIP_RARE3_OVER;
	public const string RESPONSE_CODE_OVER_RARE_UNIT_4 = SUJDefinition.ERROR_CODE_MAX_UNIT_RARE4_OVER;
	public const string RESPONSE_CODE_OVER_RARE_EQUIP_4 = SUJDefinition.ERROR_CODE_MAX_EQUIP_RARE4_OVER;
	public const string RESPONSE_CODE_OVER_RARE_UNIT_5 = SUJDefinition.ERROR_CODE_MAX_UNIT_RARE5_OVER;
	public const string RESPONSE_CODE_OVER_RARE_EQUIP_5 = SUJDefinition.ERROR_CODE_MAX_EQUIP_RARE5_OVER;
}
