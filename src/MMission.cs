/*
 * Reads mission master rows from m_missions, skipping rows with del_flg set. Rows come back either
 * alone as m_missions or joined with the member's t_member_missions progress as
 * m_missions_with_t_member. The joined queries turn a missing progress row into a receive_flg of
 * 0.5 and sort on it. As a result, each per-category list puts missions with a stored flag below
 * 0.5 first, then missions with no progress row, then the rest, each group ordered by sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MMission : BaseModel
{
	public MMission()
	{
	}
	public Dictionary<int, m_missions> getAllData()
	{
		Dictionary<int, m_missions> table = new Dictionary<int, m_missions>();
		qr.Execute("SELECT * FROM m_missions WHERE (del_flg=0) ORDER BY category, sort;");
		m_missions mission = null;
		while (qr.Step()) {
			mission = new m_missions(qr);
			// Keyed by id, so duplicate ids make Dictionary.Add throw.
			table.Add(mission.id, mission);
		}
		qr.Release();
		return table;
	}
	public Dictionary<int, m_missions> getAllDataByCategoryNormal(int cate)
	{
		Dictionary<int, m_missions> table = new Dictionary<int, m_missions>();
		qr.Execute("SELECT * FROM m_missions WHERE (del_flg=0) AND (category=?) ORDER BY category, sort;");
		qr.Bind(cate);
		m_missions mission = null;
		while (qr.Step()) {
			mission = new m_missions(qr);
			// Keyed by sort rather than id, so two missions in the same category with equal sort
			// make Dictionary.Add throw.
			table.Add(mission.sort, mission);
		}
		qr.Release();
		return table;
	}
	public m_missions_with_t_member[] getAllDataByCategory(int cate)
	{
		// Example: missions with stored flags 1 and 0, plus one with no progress row, come back in
		// the order 0, 0.5, 1.
		qr.Execute("SELECT coalesce(t_member_missions.receive_flg, 0.5) AS receive_flg, m_missions .* " +
					"FROM m_missions LEFT OUTER JOIN t_member_missions ON m_missions.id = t_member_missions.m_mission_id " +
					"WHERE (m_missions.category = ?) AND (del_flg=0) ORDER BY receive_Flg ASC, m_missions.sort ASC;");
		qr.Bind(cate);
		ArrayList missions = new ArrayList();
		while (qr.Step()) {
			missions.Add(new m_missions_with_t_member(qr));
		}
		qr.Release();
		// The ArrayList is copied into a typed array; an empty result gives a zero-length array,
		// not null.
		return (m_missions_with_t_member[])missions.ToArray(typeof(m_missions_with_t_member));
	}
	
	public m_missions_with_t_member[] getAllDataByCategoryClear(int cate)
	{
		qr.Execute("SELECT coalesce(t_member_missions.receive_flg, 0.5) AS receive_flg, m_missions .* " +
					"FROM m_missions LEFT OUTER JOIN t_member_missions ON m_missions.id = t_member_missions.m_mission_id " +
					"WHERE (m_missions.category = ?) AND (del_flg=0) AND (receive_flg != 0.5)" +
					"ORDER BY receive_Flg ASC, m_missions.sort ASC;");
		qr.Bind(cate);
		ArrayList missions = new ArrayList();
		while (qr.Step()) {
			missions.Add(new m_missions_with_t_member(qr));
		}
		qr.Release();
		return (m_missions_with_t_member[])missions.ToArray(typeof(m_missions_with_t_member));
	}

	public m_missions_with_t_member getDataByCategory(int cate)
	{
		qr.Execute("SELECT coalesce(t_member_missions.receive_flg, 0.5) AS receive_flg, m_missions .* " +
					"FROM m_missions LEFT OUTER JOIN t_member_missions ON m_missions.id = t_member_missions.m_mission_id " +
					"WHERE (m_missions.category = ?) AND (del_flg=0) ORDER BY receive_Flg ASC, m_missions.sort ASC LIMIT 1;");
		qr.Bind(cate);
		// Takes the first mission in the same order as getAllDataByCategory, or null if the
		// category has no non-deleted mission.
		m_missions_with_t_member mission = (qr.Step() ? new m_missions_with_t_member(qr) : null);
		qr.Release();
		return mission;
	}
}
public class m_missions
{
	public m_missions(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.name = qr.GetString("name");
		this.description = qr.GetString("description").Replace("\\n", "\n");
		this.sort = qr.GetInteger("sort");
		this.category = qr.GetInteger("category");
		this.no = qr.GetInteger("no");
		this.type = qr.GetInteger("type");
		this.num = qr.GetInteger("num");
		this.item_type = qr.GetInteger("item_type");
		this.m_item_id = qr.GetInteger("m_item_id");
		this.item_num = qr.GetInteger("item_num");
	}
	public int id { get; set; }
	public string name { get; set; }
	public string description { get; set; }
	public int sort { get; set; }
	public int category { get; set; }
	public int no { get; set; }
	public int type { get; set; }
	public int num { get; set; }
	public int item_type { get; set; }
	public int m_item_id { get; set; }
	public int item_num { get; set; }
}

/// <summary>
/// Carries the m_missions columns plus receive_flg. receive_flg is read as a double so the 0.5
/// substitute survives. clear_flg is never read from the query and stays 0.
/// </summary>
public class m_missions_with_t_member
{
	public m_missions_with_t_member(SQLiteQuery qr)
	{
		this.receive_flg = qr.GetDouble("receive_flg");
		this.id = qr.GetInteger("id");
		this.name = qr.GetString("name");
		this.description = qr.GetString("description").Replace("\\n", "\n");
		this.sort = qr.GetInteger("sort");
		this.category = qr.GetInteger("category");
		this.no = qr.GetInteger("no");
		this.type = qr.GetInteger("type");
		this.num = qr.GetInteger("num");
		this.item_type = qr.GetInteger("item_type");
		this.m_item_id = qr.GetInteger("m_item_id");
		this.item_num = qr.GetInteger("item_num");
	}
	/// <summary>
	/// Builds an empty placeholder with every number set to zero and both strings empty.
	/// </summary>
	public m_missions_with_t_member()
	{
		this.receive_flg = 0;
		this.clear_flg = 0;
		this.id = 0;
		this.name = string.Empty;
		this.description = string.Empty;
		this.sort = 0;
		this.category = 0;
		this.no = 0;
		this.type = 0;
		this.num = 0;
		this.item_type = 0;
		this.m_item_id = 0;
		this.item_num = 0;
	}
	public int id { get; set; }
	public string name { get; set; }
	public string description { get; set; }
	public int sort { get; set; }
	public int category { get; set; }
	public int no { get; set; }
	public int type { get; set; }
	public int num { get; set; }
	public int item_type { get; set; }
	public int m_item_id { get; set; }
	public int item_num { get; set; }
	public double receive_flg { get; set; }
	public int clear_flg { get; set; }
}
