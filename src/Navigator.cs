using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A pool of path markers that show the way a pawn can go.
	/// </summary>
	public class Navigator : MonoBehaviour
	{
		private readonly List<GameObject> markers = new List<GameObject>();

		public void Create(int count)
		{
			GameObject prefab = Resources.Load<GameObject>("Prefab/Effect/NaviMarker");
			for (int i = markers.Count; i < count; i++)
			{
				GameObject marker = Instantiate(prefab, transform);
				marker.name = "marker" + i;
				markers.Add(marker);
			}
		}

		public void Hide()
		{
			foreach (GameObject marker in markers)
				marker.SetActive(false);
		}
	}
}
