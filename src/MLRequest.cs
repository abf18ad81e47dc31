/*
 * Loads request master rows into m_requests objects from one of several tables, chosen by the
 * Dungeon.EVENT given at construction. MRequest runs each query on the inherited qr, steps through
 * the rows and releases qr before returning. For each row, m_requests reads the shared columns,
 * then the boss and emergency columns whose names depend on the event, then builds three
 * m_requests_item entries from numbered reward columns.
 */
using System.Collections.Generic;

public class MRequest : BaseModel
{
	Dungeon.EVENT eventId;
	public MRequest() : this(Dungeon.EVENT.NONE)
	{
	}
	/// <summary>
	/// The integer value of eventId indexes this array. It must be 0, 1 or 3 to name a table: index
	/// 2 holds an empty name, and values above 3 throw IndexOutOfRangeException.
	/// </summary>
	string[] tableName = new string[] { 
		"m_requests", 
		"m_e_gorgeous_requests",
		string.Empty,
		"m_e_quest_2_requests",
	};
	public MRequest( Dungeon.EVENT eventId )
	{
		this.eventId = eventId;
	}
	public Dictionary<int, m_requests> getAllData()
	{
		Dictionary<int, m_requests> table = new Dictionary<int, m_requests>();
		qr.Execute("SELECT * FROM " + tableName[(int)eventId] + " WHERE (del_flg=0);");
		while (qr.Step()) {
			m_requests data = new m_requests(eventId, qr);
			// Keyed by id, so a duplicate id among non-deleted rows makes Dictionary.Add throw.
			table.Add(data.id, data);
		}
		qr.Release();
		return table;
	}
	public m_requests getForId(int id) {
		qr.Execute("SELECT * FROM " + tableName[(int)eventId] + " WHERE (id=?) AND (del_flg=0);");
		qr.Bind(id);
		// Null when no non-deleted row has that id.
		m_requests data = (qr.Step() ? new m_requests(eventId, qr) : null);
		qr.Release();
		return data;
	}
}
public class m_requests
{
	public m_requests(Dungeon.EVENT eventId, SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		name = qr.GetString("name");
		rank = qr.GetInteger("rank");
		atk = qr.GetInteger("atk");
		act = qr.GetInteger("act");
		max_member = qr.GetInteger("max_member");
		// Only QUEST_2 reads the emergency columns. NONE and GORGEOUS set them to 0, and any other
		// event leaves the boss id and the emergency fields at their default 0.
		switch (eventId){
		case Dungeon.EVENT.NONE:
			m_request_boss_id = qr.GetInteger("m_request_boss_id");
			emergency_flg = 0;
			emergency_id = 0;
			emergency_rate = 0;
			break;
		case Dungeon.EVENT.GORGEOUS:
			m_request_boss_id = qr.GetInteger("m_e_gorgeous_request_boss_id");
			emergency_flg = 0;
			emergency_id = 0;
			emergency_rate = 0;
			break;
		case Dungeon.EVENT.QUEST_2:
			m_request_boss_id = qr.GetInteger("m_e_quest_2_request_boss_id");
			emergency_flg = qr.GetInteger("emergency_flg");
			emergency_id = qr.GetInteger("emergency_id");
			emergency_rate = qr.GetInteger("emergency_rate");
			break;
		}
		item = new m_requests_item[3];
		for (int i = 0; i < 3; ++i) {
			// Passes 1 to 3, so the three entries read the columns suffixed 1, 2 and 3.
			item[i] = new m_requests_item(qr, i + 1);
		}
		f_item_type = qr.GetInteger("f_item_type");
		f_m_item_id = qr.GetInteger("f_m_item_id");
		f_item_num = qr.GetInteger("f_item_num");
	}
	public int id { get; set; }
	public string name { get; set; }
	public int rank { get; set; }
	public int atk { get; set; }
	public int act { get; set; }
	public int max_member { get; set; }
	public int m_request_boss_id { get; set; }
	public m_requests_item[] item { get; set; }
	public int f_item_type { get; set; }
	public int f_m_item_id { get; set; }
	public int f_item_num { get; set; }
	public int emergency_flg { get; set; }
	public int emergency_id { get; set; }
	public int emergency_rate { get; set; }
}
public class m_requests_item
{
	public m_requests_item(SQLiteQuery qr, int index)
	{
		item_type = qr.GetInteger("item_type" + index);
		item_id = qr.GetInteger("m_item_id" + index);
		item_num = qr.GetInteger("item_num" + index);
	}
	public int item_type { get; set; }
	public int item_id { get; set; }
	public int item_num { get; set; }
}
