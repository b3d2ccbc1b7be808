/// <summary>
/// Holds the device kind type that LoginManager names in a using alias; no value is used.
/// </summary>
public class DeviceManager
{
	public enum DeviceType { }
}
