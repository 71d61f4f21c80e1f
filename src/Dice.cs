using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class Dice : MonoBehaviour
	{
		public bool End;
		public bool IsFinishRoll { get; set; }
		public Vector3 Dir { get; set; }
		public Vector3 InitialPos { get; set; }
		public void InitPos(Player owner, int index, int value = 0) { throw new System.NotImplementedException(); }
		public void Active(bool b) { throw new System.NotImplementedException(); }
		public void SetLayer(int layer) { throw new System.NotImplementedException(); }
		public void StartRoll() { throw new System.NotImplementedException(); }
		public void EndDice() { throw new System.NotImplementedException(); }
		public enum eDiceValue
		{
		}
	}
}
