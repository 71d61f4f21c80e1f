using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A label on the interface that stays over an object of the 3D world, and goes with it.
	/// </summary>
	public class HUDLabel : MonoBehaviour
	{
		private GameObject target;

		public GameObject Parent
		{
			set { target = value; }
		}

		public void Active(bool b)
		{
			gameObject.SetActive(b);
		}

		private void LateUpdate()
		{
			if (target == null)
			{
				Destroy(gameObject);
				return;
			}
			transform.position = Helper.GetUIPosFrom3DPos(target.transform.position);
		}
	}
}
