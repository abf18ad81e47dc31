/*
 * Turns m_event_talks rows into m_event_talks objects, each holding a comment text, right-side and
 * left-side speaker columns, and bgm, se and voice numbers. MEventTalk.getAllData returns every
 * row keyed by id, while getData returns the rows for one stage and situation keyed by sort.
 * Neither query filters on del_flg.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_event_talks
{
	public m_event_talks (SQLiteQuery qr)
	{
		this.id = qr.GetInteger ("id");
		this.stage = qr.GetInteger ("stage");
		this.situation = qr.GetInteger ("situation");
		this.sort = qr.GetInteger ("sort");
		this.speaker = qr.GetInteger ("speaker");
		this.speaker_type_right = qr.GetInteger ("speaker_type_right");
		this.speaker_id_right = qr.GetInteger ("speaker_id_right");
		this.speaker_pos_x_right = qr.GetInteger ("speaker_pos_x_right");
		this.speaker_pos_y_right = qr.GetInteger ("speaker_pos_y_right");
		this.speaker_rotation_right = qr.GetInteger ("speaker_rotation_right");
		this.speaker_type_left = qr.GetInteger ("speaker_type_left");
		this.speaker_id_left = qr.GetInteger ("speaker_id_left");
		this.speaker_pos_x_left = qr.GetInteger ("speaker_pos_x_left");
		this.speaker_pos_y_left = qr.GetInteger ("speaker_pos_y_left");
		this.speaker_rotation_left = qr.GetInteger ("speaker_rotation_left");
		this.bgm = qr.GetInteger ("bgm");
		this.se = qr.GetInteger ("se");
		this.voice = qr.GetInteger ("voice");
		// Literal backslash-n pairs in the comment text are turned into real newlines.
		this.comment = qr.GetString("comment").Replace( "\\n", "\n");
	}
	
	public int id { get; set; }
	public int stage { get; set; }
	public int situation { get; set; }
	public int sort { get; set; }
	public int speaker { get; set; }
	public int speaker_type_right { get; set; }
	public int speaker_id_right { get; set; }
	public int speaker_pos_x_right { get; set; }
	public int speaker_pos_y_right { get; set; }
	public int speaker_rotation_right { get; set; }
	public int speaker_type_left { get; set; }
	public int speaker_id_left { get; set; }
	public int speaker_pos_x_left { get; set; }
	public int speaker_pos_y_left { get; set; }
	public int speaker_rotation_left { get; set; }
	public int bgm { get; set; }
	public int se { get; set; }
	public int voice { get; set; }
	public string comment { get; set; }
}

public class MEventTalk : BaseModel
{
	public MEventTalk() {}
	
	public Dictionary<int, m_event_talks> getAllData()
	{
		qr.Execute( "SELECT * FROM m_event_talks;", true);
		
		Dictionary<int, m_event_talks> dic	= new Dictionary<int, m_event_talks>();
		
		while( qr.Step()) {
			m_event_talks ms = new m_event_talks(qr);
			dic.Add (ms.id, ms);
		}
		qr.Release(true);
		return dic;
	}

	public Dictionary<int, m_event_talks> getData(int stage, int situation)
	{
		string sqlstr = "SELECT * FROM m_event_talks WHERE (stage = ?) AND (situation = ?);";

		Dictionary<int, m_event_talks> dic	= new Dictionary<int, m_event_talks>();

		qr.Execute( sqlstr, true);
		// The Bind calls follow the placeholder order, stage first and then situation.
		qr.Bind( stage);
		qr.Bind( situation);
		while( qr.Step()) {
			//データを生成して
			m_event_talks data	= new m_event_talks(qr);
			//辞書に登録する
			dic.Add ( data.sort, data);
		}
		qr.Release(true);
		return dic;
	}
}
