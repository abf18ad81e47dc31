// The start's own stand-in for a button whose press and release the scene sends to a handler
// with another object as the argument (an NGUI event delegate with a parameter): OnPress(true)
// sends pressFunction(argument) to target, OnPress(false) releaseFunction(argument). The
// awakening screen's plus and minus buttons pass their point's row (ManaFire, ...) this way.
using UnityEngine;

public class PressMessage : MonoBehaviour
{
	public GameObject target;
	public GameObject argument;
	public string pressFunction;
	public string releaseFunction;

	void OnPress(bool isPressed)
	{
		target.SendMessage(isPressed ? pressFunction : releaseFunction, argument, SendMessageOptions.DontRequireReceiver);
	}
}
