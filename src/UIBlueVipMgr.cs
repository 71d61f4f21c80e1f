using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The QQ blue VIP privileges (QQ game hall only).
	/// </summary>
	public class UIBlueVipMgr : UIDialog
	{
		public UILabel lbTitle;
		public UILabel lbDesc;

		public void SetShow()
		{
			lbTitle.text = NJGLocalization.GetBold("ui_bluevip_title");
			lbDesc.text = NJGLocalization.Get("ui_bluevip_desc");
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
