using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIRollTheDicePanel : MonoBehaviour
	{
		public void Show(Player player, int diceCurseRemainTurn, string skillIconName) { throw new System.NotImplementedException(); }
		public void Hide() { throw new System.NotImplementedException(); }
		public void HideAll() { throw new System.NotImplementedException(); }
		public void Enable(bool b) { throw new System.NotImplementedException(); }
		public bool IsActive() { throw new System.NotImplementedException(); }
		public GameObject GetGameObject() { throw new System.NotImplementedException(); }
		public IEnumerator ShowLucky() { throw new System.NotImplementedException(); }
		public void ShowSelectTarget(Player player) { throw new System.NotImplementedException(); }
		public void ShowSelectObstacle(Player player) { throw new System.NotImplementedException(); }
		public void ShowSelectWaitingPawn(Player player) { throw new System.NotImplementedException(); }
	}
}
