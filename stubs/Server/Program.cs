// Stand-in for the game's login, world and battle servers: the console program. Runs until standard
// input ends or Ctrl+C; an optional argument names another settings file.
using System;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			ServerSettings settings = ServerSettings.Load(args.Length > 0 ? args[0] : null);
			using (GameServer server = GameServer.Start(settings))
			{
				ManualResetEventSlim stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (sender, e) =>
				{
					e.Cancel = true;
					stop.Set();
				};
				Console.WriteLine("Server listening: login 127.0.0.1:" + settings.LoginPort + ", world 127.0.0.1:" + settings.WorldPort + ", battle 127.0.0.1:" + settings.BattlePort);
				Thread input = new Thread(() =>
				{
					while (Console.In.ReadLine() != null)
					{
					}
					stop.Set();
				});
				input.IsBackground = true;
				input.Start();
				stop.Wait();
				Console.WriteLine("Server stopping");
			}
		}
	}
}
