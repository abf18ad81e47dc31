using UnityEngine;

/// <summary>
/// Destroys its GameObject when the Delete message arrives, such as from an animation event.
/// </summary>
public class AutoDelete : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Delete()
	{
	    Destroy(gameObject);
	}
}
