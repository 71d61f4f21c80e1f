// Stand-in for the game's world (lobby) server: authenticates with the login's key and serves
// the account: its data, tutorial, name, decks, card levels, mail, shop, boxes, achievements and
// the way into a match. Costs and rewards come from the client's tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DiceClient;

namespace Server
{
	public class WorldService
	{
		const int MaxNameLength = 12;
		const int BoxSlots = 4;
		const int FreeBoxHours = 4;
		const int MissionBoxHours = 12;
		/// <summary>
		/// The RewardBox rows of the free box and the mission box.
		/// </summary>
		const int FreeBoxID = 4;
		const int MissionBoxID = 5;
		/// <summary>
		/// The money a tutorial match wins, as TutorialScene shows it.
		/// </summary>
		const int TutorialMoney = 20;
		const int TutorialGold = 100;
		const int TutorialPieces = 5;
		/// <summary>
		/// How long matchmaking takes before the match starts with computer players.
		/// </summary>
		const int MatchDelayMs = 2000;
		static readonly string[] NameWords1 = { "Lucky", "Swift", "Brave", "Happy", "Sunny", "Bold", "Quick", "Wise" };
		static readonly string[] NameWords2 = { "Dice", "Fox", "Bear", "Owl", "Hawk", "Star", "Cat", "Frog" };

		delegate string AccountHandler(Session session, Account account, byte[] body);

		readonly ServerState state;

		public WorldService(ServerState state)
		{
			this.state = state;
		}

		GameData Tables
		{
			get { return state.Tables; }
		}

		public void Register(Listener listener)
		{
			listener.On(eNetMessageID.MSG_WS_AUTH, Auth);
			On(listener, eNetMessageID.MSG_WS_USERINFO, UserInfo);
			On(listener, eNetMessageID.MSG_WS_USER_TUTORIAL_STEP, TutorialStep);
			On(listener, eNetMessageID.MSG_WS_USER_NAME_SET, NameSet);
			On(listener, eNetMessageID.MSG_WS_USER_NAME_RECOMMNAD, NameRecommand);
			On(listener, eNetMessageID.MSG_WS_USER_CHANNEL_NOTICE, ChannelNotice);
			On(listener, eNetMessageID.MSG_WS_USER_LVUP, UserLvUp);
			On(listener, eNetMessageID.MSG_WS_BATTLE_ENTER, BattleEnter);
			On(listener, eNetMessageID.MSG_WS_BATTLE_EXIT, BattleExit);
			On(listener, eNetMessageID.MSG_WS_MAIL_READ, MailRead);
			On(listener, eNetMessageID.MSG_WS_MAIL_ITEMTAKE, MailItemTake);
			On(listener, eNetMessageID.MSG_WS_DECK_SET_CHARACTER, (s, a, b) => DeckSet(s, a, b, GoodsType.Character, eNetMessageID.MSG_WS_DECK_SET_CHARACTER));
			On(listener, eNetMessageID.MSG_WS_DECK_SET_DICE, (s, a, b) => DeckSet(s, a, b, GoodsType.Dice, eNetMessageID.MSG_WS_DECK_SET_DICE));
			On(listener, eNetMessageID.MSG_WS_DECK_SET_STAND, (s, a, b) => DeckSet(s, a, b, GoodsType.Foothold, eNetMessageID.MSG_WS_DECK_SET_STAND));
			On(listener, eNetMessageID.MSG_WS_CHARACTER_LVUP, (s, a, b) => CardLvUp(s, a, b, false, eNetMessageID.MSG_WS_CHARACTER_LVUP));
			On(listener, eNetMessageID.MSG_WS_DICE_LVUP, (s, a, b) => CardLvUp(s, a, b, true, eNetMessageID.MSG_WS_DICE_LVUP));
			On(listener, eNetMessageID.MSG_WS_SHOP_GOLD_BUY, ShopGoldBuy);
			On(listener, eNetMessageID.MSG_WS_SHOP_DIA_BUY, ShopDiaBuy);
			On(listener, eNetMessageID.MSG_WS_SHOP_BOX_BUY, ShopBoxBuy);
			On(listener, eNetMessageID.MSG_WS_TIMEBOX_OPEN, TimeBoxOpen);
			On(listener, eNetMessageID.MSG_WS_FREEBOX_OPEN, FreeBoxOpen);
			On(listener, eNetMessageID.MSG_WS_MISSIONBOX_OPEN, MissionBoxOpen);
			On(listener, eNetMessageID.MSG_WS_ACHIEVEMENT_DO, AchievementDo);
		}

