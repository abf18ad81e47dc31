/*
 * Maps rows of the m_equips table to m_equips objects and looks them up through MEquip: every row,
 * only the ids, one id, or a list of ids. Each lookup executes a statement on the inherited query,
 * builds objects from each stepped row and releases the query before returning. None of these
 * queries filters on del_flg. Multi-row lookups key by id, so a repeated id makes Dictionary.Add
 * throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

//装備アイテムのデータを生成する
public class m_equips
{
	/// <summary>
	/// The empty constructor leaves every field at its default; getAllId uses it and fills in only
	/// id.
	/// </summary>
	public m_equips()	{}
	public m_equips (SQLiteQuery qr)
	{
		this.id = qr.GetInteger ("id");
		this.sort = qr.GetInteger ("sort");
		this.name = qr.GetString ("name");
		this.skill_group = qr.GetInteger ("skill_group");
		this.type = qr.GetInteger ("type");
		this.rare = qr.GetInteger ("rare");
		this.cost = qr.GetInteger ("cost");
		this.sell_point = qr.GetInteger ("sell_point");
		this.max_lv_min = qr.GetInteger ("max_lv_min");
		this.max_lv_max = qr.GetInteger ("max_lv_max");
		this.hp_default = qr.GetInteger ("hp_default");
		this.atk_default = qr.GetInteger ("atk_default");
		this.hp_max = qr.GetInteger ("hp_max");
		this.atk_max = qr.GetInteger ("atk_max");
		this.mix_flg = qr.GetInteger ("mix_flg");
		this.sell_flg = qr.GetInteger ("sell_flg");
		this.evo_type = qr.GetInteger ("evo_type");
		// Literal backslash-n pairs in the stored description become real newlines.
		this.description = qr.GetString("description").Replace( "\\n", "\n");
	}

	public int id { get; set; }
	public int sort { get; set; }
	public string name { get; set; }
	public int skill_group { get; set; }
	public int type { get; set; }
	public int rare { get; set; }
	public int cost { get; set; }
	public int sell_point { get; set; }
	public int max_lv_min { get; set; }
	public int max_lv_max { get; set; }
	public int hp_default { get; set; }
	public int atk_default { get; set; }
	public int hp_max { get; set; }
	public int atk_max { get; set; }
	public int mix_flg { get; set; }
	public int sell_flg { get; set; }
	public int evo_type { get; set; }
	public string description { get; set; }
}

public class MEquip : BaseModel
{
	public MEquip() {}
	
	public Dictionary<int, m_equips> getAllId()
	{
		var dic = new Dictionary<int, m_equips>();
		
		qr.Execute( "SELECT id FROM m_equips;", true);
		m_equips data = null;
		while( qr.Step()) {
			data = new m_equips();
			data.id = qr.GetInteger ("id");
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}
	
	public Dictionary<int, m_equips> getAllData()
	{
		var dic = new Dictionary<int, m_equips>();
		
		qr.Execute( "SELECT * FROM m_equips;", true);
		m_equips data = null;
		while( qr.Step()) {
			data = new m_equips( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}
	
	public Dictionary<int, m_equips> getLimitMaterials( int natureType, int evoType)
	{
		var dic = new Dictionary<int, m_equips>();
		
		return dic;
	}
	
	public m_equips getForId( int id)
	{
		m_equips result = null;
		qr.Execute( "SELECT * FROM m_equips WHERE id = ?;", true);
		qr.Bind(id);
		// If more than one row matched, the last one read is kept; with no match the method
		// returns null.
		while( qr.Step()) {
			result = new m_equips( qr);
		}
		qr.Release(true);
		
		return result;
	}

	/// <summary>
	/// A shared static converter turns each id into its decimal text for the IN list.
	/// </summary>
	private static Converter<int, string> __ConvID = value => { return value.ToString();};
	public Dictionary<int, m_equips> getForIds( int[] ids)
	{
		var dic = new Dictionary<int, m_equips>();
		
		string[] sids = System.Array.ConvertAll( ids, __ConvID);
		
		// The ids are joined into the SQL text rather than bound; for ids 3 and 7 the statement
		// reads SELECT * FROM m_equips WHERE id IN(3,7);.
		qr.Execute( "SELECT * FROM m_equips WHERE id IN(" + string.Join(",", sids) + ");", true);
		m_equips data = null;
		while( qr.Step()) {
			data = new m_equips( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}
}
