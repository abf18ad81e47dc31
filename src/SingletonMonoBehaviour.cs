/*
 * Instance uses the same lazy lookup as Singleton. Awake keeps the object alive across scene
 * loads, then destroys the whole GameObject if another T already holds the slot. DontDestroyOnLoad
 * runs before that check.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	//自分自信のインスタンス
	private static T instance;
	
	//親もしくは自分自信が保有するT型のスクリプトを返す
	public static T Instance{
		get {
			if(SingletonMonoBehaviour<T>.instance == null){
				SingletonMonoBehaviour<T>.instance = FindObjectOfType(typeof(T)) as T;
				if(SingletonMonoBehaviour<T>.instance == null){
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			return SingletonMonoBehaviour<T>.instance;
		}
	}
	
	protected void Awake(){
		DontDestroyOnLoad(gameObject);
		
		CheckInstance();
	}
	
	//インスタンスの確認
	protected bool CheckInstance(){
		if(this == Instance){
			return true;
		}
		Destroy(gameObject);
		return false;
	}
}
