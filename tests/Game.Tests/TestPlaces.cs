using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

// Places the tests share: the repository's shipped database and resources folders and a free
// loopback port.
static class TestPlaces
{
	// The repository's StreamingAssets/, found upwards from this source file.
	public static string StreamingAssets([CallerFilePath] string source = "")
	{
		for (DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(source)); d != null; d = d.Parent) {
			string candidate = Path.Combine(d.FullName, "StreamingAssets");
			if (File.Exists(Path.Combine(candidate, DatabaseManager.DB_FILE))) return candidate;
		}
		throw new DirectoryNotFoundException("StreamingAssets");
	}

	// The repository's Resources/, beside StreamingAssets/.
	public static string Resources()
	{
		return Path.Combine(Path.GetDirectoryName(StreamingAssets()), "Resources");
	}

	public static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}
