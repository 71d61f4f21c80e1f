using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIResultReward : MonoBehaviour
	{
		public void Set(sOnEndGame endGame) { throw new System.NotImplementedException(); }
	}
}
