// The stand-in engine's control panel (no engine API): the settings a start program or a test
// gives (frame step, data paths, the game server's address, where logs go), the scenes it
// registers, and the frame loop it steps.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameStep = 1f / 30f;
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-persistent");
		public static string StreamingAssetsPath = Environment.GetEnvironmentVariable("STREAMING_ASSETS_PATH") ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		// The game's Resources folder: Resources.Load reads a text asset from it.
		public static string ResourcesPath = Environment.GetEnvironmentVariable("RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string GameServer = Environment.GetEnvironmentVariable("GAME_SERVER");
		public static Action<string> Log = Console.WriteLine;

		// How long (real time) a frame waits for the HTTP requests and file reads still under way.
		public static int RequestWaitMilliseconds = 30000;

		internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();

		public static void RegisterScene(string name, Action build)
		{
			s_scenes[name] = build;
		}

		// An asset that Resources.Load(path) gives (a GameObject becomes a prefab, out of the scene).
		public static void RegisterResource(string path, Object asset)
		{
			Resources.Register(path, asset);
		}

		// One frame per count: pending scene loads, Start, Update, coroutines, LateUpdate, Invoke
		// timers, then what Destroy marked goes and the time moves on by FrameStep.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) {
				WWW.WaitPending(RequestWaitMilliseconds);
				Time.frames++;
				Application.RunPendingLoads();
				MonoBehaviour.RunStarts();
				MonoBehaviour.RunPhase("Update");
				CoroutineScheduler.Tick();
				MonoBehaviour.RunPhase("LateUpdate");
				MonoBehaviour.RunInvokes();
				Object.ProcessDestroyQueue();
				Time.Advance();
			}
		}

		// A fresh world: no objects, scenes, coroutines, timers; time at zero; PlayerPrefs re-read.
		public static void Reset()
		{
			WWW.WaitPending(RequestWaitMilliseconds);
			WWW.ResetPending();
			GameObject.ResetScene();
			MonoBehaviour.ResetAll();
			CoroutineScheduler.Reset();
			Object.ResetQueue();
			Resources.ResetCache();
			Caching.ResetRecords();
			Application.ResetState();
			PlayerPrefs.ResetCache();
			s_scenes.Clear();
			Time.Reset();
			Input.ResetInputAxes();
			Random.seed = 0;
		}
	}
}
