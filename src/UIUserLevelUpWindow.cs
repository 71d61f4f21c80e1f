using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Tells the player their account reached a new level.
	/// </summary>
	public class UIUserLevelUpWindow : UIDialog
	{
		public UILabel lbLevel;

		public void SetShow()
		{
			lbLevel.text = Helper.Bold("Lv." + MonoSingleton<GameMgr>.Instance.MyInfo.Level);
			OnShow();
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
