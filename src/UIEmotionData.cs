/*
 * Component that only carries an emotionID string on its game object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIEmotionData : MonoBehaviour
	{
		public string emotionID;
	}
}
