/*
 * On each left press or touch, spawns the effect prefab as a child at the pointer. The position is
 * mapped through the sub camera into this object's local space, and the effect takes that camera's
 * layer.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour {
	[SerializeField]
	private GameObject mEffectPrefab;
	[SerializeField]
	private Camera subCamera;

	protected void LateUpdate() {
		if (Input.GetMouseButtonDown(0)) {
			Vector3 pos = transform.InverseTransformPoint(subCamera.ScreenToWorldPoint(Input.mousePosition));
			// Puts every effect at the same local depth of -100.
			pos.z = -100;
			GameObject effect = (GameObject)Instantiate(mEffectPrefab, Vector3.zero, Quaternion.identity);
			effect.layer = subCamera.transform.gameObject.layer;
			effect.transform.parent = transform;
			effect.transform.localPosition = pos;
			effect.transform.localScale = Vector3.one;
		}
	}
}
