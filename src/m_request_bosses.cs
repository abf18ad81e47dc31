/// <summary>
/// Builds a request boss from the current row: id, back, and a nested m_monster read from the same
/// row.
/// </summary>
public class m_request_bosses
{
	public m_request_bosses(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		back = qr.GetInteger("back");
		monster = new m_monster(qr);
	}

	public int id {get; set;}
	public int back {get; set;}
	public m_monster monster {get; set;}

}
