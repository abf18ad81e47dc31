using UnityEngine;

/// <summary>
/// Keeps this sprite's height equal to the UIRoot manual height three parents up plus addSizeY,
/// recomputed every frame.
/// </summary>
public class SetBGSize : MonoBehaviour {
	public int addSizeY;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		UISprite sprite = transform.GetComponent<UISprite>();
		sprite.height = transform.parent.transform.parent.transform.parent.transform.GetComponent<UIRoot>().manualHeight + addSizeY;
	}
}
