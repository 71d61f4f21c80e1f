using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class Carriage
	{
		public Carriage(sCarriageInfo info) { }
		public Carriage(sOnGAMoveDiceStart info) { }
		public Carriage(sOnGAMoveSeparate info) { }
		public int Index { get; set; }
		public Pawn MainPawn { get; set; }
		public Pawn OriginMainPawn { get; set; }
		public Player MainPlayer { get; set; }
		public void AddPawn(Pawn parent, Pawn child) { throw new System.NotImplementedException(); }
		public void ChangeMainPawn(Pawn pawn) { throw new System.NotImplementedException(); }
		public void Combine(Carriage other) { throw new System.NotImplementedException(); }
		public int GetPawnCount() { throw new System.NotImplementedException(); }
		public HashSet<Pawn> GetPawnIterator() { throw new System.NotImplementedException(); }
		public void UnderAttack() { throw new System.NotImplementedException(); }
		public void EndNoMovement() { throw new System.NotImplementedException(); }
		public void Separate() { throw new System.NotImplementedException(); }
		public void Update(sOnGAMoveDice info) { throw new System.NotImplementedException(); }
	}
}
