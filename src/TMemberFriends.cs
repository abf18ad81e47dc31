/*
 * Loads every t_member_friends row into a dictionary keyed by the row's id, copying each row
 * column by column into a t_member_friends object. The query runs on the inherited qr and is
 * released after all rows have been stepped.
 */
using System.Collections.Generic;

public class TMemberFriends : BaseModel {
	
	public TMemberFriends() : base() {}
	
	/// <summary>
	/// An empty table gives an empty dictionary. Two rows with the same id would make Add throw, so
	/// this relies on id being unique.
	/// </summary>
	public Dictionary<int, t_member_friends> getAllData() {
		var dicFriend = new Dictionary<int, t_member_friends>();
		this.qr.Execute("SELECT * FROM t_member_friends;");
		t_member_friends t = null;
		while (this.qr.Step()) {
			t = new t_member_friends(this.qr);
			dicFriend.Add(t.id, t);
		}
		this.qr.Release();
		return dicFriend;
	}
}
public class t_member_friends {
	/// <summary>
	/// The string columns invite_id and name use GetString and all other columns use GetInteger.
	/// Each property name matches its column name, so renaming a column means changing the key here
	/// too.
	/// </summary>
	public t_member_friends(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		t_member_id = qr.GetInteger("t_member_id");
		invite_id = qr.GetString("invite_id");
		name = qr.GetString("name");
		lv = qr.GetInteger("lv");
		fair_name = qr.GetInteger("fair_name");
		rank = qr.GetInteger("rank");
		total_power = qr.GetInteger("total_power");
		last_login_date = qr.GetInteger("last_login_date");
		leader_m_unit_id = qr.GetInteger("leader_m_unit_id");
		m_equip_id = qr.GetInteger("m_equip_id");
		equip_lv = qr.GetInteger("equip_lv");
		equip_limit_count = qr.GetInteger("equip_limit_count");
		leader_skill_lv = qr.GetInteger("leader_skill_lv");
		leader_limit_count = qr.GetInteger("leader_limit_count");
		leader_lv = qr.GetInteger("leader_lv");
		leader_lv_max = qr.GetInteger("leader_lv_max");
		leader_hp = qr.GetInteger("leader_hp");
		leader_atk = qr.GetInteger("leader_atk");
		created = qr.GetInteger("created");
	}
	
	public int id {get; set;}
	public int t_member_id {get; set;}
	public string invite_id {get; set;}
	public string name {get; set;}
	public int lv {get; set;}
	public int fair_name {get; set;}
	public int rank {get; set;}
	public int total_power {get; set;}
	public int last_login_date {get; set;}
	public int leader_m_unit_id {get; set;}
	public int m_equip_id {get; set;}
	public int equip_lv {get; set;}
	public int equip_limit_count {get; set;}
	public int leader_skill_lv {get; set;}
	public int leader_limit_count {get; set;}
	public int leader_lv {get; set;}
	public int leader_lv_max {get; set;}
	public int leader_hp {get; set;}
	public int leader_atk {get; set;}
	public int created {get; set;}
}
