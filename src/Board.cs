using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The board of a match, on the map: its nodes, built when the map is made from the text asset
	/// Resources/Table/Board.json, and the ways across them. The file is {"Nodes": [row, ...]}, a
	/// row a node (absent fields take the defaults of NodeData):
	///   id                the node's id: 0 the start and goal, 1..19 the ring (corners 5, 10, 15),
	///                     20 the centre, 21..28 the diagonals 5-21-22-20-27-28-15 and 10-23-24-20-25-26-0
	///   position          {"x","y","z"} on the map
	///   root, end         where the pawns start, and where they finish (both node 0)
	///   straight          the next node along the line; -1 none
	///   diagonal          the next node of the shortcut that starts here (forks 5 and 10, the centre)
	///   chooseCenterPath  a fork whose diagonal leads to the centre; a pawn that went that way leaves
	///                     the centre by the fork's centerStraight when it passes, and may take its
	///                     centerStraight or centerDiagonal when it starts a move on the centre
	///   parents           the nodes before this one
	/// A move takes one step a pip along straight; its first step from a fork may take the
	/// diagonal instead; it ends on the goal whatever pips are left; a back-do (-1) takes one step
	/// back, along the way the pawn came.
	/// </summary>
	public class Board : MonoSingleton<Board>
	{
		public class NodeData
		{
			public int id;
			public Vector3 position;
			public bool root;
			public bool end;
			public int straight = -1;
			public int diagonal = -1;
			public bool chooseCenterPath;
			public int centerStraight = -1;
			public int centerDiagonal = -1;
			public int[] parents = new int[0];
		}

		public class Table
		{
			public List<NodeData> Nodes;
		}

		private readonly Dictionary<int, Node> nodes = new Dictionary<int, Node>();
		private readonly Dictionary<Transform, int> layers = new Dictionary<Transform, int>();
		private List<NodeData> table;

		public Node rootNode { get; set; }

		public static List<NodeData> ReadTable()
		{
			return JsonUtility.FromJson<Table>(Resources.Load<TextAsset>("Table/Board").text).Nodes;
		}

		/// <summary>
		/// The nodes wake (and make their marks and obstacles) once their links are set.
		/// </summary>
		private void Awake()
		{
			GameObject holder = new GameObject("Nodes");
			holder.SetActive(false);
			holder.transform.SetParent(transform, false);
			table = ReadTable();
			foreach (NodeData row in table)
			{
				GameObject go = new GameObject("Node" + row.id);
				go.transform.SetParent(holder.transform, false);
				go.transform.localPosition = row.position;
				go.AddComponent<Animation>();
				go.AddComponent<BoxCollider>();
				Node node = go.AddComponent<Node>();
				node.id = row.id;
				node.root = row.root;
				node.end = row.end;
				node.chooseCenterPath = row.chooseCenterPath;
				nodes[row.id] = node;
				if (row.root)
					rootNode = node;
			}
			foreach (NodeData row in table)
			{
				Node node = nodes[row.id];
				node.straightLine = GetNodeById(row.straight);
				node.diagonalLine = GetNodeById(row.diagonal);
				node.centerStraightLine = GetNodeById(row.centerStraight);
				node.centerDiagonalLine = GetNodeById(row.centerDiagonal);
				node.parents = Array.ConvertAll(row.parents, GetNodeById);
			}
			holder.SetActive(true);
			foreach (Transform t in holder.GetComponentsInChildren<Transform>(true))
				layers[t] = t.gameObject.layer;
		}

		public IEnumerable<Node> Nodes
		{
			get { return nodes.Values; }
		}

		public Node GetNodeById(int id)
		{
			Node node;
			return nodes.TryGetValue(id, out node) ? node : null;
		}

		/// <summary>
		/// The fork behind a node, for a pawn put there directly; null on the ring before the first fork.
		/// </summary>
		public Node FindChooseCenterNode(int nodeId)
		{
			Node node = GetNodeById(nodeId);
			for (int i = 0; node != null && !node.root && i < nodes.Count; i++, node = node.parents.Length > 0 ? node.parents[0] : null)
			{
				if (node.chooseCenterPath)
					return node;
			}
			return null;
		}

		private static bool IsCenter(Node node)
		{
			return node.diagonalLine != null && !node.chooseCenterPath;
		}

		private static Node Step(Node node, Node fork)
		{
			return IsCenter(node) && fork != null ? fork.centerStraightLine : node.straightLine;
		}

		/// <summary>
		/// The steps left to the goal, with the shortcuts (shortPath) or along the lines.
		/// </summary>
		public int GetLengthToEnd(Node node, bool shortPath)
		{
			int length = 0;
			Node fork = null;
			while (node != null && (length == 0 || !node.end) && length <= nodes.Count)
			{
				if (shortPath && node.diagonalLine != null)
				{
					fork = node.chooseCenterPath ? node : fork;
					node = node.diagonalLine;
				}
				else
					node = Step(node, fork);
				length++;
			}
			return length;
		}

		/// <summary>
		/// Where the pawn can go with one die, one MovableNode a way, its path from the pawn's node.
		/// </summary>
		public List<MovableNode> GetMovableNodes(Pawn pawn, int value)
		{
			List<MovableNode> list = new List<MovableNode>();
			Node fork = pawn.GetChooseCenterNode();
			int prev = pawn.IsPrevNodeNull() ? -1 : pawn.GetPrevNode().id;
			foreach (List<int> ids in GetWays(table, pawn.GetCurNode().id, prev, fork == null ? -1 : fork.id, value))
			{
				MovableNode way = new MovableNode(value, GetNodeById(ids[0]), GetNodeById(ids[1]));
				for (int i = 2; i < ids.Count; i++)
					way.Path.Add(GetNodeById(ids[i]));
				list.Add(way);
			}
			return list;
		}

		/// <summary>
		/// The ways of a pawn on node from with one die, by node ids, each from from to where it
		/// lands; prev is where its last move began (-1: at home), fork the centre fork it came
		/// by (-1: none). The battle server moves by the same.
		/// </summary>
		public static List<List<int>> GetWays(List<NodeData> rows, int from, int prev, int fork, int value)
		{
			Func<int, NodeData> row = id => rows.Find(x => x.id == id);
			NodeData at = row(from);
			NodeData by = row(fork);
			List<List<int>> ways = new List<List<int>>();
			if (value < 0)
			{
				if (prev != -1 && at.parents.Length > 0)
					ways.Add(new List<int> { from, StepBack(row, at, prev) });
				return ways;
			}
			List<KeyValuePair<int, NodeData>> firsts = new List<KeyValuePair<int, NodeData>>();
			firsts.Add(new KeyValuePair<int, NodeData>(at.straight, by));
			if (at.chooseCenterPath && prev != -1)
				firsts.Add(new KeyValuePair<int, NodeData>(at.diagonal, at));
			else if (IsCenter(at))
			{
				firsts.Clear();
				firsts.Add(new KeyValuePair<int, NodeData>(by != null ? by.centerStraight : at.straight, by));
				firsts.Add(new KeyValuePair<int, NodeData>(by != null ? by.centerDiagonal : at.diagonal, by));
			}
			foreach (KeyValuePair<int, NodeData> first in firsts)
			{
				List<int> way = new List<int> { from, first.Key };
				for (int i = 1; i < value && !row(way[way.Count - 1]).end; i++)
					way.Add(Step(row(way[way.Count - 1]), first.Value));
				if (!ways.Exists(x => x[x.Count - 1] == way[way.Count - 1]))
					ways.Add(way);
			}
			return ways;
		}

		private static bool IsCenter(NodeData node)
		{
			return node.diagonal != -1 && !node.chooseCenterPath;
		}

		private static int Step(NodeData node, NodeData fork)
		{
			return IsCenter(node) && fork != null ? fork.centerStraight : node.straight;
		}

		/// <summary>
		/// The parent that leads back to where the last move began; else the first.
		/// </summary>
		private static int StepBack(Func<int, NodeData> row, NodeData from, int moveStart)
		{
			foreach (int parent in from.parents)
			{
				NodeData node = row(parent);
				for (int i = 0; node != null && i < 6; i++, node = node.parents.Length > 0 ? row(node.parents[0]) : null)
				{
					if (node.id == moveStart)
						return parent;
				}
			}
			return from.parents[0];
		}

		/// <summary>
		/// The node and those ahead of it on its line, up to the next corner.
		/// </summary>
		public List<Node> GetLine(int nodeId)
		{
			List<Node> line = new List<Node>();
			for (Node node = GetNodeById(nodeId); node != null && !line.Contains(node); node = node.straightLine)
			{
				line.Add(node);
				if (line.Count > 1 && (node.end || node.diagonalLine != null || node.parents.Length > 1))
					break;
			}
			return line;
		}

		public Vector3 GetStartPos()
		{
			return rootNode.GetPosition();
		}

		public void InstallMine(sbyte nodeId)
		{
			GetNodeById(nodeId).ShowMine(true);
		}

		public void InstallSpring(sbyte nodeId)
		{
			GetNodeById(nodeId).ShowSpring(true);
		}

		public void PlayLineAttack(int nodeId)
		{
			foreach (Node node in GetLine(nodeId))
				node.PlayLineAttack();
		}

		public void HideAllNode(bool install)
		{
			foreach (Node node in nodes.Values)
				node.ShowMark(false, Color.white, install, 0);
		}

		public void ResetAllNode()
		{
			foreach (Node node in nodes.Values)
				node.ResetNode();
		}

		/// <summary>
		/// Undoes the tutorial's moving of nodes to the unpickable layer.
		/// </summary>
		public void RestoreAllNodeLayer()
		{
			foreach (KeyValuePair<Transform, int> pair in layers)
			{
				if (pair.Key != null)
					pair.Key.gameObject.layer = pair.Value;
			}
		}
	}
}
