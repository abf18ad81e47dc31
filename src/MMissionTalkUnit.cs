/*
 * Loads the per-stage unit setup from m_mission_talk_units: unit and mission ids, a position,
 * start and end BGM numbers and a rotation. It returns either every row keyed by id or a single
 * row for one stage.
 */
using System.Collections.Generic;

public class MMissionTalkUnit : BaseModel
{
	public MMissionTalkUnit()
	{
	}
	public Dictionary<int, m_mission_talk_units> getAllData()
	{
		Dictionary<int, m_mission_talk_units> table = new Dictionary<int, m_mission_talk_units>();
		qr.Execute("SELECT * FROM m_mission_talk_units;");
		while (qr.Step()) {
			m_mission_talk_units talk = new m_mission_talk_units(qr);
			table.Add(talk.id, talk);
		}
		qr.Release();
		return table;
	}
	public m_mission_talk_units getData( int stage )
	{
		qr.Execute("SELECT * FROM m_mission_talk_units WHERE (stage=?);");
		qr.Bind(stage);
		// Only the first row stepped is used. The query has no ORDER BY, so if a stage has several
		// rows, which one is returned is not fixed. The result is null when the stage has none.
		m_mission_talk_units data = (qr.Step() ? new m_mission_talk_units(qr) : null);
		qr.Release();
		return data;
	}
}
public class m_mission_talk_units
{
	public m_mission_talk_units(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.stage = qr.GetInteger("stage");
		this.m_unit_id = qr.GetInteger("m_unit_id");
		this.m_mission_id = qr.GetInteger("m_mission_id");
		this.pos_x = qr.GetInteger("pos_x");
		this.pos_y = qr.GetInteger("pos_y");
		this.start_bgm = qr.GetInteger("start_bgm");
		this.end_bgm = qr.GetInteger("end_bgm");
		this.rotation = qr.GetInteger("rotation");
	}
	public int id { get; set; }
	public int stage { get; set; }
	public int m_unit_id { get; set; }
	public int m_mission_id { get; set; }
	public int pos_x { get; set; }
	public int pos_y { get; set; }
	public int start_bgm { get; set; }
	public int end_bgm { get; set; }
	public int rotation { get; set; }
}
