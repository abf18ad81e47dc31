/// <summary>
/// Builds a stage from the current row. The map type decides which monster-group column is read and
/// which of mission, advice_hp and point are filled; the rest stay at 0.
/// </summary>
public class m_stages
{
	public m_stages(Dungeon.MAP_TYPE type, SQLiteQuery qr)
	{
		id						= qr.GetInteger("id");
		name					= qr.GetString("name");
		act						= qr.GetInteger("act");
		battle_count			= qr.GetInteger("battle_count");
		rare_monster_id			= qr.GetInteger("rare_m_monster_id");
		// Read as a double and narrowed to float.
		rare_appear_rate		= (float)qr.GetDouble("rare_appear_rate");
		// Any map type not listed leaves monster_group_id at 0 as well.
		switch(type)
		{
		case Dungeon.MAP_TYPE.NORMAL:
			monster_group_id	= qr.GetInteger("m_monster_group_id");
			mission				= qr.GetInteger("mission");
			break;
		case Dungeon.MAP_TYPE.DAY:
			monster_group_id	= qr.GetInteger("m_day_monster_group_id");
			advice_hp			= qr.GetInteger("advice_hp");
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			monster_group_id	= qr.GetInteger("m_e_dekirumon_monster_group_id");
			point				= qr.GetInteger("point");
			advice_hp			= qr.GetInteger("advice_hp");
			break;
		}
	}

	public int id {get; set;}
	public string name {get; set;}
	public int act {get; set;}
	public int battle_count {get; set;}
	public int monster_group_id {get; set;}
	public int rare_monster_id {get; set;}
	public float rare_appear_rate {get; set;}
	public int mission {get; set;}
	public int advice_hp {get; set;}
	public int point {get; set;}
}
