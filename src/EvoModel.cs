/*
 * Loads every m_evos row, with its rare value and three counts num1 to num3, into a dictionary
 * keyed by id. The query does not filter on del_flg, and a repeated id makes Dictionary.Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_evos
{
	public m_evos (SQLiteQuery qr)
	{
		id = qr.GetInteger ("id");
		rare = qr.GetInteger ("rare");
		num1 = qr.GetInteger ("num1");
		num2 = qr.GetInteger ("num2");
		num3 = qr.GetInteger ("num3");
	}
	public int id { get; set; }
	public int rare { get; set; }
	public int num1 { get; set; }
	public int num2 { get; set; }
	public int num3 { get; set; }
}

public class MEvo : BaseModel
{
	public MEvo() {}
	
	public Dictionary<int, m_evos> getAllData()
	{
		//すべてのデータを取得する
		qr.Execute( "SELECT * FROM m_evos ORDER BY id;", true);
		Dictionary<int, m_evos> dic	= new Dictionary<int, m_evos>();
		
		while( qr.Step()) {
			m_evos ev	= new m_evos(qr);
			dic.Add (ev.id, ev);
		}
		qr.Release(true);
		return dic;
	}
}
