// Stands in for the engine's Application (data paths from Host, Android as the platform, scene
// loading through the builders that Host.RegisterScene registered), AsyncOperation and
// RuntimePlatform.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android,
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		internal float m_progress;
		internal string m_sceneName;

		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_progress; } }
		public bool allowSceneActivation = true;
	}

	public static class Application
	{
		static string s_pendingLevel;
		static readonly List<AsyncOperation> s_additive = new List<AsyncOperation>();
		static string s_loadedLevelName = "";

		public static int targetFrameRate = -1;

		public static string persistentDataPath
		{
			get
			{
				string p = Host.PersistentDataPath;
				if (!string.IsNullOrEmpty(p) && !Directory.Exists(p)) Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }

		/// <summary>
		/// Always Android in this stub, whatever the machine it runs on; Unity gives the platform
		/// the player is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string loadedLevelName { get { return s_loadedLevelName; } }

		// The load happens at the start of the next frame, as the engine does.
		public static void LoadLevel(string name)
		{
			s_pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_sceneName = levelName;
			s_additive.Add(op);
			return op;
		}

		/// <summary>
		/// Only writes the URL to the log in this stub; Unity hands the URL to the system to open,
		/// such as in a web browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("[open url] " + url);
		}

		static void Build(string name)
		{
			Action build;
			if (!Host.s_scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			// As when a scene file loads: Awake and OnEnable once every object of it is there.
			bool outer = !MonoBehaviour.s_deferring;
			MonoBehaviour.s_deferring = true;
			try {
				build();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				if (outer) MonoBehaviour.RunDeferred();
			}
		}

		internal static void RunPendingLoads()
		{
			string level = s_pendingLevel;
			s_pendingLevel = null;
			if (level != null) {
				if (!Host.s_scenes.ContainsKey(level)) {
					Build(level);
				} else {
					foreach (GameObject go in GameObject.SceneObjects()) {
						if (!go.m_destroyed && go.transform.parent == null && !go.m_keepOnLoad) go.DestroyTree();
					}
					s_loadedLevelName = level;
					Build(level);
				}
			}
			foreach (AsyncOperation op in s_additive.ToArray()) {
				if (op.m_progress < 0.9f) {
					op.m_progress = 0.9f;
				} else if (op.allowSceneActivation) {
					s_additive.Remove(op);
					Build(op.m_sceneName);
					op.m_progress = 1f;
					op.m_isDone = true;
				}
			}
		}

		internal static void ResetState()
		{
			s_pendingLevel = null;
			s_additive.Clear();
			s_loadedLevelName = "";
			targetFrameRate = -1;
		}
	}
}
