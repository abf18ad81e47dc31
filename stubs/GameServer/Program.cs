// Stands in for the game's server when run on its own: starts the server stand-in at the address
// of the setting GAME_SERVER (default 127.0.0.1:8780; or the first argument) and serves until Enter
// or Ctrl-C. GAME_SERVER_STATE (or the second argument) names a file that keeps the player between runs.
using System;
using System.Threading;

namespace ServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(address)) address = GameServer.DefaultAddress;
			string stateFile = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
			GameServer.Start(address, string.IsNullOrEmpty(stateFile) ? null : stateFile);
			Console.WriteLine("game server stand-in on http://" + address + "/" + (string.IsNullOrEmpty(stateFile) ? "" : ", state in " + stateFile) + " (Enter or Ctrl-C stops it)");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			Thread reader = new Thread(() => { try { if (Console.ReadLine() != null) stop.Set(); } catch (Exception) { } });
			reader.IsBackground = true;
			reader.Start();
			stop.WaitOne();
			GameServer.Stop();
			return 0;
		}
	}
}
