using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The rewards of the match just played, counted in one by one on return to the lobby.
	/// UILobby took gold, money and goal points off the totals (and the won box out of its slot)
	/// before opening this; each reward is added back as it shows, with the lobby's counters
	/// following. Closing adds the rest at once, ends the lobby's reward display and lets the
	/// tutorial go on.
	/// </summary>
	public class UIRewardOpen : UIDialog
	{
		private const float COUNT_INTERVAL = 0.5f;

		public UILabel lbTitle;
		public UILabel lbRewards;

		private UserInfo.sTimeBoxInfo timeBox;
		private List<UserInfo.sInvenInfo> rewards;
		private int shown;

		public void SetShow(UserInfo.sTimeBoxInfo box, List<UserInfo.sInvenInfo> items)
		{
			timeBox = box;
			rewards = items;
			shown = 0;
			lbTitle.text = NJGLocalization.GetBold("ui_reward_title");
			lbRewards.text = string.Empty;
			StopAllCoroutines();
			StartCoroutine(IECountRewards());
		}

		private IEnumerator IECountRewards()
		{
			while (shown < rewards.Count)
			{
				yield return new WaitForSeconds(COUNT_INTERVAL);
				ShowNext();
			}
		}

		private void ShowNext()
		{
			UserInfo.sInvenInfo item = rewards[shown++];
			UILobby lobby = MonoSingleton<LobbyScene>.Instance.UILobby;
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			string text = UIBoxOpen.GetItemText(item);
			switch ((eRewardTableIndex)item.ID)
			{
			case eRewardTableIndex.Gold:
				user.AddGold(item.cnt);
				lobby.UpdateMoneyInfo(true);
				lobby.PlayGoldParticle();
				break;
			case eRewardTableIndex.Money:
				user.AddMoney(item.cnt);
				lobby.lbMoney.text = Helper.Bold(user.Money.ToString("n0"));
				lobby.ShowMoneyHighlight(true);
				lobby.PlayMoneyParticle();
				break;
			case eRewardTableIndex.Score:
				user.MissionGoalCount += item.cnt;
				lobby.uiRepeatMission.OnInit();
				lobby.PlayMissionGoalParticle();
				break;
			case eRewardTableIndex.TimeBox:
				// A box with a slot goes back into it; one of slot -1 has none and is only shown.
				if (timeBox.slot >= 0)
					user.listBoxInfo.Add(timeBox);
				text = UIBoxMgr.GetBoxName(timeBox.boxID);
				break;
			}
			lbRewards.text = (lbRewards.text + "\n" + text).Trim();
		}

		public override void OnBtnClose()
		{
			StopAllCoroutines();
			while (shown < rewards.Count)
				ShowNext();
			UILobby lobby = MonoSingleton<LobbyScene>.Instance.UILobby;
			lobby.ShowMoneyHighlight(false);
			lobby.IsPlayRewardGame = false;
			base.OnBtnClose();
			MonoSingleton<LobbyScene>.Instance.InitialProcess();
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
