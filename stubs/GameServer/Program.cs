// Stand-in for the game server: placeholder until the server stand-in lands.
public static class ServerProgram
{
	public static int Main(string[] args) { return 0; }
}
