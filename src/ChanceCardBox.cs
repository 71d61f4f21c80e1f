/*
 * Puts a chance card on a board node and later opens it. Show records the card and node ids for
 * callers to read back, then plays "Show". PickUp is a coroutine that calls onEnd once opening
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A chance box on a node, holding a card.
	/// </summary>
	public class ChanceCardBox : MonoBehaviour
	{
		public int ChanceCardId { get; private set; }
		public int NodeId { get; private set; }

		public void Show(int chanceCardId, Node node)
		{
			ChanceCardId = chanceCardId;
			NodeId = node.id;
			transform.position = node.GetPosition();
			gameObject.SetActive(true);
			Animation ani = GetComponent<Animation>();
			if (ani != null)
				ani.Play("Show");
		}

		public IEnumerator PickUp(Action onEnd)
		{
			Animation ani = GetComponent<Animation>();
			if (ani != null)
			{
				ani.Play("Open");
				// Waits the clip's length so onEnd follows the animation; without an Animation,
				// onEnd runs at once.
				yield return new WaitForSeconds(ani["Open"].length);
			}
			onEnd();
		}
	}
}
