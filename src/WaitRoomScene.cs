using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The old waiting room, left over: only the start screen still reads its game settings.
	/// </summary>
	public class WaitRoomScene : MonoSingleton<WaitRoomScene>
	{
		public WaitRoomScene.GameInfo gameInfo = new WaitRoomScene.GameInfo();

		public class GameInfo
		{
			public bool team;
		}
	}
}
