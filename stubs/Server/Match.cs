// Stand-in for the game's battle server: one match between an account and computer players
// (bots) by the client's rules, told to the client message by message.
using System;
using System.Collections.Generic;
using System.Text;
using DiceClient;

namespace Server
{
	/// <summary>
	/// A match: the seats, the stacks of pawns on the board (the client's carriages) and the turn.
	/// Bots act at once; the client queues what it is sent and plays it in order, so the match only
	/// waits on the account's answers (Wait). Every move follows Board.GetWays, as the client's.
	/// </summary>
	public partial class Match
	{
		/// <summary>What the match waits on from the account; None while it plays on.</summary>
		public enum eWait
		{
			None,
			Loading,
			Order,
			Dice,
			Move,
			Chance,
			Before,
			Keep,
			DiceEnd,
			Over,
		}

		public class Seat
		{
			public RoomPlayer Info;
			public bool Bot;
			public int Card = -1;
			public int Score;
			public float Mana;
			/// <summary>Money won or paid during the match (fines).</summary>
			public long Coin;
			public readonly int[] Cool = new int[Constants.MAX_PAWN_COUNT];
			/// <summary>Skill effects on the seat: turns without skills or with cursed dice, and
			/// what its next throw shows (a double, a back-do).</summary>
			public int Silence;
			public int Curse;
			public bool Double;
			public bool BackDo;
			public readonly bool[] Done = new bool[Constants.MAX_PAWN_COUNT];
			/// <summary>The before-move card it holds, asked for at its next turn (-1: none); the
			/// cards that change its next throw, as sOnDiceNumber.chanceCardIds, and whether that
			/// throw shows the lucky number (Hand of God).</summary>
			public int Before = -1;
			public readonly int[] ThrowCards = { -1, -1 };
			public bool God;
			/// <summary>Its kept cards by keep-buff slot (BigWinSlot, EvadeSlot; -1: empty).</summary>
			public readonly int[] Kept = { -1, -1 };
			/// <summary>The faces its next throws show, before any at random (a test sets them).</summary>
			public readonly Queue<int> Throws = new Queue<int>();
		}

		/// <summary>
		/// Pawns of one seat that move as one: Prev is the node where its last move began, Fork
		/// the centre fork it came by (-1 none), as the client's pawns keep them.
		/// </summary>
		public class Stack
		{
			public int Index;
			public int Slot;
			public readonly List<int> Pawns = new List<int>();
			public int Node;
			public int Prev = -1;
			public int Fork = -1;
			/// <summary>Turns of its seat that it is held by a net, and that it cannot be captured (a
			/// shield); turns of every seat that it is hidden from skills.</summary>
			public int Net;
			public int Shield;
			public int Hidden;
		}

		/// <summary>A way for a pawn (from home when Stack is null) with one die.</summary>
		class Step
		{
			public Seat Seat;
			public int Pawn;
			public Stack Stack;
			public int Die;
			public int Dest;
			public int Worth;
		}

		/// <summary>Throws in one turn at most: a double or a capture gives one more.</summary>
		const int MaxRolls = 3;
		const int GoalScore = 100;
		const int CaptureScore = 50;
		/// <summary>Gold for each own pawn home, and for the win.</summary>
		const int GoalGold = 10;
		const int WinGold = 50;
		const int BoxSlots = 4;
		const int MaxBoxes = 2;
		const int SpringSteps = 3;
		const float MaxMana = 10f;
		/// <summary>Turns that a skill waits to be used again (the client counts the same), and
		/// that its net, silence or curse lasts.</summary>
		const int SkillCoolTime = 3;
		const int SkillTurns = 2;
		const int ManaDrain = 3;
		static readonly int[] Faces = { -1, 1, 2, 3, 4, 5 };
		/// <summary>The keep-buff slots of the kept cards: the client plays the evade effect for slot 1.</summary>
		const int BigWinSlot = 0;
		const int EvadeSlot = 1;
		/// <summary>Skills on another's stack, on another seat.</summary>
		static readonly eSkillType[] OnStack = { eSkillType.RangedAttack, eSkillType.Net, eSkillType.PositionChange, eSkillType.CoercionMove, eSkillType.LeapAttack, eSkillType.Separation };
		static readonly eSkillType[] OnPlayer = { eSkillType.NoUseSkill, eSkillType.ManaRemove, eSkillType.DiceBack };

		/// <summary>The account's connection; a new one when it comes back (ReEnter).</summary>
		public Session Session;
		public readonly Account Account;
		public readonly List<Seat> Seats;
		public eWait Wait = eWait.Loading;
		readonly ServerState state;
		readonly List<Board.NodeData> board;
		readonly int root;
		readonly int channel;
		readonly List<Stack> stacks = new List<Stack>();
		readonly List<int> dice = new List<int>();
		/// <summary>Chance boxes by node, with their card; mines and springs by node.</summary>
		readonly Dictionary<int, int> boxes = new Dictionary<int, int>();
		readonly List<int> mines = new List<int>();
		readonly List<int> springs = new List<int>();
		int drawn;
		/// <summary>The last ask to use a kept card, and what the card does once the account says yes.</summary>
		int asked;
		Action keepUse;
		/// <summary>The nodes where the next boxes go, before any at random (a test sets them).</summary>
		public readonly Queue<int> BoxNodes = new Queue<int>();
		readonly StringBuilder log = new StringBuilder();
		/// <summary>A card's place in the turn order, dealt at random.</summary>
		readonly int[] cards;
		List<Seat> order;
		int turn;
		int round;
		int rolls;
		bool extra;
		bool thrown;
		bool dropped;

		public Match(ServerState state, List<Board.NodeData> board, Session session, Account account, List<Seat> seats, int channel)
		{
			this.state = state;
			this.board = board;
			Session = session;
			Account = account;
			Seats = seats;
			this.channel = channel;
			root = board.Find(x => x.root).id;
			cards = new int[seats.Count];
			for (int i = 0; i < cards.Length; i++)
				cards[i] = i;
			Random.Shared.Shuffle(cards);
		}

		public Seat Me
		{
			get { return Seats.Find(x => !x.Bot); }
		}

		Seat Current
		{
			get { return order[turn]; }
		}

		/// <summary>What happened since the last call, for the log.</summary>
		public string TakeLog()
		{
			string text = log.ToString().TrimEnd();
			log.Clear();
			return text;
		}

		void Send<T>(eNetMessageID id, T body) where T : struct
		{
			Session.Send(id, body);
		}

		void Send(eNetMessageID id, Seat seat)
		{
			Send(id, new sOnSimplePlayerSlot { playerSlot = seat.Info.slot });
		}

