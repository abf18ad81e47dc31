/*
 * Copies one t_member_units row from the query's current row into properties. These cover unit and
 * master ids, rarity, cost, level, experience and limit count, HP and attack, skill level, six
 * equip slot ids, equip cost, and the deck, created and lock values.
 */
using SQLiteLib;

public class t_member_units
{
	public t_member_units(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		m_unit_id = qr.GetInteger("m_unit_id");
		nature_type = qr.GetInteger("nature_type");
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
	}

	/// <summary>
	/// Setting these changes only this object; nothing in this class writes back to the table.
	/// </summary>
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
}
