/*
 * Holds a stage's clear state, built either from a query row or fresh by id for a stage that has
 * no row yet.
 */
using SQLiteLib;

public class t_member_stages
{
	/// <summary>
	/// A stage without a stored row starts uncleared and marked new.
	/// </summary>
	public t_member_stages(int id)
	{
		m_stage_id = id;
		clear_flg = 0;
		new_flg = 1;
	}
	
	public t_member_stages(Dungeon.MAP_TYPE type, SQLiteQuery qr)
	{
		switch (type)
		{
		case Dungeon.MAP_TYPE.NORMAL:
			m_stage_id = qr.GetInteger("m_stage_id");
			break;
		case Dungeon.MAP_TYPE.DAY:
			m_stage_id = qr.GetInteger("m_day_stage_id");
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			m_stage_id = qr.GetInteger("m_e_dekirumon_stage_id");
			break;
		}
		clear_flg = qr.GetInteger("clear_flg");
		// Rows read from the database are never marked new.
		new_flg = 0;
	}
	
	public int m_stage_id
	{
		get;
		set;
	}
	
	public int clear_flg
	{
		get;
		set;
	}
	
	public int new_flg
	{
		get;
		set;
	}
}
