/*
 * Loads stage rows from the table that matches a map type. The type is passed to m_stages so it
 * reads that table's extra columns.
 */
using System.Collections.Generic;

public class MStage : BaseModel
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public MStage()
	{
	}
	
	public Dictionary<int, m_stages> getAllData(Dungeon.MAP_TYPE type)
	{
		string query = string.Empty;
		// Any other map type leaves the query empty, so an empty dictionary is returned without
		// touching the database.
		switch(type)
		{
		case Dungeon.MAP_TYPE.NORMAL:
			query = "SELECT * FROM m_stages WHERE (del_flg=0);";
			break;
		case Dungeon.MAP_TYPE.DAY:
			query = "SELECT * FROM m_day_stages WHERE (del_flg=0);";
			break;
		case Dungeon.MAP_TYPE.DEKIRUMON:
			query = "SELECT * FROM m_e_dekirumon_stages WHERE (del_flg=0)";
			break;
		}
		Dictionary<int, m_stages> ret = new Dictionary<int, m_stages>();
		if(query != string.Empty)
		{
			qr.Execute(query);
			
			while (qr.Step())
			{
				m_stages data = new m_stages(type, qr);
				ret.Add(data.id, data);
			}
			qr.Release();
		}
		return ret;
	}
}
