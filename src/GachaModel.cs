/*
 * Loads undeleted m_gachas rows and keeps only those whose date_from to date_to window contains
 * the current local time, keyed by id. The dates stay strings on the object and are parsed only
 * inside getAllData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class m_gachas
{
	public m_gachas (SQLiteQuery qr)
	{
		id = qr.GetInteger ("id");
		name = qr.GetString ("name");
		amount = qr.GetInteger ("amount");
		// The date_from and date_to columns land in properties spelled data_from and data_to.
		data_from = qr.GetString ("date_from");
		data_to = qr.GetString ("date_to");
		type = qr.GetInteger ("type");
		m_item_id = qr.GetInteger ("m_item_id");
		present_date_from = qr.GetString ("present_date_from");
		present_date_to = qr.GetString ("present_date_to");
		present_type = qr.GetInteger ("present_type");
		present_id = qr.GetInteger ("present_id");
		present_num = qr.GetInteger ("present_num");
		open_flg = qr.GetInteger ("open_flg");
		del_flg = qr.GetInteger ("del_flg");
		created = qr.GetString ("created");
		gacha_type = qr.GetInteger ("gacha_type");
		version = qr.GetInteger("version");
	}
	
	public int id { get; set; }
	public string name { get; set; }
	public int amount { get; set; }
	public string data_from { get; set; }
	public string data_to { get; set; }
	public int type { get; set; }
	public int m_item_id { get; set; }
	public string present_date_from { get; set; }
	public string present_date_to { get; set; }
	public int present_type { get; set; }
	public int present_id { get; set; }
	public int present_num { get; set; }
	public int open_flg { get; set; }
	public int del_flg { get; set; }
	public string created { get; set; }
	public int gacha_type { get; set; }
	public int version { get; set; }
}

public class MGacha : BaseModel
{
	public MGacha() {}
	
	public Dictionary<int, m_gachas> getAllData()
	{
		Dictionary<int, m_gachas> dic	= new Dictionary<int, m_gachas>();

		qr.Execute( "SELECT * FROM m_gachas WHERE (del_flg = 0);", true);
		System.DateTime now = System.DateTime.Now;
		// Both dates must match this exact pattern, and ParseExact throws a FormatException on any
		// other shape; the null provider means the current culture is used.
		string format = "yyyy-MM-dd HH:mm:ss";
		while( qr.Step())
		{
			m_gachas gacha = new m_gachas( qr);
			
			//ここで期間内かチェックしてOKのデータだけ辞書に登録する
			DateTime start = DateTime.ParseExact( gacha.data_from, format, null);
			DateTime end = DateTime.ParseExact( gacha.data_to, format, null);
			// Both ends are inclusive, so a gacha whose date_to equals the current time to the
			// second is still kept, while one whose date_from is a second later is left out.
			if( now >= start && now <= end)
			{
				dic.Add (gacha.id, gacha);
			}
		}
		qr.Release(true);
		return dic;
	}
}