		public void Start()
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			stream.Write(BitConverter.GetBytes(channel));
			stream.WriteByte((byte)Seats.Count);
			stream.Write(BitConverter.GetBytes((ushort)System.Runtime.InteropServices.Marshal.SizeOf(typeof(RoomPlayer))));
			foreach (Seat seat in Seats)
				stream.Write(Wire.Write(seat.Info));
			Session.Send(eNetMessageID.MSG_BS_ON_START_GAME, stream.ToArray());
			log.Append("start: " + string.Join(", ", Seats.ConvertAll(x => x.Info.slot + "=" + x.Info.name)) + "; ");
		}

		public ushort LoadingEnd()
		{
			if (Wait != eWait.Loading)
				return (ushort)eNetErrorCode.ERR_BS_BATTLE_STATE;
			Session.Send(eNetMessageID.MSG_BS_ON_LOADING_END, new byte[0]);
			Wait = eWait.Order;
			return 0;
		}

		/// <summary>
		/// The account picks a turn-order card, then the bots the ones left; the first turn begins.
		/// </summary>
		public ushort PickCard(int card)
		{
			if (Wait != eWait.Order || card < 0 || card >= cards.Length)
				return (ushort)eNetErrorCode.ERR_BS_ORDERCARD_SLOTNO;
			if (Seats.Exists(x => x.Card == card))
				return (ushort)eNetErrorCode.ERR_BS_USE_CARD_STEALING;
			Wait = eWait.None;
			Pick(Me, card);
			foreach (Seat bot in Seats.FindAll(x => x.Card == -1))
			{
				List<int> free = new List<int>();
				for (int i = 0; i < cards.Length; i++)
					if (!Seats.Exists(x => x.Card == i))
						free.Add(i);
				Pick(bot, free[Random.Shared.Next(free.Count)]);
			}
			order = new List<Seat>(Seats);
			order.Sort((a, b) => cards[a.Card].CompareTo(cards[b.Card]));
			BeginTurn();
			return 0;
		}

		void Pick(Seat seat, int card)
		{
			seat.Card = card;
			Send(eNetMessageID.MSG_BS_ON_SELECT_ORDERING_CARD, new sOnSelectOrderingCard { playerSlot = seat.Info.slot, cardSlot = (sbyte)card, leadCard = cards[card] == 0 });
			log.Append("card " + seat.Info.slot + "=" + card + "; ");
		}

		void BeginTurn()
		{
			rolls = 0;
			if (turn == 0)
				PlaceBox();
			for (int i = 0; i < Current.Cool.Length; i++)
				Current.Cool[i] = Math.Max(0, Current.Cool[i] - 1);
			Send(eNetMessageID.MSG_BS_ON_BEGIN_TURN, Current);
			log.Append("turn " + Current.Info.slot + ": ");
			if (Current.Before != -1)
				AskBefore();
			else
				Roll();
		}

		void Roll()
		{
			rolls++;
			thrown = false;
			extra = false;
			Send(eNetMessageID.MSG_BS_ASK_DICE_NUMBER, Current);
			if (!Current.Bot)
				Wait = eWait.Dice;
			else if (rolls > 1 || !BotSkill(Current))
				Throw(-1);
		}

		/// <summary>
		/// The account's throw; its lucky number (the gauge) shows when a die comes up with it.
		/// </summary>
		public ushort DiceNumber(int lucky)
		{
			if (Wait != eWait.Dice)
				return (ushort)eNetErrorCode.ERR_BS_BATTLE_STATE;
			Wait = eWait.None;
			Throw(lucky);
			return 0;
		}

		void Throw(int lucky)
		{
			Seat seat = Current;
			int d0 = seat.BackDo ? -1 : Face(seat);
			int d1 = seat.Double ? d0 : Face(seat);
			if (seat.God)
				d0 = d1 = lucky > 0 ? lucky : Faces[Faces.Length - 1];
			if (seat.Curse > 0)
				d0 = d1 = 1;
			seat.BackDo = seat.Double = seat.God = false;
			int[] throwCards = (int[])seat.ThrowCards.Clone();
			seat.ThrowCards[0] = seat.ThrowCards[1] = -1;
			thrown = true;
			dropped = false;
			dice.Clear();
			dice.Add(d0);
			dice.Add(d1);
			bool hit = lucky > 0 && dice.Contains(lucky);
			Send(eNetMessageID.MSG_BS_ON_DICE_NUMBER, new sOnDiceNumber { playerSlot = Current.Info.slot, luckyNumber = (sbyte)(hit ? lucky : -1), diceNumber = new sbyte[] { (sbyte)d0, (sbyte)d1, 0 }, chanceCardIds = throwCards });
			log.Append("dice " + d0 + "," + d1 + "; ");
			if (d0 == d1 && seat.Curse == 0 && rolls < MaxRolls)
			{
				extra = true;
				Session.Send(eNetMessageID.MSG_BS_ON_GA_EXTRADICE_DOUBLE, new byte[0]);
			}
			NextMove();
		}

		Board.NodeData Row(int id)
		{
			return board.Find(x => x.id == id);
		}

		/// <summary>
		/// The seat's ways with the die: each stack's, and the first waiting pawn's from home.
		/// </summary>
		List<Step> Steps(Seat seat, int die)
		{
			List<Step> steps = new List<Step>();
			foreach (Stack stack in stacks.FindAll(x => x.Slot == seat.Info.slot && x.Net == 0))
				foreach (List<int> way in Board.GetWays(board, stack.Node, stack.Prev, stack.Fork, die))
					steps.Add(new Step { Seat = seat, Pawn = stack.Pawns[0], Stack = stack, Die = die, Dest = way[way.Count - 1] });
			int home = -1;
			for (int i = 0; i < seat.Done.Length && home == -1; i++)
				if (!seat.Done[i] && StackOf(seat, i) == null)
					home = i;
			if (home != -1)
				foreach (List<int> way in Board.GetWays(board, root, -1, -1, die))
					steps.Add(new Step { Seat = seat, Pawn = home, Die = die, Dest = way[way.Count - 1] });
			return steps;
		}

		Stack StackOf(Seat seat, int pawn)
		{
			return stacks.Find(x => x.Slot == seat.Info.slot && x.Pawns.Contains(pawn));
		}

