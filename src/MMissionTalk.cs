/*
 * Loads talk lines from m_mission_talks, either every row keyed by id or the lines for one stage
 * and situation keyed by sort. In both cases, literal backslash-n in each comment is turned into a
 * newline.
 */
using System;
using System.Collections.Generic;

public class MMissionTalk : BaseModel
{
	public MMissionTalk()
	{
	}
	public Dictionary<int, m_mission_talks> getAllData()
	{
		Dictionary<int, m_mission_talks> table = new Dictionary<int, m_mission_talks>();
		qr.Execute("SELECT * FROM m_mission_talks;");
		while (qr.Step()) {
			m_mission_talks talk = new m_mission_talks(qr);
			table.Add(talk.id, talk);
		}
		qr.Release();
		return table;
	}
	public Dictionary<int, m_mission_talks> getData( int stage , int situation )
	{
		string strsql = "SELECT * FROM m_mission_talks WHERE (stage = ?) AND (situation = ?);";
		Dictionary<int, m_mission_talks> table = new Dictionary<int, m_mission_talks>();
		qr.Execute(strsql);
		// Bound in placeholder order: stage, then situation.
		qr.Bind(stage);
		qr.Bind(situation);
		while (qr.Step()) {
			m_mission_talks talk = new m_mission_talks(qr);
			// Keyed by sort, so callers can fetch lines in order. Two lines with the same sort for
			// one stage and situation make Dictionary.Add throw.
			table.Add(talk.sort, talk);
		}
		qr.Release();
		return table;
	}
}
public class m_mission_talks
{
	public m_mission_talks(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.stage = qr.GetInteger("stage");
		this.situation = qr.GetInteger("situation");
		this.sort = qr.GetInteger("sort");
		this.speaker = qr.GetInteger("speaker");
		this.speaker_type = qr.GetInteger("speaker_type");
		this.comment = qr.GetString("comment").Replace("\\n", "\n");
	}
	public int id { get; set; }
	public int stage { get; set; }
	public int situation { get; set; }
	public int sort { get; set; }
	public int speaker { get; set; }
	public int speaker_type { get; set; }
	public string comment { get; set; }
}
