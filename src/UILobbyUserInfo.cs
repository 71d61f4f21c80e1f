/*
 * Fills the dialog's labels from a UserInfo through localized format strings, and pops the UI
 * stack when the hide popup finishes.
 */
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A user's profile; null shows the player's own.
	/// </summary>
	public class UILobbyUserInfo : UIDialog
	{
		public UILabel lbName;
		public UILabel lbLevel;
		public UILabel lbArena;
		public UILabel lbMoney;
		public UILabel lbWinCount;

		public void SetShow(UserInfo info)
		{
			UserInfo user = info ?? MonoSingleton<GameMgr>.Instance.MyInfo;
			lbName.text = Helper.Bold(user.Name);
			// Level and experience share one format; n0 groups thousands, so 12345 shows as 12,345
			// in an English culture.
			lbLevel.text = string.Format(NJGLocalization.Get("ui_userinfo_level"), user.Level, user.Exp.ToString("n0"));
			lbArena.text = string.Format(NJGLocalization.Get("ui_arena"), user.Channel);
			lbMoney.text = Helper.Bold(user.Money.ToString("n0"));
			lbWinCount.text = string.Format(NJGLocalization.Get("ui_userinfo_wins"), user.WinCnt.ToString("n0"));
		}

		public override void OnFinishedPopupHide()
		{
			// The base hide handling runs first, then this dialog leaves the UI stack.
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
