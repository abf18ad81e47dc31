using UnityEngine;

/// <summary>
/// Base of every model. All models share the one query object of the DatabaseManager, so a model
/// made before the database file exists has a null qr.
/// </summary>
public class BaseModel
{
	protected SQLiteQuery qr;

	public BaseModel()
	{
		qr = SingletonMonoBehaviour<DatabaseManager>.Instance.GetConnection();
	}

	public void DebugLog(string message)
	{
		Debug.Log(message);
	}
}
