using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The player's own standing in the ranking by money: name, arena and money.
	/// </summary>
	public class UIRankMgr : UIDialog
	{
		public UILabel lbTitle;
		public UILabel lbMyRank;

		public void SetShow()
		{
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			lbTitle.text = NJGLocalization.GetBold("ui_rank_title");
			lbMyRank.text = string.Format(NJGLocalization.Get("ui_rank_my"), user.Name, string.Format(NJGLocalization.Get("ui_arena"), user.Channel), user.Money.ToString("n0"));
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
