/*
 * Copies a t_tutorials row's id, type and step from the query's current row.
 */
using SQLiteLib;

public class t_tutorials
{
	public t_tutorials(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		type = qr.GetInteger("type");
		step = qr.GetInteger("step");
	}

	public int id{get;set;}
	public int type{get;set;}
	public int step{get;set;}
}
