using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIPlayerDetailStatusItem_2 : MonoBehaviour
	{
		public void SetStaturs(int index, string name, float value, int type, float maxValue = 0) { throw new System.NotImplementedException(); }
		public void Play() { throw new System.NotImplementedException(); }
	}
}
