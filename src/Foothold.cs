using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class Foothold : MonoBehaviour
	{
		public void FlipX(bool b) { throw new System.NotImplementedException(); }
	}
}
