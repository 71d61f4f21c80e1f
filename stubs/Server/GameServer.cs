// Stand-in for the game's login, world and battle servers: one process, one listener per server on
// 127.0.0.1, sharing one state.
using System;
using System.Collections.Generic;

namespace Server
{
	public sealed class GameServer : IDisposable
	{
		public readonly ServerSettings Settings;
		public readonly ServerState State;
		readonly List<Listener> listeners = new List<Listener>();

		GameServer(ServerSettings settings)
		{
			Settings = settings;
			State = new ServerState(settings);
		}

		/// <summary>
		/// Binds every listener and returns once they listen. Ports of 0 get free ports, written
		/// back into the settings before any request is answered.
		/// </summary>
		public static GameServer Start(ServerSettings settings = null)
		{
			GameServer server = new GameServer(settings ?? ServerSettings.Load());
			try
			{
				Listener login = server.Listen("login", server.Settings.LoginPort);
				server.Settings.LoginPort = login.Port;
				new LoginService(server.State).Register(login);

				Listener world = server.Listen("world", server.Settings.WorldPort);
				server.Settings.WorldPort = world.Port;
				new WorldService(server.State).Register(world);

				Listener battle = server.Listen("battle", server.Settings.BattlePort);
				server.Settings.BattlePort = battle.Port;
				new BattleService(server.State).Register(battle);
			}
			catch (Exception)
			{
				server.Dispose();
				throw;
			}
			return server;
		}

		Listener Listen(string name, int port)
		{
			Listener listener = new Listener(name, port, State.Lock);
			listeners.Add(listener);
			listener.Start();
			return listener;
		}

		public void Dispose()
		{
			foreach (Listener listener in listeners)
			{
				listener.Dispose();
			}
			listeners.Clear();
		}
	}
}
