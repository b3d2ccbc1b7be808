/// <summary>
/// The events the server announced at login.
/// </summary>
public class MyEvent
{
	public static _EVENT_INFO[] g_EventInfo = null;
}
