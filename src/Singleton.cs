/*
 * The instance property lazily finds the scene's T and logs an error if there is none. Awake
 * destroys only this component, not its GameObject, when another instance already holds the slot.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
	where T: MonoBehaviour {
	private static T mInstance;

	public static T instance{
		get {
			if(Singleton<T>.mInstance == null){
				Singleton<T>.mInstance = FindObjectOfType(typeof(T)) as T;
				if(Singleton<T>.mInstance == null){
					Debug.LogError(typeof(T) + " is nothing.");
				}
			}
		return Singleton<T>.mInstance;
		}
	}

	protected void Awake(){
		CheckInstance();

	}

	protected bool CheckInstance(){
		if(this == instance){
			return true;
		}
		else {
			Destroy(this);
			return false;
		}
	}
}
