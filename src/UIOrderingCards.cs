using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIOrderingCards : MonoBehaviour
	{
		public bool End { get; set; }
		public void Init(int playerCount) { throw new System.NotImplementedException(); }
		public void Hide() { throw new System.NotImplementedException(); }
		public bool AutoSelect() { throw new System.NotImplementedException(); }
		public void CancelSelect() { throw new System.NotImplementedException(); }
		public void OnSelectCard(sOnSelectOrderingCard info) { throw new System.NotImplementedException(); }
		public void EndOrdering() { throw new System.NotImplementedException(); }
		public void EndSelectOrderingCards() { throw new System.NotImplementedException(); }
		public int GetSelectedCardSlot() { throw new System.NotImplementedException(); }
	}
}
