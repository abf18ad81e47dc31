/// <summary>
/// The four awakening points of KakuseiStatus, indexes into StatusParameter's point arrays (each
/// of length MAX): fire raises ATK, water HP, ground the rarity and wind the skill level.
/// </summary>
public enum POINT_TYPE
{
	FLAME = 0,	// 炎
	WATER,		// 水
	GROUND,		// 土
	WIND,		// 風
	MAX
}
