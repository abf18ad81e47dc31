/*
 * Loads undeleted m_days rows into a dictionary keyed by day: MDays.getAllData steps the inherited
 * query and hands each row to the m_days constructor. A repeated day makes Dictionary.Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_days
{
	public m_days(SQLiteQuery qr)
	{
		this.day = qr.GetInteger ("day");
		this.dungeon_id = qr.GetInteger("m_day_dungeon_id");
		this.open_flg = qr.GetInteger ("open_flg");
	}

	public int day { get; set; }
	public int dungeon_id { get; set; }
	public int open_flg { get; set; }
}

public class MDays : BaseModel {

	public MDays()
	{
	}

	public Dictionary<int, m_days> getAllData()
	{
		qr.Execute( "SELECT * FROM m_days WHERE (del_flg=0);", true);

		Dictionary<int, m_days> dic	= new Dictionary<int, m_days>();

		while( qr.Step()) {
			m_days ms = new m_days(qr);
			dic.Add (ms.day, ms);
		}
		qr.Release(true);
		return dic; 
	}
}
