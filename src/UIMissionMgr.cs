/*
 * Mission dialog that sets up the continue-mission view and shows the player's gold and diamonds.
 * SetShow runs OnInit before OnShow, and a finished hide pops it from the UI stack.
 */
using UnityEngine;

namespace DiceClient
{
    public class UIMissionMgr : UIDialog
    {
        public UIContinueMission uiContinueMission;

        public UILabel lbGold;
        public UILabel lbDia;

        public void SetShow()
        {
            OnInit();
            OnShow();
        }

        public override void OnInit()
        {
            base.OnInit();

            uiContinueMission.Init();

            UpdateMoneyInfo();
        }

        void UpdateMoneyInfo()
        {
            // "n0" adds group separators and no decimals, so 1234567 shows as 1,234,567 under a
            // comma-grouping culture.
            lbGold.text = MonoSingleton<GameMgr>.Instance.MyInfo.Gold.ToString("n0");
            lbDia.text = MonoSingleton<GameMgr>.Instance.MyInfo.Dia.ToString("n0");
        }

        public override void OnFinishedPopupHide()
        {
            base.OnFinishedPopupHide();

            MonoSingleton<UIMgr>.Instance.PopUI();
        }
    }
}