		/// <summary>
		/// The next move of the throw: dice that move nothing are dropped (once none is left the
		/// client is told the move is skipped, which clears the dice it still shows); a bot moves
		/// at once, the account is asked.
		/// </summary>
		void NextMove()
		{
			dropped |= dice.RemoveAll(die => Steps(Current, die).Count == 0) > 0;
			if (dice.Count == 0)
			{
				if (dropped)
				{
					Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_SKIPMOVE, new sOnGAPlayerSetSkipMove { playerSlot = Current.Info.slot });
					log.Append("no move; ");
				}
				DiceEnd();
				return;
			}
			if (!Auto(Current))
			{
				Send(eNetMessageID.MSG_BS_ASK_MOVE_CHARACTER, Current);
				Wait = eWait.Move;
				return;
			}
			Step best = null;
			foreach (int die in dice)
			{
				foreach (Step step in Steps(Current, die))
				{
					step.Worth = Worth(step);
					if (best == null || step.Worth > best.Worth)
						best = step;
				}
			}
			Move(best);
		}

		/// <summary>
		/// How a bot likes a move: a capture, then the goal, then stacking, then going far.
		/// </summary>
		int Worth(Step step)
		{
			Stack other = stacks.Find(x => x != step.Stack && x.Node == step.Dest);
			int worth = step.Die * 10 + Random.Shared.Next(10);
			if (Row(step.Dest).end)
				worth += 500;
			else if (other != null)
				worth += other.Slot == step.Seat.Info.slot ? 30 : other.Shield > 0 ? 0 : 1000;
			return worth;
		}

		/// <summary>
		/// The account's move: its pawn (on the board or at home) goes to the node with the die.
		/// </summary>
		public ushort MovePawn(int pawn, int die, int node)
		{
			if (Wait != eWait.Move)
				return (ushort)eNetErrorCode.ERR_BS_BATTLE_STATE;
			if (pawn < 0 || pawn >= Constants.MAX_PAWN_COUNT || Me.Done[pawn])
				return (ushort)eNetErrorCode.ERR_BS_CHARACTOR_SLOTNO;
			if (!dice.Contains(die))
				return (ushort)eNetErrorCode.ERR_BS_DICE_NUMBER_WRONG;
			Stack stack = StackOf(Me, pawn);
			if (stack != null && stack.Net > 0)
				return (ushort)eNetErrorCode.ERR_BS_CHARACTOR_SLOTNO;
			List<List<int>> ways = stack == null ? Board.GetWays(board, root, -1, -1, die) : Board.GetWays(board, stack.Node, stack.Prev, stack.Fork, die);
			if (!ways.Exists(x => x[x.Count - 1] == node))
				return (ushort)eNetErrorCode.ERR_BS_TARGET_NODE_ID;
			Wait = eWait.None;
			Move(new Step { Seat = Me, Pawn = pawn, Stack = stack, Die = die, Dest = node });
			return 0;
		}

		/// <summary>
		/// The stack (or a new one from home) goes to the node; there it reaches the goal, joins
		/// an own stack or captures another's.
		/// </summary>
		void Move(Step step)
		{
			Seat seat = step.Seat;
			sbyte slot = seat.Info.slot;
			dice.Remove(step.Die);
			Send(eNetMessageID.MSG_BS_ON_MOVE_CHARACTER, new sOnMovePawn { playerSlot = slot, reqMovePawn = new sReqMovePawn { pawnSlot = (sbyte)step.Pawn, diceNumber = (sbyte)step.Die, targetNodeId = (sbyte)step.Dest } });
			Stack stack = step.Stack;
			if (stack == null)
			{
				stack = new Stack { Index = FreeIndex(), Slot = slot, Node = root };
				stack.Pawns.Add(step.Pawn);
				stacks.Add(stack);
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_DICE_START, new sOnGAMoveDiceStart { carriageIndex = (sbyte)stack.Index, nodeId = (sbyte)step.Dest, diceNumber = (sbyte)step.Die, playerSlot = slot, pawnSlot = (sbyte)step.Pawn });
			}
			else
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_DICE, new sOnGAMoveDice { carriageIndex = (sbyte)stack.Index, nodeId = (sbyte)step.Dest, diceNumber = (sbyte)step.Die });
			log.Append("pawn " + step.Pawn + " " + stack.Node + ">" + step.Dest + "; ");
			Charge(seat, step.Pawn);
			Land(seat, stack, step.Dest);
			if (!Asking)
				GoOn(seat);
		}

		/// <summary>After a move (or a skill before the throw) the seat goes on: it has won, it
		/// throws (a bot at once, the account is waited on), or it moves with the dice left.</summary>
		void GoOn(Seat seat)
		{
			if (Array.TrueForAll(seat.Done, x => x))
				EndGame(seat);
			else if (!thrown && seat.Bot)
				Throw(-1);
			else if (!thrown)
				Wait = eWait.Dice;
			else
				NextMove();
		}

		/// <summary>
		/// The stack comes to the node: the goal, a mine (it goes home), a spring (it jumps on
		/// SpringSteps and lands again), another stack (joined if its own, else captured unless
		/// shielded or its seat evades) or a chance box (its card is drawn: a before-move card is
		/// held for the seat's next turn, the others are used now).
		/// </summary>
		void Land(Seat seat, Stack stack, int node)
		{
			sbyte slot = seat.Info.slot;
			stack.Prev = stack.Node;
			stack.Node = node;
			if (Row(node).chooseCenterPath)
				stack.Fork = node;
			Stack other = stacks.Find(x => x != stack && x.Node == node);
			int card;
			if (Row(node).end)
			{
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_GOAL, new sOnGAComplete { carriageIndex = (sbyte)stack.Index });
				stacks.Remove(stack);
				foreach (int pawn in stack.Pawns)
					seat.Done[pawn] = true;
				AddScore(seat, GoalScore * stack.Pawns.Count);
				log.Append("goal; ");
			}
			else if (mines.Remove(node))
			{
				sOnGADeathMine death = new sOnGADeathMine { carriageIndex = (sbyte)stack.Index };
				if (Keep(seat, EvadeSlot, eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MINE, Wire.Write(death), () => Send(eNetMessageID.MSG_BS_ON_GA_MINE_INSTALL, new sOnGAMineInstall { nodeId = (sbyte)node })))
					return;
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MINE, death);
				stacks.Remove(stack);
				log.Append("mine; ");
			}
			else if (springs.Remove(node))
			{
				List<int> way = Board.GetWays(board, node, stack.Prev, stack.Fork, SpringSteps)[0];
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_SPRING, new sOnGAMoveSpring { carriageIndex = (sbyte)stack.Index, nodeId = (sbyte)way[way.Count - 1] });
				log.Append("spring " + node + ">" + way[way.Count - 1] + "; ");
				Land(seat, stack, way[way.Count - 1]);
			}
			else if (other != null && other.Slot == slot)
			{
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_COMBINE, new sOnGACombine { destCarriageIndex = (sbyte)other.Index, srcCarriageIndex = (sbyte)stack.Index });
				other.Pawns.AddRange(stack.Pawns);
				stacks.Remove(stack);
				log.Append("combine; ");
			}
			else if (other != null && (other.Shield > 0 || Keep(SeatOf(other), EvadeSlot, eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MOVEAT, Wire.Write(new sOnGADeathMoveAt { carriageIndex = (sbyte)other.Index, attackerCarriageIndex = (sbyte)stack.Index }), null)))
				log.Append("not captured; ");
			else if (other != null)
			{
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MOVEAT, new sOnGADeathMoveAt { carriageIndex = (sbyte)other.Index, attackerCarriageIndex = (sbyte)stack.Index });
				stacks.Remove(other);
				AddScore(seat, CaptureScore * other.Pawns.Count);
				log.Append("capture " + other.Slot + "; ");
				if (rolls < MaxRolls)
				{
					extra = true;
					Session.Send(eNetMessageID.MSG_BS_ON_GA_EXTRADICE_ATTACK, new byte[0]);
				}
			}
			else if (boxes.TryGetValue(node, out card))
			{
				boxes.Remove(node);
				Send(eNetMessageID.MSG_BS_ON_GA_CHANCECARD_INSTALL, new sOnGAChanceCardInstall { boardNodeID = (sbyte)node, chanceCardID = card });
				log.Append("card " + card + "; ");
				if (state.Tables.ChanceCardData.FindBase(card).Timing == ChanceCardTable.eTiming.BeforeMove)
				{
					seat.Before = card;
					return;
				}
				Send(eNetMessageID.MSG_BS_ASK_USE_A_CHANCE_CARD, new sAskUseChanceCard { playerSlot = slot, chanceCardID = card });
				if (Auto(seat))
					UseCard(seat, new sReqUseChanceCard { chanceCardId = card, targetPlayerSlot = -1, targetCarriageIndex = -1, targetNodeId = -1, myCarriageIndex = (sbyte)stack.Index });
				else
				{
					drawn = card;
					Wait = eWait.Chance;
				}
			}
		}

		/// <summary>
		/// The account uses the card it drew (it is shown the card and says OK); the seat in turn
		/// goes on (a bot's skill may have pushed the account's stack onto the box).
		/// </summary>
		public ushort UseChanceCard(sReqUseChanceCard req)
		{
			if (Wait != eWait.Chance || req.chanceCardId != drawn)
				return (ushort)eNetErrorCode.ERR_BS_CHANCECARD_ID;
			Wait = eWait.None;
			UseCard(Me, req);
			if (!Asking)
				GoOn(Current);
			return 0;
		}

		/// <summary>
		/// A card used after the move: a fine from every other seat, mana, a mine or a spring on a
		/// free node, one more throw, the board cleared of mines and springs, the skills ready,
		/// the stack that drew it hidden, or a card kept in its slot (Big Win, Evade).
		/// </summary>
		void UseCard(Seat seat, sReqUseChanceCard req)
		{
			sbyte slot = seat.Info.slot;
			Send(eNetMessageID.MSG_BS_ON_USE_A_CHANCE_CARD, new sOnUseChanceCard { playerSlot = slot, reqUseChanceCard = req });
			ChanceCardTable.Base.Param row = state.Tables.ChanceCardData.FindBase(req.chanceCardId);
			int node = FreeNode();
			switch (row.Type)
			{
			case ChanceCardTable.eType.Fine:
				foreach (Seat other in Seats.FindAll(x => x != seat))
				{
					other.Coin -= row.Value;
					Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_REPAIR_MONEY, new sOnGARepairMoney { playerSlot = other.Info.slot, repairMoney = row.Value });
				}
				Bonus(seat, row.Value * (Seats.Count - 1));
				break;
			case ChanceCardTable.eType.BigWin:
			case ChanceCardTable.eType.Evade:
				int keep = row.Type == ChanceCardTable.eType.Evade ? EvadeSlot : BigWinSlot;
				seat.Kept[keep] = row.Index;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_KEEPBUF, new sOnGAPlayerSetKeepBuf { playerSlot = slot, keepBufSlot = (sbyte)keep, keepBuf = true });
				break;
			case ChanceCardTable.eType.Stealth:
				Stack hidden = stacks.Find(x => x.Index == req.myCarriageIndex && x.Slot == slot);
				if (hidden == null)
					break;
				hidden.Hidden = SkillTurns * Seats.Count;
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFSTEALTH, new sOnGASetBufStealth { carriageIndex = (sbyte)hidden.Index, remainTurn = (sbyte)hidden.Hidden });
				break;
			case ChanceCardTable.eType.ManaCharge:
				AddMana(seat, row.Value);
				break;
			case ChanceCardTable.eType.Mine:
			case ChanceCardTable.eType.Spring:
				if (node == -1)
					break;
				bool mine = row.Type == ChanceCardTable.eType.Mine;
				(mine ? mines : springs).Add(node);
				if (mine)
					Send(eNetMessageID.MSG_BS_ON_GA_MINE_INSTALL, new sOnGAMineInstall { nodeId = (sbyte)node, install = true });
				else
					Send(eNetMessageID.MSG_BS_ON_GA_SPRING_INSTALL, new sOnGASpringInstall { nodeId = (sbyte)node, install = true });
				break;
			case ChanceCardTable.eType.OneMore:
				extra = true;
				Session.Send(eNetMessageID.MSG_BS_ON_GA_EXTRADICE_CHANCECARD, new byte[0]);
				break;
			case ChanceCardTable.eType.RemoveStructure:
				foreach (int at in mines)
					Send(eNetMessageID.MSG_BS_ON_GA_MINE_INSTALL, new sOnGAMineInstall { nodeId = (sbyte)at });
				foreach (int at in springs)
					Send(eNetMessageID.MSG_BS_ON_GA_SPRING_INSTALL, new sOnGASpringInstall { nodeId = (sbyte)at });
				mines.Clear();
				springs.Clear();
				break;
			case ChanceCardTable.eType.CooltimeReset:
				Array.Clear(seat.Cool);
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_INIT_SKILL_COOL_TIME, new sOnGAPlayerResetSkillCoolTime { playerSlot = slot });
				break;
			}
		}

		/// <summary>A random node off the start with nothing on it; -1 when there is none.</summary>
		int FreeNode()
		{
			List<Board.NodeData> free = board.FindAll(x => !x.root && !x.end && !stacks.Exists(y => y.Node == x.id) && !boxes.ContainsKey(x.id) && !mines.Contains(x.id) && !springs.Contains(x.id));
			return free.Count == 0 ? -1 : free[Random.Shared.Next(free.Count)].id;
		}

		/// <summary>
		/// Each round begins with a chance box on a free node, up to MaxBoxes, with any card of
		/// the table.
		/// </summary>
		void PlaceBox()
		{
			List<ChanceCardTable.Base.Param> deck = state.Tables.ChanceCardData.Bases;
			if (boxes.Count >= MaxBoxes || deck.Count == 0)
				return;
			int node = BoxNodes.Count > 0 ? BoxNodes.Dequeue() : FreeNode();
			if (node == -1)
				return;
			boxes[node] = deck[Random.Shared.Next(deck.Count)].Index;
			Send(eNetMessageID.MSG_BS_ON_GA_CHANCECARD_INSTALL, new sOnGAChanceCardInstall { boardNodeID = (sbyte)node, bInstall = true, chanceCardID = boxes[node] });
			log.Append("box " + node + "; ");
		}

		/// <summary>The pawn that moved charges the seat's mana by its character's charge.</summary>
		void Charge(Seat seat, int pawn)
		{
			CharacterTable.CharacterStatus.Param status = state.Tables.CharData.FindStatus(seat.Info.pawnInfos[pawn].id);
			AddMana(seat, status == null ? 1f : status.CharacterManaCharge);
		}

		void AddMana(Seat seat, float mana)
		{
			mana = Math.Clamp(mana, -seat.Mana, MaxMana - seat.Mana);
			if (mana == 0f)
				return;
			seat.Mana += mana;
			Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_MANA, new sOnGAPlayerMana { playerSlot = seat.Info.slot, mana = mana });
		}

		/// <summary>
		/// The account uses a pawn's skill before its throw (Skill); where the rules refuse it,
		/// the answer is the error.
		/// </summary>
		public ushort UseSkill(sReqUseSkill req)
		{
			if (Wait != eWait.Dice)
				return (ushort)eNetErrorCode.ERR_BS_SKILL_CHARACTER_REMAINTURN;
			ushort error = Skill(Me, req);
			if (error == 0 && !Asking)
				GoOn(Me);
			return error;
		}

		/// <summary>
		/// A seat uses a pawn's skill before its throw, paying its mana: the effect is sent after
		/// the skill's own message. Nothing is sent when the rules refuse it (the error).
		/// </summary>
		ushort Skill(Seat me, sReqUseSkill req)
		{
			int pawn = req.pawnSlot;
			if (pawn < 0 || pawn >= me.Cool.Length || StackOf(me, pawn) == null)
				return (ushort)eNetErrorCode.ERR_BS_SKILL_CHARACTER_REMAINTURN;
			SkillTable.Base.Param skill = SkillOf(me, pawn);
			Seat target = Seats.Find(x => x.Info.slot == req.targetPlayerSlot);
			Stack targetStack = target == null ? null : StackOf(target, req.targetPawnSlot);
			Stack mine = StackOf(me, pawn);
			if (skill == null || skill.Index != req.skillIndex)
				return (ushort)eNetErrorCode.ERR_BS_SKILLINDEX;
			if (me.Cool[pawn] > 0)
				return (ushort)eNetErrorCode.ERR_BS_SKILL_CHARACTER_REMAINTURN;
			if (me.Silence > 0)
				return (ushort)eNetErrorCode.ERR_BS_BUF_NO_USE_SKILL;
			if (me.Mana < skill.CostMana)
				return (ushort)eNetErrorCode.ERR_BS_SKILL_PLAYER_MANA;
			eSkillType type = (eSkillType)skill.SkillType;
			bool onPawn = Array.IndexOf(OnStack, type) >= 0 || type == eSkillType.LineCombine;
			bool onPlayer = Array.IndexOf(OnPlayer, type) >= 0;
			bool foe = type == eSkillType.RangedAttack || type == eSkillType.Net || type == eSkillType.LeapAttack || type == eSkillType.Separation;
			if ((onPawn && (targetStack == null || targetStack == mine || (targetStack.Hidden > 0 && target != me))) || (onPlayer && (target == null || target == me)) || (foe && target == me))
				return (ushort)eNetErrorCode.ERR_BS_TARGET_CHARACTOR_SLOTNO;
			ushort refused = Refuse(type, me, mine, target, targetStack, req.targetPawnSlot);
			if (refused != 0)
				return refused;
			int jump = type == eSkillType.Teleportation ? 3 : type == eSkillType.MoveForward || type == eSkillType.CoercionMove ? 2 : type == eSkillType.MoveToShortcut ? Shortcut(mine) : 0;
			Wait = eWait.None;
			me.Cool[pawn] = SkillCoolTime;
			Send(eNetMessageID.MSG_BS_ON_USE_SKILL, new sOnUseSkill { playerSlot = me.Info.slot, reqUseSkill = req, targetNodeId = (sbyte)(targetStack == null ? mine.Node : targetStack.Node) });
			AddMana(me, -skill.CostMana);
			log.Append("skill " + skill.Index + " of " + me.Info.slot + "; ");
			switch (type)
			{
			case eSkillType.DiceDouble:
				me.Double = true;
				break;
			case eSkillType.DiceCurse:
				target = order[(order.IndexOf(me) + 1) % order.Count];
				target.Curse = SkillTurns;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICEONE, new sOnGAPlayerSetDiceCurse { playerSlot = target.Info.slot, remainTurn = SkillTurns });
				break;
			case eSkillType.DiceBack:
				target.BackDo = true;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_BACKDO, new sOnGAPlayerSetDiceControlBackDo { playerSlot = target.Info.slot, pawnSlot = -1 });
				break;
			case eSkillType.RefillMana:
				AddMana(me, MaxMana);
				break;
			case eSkillType.ManaRemove:
				AddMana(target, -ManaDrain);
				break;
			case eSkillType.NoUseSkill:
				target.Silence = SkillTurns;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_NOUSESKILL, new sOnGASetNoUseSkill { playerSlot = target.Info.slot, remainTurn = SkillTurns });
				break;
			case eSkillType.Vision:
				foreach (Stack stack in stacks.FindAll(x => x.Slot != me.Info.slot))
					stack.Hidden = 0;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_VISION, new sOnGAPlayerVision { team = me.Info.slot });
				break;
			case eSkillType.Net:
				targetStack.Net = SkillTurns;
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFNOMOVE, new sOnGASetBufNoMove { carriageIndex = (sbyte)targetStack.Index, remainTurn = SkillTurns });
				break;
			case eSkillType.RangedAttack:
			case eSkillType.LeapAttack:
				Hit(me, mine, targetStack, skill.Index);
				if (type == eSkillType.LeapAttack)
					Jump(me, mine, pawn, skill.Index, targetStack.Node);
				break;
			case eSkillType.LineAttack:
				foreach (Stack stack in Foes(me, mine.Node))
					Hit(me, mine, stack, skill.Index);
				break;
			case eSkillType.PositionChange:
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_POSITION_CHANGE, new sOnGAPositionChange { carriageIndex = (sbyte)targetStack.Index, myCarriageIndex = (sbyte)mine.Index });
				(mine.Node, targetStack.Node) = (targetStack.Node, mine.Node);
				(mine.Prev, targetStack.Prev) = (targetStack.Prev, mine.Prev);
				(mine.Fork, targetStack.Fork) = (targetStack.Fork, mine.Fork);
				break;
			case eSkillType.Separation:
				Separate(targetStack);
				break;
			case eSkillType.AutoCombine:
				mine.Pawns.Add(req.targetPawnSlot);
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_ADD_CHARACTER, new sOnGAAddPawn { playerSlot = me.Info.slot, pawnIndex = req.targetPawnSlot, carriageIndex = (sbyte)mine.Index });
				break;
			case eSkillType.Invincible:
				mine.Shield = SkillTurns;
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFDEFENCEACS, new sOnGASetBufDefenceACS { carriageIndex = (sbyte)mine.Index, remainTurn = SkillTurns });
				break;
			default:
				Stack moved = type == eSkillType.CoercionMove ? targetStack : mine;
				List<int> way = type == eSkillType.LineCombine ? new List<int> { targetStack.Node } : Board.GetWays(board, moved.Node, moved.Prev, moved.Fork, jump)[0];
				Jump(moved == mine ? me : target, moved, pawn, skill.Index, way[way.Count - 1]);
				break;
			}
			return 0;
		}

		/// <summary>The steps to the next fork or the centre ahead (at most 6), 0 when none.</summary>
		int Shortcut(Stack stack)
		{
			List<int> way = Board.GetWays(board, stack.Node, stack.Prev, stack.Fork, 6)[0];
			return Math.Max(0, way.FindIndex(1, x => Row(x).diagonal != -1));
		}

		SkillTable.Base.Param SkillOf(Seat seat, int pawn)
		{
			return state.Tables.SkillData.FindBase(state.Tables.CharData.FindBase(seat.Info.pawnInfos[pawn].id).Skill);
		}

		/// <summary>
		/// Why the rules refuse the skill on its target (0: they do not): a split needs a stack
		/// of two or more, lining up an own stack ahead on the line, gathering a waiting pawn of
		/// the seat, a line attack another seat's stack on the line, a move to the shortcut a
		/// fork or the centre ahead, vision a hidden stack of another seat.
		/// </summary>
		ushort Refuse(eSkillType type, Seat me, Stack mine, Seat target, Stack targetStack, int targetPawn)
		{
			switch (type)
			{
			case eSkillType.Separation:
				return targetStack.Pawns.Count < 2 ? (ushort)eNetErrorCode.ERR_BS_TARGET_CARRIAGE_INDEX : (ushort)0;
			case eSkillType.LineCombine:
				return target == me && Line(mine.Node).Contains(targetStack.Node) ? (ushort)0 : (ushort)eNetErrorCode.ERR_BS_TARGET_LINE_NODE_ID;
			case eSkillType.AutoCombine:
				return target == me && targetPawn >= 0 && targetPawn < me.Done.Length && !me.Done[targetPawn] && StackOf(me, targetPawn) == null ? (ushort)0 : (ushort)eNetErrorCode.ERR_BS_TARGET_CHARACTOR_SLOTNO;
			case eSkillType.LineAttack:
				return Foes(me, mine.Node).Count > 0 ? (ushort)0 : (ushort)eNetErrorCode.ERR_BS_TARGET_LINE_NODE_ID;
			case eSkillType.MoveToShortcut:
				return Shortcut(mine) > 0 ? (ushort)0 : (ushort)eNetErrorCode.ERR_BS_TARGET_BRANCH_NODE_ID;
			case eSkillType.Vision:
				return stacks.Exists(x => x.Slot != me.Info.slot && x.Hidden > 0) ? (ushort)0 : (ushort)eNetErrorCode.ERR_BS_TARGET_CHARACTOR_SLOTNO;
			}
			return 0;
		}

		/// <summary>The node and those ahead of it on its line up to the next corner, as the
		/// client's Board.GetLine.</summary>
		List<int> Line(int node)
		{
			List<int> line = new List<int>();
			for (Board.NodeData row = Row(node); row != null && !line.Contains(row.id); row = Row(row.straight))
			{
				line.Add(row.id);
				if (line.Count > 1 && (row.end || row.diagonal != -1 || row.parents.Length > 1))
					break;
			}
			return line;
		}

		/// <summary>The other seats' stacks on the line from the node.</summary>
		List<Stack> Foes(Seat me, int node)
		{
			List<int> line = Line(node);
			return stacks.FindAll(x => x.Slot != me.Info.slot && line.Contains(x.Node));
		}

		/// <summary>A skill captures the stack: it goes home.</summary>
		void Hit(Seat me, Stack mine, Stack target, int skillIndex)
		{
			Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_SKILL, new sOnGADeathSkill { carriageIndex = (sbyte)target.Index, attackerCarriageIndex = (sbyte)mine.Index, skillIndex = skillIndex });
			stacks.Remove(target);
			AddScore(me, CaptureScore * target.Pawns.Count);
		}

		/// <summary>
		/// A skill moves the stack to the node, where it lands; on a centre diagonal it takes that
		/// diagonal's fork (nodes 21 and 22 node 5, 23 and 24 node 10), as the client's pawn does.
		/// </summary>
		void Jump(Seat seat, Stack stack, int pawn, int skillIndex, int node)
		{
			Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_SKILL, new sOnGAMoveSkill { pawnSlot = (sbyte)pawn, carriageIndex = (sbyte)stack.Index, nodeId = (sbyte)node, skillIndex = skillIndex });
			if (node == 21 || node == 22)
				stack.Fork = 5;
			else if (node == 23 || node == 24)
				stack.Fork = 10;
			Land(seat, stack, node);
		}

		/// <summary>The stack comes apart where it stands: each pawn but the first in a stack of its own.</summary>
		void Separate(Stack stack)
		{
			foreach (int pawn in stack.Pawns.GetRange(1, stack.Pawns.Count - 1))
			{
				Stack part = new Stack { Index = FreeIndex(), Slot = stack.Slot, Node = stack.Node, Prev = stack.Prev, Fork = stack.Fork };
				part.Pawns.Add(pawn);
				stacks.Add(part);
				Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_SEPARATE, new sOnGAMoveSeparate { carriageIndex = (sbyte)part.Index, nodeId = (sbyte)part.Node, playerSlot = (sbyte)part.Slot, pawnSlot = (sbyte)pawn });
			}
			stack.Pawns.RemoveRange(1, stack.Pawns.Count - 1);
		}

		/// <summary>
		/// Before the first throw of its turn (so that none of its pawns still plays a capture of
		/// an earlier throw) a bot uses the skill of the first of its stacks' leading pawns (the
		/// ones the client shows) that has a target it may take (another seat's visible stack or
		/// the seat, an own stack on the line, a waiting pawn; itself for the rest), by the rules
		/// the account's skills follow; false when none. A line attack and a split are left out:
		/// the client lets go of its lock twice for them, and the throw sent at once would be
		/// played while their pawns still move.
		/// </summary>
		bool BotSkill(Seat bot)
		{
			foreach (Stack mine in stacks.FindAll(x => x.Slot == bot.Info.slot))
			{
				int pawn = mine.Pawns[0];
				SkillTable.Base.Param skill = SkillOf(bot, pawn);
				eSkillType type = (eSkillType)skill.SkillType;
				if (type == eSkillType.LineAttack || type == eSkillType.Separation)
					continue;
				List<sReqUseSkill> reqs = new List<sReqUseSkill>();
				foreach (Stack stack in stacks)
				{
					if (stack.Slot == bot.Info.slot ? type == eSkillType.LineCombine : Array.IndexOf(OnStack, type) >= 0)
						reqs.Add(new sReqUseSkill { targetPlayerSlot = (sbyte)stack.Slot, targetPawnSlot = (sbyte)stack.Pawns[0] });
				}
				foreach (Seat seat in Seats)
				{
					if (seat != bot && Array.IndexOf(OnPlayer, type) >= 0)
						reqs.Add(new sReqUseSkill { targetPlayerSlot = seat.Info.slot, targetPawnSlot = -1 });
				}
				for (int i = 0; i < bot.Done.Length && type == eSkillType.AutoCombine; i++)
					reqs.Add(new sReqUseSkill { targetPlayerSlot = bot.Info.slot, targetPawnSlot = (sbyte)i });
				if (reqs.Count == 0)
					reqs.Add(new sReqUseSkill { targetPlayerSlot = bot.Info.slot, targetPawnSlot = (sbyte)pawn });
				sReqUseSkill[] picks = reqs.ToArray();
				Random.Shared.Shuffle(picks);
				foreach (sReqUseSkill req in picks)
				{
					sReqUseSkill use = req;
					use.skillIndex = skill.Index;
					use.pawnSlot = (sbyte)pawn;
					if (Skill(bot, use) != 0)
						continue;
					if (!Asking)
						GoOn(bot);
					return true;
				}
			}
			return false;
		}

		/// <summary>The seat holds a before-move card: it is asked to use it before its throw; a
		/// bot uses it at once.</summary>
		void AskBefore()
		{
			Seat seat = Current;
			Send(eNetMessageID.MSG_BS_ASK_USE_B_CHANCE_CARD, new sAskUseChanceCard { playerSlot = seat.Info.slot, chanceCardID = seat.Before });
			if (seat.Bot)
				UseBefore(seat, new sReqUseChanceCard { chanceCardId = seat.Before, targetPlayerSlot = -1, targetCarriageIndex = -1, targetNodeId = -1, myCarriageIndex = -1 });
			else
				Wait = eWait.Before;
		}

		/// <summary>The account uses the before-move card it was asked for.</summary>
		public ushort UseBeforeCard(sReqUseChanceCard req)
		{
			if (Wait != eWait.Before || req.chanceCardId != Me.Before)
				return (ushort)eNetErrorCode.ERR_BS_CHANCECARD_ID;
			Wait = eWait.None;
			UseBefore(Me, req);
			return 0;
		}

		/// <summary>
		/// A before-move card sets the seat's throw, which it then makes: a double (Double Dice),
		/// a back-do (Step Back) or the lucky number on both dice (Hand of God).
		/// </summary>
		void UseBefore(Seat seat, sReqUseChanceCard req)
		{
			Send(eNetMessageID.MSG_BS_ON_USE_B_CHANCE_CARD, new sOnUseChanceCard { playerSlot = seat.Info.slot, reqUseChanceCard = req });
			ChanceCardTable.eType type = state.Tables.ChanceCardData.FindBase(seat.Before).Type;
			seat.Double |= type == ChanceCardTable.eType.Double;
			seat.BackDo |= type == ChanceCardTable.eType.BackDo;
			seat.God |= type == ChanceCardTable.eType.HandOfGod;
			seat.ThrowCards[(int)(type == ChanceCardTable.eType.Double ? eChanceCard.DiceDouble : eChanceCard.DicePlus)] = seat.Before;
			log.Append("before-move card " + seat.Before + "; ");
			seat.Before = -1;
			Roll();
		}

		/// <summary>
		/// The seat's kept card of the slot applies to what is about to happen (the action, which
		/// the ask carries): it is asked to use it, a bot at once; once used the card does what
		/// it does (use) and leaves its slot. False when the slot is empty.
		/// </summary>
		bool Keep(Seat seat, int slot, eNetMessageID id, byte[] action, Action use)
		{
			if (seat.Kept[slot] == -1)
				return false;
			sbyte[] slots = { -1, -1, -1 };
			if (seat.Info.slot < slots.Length)
				slots[seat.Info.slot] = (sbyte)slot;
			System.IO.MemoryStream body = new System.IO.MemoryStream();
			body.Write(Wire.Write(new sAskUseKeepBufSlot { askUseKeepBufSlot = slots, askUseKeepBufIndex = ++asked }));
			body.Write(BitConverter.GetBytes((ushort)id));
			body.Write(action);
			Session.Send(eNetMessageID.MSG_BS_ASK_USE_KEEPBUFSLOT, body.ToArray());
			int index = asked;
			keepUse = () =>
			{
				Send(eNetMessageID.MSG_BS_ON_USE_KEEPBUFSLOT, new sOnUseKeepBufSlot { playerSlot = seat.Info.slot, reqUseKeepBufSlot = new sReqUseKeepBufSlot { keepBufSlot = (sbyte)slot, askUseKeepBufIndex = index } });
				use?.Invoke();
				seat.Kept[slot] = -1;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_KEEPBUF, new sOnGAPlayerSetKeepBuf { playerSlot = seat.Info.slot, keepBufSlot = (sbyte)slot });
			};
			log.Append("kept card " + seat.Kept[slot] + " of " + seat.Info.slot + "; ");
			if (seat.Bot)
				keepUse();
			else
				Wait = eWait.Keep;
			return true;
		}

		/// <summary>The account uses the kept card it was asked for; the match goes on.</summary>
		public ushort UseKeep(sReqUseKeepBufSlot req)
		{
			if (Wait != eWait.Keep || req.askUseKeepBufIndex != asked)
				return (ushort)eNetErrorCode.ERR_BS_USE_KEEPBUFSLOT;
			Wait = eWait.None;
			keepUse();
			GoOn(Current);
			return 0;
		}

		/// <summary>The seat is paid the money; its kept Big Win multiplies it.</summary>
		void Bonus(Seat seat, int money)
		{
			int times = seat.Kept[BigWinSlot] == -1 ? 1 : state.Tables.ChanceCardData.FindBase(seat.Kept[BigWinSlot]).Value;
			sOnGABonusCoin bonus = new sOnGABonusCoin { playerSlot = seat.Info.slot, bonusCoin = money * times };
			Action pay = () =>
			{
				seat.Coin += bonus.bonusCoin;
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_BONUS_MONEY, bonus);
			};
			if (!Keep(seat, BigWinSlot, eNetMessageID.MSG_BS_ON_GA_PLAYER_BONUS_MONEY, Wire.Write(bonus), () =>
			{
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_BIGWIN, new sOnGAPlayerSetBigWin { playerSlot = seat.Info.slot, bigWin = times });
				pay();
			}))
				pay();
		}

		/// <summary>At the end of a turn the seat's nets and shields wear off after their turns,
		/// and hidden stacks (counted in every seat's turns) come out.</summary>
		void Wear()
		{
			foreach (Stack stack in stacks.FindAll(x => x.Slot == Current.Info.slot && x.Net > 0))
			{
				if (--stack.Net == 0)
					Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFNOMOVE, new sOnGASetBufNoMove { carriageIndex = (sbyte)stack.Index });
			}
			foreach (Stack stack in stacks.FindAll(x => x.Slot == Current.Info.slot && x.Shield > 0))
			{
				if (--stack.Shield == 0)
					Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFDEFENCEACS, new sOnGASetBufDefenceACS { carriageIndex = (sbyte)stack.Index });
			}
			foreach (Stack stack in stacks.FindAll(x => x.Hidden > 0))
			{
				if (--stack.Hidden == 0)
					Send(eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFSTEALTH, new sOnGASetBufStealth { carriageIndex = (sbyte)stack.Index });
			}
		}

		/// <summary>The match waits on the account's answer to an ask in the middle of a move.</summary>
		bool Asking
		{
			get { return Wait == eWait.Chance || Wait == eWait.Keep; }
		}

		Seat SeatOf(Stack stack)
		{
			return Seats.Find(x => x.Info.slot == stack.Slot);
		}

		int Face(Seat seat)
		{
			return seat.Throws.Count > 0 ? seat.Throws.Dequeue() : Faces[Random.Shared.Next(Faces.Length)];
		}

		/// <summary>The lowest carriage index not in use (the client has let go of a used one).</summary>
		int FreeIndex()
		{
			int index = 0;
			while (stacks.Exists(x => x.Index == index))
				index++;
			return index;
		}

		void AddScore(Seat seat, int score)
		{
			seat.Score += score;
			Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_GAMEPOINT, new sOnGAUpdateScore { playerSlot = seat.Info.slot, score = score });
		}

		void DiceEnd()
		{
			Send(eNetMessageID.MSG_BS_ASK_DICE_END, Current);
			if (Auto(Current))
				AfterDiceEnd();
			else
				Wait = eWait.DiceEnd;
		}

		public ushort DiceEndAnswer()
		{
			if (Wait != eWait.DiceEnd)
				return (ushort)eNetErrorCode.ERR_BS_BATTLE_STATE;
			Wait = eWait.None;
			AfterDiceEnd();
			return 0;
		}

		/// <summary>
		/// One more throw if one was earned; else the turn goes on to the next seat, and the match
		/// ends after the last round with the one who brought most pawns home (then scored most).
		/// </summary>
		void AfterDiceEnd()
		{
			Send(eNetMessageID.MSG_BS_ON_DICE_END, new sOnDiceEnd { playerSlot = Current.Info.slot });
			if (extra)
			{
				Roll();
				return;
			}
			Send(eNetMessageID.MSG_BS_ON_END_TURN, Current);
			log.Append("end; ");
			if (Current.Silence > 0 && --Current.Silence == 0)
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_NOUSESKILL, new sOnGASetNoUseSkill { playerSlot = Current.Info.slot });
			if (Current.Curse > 0 && --Current.Curse == 0)
				Send(eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICEONE, new sOnGAPlayerSetDiceCurse { playerSlot = Current.Info.slot });
			Wear();
			if (++turn == order.Count)
			{
				turn = 0;
				round++;
			}
			if (round < Constants.MAX_GAME_TURN)
			{
				BeginTurn();
				return;
			}
			List<Seat> ranked = new List<Seat>(order);
			ranked.Sort((a, b) => Home(a) != Home(b) ? Home(b).CompareTo(Home(a)) : b.Score.CompareTo(a.Score));
			EndGame(ranked[0]);
		}

		/// <summary>The seat's pawns that reached the goal.</summary>
		static int Home(Seat seat)
		{
			return Array.FindAll(seat.Done, x => x).Length;
		}

		/// <summary>
		/// The winner takes the stakes; the account gets its money, gold for its pawns home and the
		/// win, goal points and, for a win, a box of its arena in a free slot.
		/// </summary>
		void EndGame(Seat winner)
		{
			Wait = eWait.Over;
			long pot = 0;
			foreach (Seat seat in Seats)
				pot += seat.Info.bettingMoney;
			long[] changes = new long[5];
			foreach (Seat seat in Seats)
				changes[seat.Info.slot] = (seat == winner ? pot : 0) - seat.Info.bettingMoney + seat.Coin;
			Seat me = Me;
			bool win = me == winner;
			long change = changes[me.Info.slot];
			int goals = Home(me);
			sBattleReward reward = new sBattleReward { rewardItemIndexs = new int[5], rewardItemQtys = new int[5], timeBoxSlot = -1 };
			reward.money = Math.Max(0, change);
			reward.changeCoinAll = change;
			reward.gold = goals * GoalGold + (win ? WinGold : 0);
			reward.goalCnt = (sbyte)goals;
			Account.Money = Math.Max(0, Account.Money + change);
			Account.MoneyMax = Math.Max(Account.MoneyMax, Account.Money);
			Account.Gold += reward.gold;
			Account.MissionGoalCount = Math.Min(Constants.MISSION_GOAL_COUNT, Account.MissionGoalCount + goals);
			reward.missionGoalCnt = (sbyte)Account.MissionGoalCount;
			RewardBoxTable.Base.Param box = state.Tables.GetBoxInfo(channel);
			int slot = 0;
			while (slot < BoxSlots && Account.Boxes.Exists(x => x.slot == slot))
				slot++;
			if (win)
				Account.WinCnt++;
			if (win && box != null && slot < BoxSlots)
			{
				Account.Boxes.Add(new sUserTimeBoxInfo { slot = (sbyte)slot, boxID = box.Index, openDate = ServerState.Now + box.OpenTime });
				reward.winTimeBoxIndex = box.Index;
				reward.timeBoxSlot = (sbyte)slot;
			}
			Send(eNetMessageID.MSG_BS_ON_END_GAME, new sOnEndGame { win = win, battleReward = reward, winTeam = winner.Info.slot, changeMoneys = changes });
			log.Append("game over: winner " + winner.Info.slot + ", money " + change + ", gold " + reward.gold);
		}
	}
}
