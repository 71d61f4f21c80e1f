using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Makes the sprite beside it blink until the coroutine is stopped.
	/// </summary>
	public class Flash : MonoBehaviour
	{
		public float interval = 0.3f;
		public float dimAlpha = 0.3f;

		public IEnumerator StartFlash()
		{
			tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
			Color bright = sprite.color;
			Color dim = bright;
			dim.a = dimAlpha;
			while (true)
			{
				sprite.color = bright;
				yield return new WaitForSeconds(interval);
				sprite.color = dim;
				yield return new WaitForSeconds(interval);
			}
		}
	}
}
