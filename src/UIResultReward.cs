using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// What the match gave the local player: money, gold, and the items (pieces) with their counts.
	/// </summary>
	public class UIResultReward : MonoBehaviour
	{
		public UILabel lbMoney;
		public UILabel lbGold;
		public UILabel[] lbItems;

		public void Set(sOnEndGame endGame)
		{
			sBattleReward reward = endGame.battleReward;
			lbMoney.text = string.Format("{0:N0}", reward.money);
			lbGold.text = string.Format("{0:N0}", reward.gold);
			for (int i = 0; i < lbItems.Length; i++)
			{
				MaterialTable.Base.Param item = i < reward.rewardItemIndexs.Length ? MonoSingleton<GameMgr>.Instance.GameTableData.GetMaterial(reward.rewardItemIndexs[i]) : null;
				lbItems[i].gameObject.SetActive(item != null);
				if (item != null)
					lbItems[i].text = string.Format("{0} x{1}", item.Name, reward.rewardItemQtys[i]);
			}
		}
	}
}
