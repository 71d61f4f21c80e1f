using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class MovableNode
	{
		public List<Node> Path;
	}
}
