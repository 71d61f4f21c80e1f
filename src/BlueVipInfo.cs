namespace DiceClient
{
	/// <summary>
	/// The account's QQ blue VIP state.
	/// </summary>
	public class BlueVipInfo
	{
	}
}
