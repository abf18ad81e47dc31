/*
 * Reads rank rows from m_ranks, either all of them keyed by id or a single row by id. rank is read
 * as text; fair_name and act are read as integers.
 */
using System.Collections.Generic;

public class MRank : BaseModel
{
	public MRank()
	{
	}
	public Dictionary<int, m_ranks> getAllData()
	{
		Dictionary<int, m_ranks> table = new Dictionary<int, m_ranks>();
		qr.Execute("SELECT * FROM m_ranks ORDER BY id;");
		while (qr.Step()) {
			m_ranks level = new m_ranks(qr);
			table.Add(level.id, level);
		}
		qr.Release();
		return table;
	}
	public m_ranks getRankFairActById( int id )
	{
		m_ranks data = null;
		qr.Execute("SELECT * FROM m_ranks WHERE id = ?;");
		qr.Bind(id);
		// If several rows shared the id, the last one stepped would win; the result is null when
		// none matches.
		while (qr.Step()) {
			data = new m_ranks(qr);
		}
		qr.Release();
		return data;
	}
}
public class m_ranks
{
	public m_ranks(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.rank = qr.GetString("rank");
		this.fair_name = qr.GetInteger("fair_name");
		this.act = qr.GetInteger("act");
	}
	public int id { get; set; }
	public string rank { get; set; }
	public int fair_name { get; set; }
	public int act { get; set; }
}
