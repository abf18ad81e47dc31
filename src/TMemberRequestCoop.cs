/*
 * Loads every row of the request-coop table for the Dungeon.EVENT given at construction, chosen
 * from tableName by (int)eventId, into a dictionary keyed by each row's id.
 */
using System.Collections.Generic;

public class TMemberRequestCoop : BaseModel {

	Dungeon.EVENT	eventId;

	public TMemberRequestCoop() : this(Dungeon.EVENT.NONE) {}
	string[]	tableName	=	new string[]{
		"t_member_request_coops",
		"t_member_e_gorgeous_request_coops",
		string.Empty,
		"t_member_e_quest_2_request_coops",
	};
	public TMemberRequestCoop(Dungeon.EVENT eventId) : base() {
		this.eventId	=	eventId;
	}

	public Dictionary<int, t_member_request_coops> getAllData() {
		var dicCoops = new Dictionary<int,t_member_request_coops>();
		this.qr.Execute("SELECT * FROM " + tableName[(int)eventId] + ";");
		while (this.qr.Step()) {
			var t = new t_member_request_coops(eventId, this.qr);
			dicCoops.Add(t.id, t);
		}
		this.qr.Release();
		return dicCoops;
	}
}
