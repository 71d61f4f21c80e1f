using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class ChanceCardBoxMgr
	{
		public void CreateBox() { throw new System.NotImplementedException(); }
		public void Reset() { throw new System.NotImplementedException(); }
		public void ShowItem(int nodeId, int chanceCardId) { throw new System.NotImplementedException(); }
		public void End(ChanceCardBoxMgr.EndCallback callback, sOnGAChanceCardInstall info) { throw new System.NotImplementedException(); }
		public Dictionary<int, ChanceCardBox> GetShowObject { get; set; }
		public ChanceCardBoxMgr() { }
		public delegate void EndCallback(sOnGAChanceCardInstall a0, UnityEngine.GameObject a1);
	}
}
