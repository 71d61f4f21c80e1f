// Stand-in for the game's battle server: takes the key that the world server gave for a match,
// seats the account with computer players (bots) and plays the match (Match) with the client.
using System;
using System.Collections.Generic;
using DiceClient;

namespace Server
{
	public class BattleService
	{
		static readonly string[] BotNames = { "Momo", "Toto", "Bibi", "Kiki", "Lulu", "Nono", "Pipi", "Rara" };

		delegate ushort MatchHandler(Match match, byte[] body);

		readonly ServerState state;
		readonly List<Board.NodeData> board = Board.ReadTable();
		/// <summary>The last match of each account, kept after its end for the emotes of the result.</summary>
		static readonly Dictionary<int, Match> matches = new Dictionary<int, Match>();

		public BattleService(ServerState state)
		{
			this.state = state;
		}

		GameData Tables
		{
			get { return state.Tables; }
		}

		/// <summary>
		/// The client sends some requests under the id of their broadcast (ON_); those are taken
		/// too, and any error goes back under the request's own id.
		/// </summary>
		public void Register(Listener listener)
		{
			listener.On(eNetMessageID.MSG_BS_AUTH, Auth);
			listener.On(eNetMessageID.MSG_BS_RE_ENTER_ROOM, ReEnterRoom);
			On(listener, eNetMessageID.MSG_BS_LOADING_END, eNetMessageID.MSG_BS_ON_LOADING_END, (m, b) => m.LoadingEnd());
			On(listener, eNetMessageID.MSG_BS_SELECT_ORDERING_CARD, eNetMessageID.MSG_BS_ON_SELECT_ORDERING_CARD, (m, b) => m.PickCard(Wire.Read<sReqSelectOrderingCard>(b).cardSlot));
			On(listener, eNetMessageID.MSG_BS_DICE_NUMBER, eNetMessageID.MSG_BS_DICE_NUMBER, (m, b) => m.DiceNumber(Wire.Read<sReqDiceNumber>(b).luckyNumber));
			On(listener, eNetMessageID.MSG_BS_MOVE_CHARACTER, eNetMessageID.MSG_BS_MOVE_CHARACTER, (m, b) =>
			{
				sReqMovePawn req = Wire.Read<sReqMovePawn>(b);
				return m.MovePawn(req.pawnSlot, req.diceNumber, req.targetNodeId);
			});
			On(listener, eNetMessageID.MSG_BS_DICE_END, eNetMessageID.MSG_BS_DICE_END, (m, b) => m.DiceEndAnswer());
			On(listener, eNetMessageID.MSG_BS_USE_SKILL, eNetMessageID.MSG_BS_ON_USE_SKILL, (m, b) => m.UseSkill(Wire.Read<sReqUseSkill>(b)));
			On(listener, eNetMessageID.MSG_BS_USE_A_CHANCE_CARD, eNetMessageID.MSG_BS_USE_A_CHANCE_CARD, (m, b) => m.UseChanceCard(Wire.Read<sReqUseChanceCard>(b)));
			On(listener, eNetMessageID.MSG_BS_USE_B_CHANCE_CARD, eNetMessageID.MSG_BS_USE_B_CHANCE_CARD, (m, b) => m.UseBeforeCard(Wire.Read<sReqUseChanceCard>(b)));
			On(listener, eNetMessageID.MSG_BS_USE_KEEPBUFSLOT, eNetMessageID.MSG_BS_ON_USE_KEEPBUFSLOT, (m, b) => m.UseKeep(Wire.Read<sReqUseKeepBufSlot>(b)));
			On(listener, eNetMessageID.MSG_BS_SPEECH, eNetMessageID.MSG_BS_SPEECH, Relay(eNetMessageID.MSG_BS_SPEECH));
			On(listener, eNetMessageID.MSG_BS_USING_SKILL, eNetMessageID.MSG_BS_USING_SKILL, Relay(eNetMessageID.MSG_BS_USING_SKILL));
		}

		/// <summary>The match of the account (the last, also after its end): a test sets its state
		/// under the server's lock.</summary>
		public static Match Of(int uID)
		{
			Match match;
			matches.TryGetValue(uID, out match);
			return match;
		}

		/// <summary>
		/// A request of a connection in a match (of id, or of alias, the id it is sent under); a
		/// non-zero answer is sent back as an error code.
		/// </summary>
		void On(Listener listener, eNetMessageID id, eNetMessageID alias, MatchHandler handler)
		{
			Handler handle = (session, body) =>
			{
				Match match;
				if (!matches.TryGetValue(session.UID, out match) || match.Session != session)
					match = null;
				ushort error = match != null ? handler(match, body) : (ushort)eNetErrorCode.ERR_BS_MGR_GET_ROOM;
				if (error != 0)
					session.SendError(id, error);
				string text = match == null ? "" : match.TakeLog();
				return "uID=" + session.UID + " " + text + " -> " + ErrorCode.Text(error);
			};
			listener.On(id, handle);
			listener.On(alias, handle);
		}

		/// <summary>
		/// A message of the account for the other players (an emote, the pawn whose skill it
		/// chooses) goes to every client of the room, here its own, with the sender's slot.
		/// </summary>
		static MatchHandler Relay(eNetMessageID id)
		{
			return (match, body) =>
			{
				match.Session.Send(id, new sOnClientRelay { playerSlot = match.Me.Info.slot, reqClientRelay = Wire.Read<sReqClientRelay>(body) });
				return 0;
			};
		}

