/// <summary>
/// Definitions shared by the battle and its rewards.
/// </summary>
public class BattleDefinition
{
	/// <summary>
	/// Reward item types as the server sends them (f_item_type and item_type1..); the numbers are
	/// the ones that the reward icon switches of the quest screens use.
	/// </summary>
	public enum ITEM_TYPE
	{
		NON = 0,		// 何もなし
		UNIT,			// ユニット
		EQUIP,			// 装備(武器など)
		SUPPORTER,		// サポーター
		POINT,			// マスターポイント
		MEGA_POINT,		// メガレアポイント
		OTHER,			// 何かのアイテム(エッグなど)
		MONEY,			// ゴールドポイント
	}
}
