// Stands in for the engine's Component: a part of a GameObject, with the look-ups and messages that
// reach the object it is on; and the SendMessage machinery (a method found by name through
// reflection on every script of the object, private ones too; one that returns IEnumerator runs as
// a coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_constructingFor;

		internal GameObject m_gameObject;

		public Component()
		{
			m_gameObject = s_constructingFor;
		}

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }

		// Destroy(component): off its object, OnDisable/OnDestroy for a script.
		internal void DestroyComponent()
		{
			if (m_destroyed) return;
			if (this is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + name + "'.");
				return;
			}
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null) {
				mb.BecameInactive();
				mb.Destroyed();
			}
			m_destroyed = true;
			if (m_gameObject != null) m_gameObject.m_components.Remove(this);
		}
	}

	// Finding and calling script methods by name.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Instance methods of that name, most derived first, private ones of base classes too.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] found;
			lock (s_cache) {
				if (s_cache.TryGetValue(key, out found)) return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					bool overridden = false;
					foreach (MethodInfo seen in list) {
						if (seen.GetBaseDefinition() == m.GetBaseDefinition() && m.IsVirtual) overridden = true;
					}
					if (!overridden) list.Add(m);
				}
			}
			found = list.ToArray();
			lock (s_cache) {
				s_cache[key] = found;
			}
			return found;
		}

		// The method a message with this value calls: one taking the value, else one taking nothing.
		internal static MethodInfo Pick(Type type, string name, object value, bool hasValue)
		{
			MethodInfo[] ms = Methods(type, name);
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				Type pt = ps[0].ParameterType;
				bool fits = value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null || !hasValue : pt.IsInstanceOfType(value);
				if (fits && one == null) one = m;
			}
			if (hasValue && value != null) return one ?? none;
			return none ?? one;
		}

		internal static object Call(Object target, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args;
			if (ps.Length == 0) args = null;
			else {
				object arg = value;
				if (arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
				args = new object[] { arg };
			}
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// Calls the method on every script of the object; true if any had it.
		internal static bool Deliver(GameObject go, string methodName, object value)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray()) {
				if (c.m_destroyed || c is Transform) continue;
				MethodInfo m = Pick(c.GetType(), methodName, value, value != null);
				if (m == null) continue;
				any = true;
				object result = Call(c, m, value);
				IEnumerator routine = result as IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (routine != null && mb != null) mb.StartCoroutine(routine);
			}
			return any;
		}

		internal static void Send(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			bool any = go.activeInHierarchy && Deliver(go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
