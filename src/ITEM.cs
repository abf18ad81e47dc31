/// <summary>
/// Reward kinds; NONE is 0 so a default value means an empty slot.
/// </summary>
public class ITEM
{
	public enum TYPE
	{
		NONE = 0,		// 空
		UNIT,           // ユニット
        EQUIP,          // 装備
        FAIR_NAME,      // 称号
        MONEY,          // ゴールド
        GACHA,          // カード
        ITEM,           // アイテム
        CRYSTAL,        // ジェム
        EVENT_POINT,    // イベントポイント
	}
}
