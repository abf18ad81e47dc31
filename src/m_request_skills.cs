/*
 * Holds one m_request_skills row and turns its comma-separated boss_range into a list of integer
 * boss ids.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// m_request_skill
/// </summary>
public class m_request_skills
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public m_request_skills(SQLiteQuery qr)
	{
		id 			= qr.GetInteger("id");
		type 		= qr.GetInteger("type");
		boss_range	= qr.GetString("boss_range");
		eff_param	= qr.GetInteger("eff_param");
		del_flg 	= qr.GetInteger("del_flg");
	}

	//===========================================================================
	//プロパティ
	//===========================================================================
	public int id { get; set; }
	public int type { get; set; }
	public string boss_range { get; set; }
	public int eff_param { get; set; }
	public int del_flg { get; set; }
	
	//===========================================================================
	//適用対象のボスIDをリストで取得する
	//===========================================================================
	public List<int> getBossRange()
	{
		List<int> ret = new List<int>();
		// For example, "3,5,8" gives [3, 5, 8]. An empty or non-numeric part makes int.Parse throw
		// FormatException, and a null boss_range throws NullReferenceException.
		string[] ary = this.boss_range.Split(',');
		for (int i = 0; i < ary.Length; i++)
		{
			ret.Add(int.Parse(ary[i]));
		}
		return ret;
	}
}
