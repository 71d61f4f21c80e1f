using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A player's row of the match result: name, score, the money won or lost, and a win mark.
	/// </summary>
	public class UIPlayerResultItem : MonoBehaviour
	{
		public UILabel lbName;
		public UILabel lbScore;
		public UILabel lbMoney;
		public GameObject goWin;
		public UILabel lbSpeech;

		public Player Owner { get; set; }

		public void Set(Player player, sOnEndGame endGame, bool win)
		{
			Owner = player;
			lbName.text = player.Info.name;
			lbScore.text = player.Score.ToString();
			long money = endGame.changeMoneys[player.Slot];
			lbMoney.text = string.Format("{0}{1:N0}", money > 0 ? "+" : string.Empty, money);
			goWin.SetActive(win);
			lbSpeech.gameObject.SetActive(false);
		}

		public void ShowSpeech(string msg)
		{
			lbSpeech.text = NJGLocalization.Get(msg);
			lbSpeech.gameObject.SetActive(true);
		}
	}
}
