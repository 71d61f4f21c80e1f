using System;
using System.IO;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiceClient.Tests
{
	/// <summary>Runs the console player on a script, as a person at the console would.</summary>
	public static class Play
	{
		public static string Run(params string[] commands)
		{
			return Run(Settings.Load(), commands);
		}

		public static string Run(Settings settings, params string[] commands)
		{
			var output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				var player = new ConsolePlayer(settings);
				player.Start();
				player.Run(commands);
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		public static Settings Scene(string firstScene)
		{
			Settings settings = Settings.Load();
			settings.firstScene = firstScene;
			return settings;
		}
	}
}
