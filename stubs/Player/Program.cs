// Console program standing in for the Unity engine's player: reads commands from standard input,
// one a line, and runs 30 frames a second of real time, so that servers answer in between.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Player
{
	public static class Program
	{
		/// <param name="args">Optionally the scene to start in, instead of the settings' first.</param>
		public static void Main(string[] args)
		{
			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();
			Settings settings = Settings.Load();
			if (args.Length > 0)
				settings.firstScene = args[0];
			var player = new ConsolePlayer(settings);
			player.Start();
			var clock = Stopwatch.StartNew();
			long frame = 0;
			bool running = true;
			while (running)
			{
				running = player.Frame(() =>
				{
					string line;
					while (!lines.TryTake(out line))
					{
						if (lines.IsCompleted)
							return null;
						return "";
					}
					return line;
				});
				frame++;
				int ahead = (int)(frame * 1000 / 30 - clock.ElapsedMilliseconds);
				if (ahead > 0)
					Thread.Sleep(ahead);
			}
			Console.Out.Flush();
		}
	}
}
