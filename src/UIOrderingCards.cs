using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The turn-order cards dealt face down at the start of a match: each player picks one, and
	/// the card shows who picked it; the lead card plays first.
	/// </summary>
	public class UIOrderingCards : MonoBehaviour
	{
		public UIButton[] btnCards;
		public UILabel[] lbCards;

		private int selectedSlot = -1;

		/// <summary>Set once every card is picked and shown.</summary>
		public bool End { get; set; }

		public void Init(int playerCount)
		{
			End = false;
			selectedSlot = -1;
			gameObject.SetActive(true);
			for (int i = 0; i < btnCards.Length; i++)
			{
				btnCards[i].gameObject.SetActive(i < playerCount);
				btnCards[i].isEnabled = true;
				lbCards[i].text = string.Empty;
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Picks the first card left, when the time to pick is up.
		/// </summary>
		public bool AutoSelect()
		{
			int free = Array.FindIndex(btnCards, x => x.gameObject.activeSelf && x.isEnabled);
			if (selectedSlot != -1 || free == -1)
				return false;
			OnBtnCard(free);
			return true;
		}

		/// <summary>
		/// Another player took the card first: pick again.
		/// </summary>
		public void CancelSelect()
		{
			if (selectedSlot != -1 && lbCards[selectedSlot].text.Length == 0)
				btnCards[selectedSlot].isEnabled = true;
			selectedSlot = -1;
		}

		public void OnSelectCard(sOnSelectOrderingCard info)
		{
			Player player = BasePlayScene.Instance.GetPlayerBySlot(info.playerSlot);
			btnCards[info.cardSlot].isEnabled = false;
			lbCards[info.cardSlot].text = player == null ? string.Empty : info.leadCard ? player.Info.name + " 1" : player.Info.name;
			if (info.playerSlot == MonoSingleton<GameMgr>.Instance.MySlot)
				selectedSlot = info.cardSlot;
		}

		/// <summary>
		/// The order is set: the pick is cleared, as the next match begins with no card picked.
		/// </summary>
		public void EndOrdering()
		{
			End = true;
			selectedSlot = -1;
			Hide();
		}

		public void EndSelectOrderingCards()
		{
			StartCoroutine(EndLater());
		}

		private IEnumerator EndLater()
		{
			yield return new WaitForSeconds(1f);
			EndOrdering();
		}

		public int GetSelectedCardSlot()
		{
			return selectedSlot;
		}

		public void OnBtnCard(int slot)
		{
			if (selectedSlot != -1 || !btnCards[slot].isEnabled)
				return;
			selectedSlot = slot;
			btnCards[slot].isEnabled = false;
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqSelectOrderingCard((sbyte)slot);
		}
	}
}
