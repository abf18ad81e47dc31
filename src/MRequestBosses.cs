/*
 * Reads request-boss rows from one of several tables, chosen per instance, and builds each into an
 * m_request_bosses. Results come back keyed by id or as a single row. Both queries add constant
 * zero columns and skip rows whose del_flg is not 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class MRequestBosses : BaseModel
{
	/// <summary>
	/// Appended after SELECT *, so every returned row also carries zero-valued item columns for
	/// slots 4 to 6.
	/// </summary>
	private const string rareItem = ",0 as item_type4,0 as m_item_id4,0 as item_num4,0.0 as item_rate4"+
		",0 as item_type5,0 as m_item_id5,0 as item_num5,0.0 as item_rate5"+
		",0 as item_type6,0 as m_item_id6,0 as item_num6,0.0 as item_rate6";
	
	private Dungeon.EVENT eventId;
	/// <summary>
	/// Indexed by the integer value of eventId, so a value outside 0–3 throws
	/// IndexOutOfRangeException.
	/// </summary>
	private string[] tableName = new string[]{"m_request_bosses","m_e_gorgeous_request_bosses","","m_e_quest_2_request_bosses"};
	
	public MRequestBosses():this(Dungeon.EVENT.NONE)
	{
	}

	public MRequestBosses(Dungeon.EVENT eventId)
	{
		this.eventId = eventId;
	}

	public Dictionary<int, m_request_bosses> getAllData()
	{
		Dictionary<int, m_request_bosses> ret = new Dictionary<int, m_request_bosses>();
		qr.Execute("SELECT *"+rareItem+" FROM " + tableName[(int)eventId] + " WHERE (del_flg=0);");
		
		while (qr.Step())
		{
			m_request_bosses data = new m_request_bosses(qr);
			ret.Add(data.id, data);
		}
		
		qr.Release();
		return ret;
	}

	public m_request_bosses getForId(int id)
	{
		qr.Execute("SELECT *"+rareItem+" FROM " + tableName[(int)eventId] + " WHERE (id=?) AND (del_flg=0);");
		qr.Bind(id);
		// Null when no live row has that id.
		m_request_bosses ret = qr.Step() ? new m_request_bosses(qr) : null;
		qr.Release();
		return ret;
	}
}
