// Stands in for the SQLite plug-in's database handle (SQLiteLib.SQLiteDB), handing on to
// Microsoft.Data.Sqlite. Open opens (or creates) the file. Key takes the cipher key and does
// nothing with it: the SQLite library bundled with Microsoft.Data.Sqlite has no cipher, so the
// database files here are plain SQLite files.
using Microsoft.Data.Sqlite;

namespace SQLiteLib
{
	public class SQLiteDB
	{
		internal SqliteConnection Connection { get; private set; }

		public void Open(string path)
		{
			var builder = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false };
			Connection = new SqliteConnection(builder.ToString());
			Connection.Open();
		}

		public void Key(string key)
		{
		}
	}
}
