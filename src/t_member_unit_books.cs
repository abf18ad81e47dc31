/*
 * Copies the id and the raw comma-separated m_unit_ids string from the query's current row.
 */
using SQLiteLib;

public class t_member_unit_books
{
	public t_member_unit_books(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		m_unit_ids = qr.GetString("m_unit_ids");
	}

	public long id{get;set;}
	public string m_unit_ids{get;set;}
}
