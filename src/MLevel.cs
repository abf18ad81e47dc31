/*
 * Reads player level rows from m_levels: the whole table keyed by id, the row for a single level,
 * and the row count used as the maximum level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MLevel : BaseModel
{
	public MLevel()
	{
	}
	public Dictionary<int, m_levels> getAllData()
	{
		Dictionary<int, m_levels> table = new Dictionary<int, m_levels>();
		qr.Execute("SELECT * FROM m_levels;");
		m_levels level = null;
		while (qr.Step()) {
			level = new m_levels(qr);
			table.Add(level.id, level);
		}
		qr.Release();
		return table;
	}
	public m_levels getForLv( int lv )
	{
		m_levels data = null;
		qr.Execute("SELECT * FROM m_levels WHERE lv = ? ORDER BY id;");
		qr.Bind(lv);
		// When several rows share lv, ORDER BY id makes the row with the highest id the result;
		// the result is null if no row matches.
		while (qr.Step()) {
			data = new m_levels(qr);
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
		// Counts rows instead of reading the largest lv, so the result equals the top level only
		// when there is one row per level, starting at 1.
		qr.Execute("SELECT count(*) as count FROM m_levels;");
		int count = (qr.Step() ? qr.GetInteger("count") : 0);
		qr.Release();
		return count;
	}
}

public class m_levels
{
	public m_levels(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.lv = qr.GetInteger("lv");
		this.exp = qr.GetInteger("exp");
		this.cost = qr.GetInteger("cost");
		this.friend_num = qr.GetInteger("friend_num");
	}
	public m_levels() {}
	public int id { get; set; }
	public int lv { get; set; }
	public int exp { get; set; }
	public int cost { get; set; }
	public int friend_num { get; set; }
}
