/*
 * Holds one row read through SQLiteQuery: ids, comment, damage and HP figures, and member stats
 * such as level, rank, total power and the leader's unit, equip and killer flag.
 */
using UnityEngine;

public class t_member_request_coops
{
	public t_member_request_coops(){}
	
	public t_member_request_coops(Dungeon.EVENT eventId, SQLiteLib.SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		// The request id comes from a different column for each event: NONE, GORGEOUS and QUEST_2
		// each read their own, and any other event leaves t_member_request_id at 0.
		switch(eventId)
		{
		case Dungeon.EVENT.NONE:
			{
				t_member_request_id = qr.GetInteger("t_member_request_id");
				break;
			}
		case Dungeon.EVENT.GORGEOUS:
			{
				t_member_request_id = qr.GetInteger("t_member_e_gorgeous_request_id");
				break;
			}
		case Dungeon.EVENT.QUEST_2:
			{
				t_member_request_id = qr.GetInteger("t_member_e_quest_2_request_id");
				break;
			}
		}
		// The remaining columns are read by the same names whatever the event.
		t_member_id = qr.GetInteger("t_member_id");
		comment = qr.GetString("comment");
		damage = qr.GetInteger("damage");
		hp = qr.GetInteger("hp");
		max_hp = qr.GetInteger("max_hp");
		die_date = qr.GetInteger("die_date");
		name = qr.GetString("name");
		lv = qr.GetInteger("lv");
		rank = qr.GetInteger("rank");
		total_power = qr.GetInteger("total_power");
		unread_bbs = qr.GetInteger("unread_bbs");
		leader_m_unit_id = qr.GetInteger("leader_m_unit_id");
		leader_m_equip_id = qr.GetInteger("leader_m_equip_id");
		leader_killer_flg = qr.GetInteger("leader_killer_flg");
	}
	
	public int id{get;set;}
	public int t_member_request_id{get;set;}
	public int t_member_id{get;set;}
	public string comment{get;set;}
	public int damage{get;set;}
	public int hp{get;set;}
	public int max_hp{get;set;}
	public int die_date{get;set;}
	public string name{get;set;}
	public int lv{get;set;}
	public int rank{get;set;}
	public int total_power{get;set;}
	public int unread_bbs{get;set;}
	public int leader_m_unit_id{get;set;}
	public int leader_m_equip_id{get;set;}
	public int leader_killer_flg{get;set;}
}
