// Stands in for the UI library's UIButtonScale: on screen it grows a button while pressed or hovered.
// Nothing is drawn here, so it only holds whether it is enabled.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
