/*
 * Loads a run of m_message rows starting at a given id and turns the two-character sequence
 * backslash-n in each text into a real newline.
 */
using System.Collections.Generic;

public class MMessage : BaseModel
{
	public MMessage()
	{
	}
	/// <summary>
	/// IDを指定してデータを取得
	/// </summary>
	/// <param name="id">ID.</param>
	public Dictionary<int, m_message> getById( int id , int count )
	{
		Dictionary<int, m_message> table = new Dictionary<int, m_message>();
		// Returns at most count rows whose id is not below the given id; the query has no ORDER
		// BY. Values are bound in placeholder order: id, then count.
		qr.Execute("SELECT * FROM m_message WHERE (id >= ?) LIMIT ?;");
		qr.Bind(id);
		qr.Bind(count);
		while (qr.Step()) {
			m_message message = new m_message(qr);
			table.Add(message.id, message);
		}
		qr.Release();
		return table;
	}
}
public class m_message
{
	public m_message(int id, string text) {
		this.id = id;
		this.text = text;
	}

	public m_message(SQLiteQuery qr)
	{
		this.id = qr.GetInteger("id");
		this.text = qr.GetString("text").Replace("\\n", "\n");
	}
	public int id { get; set; }
	public string text { get; set; }
}
