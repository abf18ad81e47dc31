// Stands in for the UI library's UIButtonMessage: when its object gets the input message named by
// trigger (OnClick, OnPress, ...), it sends functionName to target (its own object if none),
// with its own GameObject as the argument, through the engine's SendMessage; includeChildren
// sends it to every object under target as well.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;

		if (includeChildren)
		{
			SendAll(to.transform);
		}
		else
		{
			to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// Sends to t's object and to every active object below it.
	void SendAll(Transform t)
	{
		t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) SendAll(child);
		}
	}
}
