/*
 * Maps m_equip_skills rows to m_equip_skills objects and looks them up through MEquipSkill by all
 * rows, one id, a list of ids, or a skill group. Every query excludes rows whose del_flg is not 0,
 * and each method releases the inherited query after stepping through its results. The
 * dictionaries are keyed by id, so a repeated id makes Dictionary.Add throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class m_equip_skills
{
	public m_equip_skills() {}
	public m_equip_skills( SQLiteQuery qr)
	{
		this.id = qr.GetInteger ("id");
		this.category = qr.GetInteger ("category");
		this.skill_group = qr.GetInteger ("skill_group");
		this.lv = qr.GetInteger ("lv");
		this.name = qr.GetString ("name");
		this.trigger = qr.GetInteger ("trigger");
		this.require = qr.GetInteger ("require");
		this.type = qr.GetInteger ("type");
		this.pattern = qr.GetInteger ("pattern");
		// parameter is read as a double and narrowed to float, so values beyond float precision
		// are rounded.
		this.parameter = (float)qr.GetDouble ("parameter");
		this.description = qr.GetString("description").Replace( "\\n", "\n");
	}

	public int id { get; set; }
	public int category { get; set; }
	public int skill_group { get; set; }
	public int lv { get; set; }
	public string name { get; set; }
	public int trigger { get; set; }
	public int require { get; set; }
	public int type { get; set; }
	public int pattern { get; set; }
	public float parameter { get; set; }
	public string description { get; set; }
}

public class MEquipSkill : BaseModel
{
	public MEquipSkill() {}
	
	public Dictionary<int, m_equip_skills> getAllData()
	{
		var dic = new Dictionary<int, m_equip_skills>();
		
		qr.Execute( "SELECT * FROM m_equip_skills WHERE (del_flg=0);", true);
		m_equip_skills data = null;
		while( qr.Step()) {
			data = new m_equip_skills( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}

	public m_equip_skills getForId( int id)
	{
		m_equip_skills result = null;
		qr.Execute( "SELECT * FROM m_equip_skills WHERE (id=?) AND (del_flg=0);", true);
		qr.Bind(id);
		// A match yields the last row read; no match, or only a deleted row, yields null.
		while( qr.Step()) {
			result = new m_equip_skills( qr);
		}
		qr.Release(true);
		
		return result;
	}
	
	private static System.Converter<int, string> __ConvID = value => { return value.ToString();};
	public Dictionary<int, m_equip_skills> getForIds( int[] ids)
	{
		var dic = new Dictionary<int, m_equip_skills>();
		
		string[] sids = System.Array.ConvertAll( ids, __ConvID);
		
		// Ids are written into the SQL text: ids 4 and 9 give id IN(4,9) AND (del_flg=0).
		qr.Execute( "SELECT * FROM m_equip_skills WHERE id IN(" + string.Join(",", sids) + ") AND (del_flg=0);", true);
		m_equip_skills data = null;
		while( qr.Step()) {
			data = new m_equip_skills( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}
	
	/// <summary>
	/// Collects every undeleted skill sharing one skill_group, still keyed by each skill's own id
	/// rather than by lv.
	/// </summary>
	public Dictionary<int, m_equip_skills> getDataByGroup( int skill_group)
	{
		var dic = new Dictionary<int, m_equip_skills>();
		
		qr.Execute( "SELECT * FROM m_equip_skills WHERE (skill_group=?) AND (del_flg=0);", true);
		qr.Bind( skill_group);
		m_equip_skills data = null;
		while( qr.Step()) {
			data = new m_equip_skills( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}
}
