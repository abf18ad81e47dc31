// Stands in for the engine's Resources: there is no art, so Load gives a blank placeholder of the
// asked type (a GameObject prefab carrying the component for a component type), the same one for
// the same path; an asset that Host.RegisterResource registered is given instead, and a text asset
// whose file is under Host.ResourcesPath is read from there.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		internal static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go == null && asset is Component) go = ((Component)asset).gameObject;
			if (go != null) go.MakeAsset();
			s_loaded[path] = asset;
		}

		internal static void ResetCache() { s_loaded.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (s_loaded.TryGetValue(path, out asset) && !Object.IsNull(asset)) {
				Object fit = Fit(asset, systemTypeInstance);
				if (fit != null) return fit;
			}
			string key = path + "|" + systemTypeInstance.FullName;
			if (s_loaded.TryGetValue(key, out asset) && !Object.IsNull(asset)) return asset;
			int slash = path.LastIndexOf('/');
			asset = Text(path, systemTypeInstance) ?? Placeholder(slash >= 0 ? path.Substring(slash + 1) : path, systemTypeInstance);
			if (asset != null) s_loaded[key] = asset;
			return asset;
		}

		// A text asset: the file at path under Host.ResourcesPath, with any extension (.txt, .bytes, ...).
		static Object Text(string path, Type type)
		{
			string file = Path.Combine(Host.ResourcesPath, path);
			string dir = Path.GetDirectoryName(file);
			if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
			return files.Length > 0 ? new TextAsset(Path.GetFileName(file), File.ReadAllBytes(files[0])) : null;
		}

		static Object Fit(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		// A blank asset of the type: a prefab GameObject (with the component, for a component type)
		// or a new object made with its parameterless constructor.
		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				GameObject go = new GameObject(name);
				go.MakeAsset();
				if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform)) return go.AddComponent(type);
				if (type == typeof(Transform)) return go.transform;
				return go;
			}
			if (type.IsAbstract) return null;
			Object o = (Object)Cloner.NewInstance(type);
			o.name = name;
			return o;
		}
	}
}
