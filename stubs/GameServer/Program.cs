// Stands in for the game's server when run on its own: starts the server stand-in at the address
// of the setting GAME_SERVER (default 127.0.0.1:8780) and serves until Ctrl-C.
// GAME_SERVER_STATE names a file that keeps the player between runs.
using System;
using System.Threading;

namespace ServerStandIn
{
	public static class Program
	{
		public static void Main()
		{
			string address = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(address)) address = GameServer.DefaultAddress;
			string stateFile = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
			GameServer.Start(address, string.IsNullOrEmpty(stateFile) ? null : stateFile);
			Console.WriteLine("game server stand-in on http://" + address + "/" + (string.IsNullOrEmpty(stateFile) ? "" : ", state in " + stateFile) + " (Ctrl-C stops it)");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
