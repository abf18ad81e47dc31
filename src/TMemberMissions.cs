/*
 * Queries t_member_missions on the inherited qr: it loads all rows, fetches one row by mission id,
 * counts rows and sets the receive flag. The count by category joins m_missions and only counts
 * missions whose del_flg is 0.
 */
using System.Collections.Generic;

public class TMemberMissions : BaseModel {
	
	public TMemberMissions() : base() {}
	
	public Dictionary<int, t_member_missions> getAllData() {
		var dicMissions = new Dictionary<int, t_member_missions>();
		this.qr.Execute("SELECT * FROM t_member_missions;");
		t_member_missions t = null;
		while (this.qr.Step()) {
			t = new t_member_missions(this.qr);
			dicMissions.Add(t.id, t);
		}
		this.qr.Release();
		return dicMissions;
	}
	
	/// <summary>
	/// Returns only the first row stepped for missionId, or null when there is none.
	/// </summary>
	public t_member_missions getDataByMissionId(int missionId) {
		this.qr.Execute("SELECT * FROM t_member_missions WHERE (m_mission_id = ?);");
		this.qr.Bind(missionId);
		var t = this.qr.Step() ? new t_member_missions(this.qr) : null;
		this.qr.Release();
		return t;
	}
	
	/// <summary>
	/// receive_flg = 0 is the not-yet-received state counted here; if Step yields no row, the count
	/// falls back to 0.
	/// </summary>
	public int getUnReceiveCount() {
		this.qr.Execute("SELECT count(*) as count FROM t_member_missions WHERE (receive_flg=0);");
		var r = this.qr.Step() ? this.qr.GetInteger("count") : 0;
		this.qr.Release();
		return r;
	}

	public int getCount() {
		this.qr.Execute("SELECT count(*) as count FROM t_member_missions;");
		var r = this.qr.Step() ? this.qr.GetInteger("count") : 0;
		this.qr.Release();
		return r;
	}

	/// <summary>
	/// The inner join drops missions that have no m_missions row, so this count can be lower than
	/// getUnReceiveCount on the same data.
	/// </summary>
	public int getUnReceiveCountByCategory(int cate) {
		qr.Execute(
			"SELECT count(tmm.id) as count " +
			"FROM t_member_missions AS tmm " +
			"INNER JOIN m_missions AS mm ON tmm.m_mission_id = mm.id " +
			"WHERE mm.category = ? AND tmm.receive_flg = 0 AND mm.del_flg = 0;"
		);
		qr.Bind(cate);
		int rtn = qr.Step() ? qr.GetInteger("count") : 0;
		qr.Release();
		return rtn;
	}

	/// <summary>
	/// Returns whatever Step returns after the UPDATE, not the number of rows changed.
	/// </summary>
	public bool setReceiveFlagByMissionId(int id) {
		this.qr.Execute("UPDATE t_member_missions SET receive_flg = 1 WHERE (m_mission_id = ?);");
		this.qr.Bind(id);
		var r = this.qr.Step();
		this.qr.Release();
		return r;
	}
}
public class t_member_missions {
	public t_member_missions(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		m_mission_id = qr.GetInteger("m_mission_id");
		// receive_flg is read with GetDouble and stored as a double, unlike the integer columns
		// beside it.
		receive_flg = qr.GetDouble("receive_flg");
	}
	
	public int id {get; set;}
	public int m_mission_id {get; set;}
	public double receive_flg {get; set;}
}
public class t_member_missions_with_master {
	
	public t_member_missions_with_master(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		m_mission_id = qr.GetInteger("m_mission_id");
		receive_flg = qr.GetDouble("receive_flg");
	}
	
	public int id {get; set;}
	public int m_mission_id {get; set;}
	public double receive_flg {get; set;}
}
