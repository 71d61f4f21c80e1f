using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DiceClient
{
	/// <summary>
	/// A die of the board: thrown from its start point along Dir, it bounces and lands showing its
	/// value.
	/// </summary>
	public class Dice : MonoBehaviour
	{
		/// <summary>The faces: a back-do and one to five pips.</summary>
		public enum eDiceValue
		{
			BackDo = -1,
			One = 1,
			Two,
			Three,
			Four,
			Five,
		}

		public float rollDuration = 0.8f;

		/// <summary>Set when the die has landed.</summary>
		public bool End;

		public bool IsFinishRoll { get; set; }
		public Vector3 Dir { get; set; }
		public Vector3 InitialPos { get; set; }
		public Player Owner { get; private set; }
		public int Value { get; private set; }

		/// <summary>
		/// Back at the start point, not thrown yet; the dice of one throw stand side by side.
		/// </summary>
		public void InitPos(Player owner, int index, int value = 0)
		{
			Owner = owner;
			Value = value;
			End = false;
			IsFinishRoll = false;
			transform.position = InitialPos;
			transform.localRotation = Quaternion.identity;
		}

		public void Active(bool b)
		{
			gameObject.SetActive(b);
		}

		public void SetLayer(int layer)
		{
			Helper.SetLayer(gameObject, layer, true);
		}

		public void StartRoll()
		{
			Active(true);
			transform.DOLocalJump(transform.localPosition + Dir, 1f, 2, rollDuration).OnComplete(EndDice);
		}

		/// <summary>
		/// Lands at once with the value's face up.
		/// </summary>
		public void EndDice()
		{
			Active(true);
			transform.localRotation = Quaternion.Euler(FaceUp(Value));
			End = true;
			IsFinishRoll = true;
		}

		private static Vector3 FaceUp(int value)
		{
			switch (value)
			{
			case 1: return Vector3.zero;
			case 2: return new Vector3(90f, 0f, 0f);
			case 3: return new Vector3(0f, 0f, 90f);
			case 4: return new Vector3(0f, 0f, -90f);
			case 5: return new Vector3(-90f, 0f, 0f);
			default: return new Vector3(180f, 0f, 0f);
			}
		}
	}
}
