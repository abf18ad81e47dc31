/*
 * Applies the serialized sorting layer name and order to this object's renderer at Start.
 */
using UnityEngine;

public class SortingLayerSetter : MonoBehaviour {
	[SerializeField]private int _sortingOrder = 0;
	[SerializeField]private string _sortingLayerName = "Default";

	void Start () {
		renderer.sortingLayerName = _sortingLayerName;
		renderer.sortingOrder = _sortingOrder;
	}
}
