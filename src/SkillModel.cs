/*
 * Reads skill master rows from m_skills, either all keyed by id or one by id. Unlike the request
 * tables, there is no del_flg filter.
 */
using UnityEngine;
using System.Collections.Generic;

public class MSkill : BaseModel
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public MSkill()
	{
	}
	
	//===========================================================================
	//スキルのマスタを全て取得する
	//===========================================================================
	public Dictionary<int, m_skills> getAllData()
	{
		Dictionary<int, m_skills> ret = new Dictionary<int, m_skills>();
		
		qr.Execute("SELECT * FROM m_skills;");

		m_skills data = null;
		while (qr.Step())
		{
			data = new m_skills(qr);
			// Add throws ArgumentException on a repeated id.
			ret.Add(data.id, data);
		}
		
		qr.Release();

		return ret;
	}
	
	//===========================================================================
	//idを指定してスキルのマスタデータを取得する
	//===========================================================================
	public m_skills getDataById(int id)
	{
		qr.Execute("SELECT * FROM m_skills WHERE (id=?);");
		qr.Bind(id);
		
		// Null when no row has the id.
		m_skills ret = qr.Step() ? new m_skills(qr) : null;
		qr.Release();

		return ret;
	}

}
