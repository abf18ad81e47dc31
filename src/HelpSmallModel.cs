/*
 * Maps m_help_smalls rows, each holding a description tied to an m_help_middle_id, to
 * m_help_smalls objects. MHelpSmall reads all rows, one row by id, or rows for a list of ids,
 * keying its dictionaries by id.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class m_help_smalls
{
	public m_help_smalls(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.m_help_middle_id = qr.GetInteger("m_help_middle_id");
		// Literal backslash-n pairs in the description become real newlines.
		this.description = qr.GetString("description").Replace( "\\n", "\n");
	}
	
	public int id { get; set; }
	public int m_help_middle_id { get; set; }
	public string description { get; set; }
}

public class MHelpSmall : BaseModel {
	
	public MHelpSmall(){}
	
	public Dictionary<int, m_help_smalls> getAllData()
	{
		string sql_str = "SELECT * FROM m_help_smalls;";
		
		Dictionary<int, m_help_smalls> dic	= new Dictionary<int, m_help_smalls>();
		
		qr.Execute( sql_str, true);
		while( qr.Step()) {
			m_help_smalls data	= new m_help_smalls(qr);
			dic.Add (data.id, data);
		}
		qr.Release(true);
		return dic;
	}
	
	public m_help_smalls getById( int id)
	{
		qr.Execute( "SELECT * FROM m_help_smalls WHERE (id=?);", true);
		qr.Bind(id);
		m_help_smalls data = null; 
		// Only the first matching row is read; no match returns null.
		if(qr.Step())
		{
			data = new m_help_smalls(qr);
		}
		qr.Release(true);
		return data;
	}

	private static System.Converter<int, string> __ConvID = value => { return value.ToString();};
	public Dictionary<int, m_help_smalls> getByIds( int[] ids)
	{
		var dic = new Dictionary<int, m_help_smalls>();
		string[] sids = System.Array.ConvertAll( ids, __ConvID);
		// Ids are joined into the SQL text, so ids 2 and 8 give id IN (2,8).
		qr.Execute( "SELECT * FROM m_help_smalls WHERE (id IN (" + string.Join(",", sids) + "));", true);
		while( qr.Step()) {
			var data = new m_help_smalls( qr);
			dic.Add( data.id, data);
		}
		qr.Release(true);
		return dic;
	}
}
