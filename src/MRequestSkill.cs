/*
 * Loads request-skill master rows whose del_flg is 0, either all at once keyed by id or one row by
 * id. The query is released before returning.
 */
using UnityEngine;
using System.Collections.Generic;

public class MRequestSkill : BaseModel
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public MRequestSkill()
	{
	}

	//===========================================================================
	//リクエストスキルのマスタを全て取得する
	//===========================================================================
	public Dictionary<int, m_request_skills> getAllData()
	{
		Dictionary<int, m_request_skills> ret = new Dictionary<int, m_request_skills>();
		
		qr.Execute("SELECT * FROM m_request_skills WHERE (del_flg=0);");
		
		m_request_skills data = null;
		while (qr.Step())
		{
			data = new m_request_skills(qr);
			// Dictionary.Add throws ArgumentException if two rows share an id.
			ret.Add(data.id, data);
		}
		
		qr.Release();
		
		return ret;
	}

	//===========================================================================
	//idを指定してリクエストスキルのマスタデータを取得する
	//===========================================================================
	public m_request_skills getDataById(int id)
	{
		qr.Execute("SELECT * FROM m_request_skills WHERE (id=?) AND (del_flg=0);");
		qr.Bind(id);
		
		// Null when no live row has that id; otherwise only the first row stepped is read.
		m_request_skills ret = qr.Step() ? new m_request_skills(qr) : null;
		qr.Release();
		
		return ret;
	}
}
