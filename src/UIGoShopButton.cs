/*
 * Opens the shop on a tab chosen by the btbState value set on the component. OnBtnShop sends each
 * of the three states to its own method. Each method reuses the shop if it is the current UI,
 * otherwise pushes a new one, and then calls SetShow with Gold, Dia or Box.
 */
using UnityEngine;
using DiceClient;

namespace DiceClient
{
    public class UIGoShopButton : MonoBehaviour
    {
        public enum ShopButtonType
        {
            Gold,
            Dia,
            Chest
        }
        public ShopButtonType btbState;

        public void OnBtnShop()
        {
            switch (btbState)
            {
                case ShopButtonType.Gold:
                    PurchaseGold();
                    break;
                case ShopButtonType.Dia:
                    PurchaseDia();
                    break;
                case ShopButtonType.Chest:
                    PurchaseChest();
                    break;
            }
        }

        private void PurchaseGold()
        {
            // A null result means the shop is not the current UI, so a new one is pushed. Either
            // way SetShow then picks the tab.
            UIShopMgr shop = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIShopMgr>();
            if (shop == null)
            {
                shop = MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", "Prefab/UI/Scene/Lobby/UIShopMgr.prefab");
            }
            shop.SetShow(ShopType.Gold);
        }

        private void PurchaseDia()
        {
            UIShopMgr shop = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIShopMgr>();
            if (shop == null)
            {
                shop = MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", "Prefab/UI/Scene/Lobby/UIShopMgr.prefab");
            }
            shop.SetShow(ShopType.Dia);
        }

        private void PurchaseChest()
        {
            UIShopMgr shop = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIShopMgr>();
            if (shop == null)
            {
                shop = MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", "Prefab/UI/Scene/Lobby/UIShopMgr.prefab");
            }
            // The Chest button opens the shop on ShopType.Box.
            shop.SetShow(ShopType.Box);
        }
    }
}
