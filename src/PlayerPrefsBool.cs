/*
 * Stores booleans in PlayerPrefs as the int 1 or 0, and reads only the value 1 as true.
 */
using UnityEngine;

//PlayerPrefsはint値とfloat値、string値しか保存できないので、bool値を保存できるようにします。
public class PlayerPrefsBool
{
	// intへの保存を利用して、Boolを登録する
	public static void SetBool(string name, bool booleanValue)
	{
		PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
	}

	// intから取り出すことでBoolを取得する
	public static bool GetBool(string name)
	{
		// A missing key reads as 0, so it returns false.
		return PlayerPrefs.GetInt(name) == 1 ? true : false;
	}

	// intから取り出すことでBoolを取得する。ただしキーがない場合は第二引数を返す。
	public static bool GetBool(string name, bool defaultValue)
	{
		if (PlayerPrefs.HasKey(name))
		{
			return GetBool(name);
		}
		return defaultValue;
	}
}
