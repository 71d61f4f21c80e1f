using System;
using System.IO;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiceClient.Tests
{
	/// <summary>
	/// The console player on a script, as a person at the console would run it; its frames run
	/// without pausing, and a wait for a server's answer runs frames until it came.
	/// </summary>
	public sealed class Play : IDisposable
	{
		private readonly StringWriter output = new StringWriter();
		private readonly TextWriter console = Console.Out;
		private readonly ConsolePlayer player;
		private readonly string folder = Directory.CreateTempSubdirectory("diceclient").FullName;

		/// <param name="config">Resources/Config.json as this run has it, or null for the shipped one.</param>
		public Play(string firstScene = null, string config = null)
		{
			Settings settings = Settings.Load();
			settings.firstScene = firstScene ?? settings.firstScene;
			PlayerPrefs.FilePath = Path.Combine(folder, "PlayerPrefs.json");
			PlayerPrefs.Reload();
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (config != null)
			{
				string resources = Path.Combine(folder, "Resources");
				foreach (string file in Directory.GetFiles(Resources.Folder, "*", SearchOption.AllDirectories))
				{
					string copy = Path.Combine(resources, Path.GetRelativePath(Resources.Folder, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
				File.WriteAllText(Path.Combine(resources, "Config.json"), config);
				Resources.Folder = resources;
			}
			Console.SetOut(TextWriter.Synchronized(output));
			player = new ConsolePlayer(settings);
			player.Start();
		}

		public string Output
		{
			get { lock (output) return output.ToString(); }
		}

		/// <summary>Carries out the commands, one a frame, and returns what they printed.</summary>
		public string Do(params string[] commands)
		{
			int start = output.GetStringBuilder().Length;
			player.Run(commands);
			return Output.Substring(start);
		}

		/// <summary>Runs frames until the output holds the text, for five seconds at most.</summary>
		public void WaitFor(string text)
		{
			for (int i = 0; i < 5000 && !Output.Contains(text); i++)
			{
				Runtime.RunFrame();
				Thread.Sleep(1);
			}
			Assert.True(Output.Contains(text), "no \"" + text + "\" in:\n" + Output);
		}

		public void Dispose()
		{
			Console.SetOut(console);
			Runtime.Reset();
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			Directory.Delete(folder, true);
		}
	}
}
