/*
 * Reads unit level rows from m_level_units keyed by id, returns the row for a given level, and
 * treats the number of rows as the maximum level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MLevelUnit : BaseModel
{
	public MLevelUnit()
	{
	}
	public Dictionary<int, m_level_units> getAllData()
	{
		Dictionary<int, m_level_units> table = new Dictionary<int, m_level_units>();
		qr.Execute("SELECT * FROM m_level_units;");
		while (qr.Step()) {
			m_level_units level = new m_level_units(qr);
			table.Add(level.id, level);
		}
		qr.Release();
		return table;
	}
	public m_level_units getForLv( int lv )
	{
		m_level_units data = null;
		qr.Execute("SELECT * FROM m_level_units WHERE lv = ?;");
		qr.Bind(lv);
		// The query has no ORDER BY, so if several rows have the same lv the last one stepped is
		// kept; the result is null if none match.
		while (qr.Step()) {
			data = new m_level_units(qr);
		}
		qr.Release();
		return data;
	}
	/// <summary>
	/// 最大レベルを取得
	/// </summary>
	/// <returns>最大レベル</returns>
	public int getMaxLevel()
	{
		// The count matches the highest lv only if the rows run one per level from 1 upward.
		qr.Execute("SELECT count(*) as count FROM m_level_units;");
		int count = (qr.Step() ? qr.GetInteger("count") : 0);
		qr.Release();
		return count;
	}
}
public class m_level_units
{
	public m_level_units(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.lv = qr.GetInteger("lv");
		this.exp = qr.GetInteger("exp");
	}
	public int id { get; set; }
	public int lv { get; set; }
	public int exp { get; set; }
}
