/*
 * Pre-game screen that shows the player's currencies, name and equipped loadout from the shared
 * MyInfo. SetShow runs OnInit and then OnShow. OnInit fills the user info and then the equip slots
 * in a fixed order: one per pawn slot, then the dice in use, then the foothold in use. Selecting
 * an equipped card pushes the team screen on the tab for its type. Prev changes scene to the
 * lobby, and finishing the hide pops this dialog from the UI stack.
 */
using UnityEngine;
using DiceClient;

namespace DiceClient
{
    public class UIGameStartMgr : UIDialog
    {
        #region Field
        public UIUserInfo uiUserInfo;
        public UILabel lbGold;
        public UILabel lbDia;
        public UILabel lbMoney;
        public UILabel labelInfo;

        /// <summary>
        /// Index layout is pawn slots first, then dice, then foothold. With MAX_PAWN_COUNT 3, the
        /// dice goes in slot 3 and the foothold in slot 4, so the array needs MAX_PAWN_COUNT + 2
        /// entries.
        /// </summary>
        public UIEquipCardItem[] lUIEquipCard;
        public GameObject wait;
        #endregion

        #region Method
        public void SetShow()
        {
            OnInit();
            OnShow();
        }

        public override void OnInit()
        {
            base.OnInit();
            SetUserInfo();
            int nCharacterCount = Constants.MAX_PAWN_COUNT;
            int nSlot;
            UserInfo.sCharacterInfo _sCharacterInfo = null;
            CharacterTable.Base.Param _CharacterData = null;
            UICardItemData itemData = null;

            UserInfo _userInfo = MonoSingleton<GameMgr>.Instance.MyInfo;
            // 캐릭터 장착 정보 갱신
            for (int i = 0; i < nCharacterCount; ++i)
            {
                nSlot = i;
                _sCharacterInfo = _userInfo.GetPawnInfoBySlot(nSlot);
                // GetPawnInfoBySlot must return info for every slot, because its ID is read with
                // no check before the table lookup.
                _CharacterData = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacter(_sCharacterInfo.ID);
                // Loadout cards use state Use and take no click callback.
                itemData = new UICardItemData(_CharacterData, GoodsType.Character, UICardItemData.eState.Use, null);
                lUIEquipCard[nSlot].Set(nSlot, itemData, true);
            }
            // The dice card goes in the slot right after the last pawn.
            nSlot = nCharacterCount;
            UserInfo.sDiceInfo _sDiceInfo = _userInfo.UseDiceInfo;
            DiceTable.Base.Param _DiceData = MonoSingleton<GameMgr>.Instance.GameTableData.GetDice(_sDiceInfo.ID);
            itemData = new UICardItemData(_DiceData, GoodsType.Dice, UICardItemData.eState.Use, null);
            lUIEquipCard[nSlot].Set(nSlot, itemData, true);

            // 발판 장착 정보 갱신
            nSlot = nCharacterCount + 1;
            UserInfo.sStandInfo _sStandInfo = _userInfo.UseFootholdInfo;
            StandTable.Base.Param _StandData = MonoSingleton<GameMgr>.Instance.GameTableData.GetFoothold(_sStandInfo.ID);
            itemData = new UICardItemData(_StandData, GoodsType.Foothold, UICardItemData.eState.Use, null);
            lUIEquipCard[nSlot].Set(nSlot, itemData, true);
            // The wait indicator is hidden only after all slots are filled.
            wait.SetActive(false);
        }

        public override void OnFinishedPopupHide()
        {
            // After the base hide finishes, this dialog takes itself off the UI stack.
            base.OnFinishedPopupHide();
            MonoSingleton<UIMgr>.Instance.PopUI();
        }

        public void SetUserInfo()
        {
            lbGold.text = MonoSingleton<GameMgr>.Instance.MyInfo.Gold.ToString("n0");
            lbDia.text = MonoSingleton<GameMgr>.Instance.MyInfo.Dia.ToString("n0");
            lbMoney.text= MonoSingleton<GameMgr>.Instance.MyInfo.Money.ToString("n0");
            labelInfo.text = $"{MonoSingleton<GameMgr>.Instance.MyInfo.Name}";
            uiUserInfo.UpdateInfo();
        }

        public void OnSelectEquipItem(UICardItemData data)
        {
            UITeamMgr uiTeamMgr;
            // Each equip type opens the same team screen on that type's tab. Any other type does
            // nothing.
            switch (data.type)
            {
                case GoodsType.Character:
                    uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", "Prefab/UI/Scene/Lobby/UITeamMgr.prefab");
                    uiTeamMgr.SetShow(GoodsType.Character);  
                    break;
                case GoodsType.Dice:
                    uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", "Prefab/UI/Scene/Lobby/UITeamMgr.prefab");
                    uiTeamMgr.SetShow(GoodsType.Dice);
                    break;
                case GoodsType.Foothold:
                    uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", "Prefab/UI/Scene/Lobby/UITeamMgr.prefab");
                    uiTeamMgr.SetShow(GoodsType.Foothold);
                    break;
            }
        }

        public void OnBtnPlay()
        {
        }

        private void ToWaitRoom(object obj)
        {
            MonoSingleton<GameMgr>.Instance.ClearPlayerList();
        }

        private void StartGame(object obj)
        {
            bool team = MonoSingleton<WaitRoomScene>.Instance.gameInfo.team;
            MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
        }

        public void OnBtnPrev()
        {
            // Goes straight to the Lobby scene instead of popping this dialog.
            MonoSingleton<UIMgr>.Instance.ChangeScene("Lobby", "Lobby", "Prefab/UI/Scene/Lobby/UILobby.prefab");
        }
        #endregion
    }
}
