using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A burst of small particles thrown out from one point and drawn into another, the black
	/// hole, as the experience points fly to the level.
	/// </summary>
	public class EffBlackHole : MonoBehaviour
	{
		private readonly List<GameObject> particles = new List<GameObject>();
		private int flying;

		/// <summary>
		/// Makes the particles, hidden, at a local position and rotation.
		/// </summary>
		public void Create(string prefabPath, int count, Vector3 localPos, Vector3 localAngles)
		{
			for (int i = 0; i < count; i++)
			{
				GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate(prefabPath);
				go.transform.SetParent(transform, false);
				go.transform.localPosition = localPos;
				go.transform.localEulerAngles = localAngles;
				go.SetActive(false);
				particles.Add(go);
			}
		}

		/// <summary>
		/// Throws every particle from startCenterPos and draws it into blackHolePos. Each starts
		/// after minDelay..maxDelay hundredths of a second and flies for minMs..maxMs
		/// milliseconds; thrown at random, its direction is taken from the x, y ranges and z,
		/// else straight up. arrival is called for each particle that arrives, end after the last.
		/// </summary>
		public void Play(int minDelay, int maxDelay, bool randomDir, Vector3 blackHolePos, Vector3 startCenterPos, int minMs, int maxMs, CallBack arrival, CallBack end,
			float minX, float maxX, float minY, float maxY, float z)
		{
			Stop();
			flying = particles.Count;
			float spread = Vector3.Distance(startCenterPos, blackHolePos) * 0.5f;
			foreach (GameObject go in particles)
			{
				Vector3 dir = randomDir ? new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY), z).normalized : Vector3.up;
				float delay = UnityEngine.Random.Range(minDelay, maxDelay + 1) * 0.01f;
				float duration = UnityEngine.Random.Range(minMs, maxMs + 1) * 0.001f;
				StartCoroutine(Fly(go, delay, duration, startCenterPos, startCenterPos + dir * spread, blackHolePos, arrival, end));
			}
		}

		private IEnumerator Fly(GameObject go, float delay, float duration, Vector3 from, Vector3 via, Vector3 to, CallBack arrival, CallBack end)
		{
			yield return new WaitForSeconds(delay);
			go.SetActive(true);
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				float k = t / duration;
				go.transform.position = Vector3.Lerp(Vector3.Lerp(from, via, k), Vector3.Lerp(via, to, k), k);
				yield return null;
			}
			go.SetActive(false);

			if (arrival != null)
				arrival();
			if (--flying == 0 && end != null)
				end();
		}

		public void Stop()
		{
			StopAllCoroutines();
			foreach (GameObject go in particles)
				go.SetActive(false);
		}
	}
}
