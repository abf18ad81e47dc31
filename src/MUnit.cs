/*
 * Reads unit master rows in four ways: all rows keyed by id, one row, the rows for a list of ids,
 * or just each unit's id and nature type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MUnit : BaseModel
{
	public MUnit()
	{
	}

	//ユニットIDと性格IDを取得
	public m_units[] getAllIdAttribute()
	{
		// Rows are collected in an ArrayList because the count isn't known until stepping ends,
		// then copied into an array of exact size.
		ArrayList useData = new ArrayList();
		qr.Execute("SELECT id, nature_type FROM m_units;");
		while(qr.Step())
		{
			m_units data = new m_units();
			data.id = qr.GetInteger("id");
			data.nature_type = qr.GetInteger("nature_type");
			useData.Add (data);
		}
		qr.Release();
		
		if (useData.Count > 0)
		{
			m_units[] keys = new m_units[useData.Count];
			int i = 0;
			
			foreach (m_units key in useData)
			{
				keys[i] = key;
				i++; 
			}
			useData = null;
			return keys;
		}
		
		// No rows yields null, not an empty array.
		return null;
	}
	
	//複数取得
	public Dictionary<int, m_units> getForIds(int[] ids)
	{
		Dictionary<int, m_units> ret = new Dictionary<int, m_units>();
		
		string[] numbers = Array.ConvertAll<int, string>(ids, value => value.ToString());
		
		// The ids are joined as decimal text into the IN list; for example, {3,8} gives "IN (
		// 3,8)".
		qr.Execute("SELECT * FROM m_units WHERE id IN ( " + string.Join(",", numbers) + ");");

		m_units data = null;
		while (qr.Step())
		{
			data = new m_units(qr);
			ret.Add(data.id, data);
		}
		
		qr.Release();
		
		return ret;
	}
	
	//単体取得
	public m_units getForId(int id)
	{
		m_units ret = null;
		qr.Execute("SELECT * FROM m_units WHERE id = ?;");
		qr.Bind(id);

		while (qr.Step())
		{
			// With several matches the last row stepped wins; with none, ret stays null.
			ret = new m_units(qr);
		}
		qr.Release();
		
		return ret;
	}
	
	public Dictionary<int, m_units> getAllData()
	{
		Dictionary<int, m_units> ret = new Dictionary<int, m_units>();
		
		qr.Execute("SELECT * FROM m_units;");
		
		m_units data = null;
		while (qr.Step())
		{
			data = new m_units(qr);
			ret.Add(data.id, data);
		}
		
		qr.Release();
		
		return ret;
	}
}
