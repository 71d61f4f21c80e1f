using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIPlayerResultItem : MonoBehaviour
	{
		public Player Owner { get; set; }
		public void Set(Player player, sOnEndGame endGame, bool b) { throw new System.NotImplementedException(); }
		public void ShowSpeech(string msg) { throw new System.NotImplementedException(); }
	}
}
