using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A stack of pawns that moves as one, under the battle server's index. Its origin main pawn is
	/// the one on the board (listed on its node); the others ride hidden as its children. The main
	/// pawn is the one that acts, the origin unless a skill changed it.
	/// </summary>
	public class Carriage
	{
		private readonly HashSet<Pawn> pawns = new HashSet<Pawn>();

		public Carriage(sCarriageInfo info)
		{
			Index = info.index;
			NodeId = info.nodeId;
			for (int i = 0; i < info.pawnInfoCount; i++)
			{
				sCarriagePawnInfo pawnInfo = info.pawnInfos[i];
				Pawn pawn = BasePlayScene.Instance.GetPlayerBySlot(pawnInfo.playerSlot).GetPawn(pawnInfo.pawnIndex);
				if (i == 0)
				{
					Begin(pawnInfo.playerSlot, pawnInfo.pawnIndex);
					pawn.Active(true);
					pawn.SetPositionData(info.nodeId);
					MainPlayer.ShowUIPawn(pawn.Index, false);
				}
				else
					AddPawn(OriginMainPawn, pawn);
			}
			if (info.stealthRemainTurn > 0)
				OriginMainPawn.SetStealth(info.stealthRemainTurn);
			if (info.noMovementRemainTurn > 0)
				OriginMainPawn.SetNoMovement(info.noMovementRemainTurn, null);
			if (info.defenceACSRemainTurn > 0)
				OriginMainPawn.SetDefenceACS(info.defenceACSRemainTurn);
		}

		public Carriage(sOnGAMoveDiceStart info)
		{
			Index = info.carriageIndex;
			DiceNumber = info.diceNumber;
			NodeId = info.nodeId;
			Begin(info.playerSlot, info.pawnSlot);
		}

		public Carriage(sOnGAMoveSeparate info)
		{
			Index = info.carriageIndex;
			NodeId = info.nodeId;
			Begin(info.playerSlot, info.pawnSlot);
		}

		public int Index { get; set; }
		public Pawn MainPawn { get; set; }
		public Pawn OriginMainPawn { get; set; }
		public Player MainPlayer { get; set; }

		/// <summary>The pips of the last move, and the node it goes to.</summary>
		public int DiceNumber { get; private set; }
		public int NodeId { get; private set; }

		private void Begin(int playerSlot, int pawnSlot)
		{
			MainPlayer = BasePlayScene.Instance.GetPlayerBySlot(playerSlot);
			MainPawn = OriginMainPawn = MainPlayer.GetPawn(pawnSlot);
			pawns.Add(OriginMainPawn);
			OriginMainPawn.SetCarriage(this);
		}

		public void AddPawn(Pawn parent, Pawn child)
		{
			pawns.Add(child);
			child.SetAsChild(this);
			parent.SetAsParent();
		}

		/// <summary>
		/// The pawn acts for the stack (a skill of a child): it stands in the main pawn's place.
		/// </summary>
		public void ChangeMainPawn(Pawn pawn)
		{
			if (pawn == MainPawn)
				return;
			pawn.transform.localPosition = MainPawn.transform.localPosition;
			MainPawn.gameObject.SetActive(false);
			pawn.gameObject.SetActive(true);
			MainPawn = pawn;
		}

		/// <summary>
		/// The other stack, landed on this one, rides on it.
		/// </summary>
		public void Combine(Carriage other)
		{
			other.ChangeMainPawn(other.OriginMainPawn);
			foreach (Pawn pawn in other.pawns)
				AddPawn(OriginMainPawn, pawn);
		}

		public int GetPawnCount()
		{
			return pawns.Count;
		}

		public HashSet<Pawn> GetPawnIterator()
		{
			return pawns;
		}

		/// <summary>
		/// Captured: every pawn of the stack goes back to its start.
		/// </summary>
		public void UnderAttack()
		{
			foreach (Pawn pawn in new List<Pawn>(pawns))
				pawn.BackToRoot();
			pawns.Clear();
		}

		public void EndNoMovement()
		{
			foreach (Pawn pawn in pawns)
				pawn.EndNoMovement();
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		/// <summary>
		/// The stack comes apart on its node: the children stand there on their own again (one of
		/// them then leaves in a carriage of its own).
		/// </summary>
		public void Separate()
		{
			ChangeMainPawn(OriginMainPawn);
			int nodeId = OriginMainPawn.GetCurNodeId();
			foreach (Pawn pawn in pawns)
			{
				if (pawn == OriginMainPawn)
					continue;
				pawn.SetAsSolo();
				pawn.SetPositionData(nodeId);
			}
			pawns.Clear();
			pawns.Add(OriginMainPawn);
			OriginMainPawn.SetAsSolo();
		}

		public void Update(sOnGAMoveDice info)
		{
			DiceNumber = info.diceNumber;
			NodeId = info.nodeId;
		}
	}
}
