// Stands in for the UI library's EventDelegate: a call to a method given either as a delegate or as a
// target MonoBehaviour and a method name, kept in lists that widgets and tweens execute.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// Calls the delegate, or the named method of the target.
	void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return;
		}
		MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		m.Invoke(target, null);
	}

	/// Runs every delegate of the list (a copy of it, so a delegate may change the list).
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
			del.Execute();
	}

	/// Replaces the list's contents with the one callback.
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	/// Adds the callback at the end of the list (again, if it is there already).
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}
}
