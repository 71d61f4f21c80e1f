using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIChanceCardPanel : MonoBehaviour
	{
		public bool IsManaChargeCard { get; set; }
		public void ShowChanceCard(Player player, ChanceCardTable.Base.Param[] datas, bool isMine) { throw new System.NotImplementedException(); }
		public void HideChanceCard() { throw new System.NotImplementedException(); }
		public Vector3 GetBtnPos() { throw new System.NotImplementedException(); }
	}
}
