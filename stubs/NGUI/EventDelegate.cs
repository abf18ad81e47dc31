// Stands in for the UI library's EventDelegate: a call to a method given either as a delegate or as a
// target MonoBehaviour and a method name, kept in lists that widgets and tweens execute.
using System.Collections;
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

	/// Calls the delegate, or the named method of the target (a coroutine is started on it).
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;

		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName,
				BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
				null, System.Type.EmptyTypes, null);
			if (m == null) continue;
			object result = m.Invoke(m.IsStatic ? null : target, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null) target.StartCoroutine(routine);
			return true;
		}
		Debug.LogWarning("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
		return false;
	}

	bool Same(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	/// Runs every delegate of the list (a copy of it, so a delegate may change the list).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	/// Replaces the list's contents with the one callback.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// Adds the callback at the end of the list (again, if it is there already).
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Same(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
