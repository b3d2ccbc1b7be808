// Stands in for the game server: the console program. Port from the first argument, else env
// GAME_SERVER_PORT, else 9100 (the client's LoginManager.g_nServerPort default).
using System;
using System.Threading;

public static class ServerProgram
{
	public static int Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		GameServer.Start(string.IsNullOrEmpty(port) ? 9100 : int.Parse(port));
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
