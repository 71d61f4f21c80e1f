using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A foothold's details: its pieces held, and for a foothold owned but not in the deck, a
	/// button that puts it in the deck.
	/// </summary>
	public class UIStandInfomation : UIDialog
	{
		public UILabel lbName;
		public UILabel lbAmount;
		public UIButton btnUse;
		private int mStandID;

		public void SetShow(int standID)
		{
			mStandID = standID;
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			StandTable.Base.Param stand = MonoSingleton<GameMgr>.Instance.GameTableData.GetFoothold(standID);
			UICardItemData data = new UICardItemData(stand, GoodsType.Foothold, UICardItemData.eState.OnlyShow);
			lbName.text = Helper.Bold(data.name);
			lbAmount.text = Helper.Bold(data.holdAmount.ToString());
			btnUse.gameObject.SetActive(user.ContainStand(standID) && user.GetDeck().standID != standID);
			OnShow();
		}

		/// <summary>
		/// Asks for the foothold in the current deck; the team screen refreshes on the answer.
		/// </summary>
		public void OnBtnUse()
		{
			if (!MonoSingleton<AppMgr>.Instance.ConfigData.standAlone)
				MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqDeckSetStand(MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck().slot, mStandID);
			OnBtnClose();
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
