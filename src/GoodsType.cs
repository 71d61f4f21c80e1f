namespace DiceClient
{
	/// <summary>
	/// The kinds of card and goods an account holds.
	/// </summary>
	public enum GoodsType
	{
		None,
		Character,
		Dice,
		Foothold,
		Box,
	}
}
