using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The flags over a pawn in its player's colour, one for each pawn that it carries.
	/// </summary>
	public class PawnFlag : MonoBehaviour
	{
		public tk2dSprite[] flags;

		private int count;

		/// <summary>
		/// Colours the flags as the player's: sprites Flag_1 to Flag_4.
		/// </summary>
		public void Init(int playerIndex)
		{
			foreach (tk2dSprite flag in flags)
				flag.SetSprite(string.Format("Flag_{0}", playerIndex + 1));
		}

		public void ShowFlag(int count)
		{
			this.count = count;
			for (int i = 0; i < flags.Length; i++)
				flags[i].gameObject.SetActive(i < count);
		}

		/// <summary>
		/// Hides the flags until Restore.
		/// </summary>
		public void Hide()
		{
			foreach (tk2dSprite flag in flags)
				flag.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides the i-th flag.
		/// </summary>
		public void Hide(int i)
		{
			flags[i].gameObject.SetActive(false);
		}

		public void Restore()
		{
			ShowFlag(count);
		}
	}
}
