using System;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The signed-in account, as the world server sends it, or the local account of stand-alone
	/// mode.
	/// </summary>
	public class UserInfo
	{
		public class sInvenInfo
		{
			public int ID;
			public int cnt;

			public sInvenInfo(int id, int cnt)
			{
				ID = id;
				this.cnt = cnt;
			}
		}

		/// <summary>
		/// A deck: four characters (-1 for an empty slot), a dice and a stand.
		/// </summary>
		public class sDeckInfo
		{
			public int slot;
			public int[] characterIDs = { -1, -1, -1, -1 };
			public int diceID;
			public int standID;

			/// <summary>
			/// The character's slot in the deck, or -1.
			/// </summary>
			public int GetCharaSlot(int characterID)
			{
				return Array.IndexOf(characterIDs, characterID);
			}

			public bool Contain(GoodsType type, int id)
			{
				switch (type)
				{
				case GoodsType.Character:
					return GetCharaSlot(id) != -1;
				case GoodsType.Dice:
					return diceID == id;
				case GoodsType.Foothold:
					return standID == id;
				}
				return false;
			}
		}

		public class sCharacterInfo
		{
			public int ID;
			public int level;
		}

		public class sDiceInfo
		{
			public int ID;
			public ushort level;
		}

		public class sStandInfo
		{
			public int ID;
		}

		/// <summary>
		/// A box in a slot; it opens for free once its open date has passed.
		/// </summary>
		public class sTimeBoxInfo
		{
			public enum State
			{
				None,
				Wait,
				Openable,
			}

			public int boxID;
			public sbyte slot;
			/// <summary>
			/// In server seconds.
			/// </summary>
			public int openDate;

			public State GetState()
			{
				if (boxID <= 0)
					return State.None;
				return MonoSingleton<GameMgr>.Instance.MyInfo.Now >= Helper.GetDateTime(openDate) ? State.Openable : State.Wait;
			}
		}

		public int UID { get; private set; }
		public string PID { get; private set; }
		public string Name { get; private set; }
		public int Level { get; private set; }
		public int Exp { get; private set; }
		public int CashDia { get; private set; }
		public int FreeDia { get; private set; }
		public long Gold { get; private set; }
		public long Money { get; private set; }
		public long MoneyMax { get; private set; }
		public int WinCnt { get; private set; }
		public sbyte Tutorial { get; set; }
		public int UsingDeck { get; private set; }
		public int ChannelNotice { get; private set; }
		public int MissionGoalCount { get; set; }
		public int FreeBoxDate { get; private set; }
		public int MissionBoxDate { get; private set; }
		public bool QQHallNewRedeemed { get; private set; }
		public int ServerDate { get; private set; }
		public int standardTime;

		public List<sCharacterInfo> listPawnInfo = new List<sCharacterInfo>();
		public List<sDiceInfo> listDiceInfo = new List<sDiceInfo>();
		public List<sStandInfo> listFootholdInfo = new List<sStandInfo>();
		public List<sTimeBoxInfo> listBoxInfo = new List<sTimeBoxInfo>();
		public List<sMailInfo> listMailInfo = new List<sMailInfo>();
		public List<GameData.AchievementGroup> listAchiveGroup = new List<GameData.AchievementGroup>();
		private List<sDeckInfo> decks = new List<sDeckInfo>();
		private List<sInvenInfo> inventory = new List<sInvenInfo>();

		/// <summary>
		/// When ServerDate was taken, in the engine's clock.
		/// </summary>
		private float serverDateTime;
		/// <summary>
		/// The level for which a level-up has been asked, so that it is asked once.
		/// </summary>
		private int levelUpAsked = -1;

		private static GameData Tables
		{
			get { return MonoSingleton<GameMgr>.Instance.GameTableData; }
		}

		public int Dia
		{
			get { return CashDia + FreeDia; }
		}

		/// <summary>
		/// The arena that the account's money reaches.
		/// </summary>
		public int Channel
		{
			get { return Tables.GetChannelByMoney(Money); }
		}

		/// <summary>
		/// The server's clock: ServerDate moved on by the time since it was taken.
		/// </summary>
		public DateTime Now
		{
			get { return Helper.GetDateTime(ServerDate).AddSeconds(Time.realtimeSinceStartup - serverDateTime); }
		}

		public sDiceInfo UseDiceInfo
		{
			get { return GetDice(GetDeck().diceID) ?? new sDiceInfo { ID = GetDeck().diceID, level = 1 }; }
		}

		public sStandInfo UseFootholdInfo
		{
			get { return listFootholdInfo.Find(x => x.ID == GetDeck().standID) ?? new sStandInfo { ID = GetDeck().standID }; }
		}

		public void SetLoginServerInfo(int uID, string pID, int serverDate, int standardTime)
		{
			UID = uID;
			PID = pID;
			ServerDate = serverDate;
			serverDateTime = Time.realtimeSinceStartup;
			this.standardTime = standardTime;
		}

		public void SetUserInfo(sUserInfo info)
		{
			Name = info.userName;
			Level = info.lv;
			Exp = info.expe;
			CashDia = info.cashdia;
			FreeDia = info.freedia;
			Gold = info.gold;
			Money = info.money;
			MoneyMax = info.moneyMax;
			WinCnt = info.winCnt;
			Tutorial = info.tutorial;
			UsingDeck = info.usingdeck;
			ChannelNotice = info.channelnotice;
			MissionGoalCount = info.missionGoalCount;
			FreeBoxDate = info.freeBoxDate;
			MissionBoxDate = info.missionBoxDate;
			QQHallNewRedeemed = info.qqhallRewardNew != 0;
			if (listAchiveGroup.Count == 0)
				listAchiveGroup = Tables.GetAchievementGroups();
		}

		/// <summary>
		/// The account's lists, as they follow sResUserInfo.
		/// </summary>
		public void SetLists(sPawnInfo[] characters, DiceClient.sDiceInfo[] dice, sFootholdInfo[] stands, sUserDeckInfo[] decks, sUserTimeBoxInfo[] boxes, sItemInfo[] items, sMailInfo[] mails, sAchievementInfo[] achievements)
		{
			listPawnInfo = new List<sCharacterInfo>(Array.ConvertAll(characters, x => new sCharacterInfo { ID = x.id, level = x.level }));
			listDiceInfo = new List<sDiceInfo>(Array.ConvertAll(dice, x => new sDiceInfo { ID = x.id, level = x.level }));
			listFootholdInfo = new List<sStandInfo>(Array.ConvertAll(stands, x => new sStandInfo { ID = x.id }));
			this.decks = new List<sDeckInfo>(Array.ConvertAll(decks, x => new sDeckInfo { slot = x.slot, characterIDs = x.characterIDs, diceID = x.diceID, standID = x.standID }));
			listBoxInfo = new List<sTimeBoxInfo>(Array.ConvertAll(boxes, x => new sTimeBoxInfo { slot = x.slot, boxID = x.boxID, openDate = x.openDate }));
			inventory = new List<sInvenInfo>(Array.ConvertAll(items, x => new sInvenInfo(x.id, x.cnt)));
			listMailInfo = new List<sMailInfo>(mails);
			foreach (sAchievementInfo achievement in achievements)
			{
				GameData.AchievementGroup group = listAchiveGroup.Find(x => x.group == achievement.group);
				group.curStep = achievement.step;
				group.curConditionCnt = achievement.count;
			}
		}

		/// <summary>
		/// A local account for stand-alone mode, past the tutorials: the first four shown
		/// characters in its deck, two dice, a stand, pieces of each, two boxes, gold, diamonds
		/// and money.
		/// </summary>
		public void SetStandardAloneVersionData()
		{
			Name = PID;
			Level = 1;
			Gold = 10000;
			FreeDia = 300;
			Money = MoneyMax = 1000;
			Tutorial = (sbyte)GameMgr.eMainTutorial.InsertName;
			ChannelNotice = Channel;
			FreeBoxDate = MissionBoxDate = ServerDate;
			foreach (CharacterTable.Base.Param row in Tables.CharData.Bases.FindAll(x => x.Show).GetRange(0, Constants.MAX_PAWN_COUNT))
			{
				listPawnInfo.Add(new sCharacterInfo { ID = row.Index, level = 1 });
				inventory.Add(new sInvenInfo(row.CharacterPiece, 5));
			}
			foreach (DiceTable.Base.Param row in Tables.DiceData.Bases.FindAll(x => x.Show).GetRange(0, 2))
			{
				listDiceInfo.Add(new sDiceInfo { ID = row.Index, level = 1 });
				inventory.Add(new sInvenInfo(row.DicePiece, 5));
			}
			listFootholdInfo.Add(new sStandInfo { ID = Tables.StandData.Bases[0].Index });
			sDeckInfo deck = new sDeckInfo();
			deck.characterIDs = listPawnInfo.ConvertAll(x => x.ID).ToArray();
			deck.diceID = listDiceInfo[0].ID;
			deck.standID = listFootholdInfo[0].ID;
			SetDeckInfo(0, deck);
			RewardBoxTable.Base.Param box = Tables.BoxData.Bases[0];
			listBoxInfo.Add(new sTimeBoxInfo { slot = 0, boxID = box.Index, openDate = ServerDate });
			listBoxInfo.Add(new sTimeBoxInfo { slot = 1, boxID = box.Index, openDate = ServerDate + box.OpenTime });
			listAchiveGroup = Tables.GetAchievementGroups();
		}

		/// <summary>
		/// The deck in use (an empty one when the account has none).
		/// </summary>
		public sDeckInfo GetDeck()
		{
			return decks.Find(x => x.slot == UsingDeck) ?? (decks.Count > 0 ? decks[0] : new sDeckInfo());
		}

		public void SetDeckInfo(int slot, sDeckInfo deck)
		{
			deck.slot = slot;
			decks.RemoveAll(x => x.slot == slot);
			decks.Add(deck);
		}

		public sCharacterInfo GetCharacterInfo(int characterID)
		{
			return listPawnInfo.Find(x => x.ID == characterID);
		}

		/// <summary>
		/// The character in that slot of the deck in use, or null for an empty slot.
		/// </summary>
		public sCharacterInfo GetPawnInfoBySlot(int slot)
		{
			return GetCharacterInfo(GetDeck().characterIDs[slot]);
		}

		public sDiceInfo GetDice(int diceID)
		{
			return listDiceInfo.Find(x => x.ID == diceID);
		}

		public sTimeBoxInfo GetBoxBySlotNum(int slot)
		{
			return listBoxInfo.Find(x => x.slot == slot);
		}

		public void RemoveBoxBySlotNum(sbyte slot)
		{
			listBoxInfo.RemoveAll(x => x.slot == slot);
		}

		public bool ContainCharacter(int characterID)
		{
			return GetCharacterInfo(characterID) != null;
		}

		public bool ContainStand(int standID)
		{
			return listFootholdInfo.Exists(x => x.ID == standID);
		}

		/// <summary>
		/// Whether the character is in the deck in use.
		/// </summary>
		public bool UseCharacter(int characterID)
		{
			return GetDeck().GetCharaSlot(characterID) != -1;
		}

		/// <summary>
		/// The pieces of that material held.
		/// </summary>
		public int GetMaterialCount(int materialID)
		{
			sInvenInfo item = inventory.Find(x => x.ID == materialID);
			return item == null ? 0 : item.cnt;
		}

		/// <summary>
		/// Whether the character can reach that level: Upgradable, LackGold when only gold is
		/// missing, else None (no such level, too few pieces or too low an account level).
		/// </summary>
		public UICardItemData.eUpgradeState IsUpgradableChara(int characterID, int level)
		{
			CharacterTable.Base.Param row = Tables.GetCharacter(characterID);
			CharacterTable.LevelUp.Param cost = Tables.CharData.FindLevelUp(level);
			return row == null || cost == null ? UICardItemData.eUpgradeState.None : Upgradable(row.CharacterPiece, cost.Piece, cost.Gold, cost.UserLevel);
		}

		public UICardItemData.eUpgradeState IsUpgradableDice(int diceID, int level)
		{
			DiceTable.Base.Param row = Tables.GetDice(diceID);
			CharacterTable.LevelUp.Param cost = Tables.DiceData.FindLevelUp(level);
			return row == null || cost == null ? UICardItemData.eUpgradeState.None : Upgradable(row.DicePiece, cost.Piece, cost.Gold, cost.UserLevel);
		}

		/// <summary>
		/// Whether the stand can be made from its pieces and gold.
		/// </summary>
		public UICardItemData.eUpgradeState IsProducableFoothold(StandTable.Base.Param stand)
		{
			return Upgradable(stand.StandPiece, stand.NeedPiece, stand.Gold, 0);
		}

		private UICardItemData.eUpgradeState Upgradable(int pieceID, int pieces, int gold, int userLevel)
		{
			if (GetMaterialCount(pieceID) < pieces || Level < userLevel)
				return UICardItemData.eUpgradeState.None;
			return Gold < gold ? UICardItemData.eUpgradeState.LackGold : UICardItemData.eUpgradeState.Upgradable;
		}

		/// <summary>
		/// Whether the experience reaches the next account level; the first time for a level it
		/// also asks the world server for the level-up (its answer raises OnUserLvUp).
		/// </summary>
		public bool IsUserLevelUp()
		{
			EXPTable.Level.Param next = Tables.ExpData.FindLevel(Level + 1);
			if (next == null || Exp < next.EXP)
				return false;
			if (levelUpAsked != Level)
			{
				levelUpAsked = Level;
				MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserLvUp();
			}
			return true;
		}

		public void AddCashDia(ulong dia)
		{
			CashDia += (int)dia;
		}

		public void AddGold(long gold)
		{
			Gold += gold;
		}

		public void SubGold(long gold)
		{
			Gold -= gold;
		}

		public void AddMoney(long money)
		{
			Money += money;
		}

		public void SubMoney(long money)
		{
			Money -= money;
		}

		/// <summary>
		/// Pays a shop price in gold or diamonds (ShopTable.ePriceType), free diamonds first.
		/// </summary>
		public void SubPrice(int priceType, int price)
		{
			if (priceType == (int)ShopTable.ePriceType.Gold)
				Gold -= price;
			if (priceType != (int)ShopTable.ePriceType.Dia)
				return;
			int free = Math.Min(FreeDia, price);
			FreeDia -= free;
			CashDia -= price - free;
		}
	}
}
