/// <summary>
/// Fixed game limits.
/// </summary>
public class MyDefine
{
	// The most wings a player can hold by buying them.
	public const int LIMIT_TICKET = 99;
}
