using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class StartMap : MonoBehaviour
	{
		public bool IsPlaying { get; set; }
		public void Play() { throw new System.NotImplementedException(); }
	}
}
