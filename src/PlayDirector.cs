using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The match's money scenes: the ante collected at the start, and coins paid to and from the
	/// pot, counted up on the pot's label.
	/// </summary>
	public class PlayDirector : MonoSingleton<PlayDirector>
	{
		private UIPlay uiPlay;

		public void Init()
		{
			uiPlay = BasePlayScene.Instance.GetUIPlay();
		}

		/// <summary>
		/// Counts the players' bets into the pot, then deals the ordering cards.
		/// </summary>
		public void StartIntroPay()
		{
			uiPlay.CollectAnte(MonoSingleton<GameMgr>.Instance.Ante, BasePlayScene.Instance.ShowOrderingCards);
		}

		/// <summary>
		/// coin is the player's change (negative): the pot grows by what the player pays.
		/// </summary>
		public void StartPayToSystem(int playerIndex, long coin)
		{
			Pay(BasePlayScene.Instance.GetPlayerByIndex(playerIndex), coin);
		}

		/// <summary>
		/// coin is the player's change (positive): the pot shrinks by what the player gets.
		/// </summary>
		public void StartPayFromSystem(int playerIndex, long coin)
		{
			Pay(BasePlayScene.Instance.GetPlayerByIndex(playerIndex), coin);
		}

		/// <summary>The player's coin label counts the change; the pot's the other way.</summary>
		void Pay(Player player, long coin)
		{
			uiPlay.UpdateSystemCoin(player, -coin);
			UILabel label = player.GetUIPlayerInfo().lbCoin;
			StartNumbering(player.Info.coin, player.Info.coin + coin, label, "{0:N0}", 1, null);
			player.Info.coin += coin;
		}

		public void StartNumbering(long from, long to, UILabel label, string format, float duration, EffNumbering.Callback callback)
		{
			EffNumbering numbering = label.GetComponent<EffNumbering>();
			if (numbering == null)
				numbering = label.gameObject.AddComponent<EffNumbering>();
			numbering.Play(from, to, label, format, duration, callback);
		}

		/// <summary>
		/// The mana flights are drawn by the players' mana bars (UIPlayerInfo); the director has
		/// none of its own to hide.
		/// </summary>
		public void EffManaHideAll()
		{
		}
	}
}
