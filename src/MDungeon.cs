/*
 * Chooses the dungeon table by map type and reads its undeleted rows into m_dungeons objects keyed
 * by id. The map type is handed to each object's constructor along with the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class MDungeon : BaseModel {
			
	public MDungeon()
	{
	}

	public Dictionary<int, m_dungeons> getAllData( Dungeon.MAP_TYPE type)
	{
		string sql_str = string.Empty;
		switch( type) {
		case Dungeon.MAP_TYPE.NORMAL:	sql_str = "SELECT * FROM m_dungeons WHERE (del_flg=0);"; break;
		case Dungeon.MAP_TYPE.DAY:		sql_str = "SELECT * FROM m_day_dungeons WHERE (del_flg=0);"; break;
		case Dungeon.MAP_TYPE.DEKIRUMON:sql_str = "SELECT * FROM m_e_dekirumon_dungeons WHERE (del_flg=0);"; break;
		// Any other map type returns null before a query runs, so callers must check for null.
		default:	return null;
		}

		//すべてのデータを取得する
		qr.Execute( sql_str, true);

		Dictionary<int, m_dungeons> dic	= new Dictionary<int, m_dungeons>();

		while( qr.Step()) {
			m_dungeons ms = new m_dungeons(type, qr);
			dic.Add (ms.id, ms);
		}
		qr.Release(true);
		return dic; 
	}
}
