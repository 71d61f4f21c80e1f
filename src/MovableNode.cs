using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// One way a pawn can go with one die: the nodes from the pawn's node (first) to where it lands
	/// (last).
	/// </summary>
	public class MovableNode
	{
		public List<Node> Path;

		public int DiceValue { get; private set; }

		public Node Dest
		{
			get { return Path[Path.Count - 1]; }
		}

		public MovableNode(int diceValue, Node from, Node next)
		{
			DiceValue = diceValue;
			Path = new List<Node> { from, next };
		}
	}
}
