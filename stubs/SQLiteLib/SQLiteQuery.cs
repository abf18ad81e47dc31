// Stands in for the SQLite plug-in's statement object (SQLiteLib.SQLiteQuery), handing on to
// Microsoft.Data.Sqlite. One object runs one statement at a time:
//   Execute(sql) readies a statement (a statement still open is dropped first),
//   Bind(value) gives the next "?" its value, in order,
//   Step() runs it on the first call and then moves row by row: true while there is a row,
//   Get*/IsNULL/Contains read the current row by column name,
//   Release() drops the statement.
// When a column name appears twice in a row (SELECT TE.*, ME.*), the name reads the first such
// column: the member's own id, level and so on before the master's. NULL reads as 0 or "".
// A name that is not a column of the row throws. The bool arguments of Execute and Release are
// accepted and change nothing: every Execute readies a fresh statement.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SQLiteLib
{
	public class SQLiteQuery
	{
		SQLiteDB db;
		SqliteCommand command;
		SqliteDataReader reader;
		Dictionary<string, int> columns;

		public SQLiteQuery(SQLiteDB db)
		{
			this.db = db;
		}

		public void Execute(string sql)
		{
			Release();
			command = db.Connection.CreateCommand();
			command.CommandText = NumberPlaceholders(sql);
		}

		public void Execute(string sql, bool keep)
		{
			Execute(sql);
		}

		public void Bind(int value)
		{
			AddValue(value);
		}

		public void Bind(long value)
		{
			AddValue(value);
		}

		public void Bind(double value)
		{
			AddValue(value);
		}

		public void Bind(string value)
		{
			AddValue(value == null ? (object)DBNull.Value : value);
		}

		void AddValue(object value)
		{
			command.Parameters.AddWithValue("?" + (command.Parameters.Count + 1), value);
		}

		public bool Step()
		{
			if (reader == null) {
				reader = command.ExecuteReader();
				columns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < reader.FieldCount; i++) {
					if (!columns.ContainsKey(reader.GetName(i))) {
						columns.Add(reader.GetName(i), i);
					}
				}
			}
			return reader.Read();
		}

		public int GetInteger(string name)
		{
			int i = Column(name);
			return reader.IsDBNull(i) ? 0 : unchecked((int)reader.GetInt64(i));
		}

		public double GetDouble(string name)
		{
			int i = Column(name);
			return reader.IsDBNull(i) ? 0.0 : reader.GetDouble(i);
		}

		public string GetString(string name)
		{
			int i = Column(name);
			return reader.IsDBNull(i) ? string.Empty : reader.GetString(i);
		}

		public bool IsNULL(string name)
		{
			return reader.IsDBNull(Column(name));
		}

		public bool Contains(string name)
		{
			return columns.ContainsKey(name);
		}

		public void Release()
		{
			if (reader != null) {
				reader.Dispose();
				reader = null;
			}
			if (command != null) {
				command.Dispose();
				command = null;
			}
			columns = null;
		}

		public void Release(bool finalize)
		{
			Release();
		}

		int Column(string name)
		{
			return columns[name];
		}

		/// <summary>
		/// Numbers each "?" outside quotes (?1, ?2, ...), so that the values bound in order reach
		/// them by name; SQLite itself numbers a plain "?" the same way.
		/// </summary>
		static string NumberPlaceholders(string sql)
		{
			var sb = new StringBuilder(sql.Length + 8);
			int n = 0;
			for (int i = 0; i < sql.Length; i++) {
				char c = sql[i];
				if (c == '\'' || c == '"') {
					int end = sql.IndexOf(c, i + 1);
					end = end < 0 ? sql.Length - 1 : end;
					sb.Append(sql, i, end - i + 1);
					i = end;
				} else if (c == '?') {
					sb.Append('?').Append(++n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
