/*
 * Loads the player's units from t_member_units, either alone or joined to m_units so that each row
 * also carries master fields such as name, skill and stat caps. Each query runs on the inherited
 * qr and releases it before returning. Results come back as single rows, as dictionaries keyed by
 * unit id, or as a count.
 */
using System.Collections.Generic;
using SQLiteLib;

public class TMemberUnit : BaseModel
{
	public TMemberUnit() {}
	
	/// <summary>
	/// Returns null when no unit has this id, and also when the unit's m_unit_id has no m_units
	/// row, because the join is inner.
	/// </summary>
	public t_member_units_with_master getForId(int unitId)
	{
		t_member_units_with_master data = null;
		
		qr.Execute("SELECT TMU.*, MU.name, MU.sell_point, MU.nature_type, MU.m_skill_id, MU.equip_slot, MU.description, MU.mix_flg, MU.sell_flg, MU.evo_type, MU.anim_type, MU.hp_max, MU.atk_max FROM t_member_units AS TMU INNER JOIN m_units AS MU ON TMU.m_unit_id = MU.id WHERE TMU.id = ?;", true);
		qr.Bind(unitId);
		
		while (qr.Step())
		{
			data = new t_member_units_with_master(qr);
		}
		qr.Release(true);
		
		return data;
	}
	
	public Dictionary<int, t_member_units_with_master> getAllData()
	{
		Dictionary<int, t_member_units_with_master> result = new Dictionary<int, t_member_units_with_master>();
		// Units without a matching master row are dropped by the inner join; rows are read newest
		// created first into a dictionary keyed by id.
		qr.Execute("SELECT TMU.*, MU.name, MU.sell_point, MU.nature_type, MU.m_skill_id, MU.equip_slot, MU.description, MU.mix_flg, MU.sell_flg, MU.evo_type, MU.anim_type, MU.hp_max, MU.atk_max FROM t_member_units AS TMU INNER JOIN m_units AS MU ON TMU.m_unit_id = MU.id ORDER BY TMU.created DESC;", true);
		t_member_units_with_master data = null;
		
		while (qr.Step())
		{
			data = new t_member_units_with_master(qr);
			result.Add(data.id, data);
		}
		qr.Release(true);

		return result;
	}
	
	/// <summary>
	/// Reads units without the master join, so units that lack an m_units row are still included.
	/// </summary>
	public Dictionary<int, t_member_units> getAllDataBooks()
	{
		Dictionary<int, t_member_units> result = new Dictionary<int, t_member_units>();
		qr.Execute("SELECT * FROM t_member_units;", true);
		t_member_units data = null;
		
		while (qr.Step())
		{
			data = new t_member_units(qr);
			result.Add(data.id, data);
		}
		qr.Release(true);
		
		return result;
	}
	
	public t_member_units[] getAllDataLimitBase()
	{
		return null;
	}
	
	public t_member_units[] getAllDataLimitMaterial(int evoType,  int natureType)
	{
		return null;
	}
	public t_member_units[] getLimitMaterialCount(int natureType, int evoType)
	{
		return null;
	}
	public t_member_units[] getAllDataSell()
	{
		return null;
	}
	
	/// <summary>
	/// Binds the id as a string; the result is null when no row matches.
	/// </summary>
	public t_member_units getForId(string id)
	{
		t_member_units line = null;
		qr.Execute("SELECT * FROM t_member_units WHERE id = ?;", true);
		qr.Bind(id);
		while (qr.Step())
		{
			line = new t_member_units(qr);
		}
		qr.Release(true);
		return line;
	}
	
	public int getUnitCount()
	{
		int result = 0;
		// COUNT yields exactly one row, so the loop runs once, and 0 means there are no units.
		qr.Execute("SELECT COUNT(id) AS cnt FROM t_member_units;", true);
		while (qr.Step())
		{
			result = qr.GetInteger("cnt");
		}
		qr.Release(true);
		return result;
	}
	
	public t_member_units[] setupEquipWithDeckId(int deckId)
	{
		return null;
	}
}
