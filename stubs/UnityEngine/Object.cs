// Stands in for the engine's Object: the base of every engine object, with its name, the
// "destroyed objects compare equal to null" rule, Instantiate (a copy of the object tree and its
// components' fields, references inside the tree pointing at the copies), Destroy (at the end of
// the frame), DestroyImmediate, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;

		internal int m_instanceId = ++s_nextId;
		internal bool m_destroyed;
		string m_name;

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && c.m_gameObject != null) return c.m_gameObject.name;
				return m_name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.m_gameObject != null) c.m_gameObject.name = value;
				else m_name = value;
			}
		}

		public int GetInstanceID() { return m_instanceId; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return this == o;
		}

		public override int GetHashCode() { return m_instanceId; }

		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}

		// ---- Destroy ----

		static readonly List<Object> s_destroyQueue = new List<Object>();

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			s_destroyQueue.Add(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		/// <summary>
		/// The allowDestroyingAssets argument is ignored, so an asset is destroyed here whether it
		/// is true or false. The engine refuses to destroy an asset unless it is true, and logs an
		/// error instead.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) { go.DestroyTree(); return; }
			Component c = obj as Component;
			if (c != null) { c.DestroyComponent(); return; }
			obj.m_destroyed = true;
		}

		// End of frame: what Destroy marked goes now.
		internal static void ProcessDestroyQueue()
		{
			Object[] due = s_destroyQueue.ToArray();
			s_destroyQueue.Clear();
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void ResetQueue() { s_destroyQueue.Clear(); }

		// ---- Scene look-ups ----

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			// Only components are searched, so asking for typeof(GameObject) gives null in this
			// stub. The engine's FindObjectOfType returns an active GameObject for that type.
			foreach (GameObject go in GameObject.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components) {
					if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { found.Add(go); continue; }
				foreach (Component c in go.m_components) {
					if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}
	}

	// The copy that Instantiate makes. Game scripts keep what the engine would keep (public fields and
	// [SerializeField] ones); the stand-ins' own types keep all their fields, as the engine's native
	// state would be copied. Arrays, lists and [Serializable] classes are copied, references to
	// objects inside the copied tree point at the copies, other references stay.
	internal static class Cloner
	{
		sealed class RefEq : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(new RefEq());
			GameObject srcRoot = original as GameObject;
			if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
			if (srcRoot == null) {
				Object copy = (Object)NewInstance(original.GetType());
				CopyFields(original, copy, typeof(Object), map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyShell(srcRoot, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) {
				Behaviour sb = p.Key as Behaviour;
				if (sb != null) ((Behaviour)p.Value).m_enabled = sb.m_enabled;
				if (p.Key is Transform) continue;
				CopyFields(p.Key, p.Value, StopType(p.Key), map, 0);
			}
			root.name = srcRoot.name + "(Clone)";
			// The copy is a top-level object: where the original is in the world, or where asked.
			root.transform.m_localPosition = place ? position : srcRoot.transform.position;
			root.transform.m_localRotation = place ? rotation : srcRoot.transform.rotation;
			if (root.activeInHierarchy) root.ActivateTree();
			object result;
			map.TryGetValue(original, out result);
			return (Object)result;
		}

		static Type StopType(Component c)
		{
			if (c is MonoBehaviour) return typeof(MonoBehaviour);
			if (c is Behaviour) return typeof(Behaviour);
			return typeof(Component);
		}

		static GameObject CopyShell(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.m_tag = src.m_tag;
			Transform st = src.transform, t = go.transform;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (parent != null) {
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			pairs.Add(new KeyValuePair<Component, Component>(st, t));
			foreach (Component c in src.m_components.ToArray()) {
				if (c is Transform || c.m_destroyed) continue;
				Component nc = go.AddComponentRaw(c.GetType());
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in st.m_children.ToArray()) {
				if (child.m_destroyed) continue;
				CopyShell(child.gameObject, t, map, pairs);
			}
			return go;
		}

		internal static object NewInstance(Type type)
		{
			try {
				return Activator.CreateInstance(type, true);
			} catch (MissingMethodException) {
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType) {
				bool standIn = IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!standIn && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value;
					if (CopyValue(f.GetValue(src), f.FieldType, map, depth, out value)) f.SetValue(dst, value);
				}
			}
		}

		static bool CopyValue(object v, Type declared, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			Object uo = v as Object;
			if (uo != null) {
				object mapped;
				if (map.TryGetValue(uo, out mapped)) result = mapped;
				return true;
			}
			if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) || declared == typeof(decimal)) return true;
			if (declared.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(declared)) return true;
			if (declared.IsArray && declared.GetArrayRank() == 1) {
				if (v == null) return true;
				Type et = declared.GetElementType();
				Array a = (Array)v;
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) {
					object e;
					if (!CopyValue(a.GetValue(i), et, map, depth + 1, out e)) return false;
					na.SetValue(e, i);
				}
				result = na;
				return true;
			}
			if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) {
				if (v == null) return true;
				Type et = declared.GetGenericArguments()[0];
				IList list = (IList)v;
				IList nl = (IList)Activator.CreateInstance(declared);
				foreach (object item in list) {
					object e;
					if (!CopyValue(item, et, map, depth + 1, out e)) return false;
					nl.Add(e);
				}
				result = nl;
				return true;
			}
			if (declared.IsClass && !typeof(Delegate).IsAssignableFrom(declared) && (declared.Attributes & TypeAttributes.Serializable) != 0
				&& (declared.Namespace == null || !declared.Namespace.StartsWith("System"))) {
				if (v == null) return true;
				if (depth > 8) return false;
				object copy = NewInstance(v.GetType());
				CopyFields(v, copy, typeof(object), map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
