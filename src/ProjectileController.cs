using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A shot that flies from one point to another, hidden between shots.
	/// </summary>
	public class ProjectileController : MonoBehaviour
	{
		public delegate void Callback();

		/// <summary>Units a second.</summary>
		public float speed = 10f;

		private void Awake()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Flies from from to to at the given scale, then hides and calls back.
		/// </summary>
		public void Fire(Vector3 from, Vector3 to, Vector3 scale, ProjectileController.Callback callback)
		{
			transform.position = from;
			transform.localScale = scale;
			gameObject.SetActive(true);
			StartCoroutine(Fly(to, callback));
		}

		private IEnumerator Fly(Vector3 to, Callback callback)
		{
			while (transform.position != to)
			{
				transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
				yield return null;
			}
			gameObject.SetActive(false);

			if (callback != null)
				callback();
		}
	}
}
