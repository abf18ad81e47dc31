/*
 * Reads boost rows from t_member_boosts, either all keyed by id or only the first row, and
 * releases the query before returning.
 */
using System.Collections.Generic;

public class TMemberBoost : BaseModel
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public TMemberBoost()
	{
	}
	
	//===========================================================================
	//ブースト情報を全て取得する
	//===========================================================================
	public Dictionary<int, t_member_boosts> getAllData()
	{
		Dictionary<int, t_member_boosts> ret = new Dictionary<int, t_member_boosts>();
		qr.Execute("SELECT * FROM t_member_boosts;");
		
		t_member_boosts data = null;
		while (qr.Step())
		{
			data = new t_member_boosts(qr);
			// Add throws ArgumentException if two rows share an id.
			ret.Add(data.id, data);
		}
		
		qr.Release();
		
		return ret;
	}
	
	//===========================================================================
	//ブーストを取得する
	//===========================================================================
	public t_member_boosts getData()
	{
		qr.Execute("SELECT * FROM t_member_boosts LIMIT 1;");
		
		// Null when the table is empty; with several rows, only the one SQLite returns first is
		// read.
		t_member_boosts ret = qr.Step() ? new t_member_boosts(qr) : null;
		qr.Release();
		
		return ret;
	}
}
