/*
 * Loads every m_items row, with its name, message and sort values, into a dictionary keyed by id.
 * There is no del_flg filter, and a repeated id makes Dictionary.Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_items
{
	public m_items() {}
	public m_items( SQLiteQuery qr)
	{
		id = qr.GetInteger ("id");
		name = qr.GetString ("name");
		message = qr.GetString ("message");
		sort = qr.GetInteger ("sort");
	}

	public int id { get; set; }
	public string name{ get; set; }
	public string message { get; set; }
	public int sort { get; set; }
}

public class MItem : BaseModel
{
	public MItem() {}

	public Dictionary<int, m_items> getAllData()
	{
		var dic = new Dictionary<int, m_items>();
		
		qr.Execute( "SELECT * FROM m_items;", true);
		while( qr.Step()) {
			m_items		data = new m_items( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		
		return dic;
	}
}
