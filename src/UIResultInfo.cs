using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The result's player list, a row a player in the order they sat.
	/// </summary>
	public class UIResultInfo : MonoBehaviour
	{
		public UIPlayerResultItem[] items;

		public void Set(sOnEndGame endGame)
		{
			List<Player> winners = BasePlayScene.Instance.GetMyTeamPlayers(endGame.winTeam);
			List<Player> players = BasePlayScene.Instance.GetAllPlayers();
			for (int i = 0; i < items.Length; i++)
			{
				items[i].gameObject.SetActive(i < players.Count);
				if (i < players.Count)
					items[i].Set(players[i], endGame, winners.Contains(players[i]));
			}
		}
	}
}
