// Stand-in for the game's battle server: a match goes on while its account is away, and the
// account comes back to it with the match's state, in the layout that the client's
// GameServerProxy.ResReEnterRoom reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DiceClient;

namespace Server
{
	public partial class Match
	{
		/// <summary>The battle key that the world server gave for the match; it lets the account back in.</summary>
		public int Key;
		Timer timer;
		/// <summary>Seconds that the away account's throw has been waited on.</summary>
		int awaySeconds;

		/// <summary>
		/// The match is the account's last; from now on it is looked at each second (Tick).
		/// </summary>
		public void Watch(int key)
		{
			Key = key;
			Account.Match = this;
			timer = new Timer(Tick, null, 1000, 1000);
		}

		/// <summary>The match has begun for its account (it has loaded) and not ended.</summary>
		public bool On
		{
			get { return Wait != eWait.Loading && Wait != eWait.Over; }
		}

		/// <summary>A seat played by the server: a bot, or the account while its connection is closed.</summary>
		bool Auto(Seat seat)
		{
			return seat.Bot || Session.Closed;
		}

		/// <summary>
		/// While the account is away from a match that is on, its throw is made once the time that
		/// the client gives to roll has passed, and whatever else it is waited on for at once. A
		/// match that ended or that another one replaced is no longer looked at.
		/// </summary>
		void Tick(object _)
		{
			lock (state.Lock)
			{
				awaySeconds = Session.Closed && Wait == eWait.Dice ? awaySeconds + 1 : 0;
				if (Wait == eWait.Over || Account.Match != this)
					timer.Dispose();
				else if (On && Session.Closed && (Wait != eWait.Dice || awaySeconds >= Constants.ROLL_THE_DICE_TIME))
				{
					awaySeconds = 0;
					try
					{
						PlayAway();
					}
					catch (Exception e)
					{
						log.Append("failed: " + e.Message + "; ");
					}
				}
			}
		}

		/// <summary>What the match waits on from the away account, done as a bot does it.</summary>
		void PlayAway()
		{
			log.Append("away: ");
			switch (Wait)
			{
			case eWait.Order:
				int card = 0;
				while (Seats.Exists(x => x.Card == card))
					card++;
				PickCard(card);
				break;
			case eWait.Dice:
				DiceNumber(-1);
				break;
			case eWait.Move:
				Wait = eWait.None;
				NextMove();
				break;
			case eWait.Chance:
				UseChanceCard(new sReqUseChanceCard { chanceCardId = drawn, targetPlayerSlot = -1, targetCarriageIndex = -1, targetNodeId = -1, myCarriageIndex = -1 });
				break;
			case eWait.DiceEnd:
				DiceEndAnswer();
				break;
			case eWait.Before:
				UseBeforeCard(new sReqUseChanceCard { chanceCardId = Me.Before, targetPlayerSlot = -1, targetCarriageIndex = -1, targetNodeId = -1, myCarriageIndex = -1 });
				break;
			case eWait.Keep:
				UseKeep(new sReqUseKeepBufSlot { askUseKeepBufIndex = asked });
				break;
			}
		}

		/// <summary>
		/// A battle sign-in with the match's key: the account's old connection, if still open, is
		/// closed and the throw that it was in is played out; then it is to ask for the match's
		/// state, or told that the match has ended.
		/// </summary>
		public ushort SignIn(Session session)
		{
			Session.Close();
			if (Wait == eWait.Move || Wait == eWait.Chance || Wait == eWait.Keep || Wait == eWait.DiceEnd)
				PlayAway();
			session.UID = Account.UID;
			return (ushort)(Wait == eWait.Over ? eNetErrorCode.ERR_WS_USER_WB_AUTO_R : eNetErrorCode.ERR_BS_NEED_RE_ENTER_ROOM);
		}

