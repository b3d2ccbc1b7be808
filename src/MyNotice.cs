/// <summary>
/// The server notice received at login: its number and text.
/// </summary>
public class MyNotice
{
	public static int g_nNumber = 0;
	public static string g_strContents = string.Empty;
}
