/*
 * Combines a member unit row with the master fields from TMemberUnit's m_units join in one object.
 * The constructor reads both sets of columns from the query's current row and adjusts two of them
 * along the way. The parameterless constructor leaves every property at its default.
 */
using System;
using SQLiteLib;

public class t_member_units_with_master
{
	public t_member_units_with_master(){}
	
	public t_member_units_with_master(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		m_unit_id = qr.GetInteger("m_unit_id");
		rare = qr.GetInteger("rare");
		cost = qr.GetInteger("cost");
		lv = qr.GetInteger("lv");
		max_lv = qr.GetInteger("max_lv");
		exp = qr.GetInteger("exp");
		limit_count = qr.GetInteger("limit_count");
		hp = qr.GetInteger("hp");
		atk = qr.GetInteger("atk");
		skill_lv = qr.GetInteger("skill_lv");
		deck_flg = qr.GetInteger("deck_flg");
		t_equip_id_1 = qr.GetInteger("t_equip_id_1");
		t_equip_id_2 = qr.GetInteger("t_equip_id_2");
		t_equip_id_3 = qr.GetInteger("t_equip_id_3");
		t_equip_id_4 = qr.GetInteger("t_equip_id_4");
		t_equip_id_5 = qr.GetInteger("t_equip_id_5");
		t_equip_id_6 = qr.GetInteger("t_equip_id_6");
		equip_cost = qr.GetInteger("equip_cost");
		created = qr.GetInteger("created");
		lock_flg = qr.GetInteger("lock_flg");
		
		// From here on the fields come from the m_units columns that TMemberUnit's join selects by
		// name.
		name = qr.GetString("name");
		sell_point = qr.GetInteger("sell_point");
		nature_type = qr.GetInteger("nature_type");
		m_skill_id = qr.GetInteger("m_skill_id");
		equip_slot = qr.GetInteger("equip_slot");
		mix_flg = qr.GetInteger("mix_flg");
		sell_flg = qr.GetInteger("sell_flg");
		evo_type = qr.GetInteger("evo_type");
		// anim_type is stored one lower than the column and floored at 0: a column value of 3
		// gives 2, while 0 or 1 both give 0.
		anim_type = qr.GetInteger("anim_type") - 1;
		if (anim_type < 0)
		{
			anim_type = 0;
		}
		// Each literal backslash followed by n in the stored text becomes a real line break, so
		// text stored as one line with that pair between two words displays as two lines.
		description = qr.GetString("description").Replace("\\n", "\n");
		hp_max = qr.GetInteger("hp_max");
		atk_max = qr.GetInteger("atk_max");
	}
	
	public int id{get;set;}
	public int m_unit_id{get;set;}
	public int nature_type{get;set;}
	public int rare{get;set;}
	public int cost{get;set;}
	public int lv{get;set;}
	public int max_lv{get;set;}
	public int exp{get;set;}
	public int limit_count{get;set;}
	public int hp{get;set;}
	public int atk{get;set;}
	public int skill_lv{get;set;}
	public int deck_flg{get;set;}
	public int t_equip_id_1{get;set;}
	public int t_equip_id_2{get;set;}
	public int t_equip_id_3{get;set;}
	public int t_equip_id_4{get;set;}
	public int t_equip_id_5{get;set;}
	public int t_equip_id_6{get;set;}
	public int equip_cost{get;set;}
	public int created{get;set;}
	public int lock_flg{get;set;}
	
	public string name{get;set;}
	public int sell_point{get;set;}
	public int m_skill_id{get;set;}
	public int equip_slot{get;set;}
	public int mix_flg{get;set;}
	public int sell_flg{get;set;}
	public int evo_type{get;set;}
	public int anim_type{get;set;}
	public string description{get;set;}
	public int hp_max{get;set;}
	public int atk_max{get;set;}
}
