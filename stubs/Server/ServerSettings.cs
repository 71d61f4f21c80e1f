// Stand-in for the game's login, world and battle servers: the settings (ports, accounts to start
// with) and the account record that the servers keep in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using DiceClient;

namespace Server
{
	/// <summary>
	/// server.json: ports of the three listeners, the values a new account starts with, and the
	/// accounts that exist from the start. Names match case-insensitively ("pID" is PID).
	/// </summary>
	public class ServerSettings
	{
		/// <summary>
		/// A port of 0 binds a free port; GameServer.Start writes the bound port back here.
		/// </summary>
		public int LoginPort = 17100;
		public int WorldPort = 17200;
		public int BattlePort = 17300;
		/// <summary>
		/// Template of a new account: every field not given keeps the Account default (level 1,
		/// tutorial 1 = FirstPlayTutorial, empty name).
		/// </summary>
		public Account NewAccount = new Account();
		public List<Account> Accounts = new List<Account>();

		internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
		{
			PropertyNameCaseInsensitive = true,
			IncludeFields = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
		};

		/// <summary>
		/// Reads the settings from path; by default server.json beside the assembly.
		/// </summary>
		public static ServerSettings Load(string path = null)
		{
			if (path == null)
			{
				path = Path.Combine(AppContext.BaseDirectory, "server.json");
			}
			ServerSettings settings = JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(path), JsonOptions);
			if (settings.NewAccount == null)
			{
				settings.NewAccount = new Account();
			}
			if (settings.Accounts == null)
			{
				settings.Accounts = new List<Account>();
			}
			return settings;
		}
	}

	/// <summary>
	/// One account as the servers keep it, read from server.json and copied like the others. Its
	/// lists are kept in the wire structs of the world server's user info (dice as sPawnInfo too).
	/// </summary>
	public class Account
	{
		public string PID = "";
		public short Platform;
		public int UID;
		public string Name = "";
		public int Level = 1;
		public int Exp;
		public long Gold;
		public int CashDia;
		public int FreeDia;
		public long Money;
		public long MoneyMax;
		public int WinCnt;
		/// <summary>
		/// GameMgr.eMainTutorial: 1 is FirstPlayTutorial (the start), 101 InsertName (all done).
		/// </summary>
		public int Tutorial = 1;
		public int UsingDeck;
		public int FreeBoxDate;
		public int MissionBoxDate;
		public int MissionGoalCount;
		public int ChannelNotice;
		public string QQPID = "";
		public sBlueVipInfo BlueVip;
		public List<sPawnInfo> Characters = new List<sPawnInfo>();
		public List<sPawnInfo> Dice = new List<sPawnInfo>();
		public List<sFootholdInfo> Stands = new List<sFootholdInfo>();
		public List<sUserDeckInfo> Decks = new List<sUserDeckInfo>();
		/// <summary>
		/// In server.json a box's openDate counts in seconds from the server's start (0: openable
		/// at once); ServerState makes it a date when it adds the account.
		/// </summary>
		public List<sUserTimeBoxInfo> Boxes = new List<sUserTimeBoxInfo>();
		/// <summary>
		/// Pieces held: MaterialTable index to count.
		/// </summary>
		public Dictionary<int, int> Items = new Dictionary<int, int>();
		public List<sMailInfo> Mails = new List<sMailInfo>();
		/// <summary>
		/// Progress of the achievement groups that have any; the others are at step 1, count 0.
		/// </summary>
		public List<sAchievementInfo> Achievements = new List<sAchievementInfo>();

		/// <summary>
		/// The key of the last login, which the world server takes; 0 until the account logs in.
		/// </summary>
		[JsonIgnore]
		public int ServerKey;

		/// <summary>
		/// The match asked for, while matchmaking, and the key that the battle server takes.
		/// </summary>
		[JsonIgnore]
		public sReqWSBattleEnter Battle;
		[JsonIgnore]
		public bool Matching;
		[JsonIgnore]
		public int BattleKey;
		/// <summary>
		/// The account's last match, over or still on.
		/// </summary>
		[JsonIgnore]
		public Match Match;

		/// <summary>
		/// A deep copy, so that each server gets its own accounts from the same settings.
		/// </summary>
		public Account Clone()
		{
			string json = JsonSerializer.Serialize(this, ServerSettings.JsonOptions);
			return JsonSerializer.Deserialize<Account>(json, ServerSettings.JsonOptions);
		}
	}
}
