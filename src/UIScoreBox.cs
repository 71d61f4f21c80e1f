using System;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The mission box: it fills with the goal points won in matches and opens once it holds
	/// enough of them, at most once every 12 hours. The opened box shows as any other
	/// (OnTimeBoxOpen). The achievements (UIMissionMgr) open from here.
	/// </summary>
	public class UIScoreBox : UIDialog
	{
		private const int OPEN_HOURS = 12;

		public UILabel lbGoal;
		public UILabel lbTime;
		public UIButton btnOpen;

		public void SetShow()
		{
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			lbGoal.text = Helper.Bold(string.Format("{0}/{1}", user.MissionGoalCount, Constants.MISSION_GOAL_COUNT));
			TimeSpan wait = Helper.GetDateTime(user.MissionBoxDate).AddHours(OPEN_HOURS) - user.Now;
			lbTime.text = wait > TimeSpan.Zero ? string.Format(NJGLocalization.Get("ui_scorebox_wait"), wait.ToString(@"hh\:mm\:ss")) : NJGLocalization.Get("ui_scorebox_ready");
			btnOpen.isEnabled = wait <= TimeSpan.Zero && user.MissionGoalCount >= Constants.MISSION_GOAL_COUNT;
		}

		public void OnBtnOpen()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqMissionBoxOpen();
		}

		public void OnBtnAchievement()
		{
			MonoSingleton<UIMgr>.Instance.PushUI<UIMissionMgr>("UIMissionMgr", "Prefab/UI/Scene/Lobby/UIMissionMgr.prefab").SetShow();
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
