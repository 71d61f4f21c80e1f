using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Counts the number on a label from one value to another.
	/// </summary>
	public class EffNumbering : MonoBehaviour
	{
		public delegate void Callback();

		/// <summary>
		/// Shows from, counts to to over duration seconds with the format, then calls back. A new
		/// count on the same label replaces the running one.
		/// </summary>
		public void Play(long from, long to, UILabel label, string format, float duration, Callback callback)
		{
			StopAllCoroutines();
			StartCoroutine(Count(from, to, label, format, duration, callback));
		}

		private IEnumerator Count(long from, long to, UILabel label, string format, float duration, Callback callback)
		{
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				label.text = string.Format(format, from + (long)((to - from) * (t / duration)));
				yield return null;
			}
			label.text = string.Format(format, to);

			if (callback != null)
				callback();
		}
	}
}
