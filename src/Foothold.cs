using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The stand under a pawn, in the player's foothold; it faces the way the pawn faces.
	/// </summary>
	public class Foothold : MonoBehaviour
	{
		public void FlipX(bool flip)
		{
			Vector3 scale = transform.localScale;
			scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
			transform.localScale = scale;
		}
	}
}
