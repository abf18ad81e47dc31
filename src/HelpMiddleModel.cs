/*
 * Maps m_help_middles rows to m_help_middles objects; each row is linked to an m_help_id and has a
 * category string and a sort number. MHelpMiddle reads all rows, one row by id, or rows for a list
 * of ids, keying its dictionaries by id. None of its queries filters on del_flg.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class m_help_middles
{
	public m_help_middles(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.m_help_id = qr.GetInteger("m_help_id");
		this.category = qr.GetString("category");
		this.sort = qr.GetInteger("sort");
	}
	
	public int id { get; set; }
	public int m_help_id { get; set; }
	public string category { get; set; }
	public int sort { get; set; }
}

public class MHelpMiddle : BaseModel {
	
	public MHelpMiddle(){}
	
	public Dictionary<int, m_help_middles> getAllData()
	{
		string sql_str = "SELECT * FROM m_help_middles;";
		
		Dictionary<int, m_help_middles> dic	= new Dictionary<int, m_help_middles>();
		
		qr.Execute( sql_str, true);
		while( qr.Step()) {
			m_help_middles data	= new m_help_middles(qr);
			dic.Add (data.id, data);
		}
		qr.Release(true);
		return dic;
	}
	
	public m_help_middles getById( int id)
	{
		qr.Execute( "SELECT * FROM m_help_middles WHERE (id=?);", true);
		qr.Bind(id);
		m_help_middles data = null; 
		// Only the first matching row is read; with no match the method returns null.
		if(qr.Step())
		{
			data = new m_help_middles(qr);
		}
		qr.Release(true);
		return data;
	}

	private static System.Converter<int, string> __ConvID = value => { return value.ToString();};
	public Dictionary<int, m_help_middles> getByIds( int[] ids)
	{
		var dic = new Dictionary<int, m_help_middles>();
		string[] sids = System.Array.ConvertAll( ids, __ConvID);
		// The ids are written into the SQL text, so ids 1 and 5 give WHERE (id IN (1,5)).
		qr.Execute( "SELECT * FROM m_help_middles WHERE (id IN (" + string.Join(",", sids) + "));", true);
		while( qr.Step()) {
			var data = new m_help_middles( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		return dic;
	}
}
