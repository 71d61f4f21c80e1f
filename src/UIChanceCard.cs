using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIChanceCard : MonoBehaviour
	{
		public void Set(Player owner, ChanceCardTable.Base.Param data) { throw new System.NotImplementedException(); }
		public void Set(bool mine) { throw new System.NotImplementedException(); }
		public void Active(bool b) { throw new System.NotImplementedException(); }
	}
}
