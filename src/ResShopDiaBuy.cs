namespace DiceClient
{
	/// <summary>
	/// A diamond purchase that went through; the lobby adds the row's diamonds.
	/// </summary>
	public class ResShopDiaBuy
	{
		public int shopIndex;
	}
}
