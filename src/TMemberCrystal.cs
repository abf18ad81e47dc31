/*
 * Reads the first row of t_member_crystals into a t_member_crystals and returns null when the
 * table has no rows.
 */
using UnityEngine;

public class TMemberCrystal : BaseModel
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public TMemberCrystal()
	{
	}
	
	//===========================================================================
	//受胎結晶数を取得する
	//===========================================================================
	public t_member_crystals getData()
	{
		// LIMIT 1 keeps only one row even if more exist.
		qr.Execute("SELECT * FROM t_member_crystals LIMIT 1;");
		
		t_member_crystals ret = qr.Step() ? new t_member_crystals(qr) : null;
		qr.Release();
		
		return ret;
	}
}
