/*
 * Reads equipment level rows from m_level_equips keyed by id, looks up one row by level, and
 * reports the row count as the maximum level.
 */
using System.Collections.Generic;

public class MLevelEquip : BaseModel
{
	public MLevelEquip()
	{
	}
	public Dictionary<int, m_level_equips> getAllData()
	{
		Dictionary<int, m_level_equips> table = new Dictionary<int, m_level_equips>();
		qr.Execute("SELECT * FROM m_level_equips;");
		while (qr.Step()) {
			m_level_equips level = new m_level_equips(qr);
			table.Add(level.id, level);
		}
		qr.Release();
		return table;
	}
	public m_level_equips getForLv( int lv )
	{
		m_level_equips data = null;
		qr.Execute("SELECT * FROM m_level_equips WHERE lv = ?;");
		qr.Bind(lv);
		// The query has no ORDER BY, so if several rows share lv the last one stepped wins; the
		// result is null when none match.
		while (qr.Step()) {
			data = new m_level_equips(qr);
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
		// The count equals the top level only when there is one row per level, starting at 1.
		qr.Execute("SELECT count(*) as count FROM m_level_equips;");
		int count = (qr.Step() ? qr.GetInteger("count") : 0);
		qr.Release();
		return count;
	}
}
public class m_level_equips
{
	public m_level_equips(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.lv = qr.GetInteger("lv");
		this.exp = qr.GetInteger("exp");
	}
	public int id { get; set; }
	public int lv { get; set; }
	public int exp { get; set; }
}
