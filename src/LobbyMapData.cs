using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The lobby map's parts: the camera that draws it and the places of the four deck pawns.
	/// </summary>
	public class LobbyMapData : MonoBehaviour
	{
		public Camera lobbyMapCamera;
		public Transform[] lFootholdPos;
	}
}
