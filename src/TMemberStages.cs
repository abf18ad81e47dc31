/*
 * Reads a player's stage progress from one of three tables picked by map type and wraps each row
 * as t_member_stages, whose constructor reads the id column matching the same type. Each method
 * builds its SQL from the type and returns null for a type it does not handle. Otherwise it
 * executes, binds, steps and releases the inherited qr.
 */
using System.Collections.Generic;

public class TMemberStages : BaseModel
{
	public TMemberStages() {}

	/// <summary>
	/// Keyed by m_stage_id, which holds whichever id column the type maps to.
	/// </summary>
	public Dictionary<int, t_member_stages> getAllData(Dungeon.MAP_TYPE type)
	{
		string query = string.Empty;
		switch (type)
		{
		case Dungeon.MAP_TYPE.NORMAL:
			query = "SELECT * FROM t_member_stages ORDER BY m_stage_id;";
			break;
		case Dungeon.MAP_TYPE.DAY:
			query = "SELECT * FROM t_member_day_stages ORDER BY m_day_stage_id;";
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			query = "SELECT * FROM t_member_e_dekirumon_stages ORDER BY m_e_dekirumon_stage_id;";
			break;
		}

		// A map type outside the three cases leaves the query empty, so the method returns null
		// before qr is touched; callers must handle null as well as an empty dictionary.
		if (query == string.Empty) return null;

		Dictionary<int, t_member_stages> result = new Dictionary<int, t_member_stages>();
		qr.Execute(query, true);

		while (qr.Step())
		{
			var data = new t_member_stages(type, qr);
			result.Add(data.m_stage_id, data);
		}
		qr.Release(true);
		return result;
	}

	public t_member_stages getById(Dungeon.MAP_TYPE type, int stageId)
	{
		string query = string.Empty;
		switch (type)
		{
		case Dungeon.MAP_TYPE.NORMAL:
			query = "SELECT * FROM t_member_stages WHERE (m_stage_id=?)";
			break;
		case Dungeon.MAP_TYPE.DAY:
			query = "SELECT * FROM t_member_day_stages WHERE (m_day_stage_id=?);";
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			query = "SELECT * FROM t_member_e_dekirumon_stages WHERE (m_e_dekirumon_stage_id=?);";
			break;
		}
		if (query == string.Empty) return null;
		qr.Execute(query, true);
		qr.Bind(stageId);
		// Only the first matching row is read; the result is null when none match.
		var result = qr.Step() ? new t_member_stages(type, qr) : null;
		qr.Release(true);
		return result;
	}

	/// <summary>
	/// Covers a half-open range: stageId 10 with num 5 returns stages 10 through 14, and a num of 0
	/// or less gives an empty dictionary.
	/// </summary>
	public Dictionary<int, t_member_stages> getRange(Dungeon.MAP_TYPE type, int stageId, int num)
	{
		string query = string.Empty;
		switch (type)
		{
		case Dungeon.MAP_TYPE.NORMAL:
			query = "SELECT * FROM t_member_stages WHERE (m_stage_id>=?) AND (m_stage_id<?);";
			break;
		case Dungeon.MAP_TYPE.DAY:
			query = "SELECT * FROM t_member_day_stages WHERE (m_day_stage_id>=?) AND (m_day_stage_id<?);";
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			query = "SELECT * FROM t_member_e_dekirumon_stages WHERE (m_e_dekirumon_stage_id>=?) AND (m_e_dekirumon_stage_id<?);";
			break;
		}
		
		if (query == string.Empty) return null;
		
		Dictionary<int, t_member_stages> result = new Dictionary<int, t_member_stages>();
		qr.Execute(query, true);
		qr.Bind(stageId);
		// The upper bound, stageId + num, is exclusive.
		qr.Bind(stageId + num);
		
		while (qr.Step())
		{
			var data = new t_member_stages(type, qr);
			result.Add(data.m_stage_id, data);
		}
		qr.Release(true);
		return result;
	}
}
