using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class Board : MonoSingleton<Board>
	{
		public Node rootNode { get; set; }
		public Node GetNodeById(int id) { throw new System.NotImplementedException(); }
		public Node FindChooseCenterNode(int nodeId) { throw new System.NotImplementedException(); }
		public int GetLengthToEnd(Node node, bool b) { throw new System.NotImplementedException(); }
		public Vector3 GetStartPos() { throw new System.NotImplementedException(); }
		public void InstallMine(sbyte nodeId) { throw new System.NotImplementedException(); }
		public void InstallSpring(sbyte nodeId) { throw new System.NotImplementedException(); }
		public void PlayLineAttack(int nodeId) { throw new System.NotImplementedException(); }
		public void HideAllNode(bool b) { throw new System.NotImplementedException(); }
		public void ResetAllNode() { throw new System.NotImplementedException(); }
		public void RestoreAllNodeLayer() { throw new System.NotImplementedException(); }
	}
}