		/// <summary>
		/// The account plays on, on this connection: the match's state, then the throw (or the
		/// before-move card) that the match waits on is asked again. The client puts a pawn back on its node with no way
		/// behind it (Pawn.SetPositionData), so the stacks go on from there as it does.
		/// </summary>
		public ushort ReEnter(Session session)
		{
			if (Wait == eWait.Over)
				return (ushort)eNetErrorCode.ERR_BS_MGR_RE_ENTER_ROOM;
			Session = session;
			Seat current = order == null ? null : Current;
			long ante = 0;
			foreach (Seat seat in Seats)
				ante += seat.Info.bettingMoney;
			sbyte[] left = new sbyte[3];
			for (int i = 0; i < dice.Count && i < left.Length; i++)
				left[i] = (sbyte)dice[i];
			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream);
			w.Write((ushort)0);
			w.Write(Wire.Write(new sBattleInfo
			{
				length = (ushort)System.Runtime.InteropServices.Marshal.SizeOf<sBattleInfo>(),
				roomInfoHeader = new sRoomInfoHeader { channel = (byte)channel, mode = (byte)Account.Battle.mode, playerNum = (byte)Seats.Count },
				firstPlayerSlot = order == null ? (sbyte)-1 : order[0].Info.slot,
				currentPlayerSlot = current == null ? (sbyte)-1 : current.Info.slot,
				ante = ante,
				gameTurn = (short)round,
				diceCount = (sbyte)dice.Count,
				onDiceNumber = new sOnDiceNumber { playerSlot = current == null ? (sbyte)-1 : current.Info.slot, luckyNumber = -1, diceNumber = left, chanceCardIds = new[] { -1, -1 } },
			}));
			log.Append("state:");
			w.Write((byte)stacks.Count);
			foreach (Stack stack in stacks)
			{
				stack.Prev = stack.Node;
				stack.Fork = CenterFork(stack.Node);
				w.Write((ushort)(7 + 2 * stack.Pawns.Count));
				w.Write(new[] { (byte)stack.Index, (byte)stack.Slot, (byte)stack.Node, (byte)stack.Pawns.Count });
				foreach (int pawn in stack.Pawns)
					w.Write(new[] { (byte)stack.Slot, (byte)pawn });
				w.Write(new[] { (byte)stack.Hidden, (byte)stack.Net, (byte)stack.Shield });
				log.Append(" slot " + stack.Slot + " pawns " + string.Join(",", stack.Pawns) + " on " + stack.Node + ";");
			}
			w.Write((byte)0);
			Nodes(w, "mines", mines);
			w.Write((byte)Seats.Count);
			foreach (Seat seat in Seats)
			{
				byte[] info = Wire.Write(seat.Info);
				w.Write((ushort)(info.Length + 40));
				w.Write(info);
				w.Write(seat.Score);
				w.Write(seat.Mana);
				w.Write(seat.Coin);
				for (int i = 0; i < 3; i++)
					w.Write(i < seat.Kept.Length && seat.Kept[i] != -1);
				w.Write(0f);
				w.Write(new[] { (byte)seat.Curse, (byte)seat.Silence, (byte)0, (byte)0 });
				w.Write(seat.Double);
				w.Write(seat.BackDo);
				w.Write((byte)0);
				w.Write(true);
				w.Write((sbyte)seat.Card);
				foreach (bool done in seat.Done)
					w.Write(done);
				foreach (int cool in seat.Cool)
					w.Write((sbyte)cool);
				log.Append(" slot " + seat.Info.slot + " score " + seat.Score + " mana " + seat.Mana + " home " + Home(seat) + ";");
			}
			Nodes(w, "springs", springs);
			w.Write((byte)boxes.Count);
			foreach (KeyValuePair<int, int> box in boxes)
			{
				w.Write((sbyte)box.Key);
				w.Write(box.Value);
			}
			log.Append(" boxes " + string.Join(",", boxes.Keys) + "; ");
			Session.Send(eNetMessageID.MSG_BS_RE_ENTER_ROOM, stream.ToArray());
			if (Wait == eWait.Before)
				AskBefore();
			else if (Wait == eWait.Dice)
				Send(eNetMessageID.MSG_BS_ASK_DICE_NUMBER, Current);
			return 0;
		}

		/// <summary>A count and the node ids, and the same for the log.</summary>
		void Nodes(BinaryWriter w, string name, List<int> nodes)
		{
			w.Write((byte)nodes.Count);
			foreach (int node in nodes)
				w.Write((sbyte)node);
			log.Append(" " + name + " " + string.Join(",", nodes) + ";");
		}

		/// <summary>The centre fork that the client finds for a pawn put on the node (Board.FindChooseCenterNode), -1 for none.</summary>
		int CenterFork(int node)
		{
			Board.NodeData row = Row(node);
			for (int i = 0; row != null && !row.root && i < board.Count; i++, row = row.parents.Length > 0 ? Row(row.parents[0]) : null)
			{
				if (row.chooseCenterPath)
					return row.id;
			}
			return -1;
		}
	}
}
