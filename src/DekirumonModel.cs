/*
 * Reads the undeleted rows of the m_e_dekirumons table into m_dekirumons objects keyed by id.
 * MDekirumon.getAllData steps the inherited query, and the constructor copies the current row's
 * columns.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_dekirumons
{
	public m_dekirumons (SQLiteQuery qr)
	{
		this.id = qr.GetInteger ("id");
		this.name = qr.GetString ("name");
		this.rank = qr.GetInteger ("rank");
		this.dungeon_id = qr.GetInteger ("dungeon_id");
		this.dungeon_num = qr.GetInteger ("dungeon_num");
		this.icon_x = qr.GetInteger ("icon_x");
		this.icon_y = qr.GetInteger ("icon_y");
		this.icon_layout = qr.GetInteger ("icon_layout");
		this.bg_x = qr.GetInteger ("bg_x");
		this.bg_y = qr.GetInteger ("bg_y");
	}

	//出きるモンスターテーブルのID
	public int id { get; set; }
	//出きるモンスターテーブルの名前
	public string name { get; set; }
	//ランク
	public int rank { get; set; }
	
	public int dungeon_id { get; set; }
	public int dungeon_num { get; set; }
	public int icon_x { get; set; }
	public int icon_y { get; set; }
	public int icon_layout { get; set; }
	public int bg_x { get; set; }
	public int bg_y { get; set; }
	
	/// <summary>
	/// stage_id and stage_num are not read from the row, so they stay 0 until something assigns
	/// them.
	/// </summary>
	public int stage_id { get; set; }
	public int stage_num { get; set; }
}

public class MDekirumon : BaseModel {

	public MDekirumon()
	{
	}

	public Dictionary<int, m_dekirumons> getAllData()
	{
		//すべてのデータを取得する
		qr.Execute( "SELECT * FROM m_e_dekirumons WHERE (del_flg=0);", true);

		Dictionary<int, m_dekirumons> dic	= new Dictionary<int, m_dekirumons>();

		while( qr.Step()) {
			m_dekirumons ms = new m_dekirumons(qr);
			// A repeated id throws from Dictionary.Add, so ids must be unique among undeleted
			// rows.
			dic.Add (ms.id, ms);
		}
		qr.Release(true);
		return dic; 
	}
}
