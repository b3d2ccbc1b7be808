/// <summary>
/// Holds one coupon reward: an item code and its count.
/// </summary>
public class _COUPON_ITEM
{
    public _COUPON_ITEM()
    {
    }
    public short ItemCode;
    public short ItemCount;
}
