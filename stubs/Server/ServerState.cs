// Stand-in for the game's login, world and battle servers: the accounts they share, in memory only.
using System;
using System.Collections.Generic;
using DiceClient;

namespace Server
{
	/// <summary>
	/// Shared state of all listeners. Every access holds Lock (the listeners take it around each
	/// handler).
	/// </summary>
	public class ServerState
	{
		public readonly object Lock = new object();
		public readonly ServerSettings Settings;
		/// <summary>
		/// The client's tables, for costs and rewards.
		/// </summary>
		public readonly GameData Tables = new GameData();
		readonly Dictionary<int, Account> byUID = new Dictionary<int, Account>();
		readonly Dictionary<(short, string), Account> byPID = new Dictionary<(short, string), Account>();
		int lastUID = 1000;

		public ServerState(ServerSettings settings)
		{
			Settings = settings;
			foreach (Account account in settings.Accounts)
			{
				lastUID = Math.Max(lastUID, account.UID);
			}
			foreach (Account account in settings.Accounts)
			{
				Account copy = account.Clone();
				if (copy.UID == 0)
				{
					copy.UID = ++lastUID;
				}
				Add(copy);
			}
		}

		public Account Get(int uID)
		{
			Account account;
			byUID.TryGetValue(uID, out account);
			return account;
		}

		public Account Find(short platform, string pID)
		{
			Account account;
			byPID.TryGetValue((platform, pID), out account);
			return account;
		}

		/// <summary>
		/// A new account from the settings' template, with the next uID.
		/// </summary>
		public Account Create(short platform, string pID)
		{
			Account account = Settings.NewAccount.Clone();
			account.Platform = platform;
			account.PID = pID;
			account.UID = ++lastUID;
			account.MoneyMax = Math.Max(account.MoneyMax, account.Money);
			Add(account);
			return account;
		}

		public IEnumerable<Account> Accounts
		{
			get { return byUID.Values; }
		}

		/// <summary>
		/// The clock of the world server: seconds since 1970.
		/// </summary>
		public static int Now
		{
			get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		void Add(Account account)
		{
			account.Boxes = account.Boxes.ConvertAll(box =>
			{
				box.openDate += Now;
				return box;
			});
			byUID[account.UID] = account;
			byPID[(account.Platform, account.PID ?? "")] = account;
		}
	}
}
