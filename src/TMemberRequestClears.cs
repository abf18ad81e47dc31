/*
 * Reads request-clear rows from a table chosen by the Dungeon.EVENT value given at construction.
 * That value indexes tableName and also decides which column supplies m_request_id. Results are
 * keyed by that request id.
 */
using System.Collections.Generic;

public class TMemberRequestClear : BaseModel {

	Dungeon.EVENT	eventId;
	public TMemberRequestClear() : this(Dungeon.EVENT.NONE) {}

	/// <summary>
	/// The array is indexed by (int)eventId, so its order must follow the enum values; index 2
	/// holds an empty string.
	/// </summary>
	string[]	tableName	=	new string[]{
		"t_member_request_clears",
		"t_member_e_gorgeous_request_clears",
		string.Empty,
		"t_member_e_quest_2_request_clears",
	};

	public TMemberRequestClear(Dungeon.EVENT eventId) : base() {
		this.eventId	=	eventId;
	}

	public Dictionary<int, t_member_request_clears> getAllData() {
		var dicClears = new Dictionary<int, t_member_request_clears>();
		this.qr.Execute("SELECT * FROM " + tableName[(int)eventId] + ";");
		while (this.qr.Step()) {
			var t = new t_member_request_clears(eventId, qr);
			// The key is the request id, so two rows clearing the same request would make Add
			// throw.
			dicClears.Add(t.m_request_id, t);
		}
		this.qr.Release();
		return dicClears;
	}
	
	public t_member_request_clears getDataById(int id) {
		string	WHERE	=	string.Empty;
		// Each event keeps its request id in a differently named column. Any other event returns
		// null before qr is touched.
		switch( eventId ) {
		case Dungeon.EVENT.NONE:
			WHERE	=	"m_request_id";
			break;
		case Dungeon.EVENT.GORGEOUS:
			WHERE	=	"m_e_gorgeous_request_id";
			break;
		case Dungeon.EVENT.QUEST_2:
			WHERE	=	"m_e_quest_2_request_id";
			break;
		default:
			return	null;
		}

		this.qr.Execute("SELECT * FROM " + tableName[(int)eventId] + " WHERE (" + WHERE + "=?);");
		this.qr.Bind(id);
		var t = this.qr.Step() ? new t_member_request_clears(this.eventId, this.qr) : null;
		this.qr.Release();
		return t;
	}
	
	public int getCount() {
		this.qr.Execute("SELECT count(*) as counts FROM " + tableName[(int)eventId] + ";");
		var r = this.qr.Step() ? this.qr.GetInteger("counts") : 0;
		this.qr.Release();
		return r;
	}
}

public class t_member_request_clears {

	/// <summary>
	/// For an event outside these three cases, m_request_id stays 0.
	/// </summary>
	public t_member_request_clears(Dungeon.EVENT eventId, SQLiteQuery qr) {
		id = qr.GetInteger("id");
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
	}
	
	public int id {get; set;}
	public int m_request_id {get; set;}
}
