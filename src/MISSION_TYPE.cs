/// <summary>
/// Mission categories (m_missions.category) as the int that DataManager.GetMMissionList takes:
/// 1 daily, 2 normal and 3 genki, the same numbers as the mission screen's categories.
/// </summary>
public class MISSION_TYPE
{
	public const int DAIRY = 1;		// デイリー
	public const int NORMAL = 2;	// 通常
	public const int GENKI = 3;		// 元気
}
