using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The chance boxes standing on the board, by node: shown when the server places one, picked
	/// up when a pawn takes it.
	/// </summary>
	public class ChanceCardBoxMgr
	{
		public delegate void EndCallback(sOnGAChanceCardInstall info, UnityEngine.GameObject box);

		private const string PoolKey = "ChanceCardBoxItem";

		private readonly ObjectPool pool = new ObjectPool();

		public ChanceCardBoxMgr()
		{
			GetShowObject = new Dictionary<int, ChanceCardBox>();
		}

		public Dictionary<int, ChanceCardBox> GetShowObject { get; set; }

		public void CreateBox()
		{
			pool.Create(PoolKey, "Prefab/Play/ChanceBox.prefab", 2, true, null);
		}

		public void Reset()
		{
			pool.ReturnAllObjs(PoolKey);
			GetShowObject.Clear();
		}

		public void ShowItem(int chanceCardId, int nodeId)
		{
			ChanceCardBox box = pool.Get(PoolKey).GetComponent<ChanceCardBox>();
			box.Show(chanceCardId, Board.Instance.GetNodeById(nodeId));
			GetShowObject[nodeId] = box;
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		/// <summary>
		/// The box of the node is picked up, then called back with.
		/// </summary>
		public void End(ChanceCardBoxMgr.EndCallback callback, sOnGAChanceCardInstall info)
		{
			ChanceCardBox box;
			if (!GetShowObject.TryGetValue(info.boardNodeID, out box))
			{
				callback(info, null);
				return;
			}
			GetShowObject.Remove(info.boardNodeID);
			box.StartCoroutine(box.PickUp(() =>
			{
				pool.Return(box.gameObject);
				callback(info, box.gameObject);
			}));
		}
	}
}
