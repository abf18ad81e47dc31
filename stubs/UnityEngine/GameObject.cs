// Stands in for the engine's GameObject: a named node with a Transform, components, a tag, a layer
// and an active flag; the list of scene objects behind GameObject.Find and FindGameObjectsWithTag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every live object of the scene, in the order made. Prefab assets are kept out of it.
		static readonly List<GameObject> s_scene = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_keepOnLoad;
		internal string m_tag = "Untagged";
		readonly Transform m_transform;

		/// <summary>
		/// Any int is kept as the layer in this stub; the engine accepts only layers 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			m_transform = (Transform)AddComponentRaw(typeof(Transform));
			s_scene.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted as a tag in this stub; the engine rejects a tag that is not
		/// defined in its tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool CompareTag(string tag) { return m_tag == tag; }

		public bool activeSelf { get { return m_activeSelf; } }

		// Active here and in every parent (whatever the asset flag says).
		internal bool activeInTree
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent) {
					if (!t.m_gameObject.m_activeSelf) return false;
				}
				return true;
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent) {
					if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_isAsset) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			bool after = activeInHierarchy;
			if (before == after) return;
			if (after) ActivateTree(); else DeactivateTree();
		}

		public void SetActiveRecursively(bool state)
		{
			if (!state && activeInHierarchy) DeactivateTree();
			SetSelfRecursively(this, state);
			if (state && activeInHierarchy) ActivateTree();
		}

		static void SetSelfRecursively(GameObject go, bool state)
		{
			go.m_activeSelf = state;
			foreach (Transform c in go.m_transform.m_children) SetSelfRecursively(c.m_gameObject, state);
		}

		// This object has become active in the hierarchy: Awake and OnEnable down the tree.
		internal void ActivateTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed && activeInHierarchy) mb.BecameActive();
			}
			foreach (Transform child in m_transform.m_children.ToArray()) {
				if (child.m_gameObject.m_activeSelf) child.m_gameObject.ActivateTree();
			}
		}

		// This object has stopped being active in the hierarchy: OnDisable and its coroutines stop.
		internal void DeactivateTree()
		{
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed) mb.BecameInactive();
			}
			foreach (Transform child in m_transform.m_children.ToArray()) {
				if (child.m_gameObject.m_activeSelf) child.m_gameObject.DeactivateTree();
			}
		}

		// ---- Components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// Only the first type named by each RequireComponent is added in this stub; the engine
			// also adds the second and third types the attribute can name.
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			}
			Component c = AddComponentRaw(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) mb.BecameActive();
			return c;
		}

		// Makes the component and puts it on this object; no Awake yet.
		internal Component AddComponentRaw(Type componentType)
		{
			GameObject prev = Component.s_constructingFor;
			Component.s_constructingFor = this;
			Component c;
			try {
				c = (Component)Cloner.NewInstance(componentType);
			} finally {
				Component.s_constructingFor = prev;
			}
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) MonoBehaviour.Register(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found, false);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !go.activeInTree) return;
			foreach (Component c in go.m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) {
					found.Add(c);
					if (firstOnly) return;
				}
			}
			foreach (Transform child in go.m_transform.m_children) {
				if (child.m_destroyed) continue;
				Collect(child.m_gameObject, type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}

		internal static T[] Cast<T>(Component[] all)
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }

		// ---- Messages ----

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options); }

		// ---- Scene look-ups ----

		internal static GameObject[] SceneObjects() { return s_scene.ToArray(); }

		internal static void ResetScene()
		{
			foreach (GameObject go in s_scene) go.m_destroyed = true;
			s_scene.Clear();
		}

		// Top-level objects first, each followed by its children (depth first).
		static IEnumerable<GameObject> Walk()
		{
			foreach (GameObject go in s_scene.ToArray()) {
				if (go.m_transform.m_parent != null || go.m_destroyed) continue;
				foreach (GameObject g in WalkTree(go)) yield return g;
			}
		}

		static IEnumerable<GameObject> WalkTree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.m_transform.m_children.ToArray()) {
				foreach (GameObject g in WalkTree(child.m_gameObject)) yield return g;
			}
		}

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0) {
				foreach (GameObject go in Walk()) {
					if (go.name == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in Walk()) {
				if (go.name != first) continue;
				if (fromRoot && go.m_transform.m_parent != null) continue;
				Transform t = rest == null ? go.m_transform : go.m_transform.Find(rest);
				if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
			}
			return null;
		}

		/// <summary>
		/// Any tag string is searched for in this stub and an unknown one just gives an empty
		/// array, unlike the engine, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Walk()) {
				if (go.m_tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}

		// ---- Destroy ----

		internal void DestroyTree()
		{
			if (m_destroyed) return;
			List<GameObject> tree = new List<GameObject>(WalkTree(this));
			bool wasActive = activeInHierarchy;
			if (wasActive) DeactivateTree();
			foreach (GameObject go in tree) {
				foreach (Component c in go.m_components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) mb.Destroyed();
				}
			}
			Transform parent = m_transform.m_parent;
			if (parent != null) parent.m_children.Remove(m_transform);
			foreach (GameObject go in tree) {
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
				s_scene.Remove(go);
			}
		}

		// Makes the tree a prefab asset: out of the scene, never awake, kept across loads.
		internal void MakeAsset()
		{
			if (activeInHierarchy) DeactivateTree();
			foreach (GameObject go in WalkTree(this)) {
				go.m_isAsset = true;
				s_scene.Remove(go);
			}
		}
	}
}