		/// <summary>
		/// A handler of an authenticated connection; others get ERR_WS_USER_GET.
		/// </summary>
		void On(Listener listener, eNetMessageID id, AccountHandler handler)
		{
			listener.On(id, (session, body) =>
			{
				Account account = session.UID == 0 ? null : state.Get(session.UID);
				if (account != null)
					return "uID=" + account.UID + " " + handler(session, account, body);
				session.SendError(id, (ushort)eNetErrorCode.ERR_WS_USER_GET);
				return "-> " + ErrorCode.Text((ushort)eNetErrorCode.ERR_WS_USER_GET);
			});
		}

		/// <summary>
		/// Sends an answer; one that changed the account (changed set) follows a fresh user info.
		/// </summary>
		string Reply<T>(Session session, Account changed, eNetMessageID id, ushort error, T res, string text) where T : struct
		{
			if (error == 0 && changed != null)
				SendUserInfo(session, changed);
			session.Send(id, res);
			return text + " -> " + ErrorCode.Text(error);
		}

		string Auth(Session session, byte[] body)
		{
			sReqWSAuth req = Wire.Read<sReqWSAuth>(body);
			sResWSAuth res = new sResWSAuth();
			Account account = state.Get(req.uID);
			if (req.protocolVer_major != Constants.PROTOCOL_VER_MAJOR || req.protocolVer_minor != Constants.PROTOCOL_VER_MINOR)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_PROTOCOL_VER;
			}
			else if (account == null)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_WS_USER_GET;
			}
			else if (account.ServerKey == 0 || req.serverKey != account.ServerKey)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_WS_USER_LW_AUTO_K;
			}
			else
			{
				res.serverDate = ServerState.Now;
				session.UID = account.UID;
				if (account.Match != null && account.Match.On)
					BackToMatch(session, account);
			}
			session.Send(eNetMessageID.MSG_WS_AUTH, res);
			return "uID=" + req.uID + " -> " + ErrorCode.Text(res.errorCode);
		}

		string UserInfo(Session session, Account account, byte[] body)
		{
			SendUserInfo(session, account);
			return "-> 0";
		}

		/// <summary>
		/// sResUserInfo and the account's lists, each a u16 count and its structs.
		/// </summary>
		void SendUserInfo(Session session, Account account)
		{
			MemoryStream stream = new MemoryStream();
			stream.Write(Wire.Write(new sResUserInfo { serverDate = ServerState.Now, userInfo = ToUserInfo(account) }));
			WriteList(stream, account.Characters);
			WriteList(stream, account.Dice.ConvertAll(x => new DiceClient.sDiceInfo { id = x.id, level = x.level }));
			WriteList(stream, account.Stands);
			WriteList(stream, account.Decks);
			WriteList(stream, account.Boxes);
			WriteList(stream, new List<KeyValuePair<int, int>>(account.Items).ConvertAll(x => new sItemInfo { id = x.Key, cnt = x.Value }));
			WriteList(stream, account.Mails);
			WriteList(stream, account.Achievements);
			session.Send(eNetMessageID.MSG_WS_USERINFO, stream.ToArray());
		}

		static void WriteList<T>(MemoryStream stream, List<T> list) where T : struct
		{
			stream.Write(BitConverter.GetBytes((ushort)list.Count));
			foreach (T item in list)
				stream.Write(Wire.Write(item));
		}

		public static sUserInfo ToUserInfo(Account account)
		{
			sUserInfo info = new sUserInfo();
			info.uID = account.UID;
			info.userName = account.Name ?? "";
			info.lv = (ushort)account.Level;
			info.expe = account.Exp;
			info.cashdia = account.CashDia;
			info.freedia = account.FreeDia;
			info.gold = account.Gold;
			info.money = account.Money;
			info.usingdeck = (sbyte)account.UsingDeck;
			info.freeBoxDate = account.FreeBoxDate;
			info.moneyMax = Math.Max(account.MoneyMax, account.Money);
			info.winCnt = account.WinCnt;
			info.missionBoxDate = account.MissionBoxDate;
			info.missionGoalCount = account.MissionGoalCount;
			info.tutorial = (sbyte)account.Tutorial;
			info.channelnotice = (sbyte)account.ChannelNotice;
			info.bluvipInfo = account.BlueVip;
			info.qqPID = account.QQPID ?? "";
			info.platform = account.Platform;
			info.pID = account.PID ?? "";
			info.online = 1;
			return info;
		}

		/// <summary>
		/// Stores the step; the first time a tutorial match ends (FirstPlayTutorial_End,
		/// SecondPlayTutorial_End) the account wins money, gold, a box that opens at once and
		/// pieces of its first two deck characters.
		/// </summary>
		string TutorialStep(Session session, Account account, byte[] body)
		{
			sReqUserTutorialStep req = Wire.Read<sReqUserTutorialStep>(body);
			sResUserTutorialStep res = new sResUserTutorialStep { req = req, rewardBoxSlot = -1 };
			bool matchEnd = req.tutorial == (sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_End || req.tutorial == (sbyte)GameMgr.eMainTutorial.SecondPlayTutorial_End;
			if (matchEnd && account.Tutorial < req.tutorial)
			{
				res.rewardMoney = TutorialMoney;
				res.rewardGold = TutorialGold;
				AddItem(account, (int)eRewardTableIndex.Money, TutorialMoney);
				AddItem(account, (int)eRewardTableIndex.Gold, TutorialGold);
				res.rewardBoxID = Tables.BoxData.Bases[0].Index;
				res.rewardBoxSlot = (sbyte)FreeSlot(account);
				if (res.rewardBoxSlot >= 0)
					account.Boxes.Add(new sUserTimeBoxInfo { slot = res.rewardBoxSlot, boxID = res.rewardBoxID, openDate = ServerState.Now });
				int[] deck = account.Decks[0].characterIDs;
				res.rewardItem1 = new sItemInfo { id = Tables.GetCharacter(deck[0]).CharacterPiece, cnt = TutorialPieces };
				res.rewardItem2 = new sItemInfo { id = Tables.GetCharacter(deck[1]).CharacterPiece, cnt = TutorialPieces };
				AddItem(account, res.rewardItem1.id, res.rewardItem1.cnt);
				AddItem(account, res.rewardItem2.id, res.rewardItem2.cnt);
			}
			account.Tutorial = req.tutorial;
			return Reply(session, account, eNetMessageID.MSG_WS_USER_TUTORIAL_STEP, 0, res, "step=" + req.tutorial);
		}

		int FreeSlot(Account account)
		{
			for (int slot = 0; slot < BoxSlots; slot++)
				if (!account.Boxes.Exists(x => x.slot == slot))
					return slot;
			return -1;
		}

		string NameSet(Session session, Account account, byte[] body)
		{
			sReqUserNameSet req = Wire.Read<sReqUserNameSet>(body);
			string name = req.userName ?? "";
			ushort error = 0;
			if (name.Trim().Length == 0 || name.Length > MaxNameLength)
				error = (ushort)eNetErrorCode.ERR_WS_USER_NAME;
			else if (IsNameTaken(name, account))
				error = (ushort)eNetErrorCode.ERR_WS_USER_NAME_SET_DUPLICATE;
			else
				account.Name = name;
			return Reply(session, account, eNetMessageID.MSG_WS_USER_NAME_SET, error, new sResUserNameSet { errorCode = error, req = req }, "name=" + name);
		}

		bool IsNameTaken(string name, Account except)
		{
			foreach (Account other in state.Accounts)
				if (other != except && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		/// <summary>
		/// Five free names of two words and a number (the language is not used).
		/// </summary>
		string NameRecommand(Session session, Account account, byte[] body)
		{
			sResUserNameRecommand res = new sResUserNameRecommand { names = new sReqUserNameSet[5] };
			while (res.count < res.names.Length)
			{
				string name = NameWords1[Random.Shared.Next(NameWords1.Length)] + NameWords2[Random.Shared.Next(NameWords2.Length)] + Random.Shared.Next(10, 100);
				if (!IsNameTaken(name, null) && Array.FindIndex(res.names, x => x.userName == name) < 0)
					res.names[res.count++].userName = name;
			}
			return Reply(session, null, eNetMessageID.MSG_WS_USER_NAME_RECOMMNAD, 0, res, "names=" + string.Join(",", Array.ConvertAll(res.names, x => x.userName)));
		}

		string ChannelNotice(Session session, Account account, byte[] body)
		{
			sReqUserChannelNotice req = Wire.Read<sReqUserChannelNotice>(body);
			account.ChannelNotice = req.channelNotice;
			return Reply(session, account, eNetMessageID.MSG_WS_USER_CHANNEL_NOTICE, 0, new sResUserChannelNotice { req = req }, "channel=" + req.channelNotice);
		}

		string UserLvUp(Session session, Account account, byte[] body)
		{
			EXPTable.Level.Param next = Tables.ExpData.FindLevel(account.Level + 1);
			ushort error = 0;
			if (next == null)
				error = (ushort)eNetErrorCode.ERR_WS_USER_LEVELUP_DATA;
			else if (account.Exp < next.EXP)
				error = (ushort)eNetErrorCode.ERR_WS_USER_EXPE;
			else
				account.Level++;
			return Reply(session, account, eNetMessageID.MSG_WS_USER_LVUP, error, new sResUserLvUp { errorCode = error, lv = (ushort)account.Level }, "exp=" + account.Exp);
		}

		/// <summary>
		/// Answers, then sends the battle server's address and key: at once for a single play,
		/// after a while for matchmaking unless the player left the queue.
		/// </summary>
		string BattleEnter(Session session, Account account, byte[] body)
		{
			sReqWSBattleEnter req = Wire.Read<sReqWSBattleEnter>(body);
			ushort error = account.Matching ? (ushort)eNetErrorCode.ERR_WS_USER_ALREADY_MATCHING : (ushort)0;
			string text = Reply(session, null, eNetMessageID.MSG_WS_BATTLE_ENTER, error, new sResWSBattleEnter { errorCode = error, req = req }, "mode=" + req.mode + " players=" + req.playerNum);
			if (error != 0)
				return text;
			account.Battle = req;
			account.Matching = true;
			if (req.mode == 0)
				return text + ", " + StartBattle(session, account);
			Task.Delay(MatchDelayMs).ContinueWith(_ =>
			{
				lock (state.Lock)
				{
					if (account.Matching)
						Console.WriteLine(session.Listener.Name + ": matched " + StartBattle(session, account));
				}
			});
			return text;
		}

		/// <param name="key">The key of the match to go back to; 0 for a new match, or for the
		/// account's match while that is on (as the battle server then answers: re-enter it).</param>
		string StartBattle(Session session, Account account, int key = 0)
		{
			account.Matching = false;
			account.BattleKey = key != 0 ? key : account.Match != null && account.Match.On ? account.Match.Key : Random.Shared.Next(1, int.MaxValue);
			sOnWSBattleStart on = new sOnWSBattleStart();
			on.battleSCI.severIP = "127.0.0.1";
			on.battleSCI.serverPort = (ushort)state.Settings.BattlePort;
			on.battleSCI.serverKey = account.BattleKey;
			session.Send(eNetMessageID.MSG_WS_ON_BATTLE_START, on);
			return "MSG_WS_ON_BATTLE_START port=" + on.battleSCI.serverPort;
		}

		/// <summary>
		/// An account whose match is still on is sent back to it with the match's key, once its
		/// lobby has opened (after the while that matchmaking takes).
		/// </summary>
		void BackToMatch(Session session, Account account)
		{
			int key = account.Match.Key;
			Task.Delay(MatchDelayMs).ContinueWith(_ =>
			{
				lock (state.Lock)
					Console.WriteLine(session.Listener.Name + ": back to the match " + StartBattle(session, account, key));
			});
		}

		string BattleExit(Session session, Account account, byte[] body)
		{
			account.Matching = false;
			return Reply(session, null, eNetMessageID.MSG_WS_BATTLE_EXIT, 0, new sResWSBattleExit(), "");
		}

		/// <summary>
		/// The account's mail with those ids (0 skipped), or null when one is missing.
		/// </summary>
		List<int> FindMails(Account account, long[] idxs)
		{
			List<int> found = new List<int>();
			foreach (long idx in idxs)
			{
				int at = account.Mails.FindIndex(x => x.idx == idx);
				if (idx != 0 && at < 0)
					return null;
				if (idx != 0)
					found.Add(at);
			}
			return found;
		}

		string MailRead(Session session, Account account, byte[] body)
		{
			sReqMail req = Wire.Read<sReqMail>(body);
			List<int> mails = FindMails(account, req.idxs);
			ushort error = mails == null ? (ushort)eNetErrorCode.ERR_WS_MAIL_INFO : (ushort)0;
			foreach (int at in mails ?? new List<int>())
				SetMailState(account, at, sMailInfo.READ);
			return Reply(session, account, eNetMessageID.MSG_WS_MAIL_READ, error, new sResMailRead { errorCode = error, req = req }, "mails=" + (mails == null ? 0 : mails.Count));
		}

		void SetMailState(Account account, int at, int state)
		{
			sMailInfo mail = account.Mails[at];
			mail.state |= state;
			account.Mails[at] = mail;
		}

		/// <summary>
		/// Moves the mails' items into the account; every mail must still hold its item.
		/// </summary>
		string MailItemTake(Session session, Account account, byte[] body)
		{
			sReqMail req = Wire.Read<sReqMail>(body);
			List<int> mails = FindMails(account, req.idxs);
			List<sItemInfo> items = new List<sItemInfo>();
			ushort error = 0;
			if (mails == null)
				error = (ushort)eNetErrorCode.ERR_WS_MAIL_INFO;
			else if (mails.Exists(at => !account.Mails[at].isTakableItem()))
				error = (ushort)eNetErrorCode.ERR_WS_MAIL_ALREADY_ITEMTAKE;
			else
			{
				foreach (int at in mails)
				{
					Merge(items, account.Mails[at].item);
					AddItem(account, account.Mails[at].item.id, account.Mails[at].item.cnt);
					SetMailState(account, at, sMailInfo.READ | sMailInfo.TAKEN);
				}
			}
			sResMailItemTake res = new sResMailItemTake { errorCode = error, req = req, count = (byte)items.Count, items = Ten(items) };
			return Reply(session, account, eNetMessageID.MSG_WS_MAIL_ITEMTAKE, error, res, "items=" + items.Count);
		}

		static void Merge(List<sItemInfo> items, sItemInfo item)
		{
			int at = items.FindIndex(x => x.id == item.id);
			if (at < 0)
				items.Add(item);
			else
				items[at] = new sItemInfo { id = item.id, cnt = items[at].cnt + item.cnt };
		}

		static sItemInfo[] Ten(List<sItemInfo> items)
		{
			sItemInfo[] ten = new sItemInfo[10];
			items.CopyTo(0, ten, 0, Math.Min(ten.Length, items.Count));
			return ten;
		}

		/// <summary>
		/// Puts an owned character (into a slot; one already in the deck swaps places), dice or
		/// stand into a deck of the account.
		/// </summary>
		string DeckSet(Session session, Account account, byte[] body, GoodsType type, eNetMessageID id)
		{
			sReqDeckSet req = Wire.Read<sReqDeckSet>(body);
			int at = account.Decks.FindIndex(x => x.slot == req.deckSlot);
			ushort error = 0;
			if (at < 0)
				error = (ushort)eNetErrorCode.ERR_WS_DECK_INFO;
			else if (type == GoodsType.Character && !account.Characters.Exists(x => x.id == req.id))
				error = (ushort)eNetErrorCode.ERR_WS_CHARACTER_INFO;
			else if (type == GoodsType.Character && (req.charSlot < 0 || req.charSlot >= Constants.MAX_PAWN_COUNT))
				error = (ushort)eNetErrorCode.ERR_WS_CHARACTER_SLOT;
			else if (type == GoodsType.Dice && !account.Dice.Exists(x => x.id == req.id))
				error = (ushort)eNetErrorCode.ERR_WS_DICE_INFO;
			else if (type == GoodsType.Foothold && !account.Stands.Exists(x => x.id == req.id))
				error = (ushort)eNetErrorCode.ERR_WS_STAND_INFO;
			else
			{
				sUserDeckInfo deck = account.Decks[at];
				if (type == GoodsType.Character)
				{
					int old = Array.IndexOf(deck.characterIDs, req.id);
					if (old >= 0)
						deck.characterIDs[old] = deck.characterIDs[req.charSlot];
					deck.characterIDs[req.charSlot] = req.id;
				}
				else if (type == GoodsType.Dice)
					deck.diceID = req.id;
				else
					deck.standID = req.id;
				account.Decks[at] = deck;
			}
			return Reply(session, account, id, error, new sResDeckSet { errorCode = error, req = req }, "deck=" + req.deckSlot + " " + type + "=" + req.id);
		}

		/// <summary>
		/// The next level of a character or dice for the gold and pieces of the level-up table; it
		/// gives the account the table's experience.
		/// </summary>
		string CardLvUp(Session session, Account account, byte[] body, bool dice, eNetMessageID id)
		{
			sReqCardLvUp req = Wire.Read<sReqCardLvUp>(body);
			List<sPawnInfo> cards = dice ? account.Dice : account.Characters;
			int at = cards.FindIndex(x => x.id == req.id);
			sPawnInfo card = at < 0 ? new sPawnInfo() : cards[at];
			CharacterTable.LevelUp.Param cost = dice ? Tables.DiceData.FindLevelUp(card.level + 1) : Tables.CharData.FindLevelUp(card.level + 1);
			int piece = at < 0 ? 0 : dice ? Tables.GetDice(card.id).DicePiece : Tables.GetCharacter(card.id).CharacterPiece;
			ushort error = 0;
			if (at < 0)
				error = (ushort)(dice ? eNetErrorCode.ERR_WS_DICE_INFO : eNetErrorCode.ERR_WS_CHARACTER_INFO);
			else if (cost == null)
				error = (ushort)(dice ? eNetErrorCode.ERR_WS_DICE_LVUP_DATA : eNetErrorCode.ERR_WS_CHARACTER_LVUP_DATA);
			else if (account.Level < cost.UserLevel)
				error = (ushort)eNetErrorCode.ERR_WS_USER_LV;
			else if (Count(account, piece) < cost.Piece)
				error = (ushort)eNetErrorCode.ERR_WS_INVEN_CNT;
			else if (account.Gold < cost.Gold)
				error = (ushort)eNetErrorCode.ERR_WS_USER_GOLD;
			else
			{
				account.Gold -= cost.Gold;
				account.Items[piece] -= cost.Piece;
				account.Exp += cost.Exp;
				card.level++;
				cards[at] = card;
			}
			return Reply(session, account, id, error, new sResCardLvUp { errorCode = error, req = req }, (dice ? "dice=" : "character=") + req.id + " level=" + card.level);
		}

		static int Count(Account account, int piece)
		{
			int count;
			account.Items.TryGetValue(piece, out count);
			return count;
		}

		/// <summary>
		/// Adds a reward: gold, money or goal points (eRewardTableIndex), else pieces; the first
		/// pieces of a character or dice give the card at level 1.
		/// </summary>
		void AddItem(Account account, int id, int cnt)
		{
			switch ((eRewardTableIndex)id)
			{
			case eRewardTableIndex.Gold:
				account.Gold += cnt;
				return;
			case eRewardTableIndex.Money:
				account.Money += cnt;
				account.MoneyMax = Math.Max(account.MoneyMax, account.Money);
				return;
			case eRewardTableIndex.Score:
				account.MissionGoalCount += cnt;
				return;
			}
			account.Items[id] = Count(account, id) + cnt;
			CharacterTable.Base.Param character = Tables.GetCharacterByPiece(id);
			DiceTable.Base.Param dice = Tables.GetDiceByPiece(id);
			if (character != null && !account.Characters.Exists(x => x.id == character.Index))
				account.Characters.Add(new sPawnInfo { id = character.Index, level = 1 });
			if (dice != null && !account.Dice.Exists(x => x.id == dice.Index))
				account.Dice.Add(new sPawnInfo { id = dice.Index, level = 1 });
		}

		/// <summary>
		/// Pays a shop price (ShopTable.ePriceType) in gold or diamonds, free diamonds first; a
		/// real-money price is not paid here. Returns the error, 0 when paid.
		/// </summary>
		static ushort Pay(Account account, int priceType, int price)
		{
			if (priceType == (int)ShopTable.ePriceType.Gold)
			{
				if (account.Gold < price)
					return (ushort)eNetErrorCode.ERR_WS_USER_GOLD;
				account.Gold -= price;
				return 0;
			}
			if (priceType != (int)ShopTable.ePriceType.Dia || account.FreeDia + account.CashDia < price)
				return (ushort)eNetErrorCode.ERR_WS_USER_CASH;
			int free = Math.Min(account.FreeDia, price);
			account.FreeDia -= free;
			account.CashDia -= price - free;
			return 0;
		}

		string ShopGoldBuy(Session session, Account account, byte[] body)
		{
			sReqShopBuy req = Wire.Read<sReqShopBuy>(body);
			ShopTable.GoldList.Param row = Tables.ShopData.GoldLists.Find(x => x.Index == req.shopIndex);
			ushort error = row == null ? (ushort)eNetErrorCode.ERR_WS_SHOPGOLD_DATA : Pay(account, row.PriceType, row.Price);
			if (error == 0)
				account.Gold += row.Gold;
			// No fresh user info: the lobby pays and adds from its own table (UILobby.OnShopGoldBuy).
			return Reply(session, null, eNetMessageID.MSG_WS_SHOP_GOLD_BUY, error, new sResShopBuy { errorCode = error, req = req }, "shop=" + req.shopIndex);
		}

		/// <summary>
		/// A diamond purchase that the store answered paid (the client sends none else): the row's
		/// diamonds are added; the lobby adds them from its own table (UILobby.OnShopDiaBuy).
		/// </summary>
		string ShopDiaBuy(Session session, Account account, byte[] body)
		{
			sReqShopBuy req = Wire.Read<sReqShopBuy>(body);
			ShopTable.DiaGoods.Param row = Tables.GetDiaGoodsByShopIndex(req.shopIndex);
			ushort error = row == null ? (ushort)eNetErrorCode.ERR_WS_SHOPDIA_DATA : (ushort)0;
			if (error == 0)
				account.CashDia += row.Amount;
			return Reply(session, null, eNetMessageID.MSG_WS_SHOP_DIA_BUY, error, new sResShopBuy { errorCode = error, req = req }, "shop=" + req.shopIndex);
		}

		string ShopBoxBuy(Session session, Account account, byte[] body)
		{
			sReqShopBuy req = Wire.Read<sReqShopBuy>(body);
			ShopTable.BoxGoods.Param row = Tables.ShopData.BoxLists.Find(x => x.Index == req.shopIndex);
			RewardBoxTable.Base.Param box = row == null ? null : Tables.GetBoxInfo(row.BoxID);
			ushort error = box == null ? (ushort)eNetErrorCode.ERR_WS_SHOPBOX_DATA : Pay(account, row.PriceType, row.Price);
			return OpenBox(session, account, eNetMessageID.MSG_WS_SHOP_BOX_BUY, error, box, "shop=" + req.shopIndex);
		}

		/// <summary>
		/// A box in a slot opens for free once its date has passed, before that for its diamonds.
		/// </summary>
		string TimeBoxOpen(Session session, Account account, byte[] body)
		{
			sReqTimeBoxOpen req = Wire.Read<sReqTimeBoxOpen>(body);
			int at = account.Boxes.FindIndex(x => x.slot == req.slot);
			RewardBoxTable.Base.Param box = at < 0 ? null : Tables.GetBoxInfo(account.Boxes[at].boxID);
			ushort error = 0;
			if (at < 0)
				error = (ushort)eNetErrorCode.ERR_WS_TIMEBOX_INFO;
			else if (box == null)
				error = (ushort)eNetErrorCode.ERR_WS_TIMEBOX_DATA;
			else if (ServerState.Now < account.Boxes[at].openDate && Pay(account, (int)ShopTable.ePriceType.Dia, box.OpenDia) != 0)
				error = (ushort)eNetErrorCode.ERR_WS_TIMEBOX_OPEN_DIA;
			if (error == 0)
				account.Boxes.RemoveAt(at);
			return OpenBox(session, account, eNetMessageID.MSG_WS_TIMEBOX_OPEN, error, box, "slot=" + req.slot);
		}

		/// <summary>
		/// One free box each FreeBoxHours, at most two saved up.
		/// </summary>
		string FreeBoxOpen(Session session, Account account, byte[] body)
		{
			int now = ServerState.Now;
			int period = FreeBoxHours * 3600;
			ushort error = now - account.FreeBoxDate < period ? (ushort)eNetErrorCode.ERR_WS_FREEBOX_DATE : (ushort)0;
			if (error == 0)
				account.FreeBoxDate = Math.Max(account.FreeBoxDate + period, now - period);
			return OpenBox(session, account, eNetMessageID.MSG_WS_FREEBOX_OPEN, error, Tables.GetBoxInfo(FreeBoxID), "");
		}

		/// <summary>
		/// The mission box takes Constants.MISSION_GOAL_COUNT goal points, once each MissionBoxHours.
		/// </summary>
		string MissionBoxOpen(Session session, Account account, byte[] body)
		{
			ushort error = 0;
			if (ServerState.Now - account.MissionBoxDate < MissionBoxHours * 3600)
				error = (ushort)eNetErrorCode.ERR_WS_MISSIONBOX_DATE;
			else if (account.MissionGoalCount < Constants.MISSION_GOAL_COUNT)
				error = (ushort)eNetErrorCode.ERR_WS_MISSIONBOX_GOALCNT;
			else
			{
				account.MissionBoxDate = ServerState.Now;
				account.MissionGoalCount -= Constants.MISSION_GOAL_COUNT;
			}
			return OpenBox(session, account, eNetMessageID.MSG_WS_MISSIONBOX_OPEN, error, Tables.GetBoxInfo(MissionBoxID), "");
		}

		/// <summary>
		/// Unless there is an error, gives the box's gold and its pieces, spread over up to three
		/// kinds found in the arenas that the account reaches, and answers with them.
		/// </summary>
		string OpenBox(Session session, Account account, eNetMessageID id, ushort error, RewardBoxTable.Base.Param box, string text)
		{
			List<sItemInfo> items = new List<sItemInfo>();
			if (error == 0)
			{
				if (box.Gold > 0)
					items.Add(new sItemInfo { id = (int)eRewardTableIndex.Gold, cnt = box.Gold });
				int channel = Tables.GetChannelByMoney(account.Money);
				List<MaterialTable.Base.Param> found = Tables.MaterialData.Bases.FindAll(x => x.Channel <= channel);
				int kinds = Math.Min(3, box.Piece);
				for (int i = 0; i < kinds; i++)
					Merge(items, new sItemInfo { id = found[Random.Shared.Next(found.Count)].Index, cnt = box.Piece / kinds + (i == 0 ? box.Piece % kinds : 0) });
				foreach (sItemInfo item in items)
					AddItem(account, item.id, item.cnt);
			}
			sResBoxOpen res = new sResBoxOpen { errorCode = error, boxID = box == null ? 0 : box.Index, count = (byte)items.Count, items = Ten(items) };
			return Reply(session, account, id, error, res, text + " box=" + res.boxID + " items=" + items.Count);
		}

		/// <summary>
		/// The reward of an achievement step whose count is reached: its experience and free
		/// diamonds; the group goes on to its next step.
		/// </summary>
		string AchievementDo(Session session, Account account, byte[] body)
		{
			sReqAchievementDo req = Wire.Read<sReqAchievementDo>(body);
			int at = account.Achievements.FindIndex(x => x.group == req.group);
			sAchievementInfo progress = at < 0 ? new sAchievementInfo { group = req.group, step = 1 } : account.Achievements[at];
			GameData.AchievementStep row = Tables.AchievementData.Steps.Find(x => x.Group == req.group && x.Step == req.step);
			ushort error = 0;
			if (row == null)
				error = (ushort)eNetErrorCode.ERR_WS_ACHIEVEMENT_DATA;
			else if (req.step != progress.step)
				error = (ushort)eNetErrorCode.ERR_WS_ACHIEVEMENT_STEP;
			else if (progress.count < row.ConditionCount)
				error = (ushort)eNetErrorCode.ERR_WS_ACHIEVEMENT_CON_COUNT;
			else
			{
				account.Exp += row.RewardExp;
				account.FreeDia += row.RewardDia;
				progress.step++;
				if (at < 0)
					account.Achievements.Add(progress);
				else
					account.Achievements[at] = progress;
			}
			return Reply(session, account, eNetMessageID.MSG_WS_ACHIEVEMENT_DO, error, new sResAchievementDo { errorCode = error, req = req }, "group=" + req.group + " step=" + req.step);
		}
	}
}
