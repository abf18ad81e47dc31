/*
 * Reads the comma-separated m_unit_ids column of t_member_unit_books into a list of integers.
 */
using System;
using System.Collections;
using SQLiteLib;

public class TMemberUnitBook : BaseModel
{
	public TMemberUnitBook() {}
	
	public ArrayList getAllData()
	{
		// Stays null when the table has no rows; each row read builds a fresh list in its place.
		ArrayList result = null;
		qr.Execute("SELECT id, m_unit_ids FROM t_member_unit_books;", true);
		
		while(qr.Step())
		{
			string[] temp = qr.GetString("m_unit_ids").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			result = new ArrayList();
			for (int i = 0; i < temp.Length; i++)
			{
				// Empty entries are skipped; int.Parse throws on a non-numeric entry.
				result.Add(int.Parse(temp[i]));
			}
		}
		qr.Release(true);
		return result;
	}
}
