/*
 * Shows one arena panel: its number, its minimum money, its single bet, whether the player is in
 * it, and a grid of the card pieces tied to that channel. UpdateData stores the data and starts
 * IESetUI. The coroutine can fade out, then stops any running scroll spring and builds the card
 * template on first use. It then reads the channel row from the game tables, fills the labels,
 * rebuilds the grid and can fade back in. Arenas above the player's channel get red text and
 * NotFound cards. isChanging is set when the coroutine starts and cleared when it reaches its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DiceClient;

namespace DiceClient
{
    public class UIArenaCardItem : MonoBehaviour
    {
        public UISprite spCardIcon;
        public UISprite spBG;
    }

    public class UIArenaInfoItemData : IReuseCellData
    {
        public int m_Index;

        public ChannelTable.Base.Param channelData;

        public UIArenaInfoItemData(ChannelTable.Base.Param channelData)
        {
            this.channelData = channelData;
        }

        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }
    }


    public class UIArenaInfoItem : MonoBehaviour
    {
        public GameObject goUserArena;

        public UISprite spLimitMoneyIcon;
        public UILabel lbArena;
        public UILabel lbArenaLimitMoney;
        public UILabel lbArenaBetMoney;

        private UIEquipCardItem[] lUIEquipCard;
        public UIReuseScrollView scrollView;
        public UIReuseGrid grid;
        public bool isChanging;
        private UIArenaInfoItemData itemData = null;
        /// <summary>
        /// Created on the first IESetUI and kept, so later refreshes reuse the same instance as the
        /// grid's cell template.
        /// </summary>
        private GameObject goArenaItem;

        public void UpdateData(IReuseCellData CellData, bool isFade)
        {
            itemData = CellData as UIArenaInfoItemData;
            // Each call starts another coroutine. A second call before the first one ends runs
            // both side by side.
            StartCoroutine(IESetUI(isFade));
        }

        public IEnumerator IESetUI(bool isFade)
        {
            isChanging = true;

            float fadeTime = 0.25f;

            if (isFade)
            {
                // Alpha is forced to 1 so the fade always starts from fully visible and goes down
                // to 0.1 over 0.25 seconds. The wait matches the tween, so the content is swapped
                // while the panel is faded.
                gameObject.GetComponent<UIWidget>().alpha = 1; ;
                TweenAlpha.Begin(gameObject, fadeTime, 0.1f);
                yield return new WaitForSeconds(fadeTime);
            }

            // A spring that is still moving is snapped to its end and disabled. This keeps the
            // scroll view from still moving toward an old target while its contents are replaced
            // and reset.
            if (scrollView.GetComponent<SpringPanel>() != null && scrollView.GetComponent<SpringPanel>().enabled)
            {
                scrollView.GetComponent<SpringPanel>().SetEndPosition();
                scrollView.GetComponent<SpringPanel>().enabled = false;
            }
            if (goArenaItem == null)
            {
                // On the first run only, this instance becomes grid.m_ScrollViewPrefab, and
                // InitData(null) primes the grid before any items are added.
                goArenaItem = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UICardItem.prefab", true);
                UICardItem card = goArenaItem.GetComponent<UICardItem>();
                card.SetScale(1.2f);
                card.SetOffset(new Vector3(120, -92,0));
                grid.m_ScrollViewPrefab = goArenaItem;
                grid.InitData(null);
            }

            int channel = itemData.channelData.ChannelIndex;
            // The row is looked up again by ChannelIndex from the shared tables, not read from the
            // data object. A missing row ends the coroutine before any label changes.
            ChannelTable.Base.Param channelData = MonoSingleton<GameMgr>.Instance.GameTableData.ChannelData.FindBase(channel);

            if (channelData == null)
                yield break;
            lbArena.text = Helper.Bold(string.Format(NJGLocalization.Get("ui_arena"), channelData.ChannelIndex));
            NGUITools.SetActive(spLimitMoneyIcon.gameObject, true);
            lbArenaLimitMoney.text = Helper.Bold(channelData.LimitMoneyMin.ToString("n0") + " +");
            // Arenas beyond the player's own channel are tinted (255, 88, 88). With the player in
            // channel 3, arena 5 turns red and arenas 1 to 3 stay white.
            if (channel > MonoSingleton<GameMgr>.Instance.MyInfo.Channel)
            {
                lbArena.color = new Color(1.0f, 88.0f / 255.0f, 88.0f / 255.0f);
                lbArenaLimitMoney.color = new Color(1.0f, 88.0f / 255.0f, 88.0f / 255.0f);
            }
            else
            {
                lbArena.color = Color.white;
                lbArenaLimitMoney.color = Color.white;
            }
            lbArenaBetMoney.text = Helper.Bold(channelData.SingleBetting.ToString("n0"));
            // The "your arena" marker shows only when the channel matches exactly.
            if (channel == MonoSingleton<GameMgr>.Instance.MyInfo.Channel)
            {
                goUserArena.SetActive(true);
            }
            else
            {
                goUserArena.SetActive(false);
            }

            List<MaterialTable.Base.Param> materials = MonoSingleton<GameMgr>.Instance.GameTableData.GetMaterialByChannel(channel);
            // Sorting by Index gives the cards a fixed order, whatever order the table returns
            // them in.
            materials.Sort((lv, rv) => { return lv.Index.CompareTo(rv.Index); });
            // The grid is cleared first so the previous arena's cards do not stay beside the new
            // ones.
            grid.ClearItem(false);

            for (int i = 0; i < materials.Count; i++)
            {
                GoodsType type = MonoSingleton<GameMgr>.Instance.GameTableData.GetCardType(materials[i].Index);
                UICardItemData.eState state = UICardItemData.eState.OnlyShow;

                UICardItemData data = null;
                // Each piece Index is mapped to its full Character or Dice row, and the card is
                // built from that row.
                switch (type)
                {
                    case GoodsType.Character:
                        CharacterTable.Base.Param CharacterData = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacterByPiece(materials[i].Index);
                        data = new UICardItemData(CharacterData, GoodsType.Character, state, OnBtnClickCard);
                        break;
                    case GoodsType.Dice:
                        DiceTable.Base.Param DiceData = MonoSingleton<GameMgr>.Instance.GameTableData.GetDiceByPiece(materials[i].Index);
                        data = new UICardItemData(DiceData, GoodsType.Dice, state, OnBtnClickCard);
                        break;
                }

                // Cards for the player's channel or lower keep OnlyShow. Cards for higher channels
                // become NotFound.
                if (channel <= MonoSingleton<GameMgr>.Instance.MyInfo.Channel)
                {

                }
                else
                {
                    data.state = UICardItemData.eState.NotFound;
                }

                // Every card here is shown at level 0 with no comment and no slider.
                data.level = 0;
                data.IsShowComment = false;
                data.IsEnableClick = false;
                data.IsEnableClickEvent = true;
                data.IsShowSlider = false;
                grid.AddItem(data, false);
            }
            // Once all items are added, the cells are refreshed, the layout is forced and the
            // scroll returns to its start, in that order.
            grid.UpdateAllCellData();
            grid.ForceUpdate();
            scrollView.ResetPosition();

            if (isFade)
            {
                // Fades back in from 0.1 to 1 over the same 0.25 seconds.
                gameObject.GetComponent<UIWidget>().alpha = 0.1f;
                TweenAlpha.Begin(gameObject, fadeTime, 1f);
                yield return new WaitForSeconds(fadeTime);
            }

            isChanging = false;
        }

        private void OnBtnClickCard(UICardItemData data, int msgID)
        {
            // The gate uses the card's own conditionArena, not the panel's channel. For example,
            // conditionArena 4 with player channel 3 shows the popup formatted with 4 and stops.
            int arena = data.conditionArena;
            if (arena <= MonoSingleton<GameMgr>.Instance.MyInfo.Channel)
            {

            }
            else
            {
                MonoSingleton<UIMgr>.Instance.ShowPopupMessage(string.Format(NJGLocalization.Get("ui_findable_arena"), data.conditionArena));
                return;
            }
            // msgID is read as UICardItem.eMsgType. Only OnClick opens the card information
            // screen, and other messages are ignored.
            UICardItem.eMsgType type = (UICardItem.eMsgType)msgID;
            switch (type)
            {
                case UICardItem.eMsgType.OnClick:
                    UICardInfomation info = MonoSingleton<UIMgr>.Instance.PushUI<UICardInfomation>("UICardInfomation", "Prefab/UI/Scene/Lobby/UICardInfomation.prefab");
                    info.SetShow(data.type, data.ID, true, false);
                    break;
            }
        }
    }
}
