/// <summary>
/// A dungeon row of m_dungeons, m_day_dungeons or m_e_dekirumon_dungeons, which the map type
/// picks. Only the event dungeons have their own background, so back stays 0 for the others.
/// </summary>
public class m_dungeons
{
	public m_dungeons(Dungeon.MAP_TYPE type, SQLiteQuery qr)
	{
		id				= qr.GetInteger("id");
		name			= qr.GetString("name");
		rank			= qr.GetInteger("rank");
		nature_type		= qr.GetInteger("nature_type");
		stage_id		= qr.GetInteger("stage_id");
		stage_num		= qr.GetInteger("stage_num");
		bgm_num			= qr.GetInteger("bgm_num");
		icon_x			= qr.GetInteger("icon_x");
		icon_y			= qr.GetInteger("icon_y");
		icon_layout		= qr.GetInteger("icon_layout");
		if (type == Dungeon.MAP_TYPE.DEKIRUMON)
		{
			back		= qr.GetInteger("back");
		}
	}

	/// <summary>
	/// The map icon of a whole event. stage_id and stage_num carry what DungeonSelect counted into
	/// the event row (cleared sub-dungeons and their number), which the icon shows as progress.
	/// </summary>
	public m_dungeons(m_dekirumons dekirumon)
	{
		id				= dekirumon.id;
		name			= dekirumon.name;
		rank			= dekirumon.rank;
		stage_id		= dekirumon.stage_id;
		stage_num		= dekirumon.stage_num;
		icon_x			= dekirumon.icon_x;
		icon_y			= dekirumon.icon_y;
		icon_layout		= dekirumon.icon_layout;
	}

	public int id {get; set;}
	public string name {get; set;}
	public int rank {get; set;}
	public int nature_type {get; set;}
	public int stage_id {get; set;}
	public int stage_num {get; set;}
	public int back {get; set;}
	public int bgm_num {get; set;}
	public int icon_x {get; set;}
	public int icon_y {get; set;}
	public int icon_layout {get; set;}
}
