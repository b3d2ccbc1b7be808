/// <summary>
/// State of the race boss: whether it is on screen and its name key.
/// </summary>
public class BossManager
{
	public static bool g_bShowBoss = false;
	public static string g_strBossName = string.Empty;
}