		/// <summary>
		/// The key must be the one the world server gave this account for its match; the match
		/// starts at once, with the bots filling the seats asked for.
		/// </summary>
		string Auth(Session session, byte[] body)
		{
			sReqBSAuth req = Wire.Read<sReqBSAuth>(body);
			Account account = state.Get(req.uID);
			ushort error = 0;
			if (req.protocolVer_major != Constants.PROTOCOL_VER_MAJOR || req.protocolVer_minor != Constants.PROTOCOL_VER_MINOR)
				error = (ushort)eNetErrorCode.ERR_PROTOCOL_VER;
			else if (account == null)
				error = (ushort)eNetErrorCode.ERR_BS_UID_ZERO;
			else if (account.BattleKey == 0 || req.serverKey != account.BattleKey)
				error = (ushort)eNetErrorCode.ERR_WS_USER_WB_AUTO_K;
			else if (account.Match != null && account.Match.Key == req.serverKey && account.Match.Wait != Match.eWait.Loading)
				error = account.Match.SignIn(session);
			session.Send(eNetMessageID.MSG_BS_AUTH, error == 0 ? Wire.Write(new sResBSAuth { serverDate = ServerState.Now }) : Wire.ErrorBody(error));
			if (error != 0)
				return "uID=" + req.uID + " -> " + ErrorCode.Text(error);
			session.UID = account.UID;
			int channel = Tables.GetChannelByMoney(account.Money);
			Match match = new Match(state, board, session, account, Seats(account, Tables.ChannelData.FindBase(channel).SingleBetting), channel);
			matches[account.UID] = match;
			match.Watch(req.serverKey);
			match.Start();
			return "uID=" + req.uID + " -> 0, " + match.TakeLog();
		}

		/// <summary>
		/// The account, signed in again to the match that it was away from, asks for its state.
		/// </summary>
		string ReEnterRoom(Session session, byte[] body)
		{
			Account account = state.Get(session.UID);
			ushort error = account == null || account.Match == null ? (ushort)eNetErrorCode.ERR_BS_MGR_GET_ROOM : account.Match.ReEnter(session);
			if (error != 0)
				session.SendError(eNetMessageID.MSG_BS_RE_ENTER_ROOM, error);
			return "uID=" + session.UID + " " + account?.Match?.TakeLog() + " -> " + ErrorCode.Text(error);
		}

		/// <summary>
		/// The account in slot 0 with its deck and stake, then the bots up to the players asked for
		/// (four when the number is not 2 to 4): random shown characters and dice, at the account's
		/// level (uID 0 and below are bots to the client).
		/// </summary>
		List<Match.Seat> Seats(Account account, long bet)
		{
			List<Match.Seat> seats = new List<Match.Seat>();
			sUserDeckInfo deck = account.Decks.Find(x => x.slot == account.UsingDeck);
			RoomPlayer me = Player(account.UID, 0, account.Name, account.Level, account.Money, Math.Min(bet, account.Money));
			for (int i = 0; i < me.pawnInfos.Length; i++)
			{
				int id = deck.characterIDs[i] > 0 ? deck.characterIDs[i] : 3;
				sPawnInfo owned = account.Characters.Find(x => x.id == id);
				me.pawnInfos[i] = new sPawnInfo { id = id, level = Math.Max((ushort)1, owned.level) };
			}
			me.diceInfo = new sDiceInfo { id = deck.diceID, level = Math.Max((ushort)1, account.Dice.Find(x => x.id == deck.diceID).level) };
			me.footholdInfo = new sFootholdInfo { id = deck.standID };
			me.bluevipInfo = account.BlueVip;
			seats.Add(new Match.Seat { Info = me });
			int count = account.Battle.playerNum >= 2 && account.Battle.playerNum <= 4 ? account.Battle.playerNum : 4;
			List<CharacterTable.Base.Param> shown = Tables.CharData.Bases.FindAll(x => x.Show);
			List<DiceTable.Base.Param> dice = Tables.DiceData.Bases.FindAll(x => x.Show);
			string[] names = (string[])BotNames.Clone();
			Random.Shared.Shuffle(names);
			for (int slot = 1; slot < count; slot++)
			{
				RoomPlayer bot = Player(-slot, slot, names[slot], account.Level, bet * 10, bet);
				CharacterTable.Base.Param[] picks = shown.ToArray();
				Random.Shared.Shuffle(picks);
				for (int i = 0; i < bot.pawnInfos.Length; i++)
					bot.pawnInfos[i] = new sPawnInfo { id = picks[i].Index, level = 1 };
				bot.diceInfo = new sDiceInfo { id = dice[Random.Shared.Next(dice.Count)].Index, level = 1 };
				bot.footholdInfo = new sFootholdInfo { id = Tables.StandData.Bases[0].Index };
				seats.Add(new Match.Seat { Info = bot, Bot = true });
			}
			return seats;
		}

		static RoomPlayer Player(int uID, int slot, string name, int level, long coin, long bet)
		{
			return new RoomPlayer { uID = uID, slot = (sbyte)slot, name = name ?? "", level = level, coin = coin, bettingMoney = bet };
		}
	}
}
