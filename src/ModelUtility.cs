/*
 * Runs a SQL string. A multi-row INSERT is first split into one INSERT per row, then each
 * semicolon-separated statement runs on its own, and failures are logged without stopping the
 * rest.
 */
using UnityEngine;
using System.Text;

public class ModelUtility : BaseModel
{
	public ModelUtility()
	{}

	public void ExecQuery (string query)
	{
		// バルク用クエリを一本ずつに分割して
		// 実行できるようにする
		StringBuilder SplitedQuery = new StringBuilder(query.Length);

		query = query.Replace("\n", " ").Trim();
		if(query.ToUpper().StartsWith("INSERT"))
		{
			// pos points just past VALUES. For "INSERT INTO t (a) VALUES (1),(2);" the split
			// yields " (1" and "(2", each rebuilt as the prefix plus the value plus ");".
			int pos = query.ToUpper().IndexOf("VALUES") + 6;
			string[] delimitters = new string[]{"),", ");", ") ;"};
			string[] values = query.Substring(pos).Split(delimitters, System.StringSplitOptions.RemoveEmptyEntries);
			if (values.Length == 1)
			{
				// 一つだけの場合はそのまま
				SplitedQuery.Append(query);
			}
			else
			{
				// 一行ずつ変換
				string insertQuery = query.Substring(0, pos);

				foreach (string value in values)
				{
					SplitedQuery.Append(insertQuery + value + ");");
				}
			}
		}
		else
		{
			// INSERT以外の場合はそのまま
			SplitedQuery.Append(query);
		}


		// クエリ実行
		if (SplitedQuery.Length > 0)
		{
			string[] delimitters = new string[]{";"};
			string[] queryList = SplitedQuery.ToString().Split(delimitters, System.StringSplitOptions.RemoveEmptyEntries);

			foreach (string q in queryList)
			{
				// Stays true if Execute or Step throws, so the catch releases the query. A
				// statement starting with DROP passes false as Execute's second argument.
				bool bUnPrepare = true;
				try
				{
					qr.Execute(q + ";", q.ToUpper().StartsWith("DROP") ? false : true);
					qr.Step();
					qr.Release();
					bUnPrepare = false;
				}
				catch (System.Exception e)
				{
					DebugLog(e.Message);
					if (bUnPrepare) { qr.Release(); }
				}
			}
		}
	}
}
