using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIDiceInfo : MonoBehaviour
	{
		public void SetDices(Player player, Dice.eDiceValue[] values) { throw new System.NotImplementedException(); }
		public void Hide() { throw new System.NotImplementedException(); }
		public bool IsActive() { throw new System.NotImplementedException(); }
	}
}
