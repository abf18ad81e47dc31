using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// The game's HTTP layer. PostRequest posts a form to the game server, writes the user rows that
/// the answer carries into the local database and then hands the payload to the caller.
/// The answer is {"result_code":"0200", "data":{...}, "rows":{"t_table":[{col:value},...]},
/// "deletes":{"t_table":[id,...]}}; "data", "rows" and "deletes" may be absent.
/// </summary>
public class WwwUtility {

	/// <summary>
	/// Run with StartCoroutine. callback gets the "data" of the answer as JSON text ("" when there
	/// is none) and the 4-digit result code: "0200" on success, "0900" on a time-out, "0800" when
	/// no readable answer came. form may be null; its values are int, string or bool.
	/// isEncrypt, isBackground and isLock are taken as the callers pass them and change nothing
	/// here: the request is sent as plain form data.
	/// </summary>
	public IEnumerator PostRequest (string url, Hashtable form, Action<string, string> callback, bool isEncrypt = false, bool isBackground = false, bool isLock = false) {
		WWW www = new WWW (url, MakeForm (form));

		// 通信タイムアウト待ち
		bool isTimeout = false;
		IEnumerator wait = new WWWTimeOut ().ResponseCheckForTimeOut (www, (bool timeout) => { isTimeout = timeout; }, SUJDefinition.TIMEOUT_SECOND);
		while (wait.MoveNext ()) {
			yield return wait.Current;
		}

		string json = string.Empty;
		string resultCode;
		if (isTimeout) {
			www.Dispose ();
			resultCode = SUJDefinition.TIMEOUT_CODE;
		} else if (!string.IsNullOrEmpty (www.error)) {
			resultCode = SUJDefinition.SERVER_ERROR_CODE;
		} else {
			IDictionary answer = Json.Deserialize (www.text) as IDictionary;
			if (answer == null || answer["result_code"] == null) {
				resultCode = SUJDefinition.SERVER_ERROR_CODE;
			} else {
				resultCode = answer["result_code"].ToString ();
				if (answer["data"] != null) {
					json = Json.Serialize (answer["data"]);
				}
				// サーバーから来たユーザーデータをローカルDBに反映
				SaveRows (answer["rows"] as IDictionary);
				DeleteRows (answer["deletes"] as IDictionary);
			}
		}

		if (resultCode != SUJDefinition.SUCCESS_CODE) {
			Debug.LogWarning (string.Format ("WwwUtility: {0} result {1}", url, resultCode));
		}
		callback (json, resultCode);

		switch (resultCode) {
		case SUJDefinition.MAINTE_CODE:			// メンテナンス中
		case SUJDefinition.DATA_UPDATE_CODE:	// データ更新中
		case SUJDefinition.USER_DELETE_CODE:	// ユーザーが削除されている
			// Back to the first scene, as the account error popup does: the game starts over
			// from the download (and from registration if the answer deleted the member).
			if (SceneLoader.instance != null) {
				SceneLoader.instance.SendMessage ("SwitchScene", "Logo");
			}
			break;
		case SUJDefinition.APPLI_UPDATE_CODE:	// アプリ更新推奨
#if UNITY_IPHONE
			Application.OpenURL (SUJDefinition.APPLI_URL_APP_STORE);
#else
			Application.OpenURL (SUJDefinition.APPLI_URL_GOOGLE_PLAY);
#endif
			break;
		}
	}

	// form -> WWWForm (sent as application/x-www-form-urlencoded); a bool goes as 1 or 0
	private WWWForm MakeForm (Hashtable form) {
		WWWForm wwwForm = new WWWForm ();
		if (form != null) {
			foreach (DictionaryEntry field in form) {
				if (field.Value is bool) {
					wwwForm.AddField (field.Key.ToString (), (bool)field.Value ? 1 : 0);
				} else {
					wwwForm.AddField (field.Key.ToString (), Convert.ToString (field.Value));
				}
			}
		}
		return wwwForm;
	}

	// rows: {"t_table":[{"col":value,...},...]} -> INSERT OR REPLACE, one statement a row
	private void SaveRows (IDictionary rows) {
		if (rows == null) {
			return;
		}
		SQLiteQuery qr = SingletonMonoBehaviour<DatabaseManager>.Instance.GetConnection ();
		foreach (DictionaryEntry table in rows) {
			foreach (object item in (IList)table.Value) {
				IDictionary row = (IDictionary)item;
				List<string> columns = new List<string> ();
				List<string> marks = new List<string> ();
				foreach (object column in row.Keys) {
					columns.Add (column.ToString ());
					marks.Add ("?");
				}
				qr.Execute ("INSERT OR REPLACE INTO " + table.Key + " (" + string.Join (",", columns.ToArray ()) + ") VALUES (" + string.Join (",", marks.ToArray ()) + ");", true);
				foreach (object value in row.Values) {
					Bind (qr, value);
				}
				qr.Step ();
				qr.Release ();
			}
		}
	}

	// deletes: {"t_table":[id,...]} -> DELETE by id
	private void DeleteRows (IDictionary deletes) {
		if (deletes == null) {
			return;
		}
		SQLiteQuery qr = SingletonMonoBehaviour<DatabaseManager>.Instance.GetConnection ();
		foreach (DictionaryEntry table in deletes) {
			foreach (object id in (IList)table.Value) {
				qr.Execute ("DELETE FROM " + table.Key + " WHERE id = ?;", true);
				Bind (qr, id);
				qr.Step ();
				qr.Release ();
			}
		}
	}

	// MiniJSON gives whole numbers as long and other numbers as double
	private void Bind (SQLiteQuery qr, object value) {
		if (value is long) {
			qr.Bind ((long)value);
		} else if (value is double) {
			qr.Bind ((double)value);
		} else if (value is bool) {
			qr.Bind ((bool)value ? 1 : 0);
		} else if (value == null || value is string) {
			qr.Bind ((string)value);
		} else {
			// A nested object or list is kept as its JSON text.
			qr.Bind (Json.Serialize (value));
		}
	}
}
