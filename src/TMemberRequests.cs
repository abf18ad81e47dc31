/// <summary>
/// Fetches one row of the request table selected by the Dungeon.EVENT passed in, or returns null
/// when that table is empty. The event both indexes tableName and picks which column fills
/// m_request_id, so the two must agree.
/// </summary>
public class TMemberRequest : BaseModel {

	Dungeon.EVENT	eventId;

	public TMemberRequest() : this(Dungeon.EVENT.NONE) {}
	/// <summary>
	/// Each name's position in this array is (int)eventId; index 2 holds an empty string.
	/// </summary>
	string[]	tableName	=	new string[]{
		"t_member_requests",
		"t_member_e_gorgeous_requests",
		string.Empty,
		"t_member_e_quest_2_requests",
	};
	public TMemberRequest(Dungeon.EVENT eventId) : base() {
		this.eventId	=	eventId;
	}
	
	public t_member_requests getData() {
		// LIMIT 1 without ORDER BY returns whichever row the query yields first, so the result is
		// predictable only when the table holds at most one row.
		this.qr.Execute("SELECT * FROM " + tableName[(int)eventId] + " LIMIT 1;");
		t_member_requests t = this.qr.Step() ? new t_member_requests(eventId, this.qr) : null;
		this.qr.Release();
		return t;
	}
}
public class t_member_requests {

	/// <summary>
	/// Leaves every field at its default value, 0 or null.
	/// </summary>
	public t_member_requests() {}

	public t_member_requests(Dungeon.EVENT eventId, SQLiteQuery qr) {
		id = qr.GetInteger("id");
		// Events other than NONE, GORGEOUS and QUEST_2 leave m_request_id at 0; every other column
		// is read the same way for all events.
		switch( eventId ) {
		case Dungeon.EVENT.NONE:
			m_request_id = qr.GetInteger("m_request_id");
			break;
		case Dungeon.EVENT.GORGEOUS:
			m_request_id = qr.GetInteger("m_e_gorgeous_request_id");
			break;
		case Dungeon.EVENT.QUEST_2:
			m_request_id = qr.GetInteger("m_e_quest_2_request_id");
			break;
		}
		request_end_time = qr.GetInteger("request_end_time");
		join_status = qr.GetInteger("join_status");
		status = qr.GetInteger("status");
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
	
	public int id {get; set;}
	public int t_member_id {get; set;}
	public int m_request_id {get; set;}
	public int request_end_time {get; set;}
	public string comment {get; set;}
	public int join_status {get; set;}
	public int damage {get; set;}
	public int hp {get; set;}
	public int max_hp {get; set;}
	public int die_date {get; set;}
	public string name {get; set;}
	public int lv {get; set;}
	public int rank {get; set;}
	public int total_power {get; set;}
	public int unread_bbs {get; set;}
	public int leader_m_unit_id {get; set;}
	public int leader_m_equip_id {get; set;}
	public int status {get; set;}
	public int leader_killer_flg {get; set;}
}
