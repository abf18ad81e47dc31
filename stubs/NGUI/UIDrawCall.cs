// Stands in for the UI library's UIDrawCall: here only its Clipping kinds, which a panel holds.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
	}
}
