/*
 * Opens the SQLite file under the persistent data path on first use, applies the key, and caches
 * one query object; Start calls it early.
 */
using System.IO;
using UnityEngine;

public class DatabaseManager : SingletonMonoBehaviour<DatabaseManager>
{
	public const string hoakiWord = "YOUR_DATABASE_KEY";
	public const string DB_FILE = "belsarex";

	public SQLiteQuery qr;
	public SQLiteQuery GetConnection ()
	{
		if (qr == null) {
			string file = Application.persistentDataPath + "/" + DB_FILE;
			if (!File.Exists (file)) {
				// Nothing is cached on this path, so a later call tries again.
				return null;
			}
			SQLiteDB db = new SQLiteDB ();
			db.Open (file);
			db.Key (hoakiWord);
			qr = new SQLiteQuery (db);
		}
		return qr;
	}
	
	
	public void Start ()
	{
		GetConnection ();
	}
}
