using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The dice that the player in turn still has to move with, as the node marks draw them.
	/// </summary>
	public class UIDiceInfo : MonoBehaviour
	{
		public UISprite[] spDices;

		public void SetDices(Player player, Dice.eDiceValue[] values)
		{
			gameObject.SetActive(true);
			for (int i = 0; i < spDices.Length; i++)
			{
				spDices[i].gameObject.SetActive(i < values.Length);
				if (i < values.Length)
					spDices[i].spriteName = string.Format("dacemark_{0}", values[i] == Dice.eDiceValue.BackDo ? 6 : (int)values[i]);
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}
	}
}
