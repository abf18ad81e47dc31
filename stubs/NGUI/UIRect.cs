// Stands in for the UI library's UIRect: the common base of widgets and panels, which carry an alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
