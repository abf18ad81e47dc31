// Stands in for the engine's Debug: log lines go to Host.Log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here; the engine gives false in a non-development player.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }

		static void Write(object message)
		{
			Action<string> log = Host.Log;
			string text = message == null ? "Null" : message.ToString();
			if (log != null) log(text);
		}
	}
}
