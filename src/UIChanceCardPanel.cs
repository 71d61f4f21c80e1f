using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The chance cards a player drew, with OK for the local player's card to be used.
	/// </summary>
	public class UIChanceCardPanel : MonoBehaviour
	{
		public UIChanceCard[] cards;
		public UIButton btnOk;

		private Player owner;

		/// <summary>Set when the cards shown charge mana: the mana message that follows waits for it.</summary>
		public bool IsManaChargeCard { get; set; }

		public void ShowChanceCard(Player player, ChanceCardTable.Base.Param[] datas, bool isMine)
		{
			owner = player;
			gameObject.SetActive(true);
			IsManaChargeCard = false;
			for (int i = 0; i < cards.Length; i++)
			{
				cards[i].Active(i < datas.Length && datas[i] != null);
				if (i < datas.Length && datas[i] != null)
				{
					cards[i].Set(player, datas[i]);
					IsManaChargeCard |= datas[i].Type == ChanceCardTable.eType.ManaCharge;
				}
			}
			btnOk.gameObject.SetActive(isMine);
		}

		public void HideChanceCard()
		{
			gameObject.SetActive(false);
		}

		public Vector3 GetBtnPos()
		{
			return Helper.Get3DPosFromNGUIObj(btnOk.gameObject);
		}

		public void OnBtnOk()
		{
			HideChanceCard();
			if (owner != null)
				owner.UseChanceCard();
		}
	}
}
