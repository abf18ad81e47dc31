/*
 * Loads undeleted m_download_comments rows into a dictionary keyed by id, and each row's
 * constructor turns it into an m_download_comments object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MDownloadComment : BaseModel {

	public MDownloadComment()
	{
	}

	public Dictionary<int, m_download_comments> getAllData()
	{
		string sqlstr = "SELECT * FROM m_download_comments WHERE del_flg = 0;";

		Dictionary<int, m_download_comments> dic	= new Dictionary<int, m_download_comments>();

		qr.Execute( sqlstr, true);
		while( qr.Step()) {
			//データを生成して
			m_download_comments data	= new m_download_comments(qr);
			//辞書に登録する
			dic.Add (data.id, data);
		}
		qr.Release(true);
		return dic; 
	}

}

public class m_download_comments
{
	public m_download_comments (SQLiteQuery qr)
	{
		this.id = qr.GetInteger ("id");
		// Stored text marks line breaks with a backslash followed by n; Replace swaps each such
		// two-character pair for a real newline, so a stored a\nb becomes a and b on separate
		// lines.
		this.text = qr.GetString ("text").Replace("\\n", "\n");
		this.del_flg = qr.GetInteger ("del_flg");
	}
	
	public int id { get; set; }
	public string text { get; set; }
	public int del_flg { get; set; }
}
