/// <summary>
/// The reward of one bonus box: its kind and amount.
/// </summary>
[System.Serializable]
public class BonusReward
{
	public eBonusRewardType _type;
	public int _value;
}
