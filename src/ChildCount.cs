using UnityEngine;
/*
 * エフェクトを閉じるためのスクリプト
 */
public class ChildCount : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the holder once all its effect children are gone.
		if(transform.childCount == 0){
			Destroy(this.gameObject);
		}
	}
}
