using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The shop's goods by tab: gold for diamonds, diamonds for real money, boxes.
	/// </summary>
	public class ShopTable
	{
		public List<ShopTable.GoldList.Param> GoldLists;
		public List<ShopTable.DiaGoods.Param> DiaLists;
		public List<ShopTable.BoxGoods.Param> BoxLists;

		/// <summary>What a price is paid in.</summary>
		public enum ePriceType
		{
			Gold,
			Dia,
			Cash,
		}

		public class GoldList
		{
			public class Param
			{
				public int Index;
				public int PriceType;
				public int Price;
				public long Gold;
			}
		}

		/// <summary>Diamonds bought with money; Price is in cents, ProductID the store's id.</summary>
		public class DiaGoods
		{
			public class Param
			{
				public int Index;
				public int Amount;
				public int Price;
				public string ProductID;
			}
		}

		public class BoxGoods
		{
			public class Param
			{
				public int Index;
				public int BoxID;
				public int PriceType;
				public int Price;
			}
		}
	}
}
