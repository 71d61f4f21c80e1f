namespace DiceClient
{
	/// <summary>
	/// A gold purchase that went through; the lobby pays the row's price and adds its gold.
	/// </summary>
	public class ResShopGoldBuy
	{
		public sReqShopBuy req;
	}
}
