namespace DiceClient
{
	/// <summary>
	/// The shop's tabs.
	/// </summary>
	public enum ShopType
	{
		Box,
		Gold,
		Dia,
	}
}
