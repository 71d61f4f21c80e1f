using System.Text;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The shop on three tabs: gold bought with diamonds, diamonds (real money, paid in the
	/// platform's store first) and boxes, with the free box on the box tab. Row n of a tab is
	/// bought with OnBtnBuy(n).
	/// </summary>
	public class UIShopMgr : UIDialog
	{
		public UIToggle tgGold;
		public UIToggle tgDia;
		public UIToggle tgBox;
		public UILabel lbGoods;
		public UILabel lbFreeBox;
		public UIButton btnFreeBox;
		public UILabel lbGold;
		public UILabel lbDia;

		private ShopType shopType;

		public void SetShow(ShopType type)
		{
			shopType = type;
			tgGold.value = type == ShopType.Gold;
			tgDia.value = type == ShopType.Dia;
			tgBox.value = type == ShopType.Box;
			ShopTable shop = MonoSingleton<GameMgr>.Instance.GameTableData.ShopData;
			StringBuilder text = new StringBuilder();
			switch (type)
			{
			case ShopType.Gold:
				for (int i = 0; i < shop.GoldLists.Count; i++)
					text.AppendLine(string.Format(NJGLocalization.Get("ui_shop_gold_goods"), i, shop.GoldLists[i].Gold.ToString("n0"), PriceText(shop.GoldLists[i].PriceType, shop.GoldLists[i].Price)));
				break;
			case ShopType.Dia:
				for (int i = 0; i < shop.DiaLists.Count; i++)
					text.AppendLine(string.Format(NJGLocalization.Get("ui_shop_dia_goods"), i, shop.DiaLists[i].Amount.ToString("n0"), (shop.DiaLists[i].Price / 100f).ToString("0.00")));
				break;
			case ShopType.Box:
				for (int i = 0; i < shop.BoxLists.Count; i++)
					text.AppendLine(string.Format(NJGLocalization.Get("ui_shop_box_goods"), i, UIBoxMgr.GetBoxName(shop.BoxLists[i].BoxID), PriceText(shop.BoxLists[i].PriceType, shop.BoxLists[i].Price)));
				break;
			}
			lbGoods.text = text.ToString().TrimEnd();
			int freeBox = FreeBoxCount();
			lbFreeBox.gameObject.SetActive(type == ShopType.Box);
			btnFreeBox.gameObject.SetActive(type == ShopType.Box);
			lbFreeBox.text = string.Format(NJGLocalization.Get("ui_shop_freebox"), freeBox);
			btnFreeBox.isEnabled = freeBox > 0;
			OnInit();
		}

		public override void OnInit()
		{
			base.OnInit();
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			lbGold.text = Helper.Bold(user.Gold.ToString("n0"));
			lbDia.text = Helper.Bold(user.Dia.ToString("n0"));
		}

		public void OnBtnGold()
		{
			SetShow(ShopType.Gold);
		}

		public void OnBtnDia()
		{
			SetShow(ShopType.Dia);
		}

		public void OnBtnBox()
		{
			SetShow(ShopType.Box);
		}

		public void OnBtnBuy(int row)
		{
			ShopTable shop = MonoSingleton<GameMgr>.Instance.GameTableData.ShopData;
			LobbyServerProxy proxy = MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy;
			switch (shopType)
			{
			case ShopType.Gold:
				proxy.ReqShopGoldBuy(shop.GoldLists[row].Index);
				break;
			case ShopType.Box:
				proxy.ReqShopBoxBuy(shop.BoxLists[row].Index);
				break;
			case ShopType.Dia:
				int index = shop.DiaLists[row].Index;
				Billing.Store.Purchase(shop.DiaLists[row].ProductID, answer => OnPurchased(index, answer));
				break;
			}
		}

		/// <summary>
		/// The store's answer to a diamond purchase: a paid one goes to the server, which adds the
		/// diamonds (UILobby.OnShopDiaBuy).
		/// </summary>
		private void OnPurchased(int shopIndex, string answer)
		{
			if (answer == Billing.Store.Unpaid)
				MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.Get("ui_shop_unpaid"));
			else
				MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqShopDiaBuy(shopIndex);
		}

		public void OnBtnFreeBox()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqFreeBoxOpen();
		}

		/// <summary>
		/// A gold purchase answers in the lobby (UILobby.OnShopGoldBuy); the shop's totals follow.
		/// </summary>
		public override void OnConnectEvents()
		{
			base.OnConnectEvents();
			Events.Subscribe<ResShopGoldBuy>(EventEnum.OnShopGoldBuy, OnShopGoldBuy);
		}

		private void OnShopGoldBuy(ResShopGoldBuy res)
		{
			if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIShopMgr>() == this)
				OnInit();
		}

		private static string PriceText(int priceType, int price)
		{
			return string.Format(NJGLocalization.Get("ui_shop_price_" + ((ShopTable.ePriceType)priceType).ToString().ToLower()), price.ToString("n0"));
		}

		/// <summary>
		/// One free box per 4 hours since the last, at most 2, as the lobby's badge counts them.
		/// </summary>
		private static int FreeBoxCount()
		{
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			double hours = (user.Now - Helper.GetDateTime(user.FreeBoxDate)).TotalHours;
			return hours >= 8 ? 2 : hours >= 4 ? 1 : 0;
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
