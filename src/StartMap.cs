using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The map's opening: its nodes pulse one after another around the board.
	/// </summary>
	public class StartMap : MonoBehaviour
	{
		public float nodeInterval = 0.03f;

		public bool IsPlaying { get; set; }

		public void Play()
		{
			IsPlaying = true;
			StartCoroutine(PlayNodes());
		}

		private IEnumerator PlayNodes()
		{
			foreach (Node node in GetComponent<Board>().Nodes)
			{
				node.PlayScaleAni();
				yield return new WaitForSeconds(nodeInterval);
			}
			yield return new WaitForSeconds(0.5f);
			IsPlaying = false;
		}
	}
}
