/*
 * Holds one unit master row, either read from the current query row or left empty by the
 * parameterless constructor for callers that fill only some properties.
 */
using System;

public class m_units
{
	/// <summary>
	/// Used by MUnit.getAllIdAttribute, which sets only id and nature_type.
	/// </summary>
	public m_units()
	{
	}

	public m_units(SQLiteQuery qr)
	{
		id 				= qr.GetInteger("id");
		sort			= qr.GetInteger("sort");
		name			= qr.GetString("name");
		nature_type		= qr.GetInteger("nature_type");
		rare			= qr.GetInteger("rare");
		cost			= qr.GetInteger("cost");
		sell_point		= qr.GetInteger("sell_point");
		m_skill_id		= qr.GetInteger("m_skill_id");
		max_lv_min		= qr.GetInteger("max_lv_min");
		max_lv_max		= qr.GetInteger("max_lv_max");
		hp_default		= qr.GetInteger("hp_default");
		atk_default		= qr.GetInteger("atk_default");
		hp_max			= qr.GetInteger("hp_max");
		atk_max			= qr.GetInteger("atk_max");
		equip_slot		= qr.GetInteger("equip_slot");
		mix_flg			= qr.GetInteger("mix_flg");
		sell_flg		= qr.GetInteger("sell_flg");
		evo_type		= qr.GetInteger("evo_type");
		// Stored one lower than the column value and clamped at 0, so a column value of 0 or 1
		// gives 0 and 3 gives 2.
		anim_type		= qr.GetInteger("anim_type")-1;
		if(anim_type < 0){anim_type = 0;}
		// Literal backslash-n pairs become real line breaks.
		description		= qr.GetString("description").Replace("\\n","\n");
		kakusei_id		= qr.GetInteger("kakusei_id");
	}

	public int id {get; set;}
	public int sort {get; set;}
	public string name {get; set;}
	public int nature_type {get; set;}
	public int rare {get; set;}
	public int cost {get; set;}
	public int sell_point {get; set;}
	public int m_skill_id {get; set;}
	public int max_lv_min {get; set;}
	public int max_lv_max {get; set;}
	public int hp_default {get; set;}
	public int atk_default {get; set;}
	public int hp_max {get; set;}
	public int atk_max {get; set;}
	public int equip_slot {get; set;}
	public int mix_flg {get; set;}
	public int sell_flg {get; set;}
	public int evo_type {get; set;}
	public int anim_type {get; set;}
	public string description {get; set;}
	public int kakusei_id {get; set;}
}
