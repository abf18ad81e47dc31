/*
 * Loads m_events rows into m_events objects, either all undeleted rows keyed by id or a single row
 * for one event id. The start, end and final dates are stored as integers. Each object passes them
 * through Utility.FromUnixTimeLocal as it is built, turning them into DateTime values.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_events
{
	public m_events (SQLiteQuery qr)
	{
		this.id	= qr.GetInteger ("id");
		this.type	= qr.GetInteger ("type");
		this.name	= qr.GetString("name");
		this.start_date = Utility.FromUnixTimeLocal( qr.GetInteger ("start_date"));
		this.end_date	= Utility.FromUnixTimeLocal( qr.GetInteger ("end_date"));
		this.final_date	= Utility.FromUnixTimeLocal( qr.GetInteger ("final_date"));
		this.popup_step = qr.GetInteger ("popup_step");
	}
	public int id { get; set; }
	public int type { get; set; }
	public string name { get; set; }
	public System.DateTime start_date { get; set; }
	public System.DateTime end_date { get; set; }
	public System.DateTime final_date { get; set; }
	public int popup_step { get; set; }
}

public class MEvent : BaseModel
{
	public MEvent() {}
			
	public Dictionary<int, m_events> getAllData()
	{
		//EventIDの昇順で取得する
		string sqlstr = "SELECT * FROM m_events WHERE (del_flg=0) ORDER BY id;";
	
		// A repeated id among undeleted rows makes Dictionary.Add throw.
		Dictionary<int, m_events> dic	= new Dictionary<int, m_events>();
		
		qr.Execute( sqlstr, true);
		while( qr.Step()) {
			//データを生成して
			m_events ev	= new m_events(qr);
			//辞書に登録する
			dic.Add (ev.id, ev);
		}
		qr.Release(true);
		return dic;
	}

	//指定したイベントIDのデータを取ってくる
	public m_events getData( Dungeon.EVENT_ID id)
	{
		// getData reads only the first row and calls Release on every return path, like every other
		// loader here.
		string sqlstr = "SELECT * FROM m_events WHERE (id=?) AND (del_flg=0) ORDER BY id;";
		qr.Execute( sqlstr, true);
		// The enum value is cast to int and bound to the id placeholder; an id with no undeleted
		// row returns null.
		qr.Bind((int)id);
		//先頭行だけ読み込む
		if( qr.Step()) {
			m_events ev	= new m_events( qr);
			qr.Release(true);
			return ev;
		}
		qr.Release(true);
		return null;
	}
}
