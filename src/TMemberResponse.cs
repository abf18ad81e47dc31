/// <summary>
/// Returns response_id from the first row that t_member_responses yields, or 0 when the table has
/// no rows.
/// </summary>
public class TMemberResponse : BaseModel
{
	public TMemberResponse() {}

	public int GetResponseId(int i)
	{
		int response_id = 0;
		qr.Execute("SELECT response_id FROM t_member_responses LIMIT 1;", true);
		
		while (qr.Step())
		{
			response_id = qr.GetInteger("response_id");
		}
		qr.Release(true);
		
		return response_id;
	}
}
