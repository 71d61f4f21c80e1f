using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The QQ game hall's gifts (QQ game hall only), with whether the newcomer gift was taken.
	/// </summary>
	public class UIQQHallMgr : UIDialog
	{
		public UILabel lbTitle;
		public UILabel lbDesc;

		public void SetShow()
		{
			lbTitle.text = NJGLocalization.GetBold("ui_qqhall_title");
			lbDesc.text = NJGLocalization.Get(MonoSingleton<GameMgr>.Instance.MyInfo.QQHallNewRedeemed ? "ui_qqhall_new_redeemed" : "ui_qqhall_new");
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
