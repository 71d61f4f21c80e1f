using System;
using System.IO;
using System.Linq;
using System.Threading;
using Player;
using Server;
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
		private readonly TextWriter synchronizedOutput;
		private readonly TextWriter console = Console.Out;
		private readonly Settings settings;
		private ConsolePlayer player;
		private readonly string folder = Directory.CreateTempSubdirectory("diceclient").FullName;

		/// <param name="config">Resources/Config.json as this run has it, or null for the shipped one.</param>
		public Play(string firstScene = null, string config = null)
		{
			settings = Settings.Load();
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
			synchronizedOutput = TextWriter.Synchronized(output);
			Console.SetOut(synchronizedOutput);
			Start();
		}

		/// <summary>Starts the program anew: no handler of an earlier run is still subscribed.</summary>
		private void Start()
		{
			((System.Collections.IDictionary)typeof(Events).GetField("handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
			player = new ConsolePlayer(settings);
			player.Start();
		}

		public string Output
		{
			get { lock (synchronizedOutput) return output.ToString(); }
		}

		/// <summary>Carries out the commands, one a frame, and returns what they printed.</summary>
		public string Do(params string[] commands)
		{
			int start = Output.Length;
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

		/// <summary>Quits the player and starts it again, with the PlayerPrefs it saved and a new output.</summary>
		public void Restart()
		{
			Runtime.Reset();
			lock (synchronizedOutput)
				output.GetStringBuilder().Clear();
			PlayerPrefs.Reload();
			Start();
		}

		/// <summary>Signs in with a typed id; with null the login screen is left as it is.</summary>
		public static Play SignIn(string id, string config = null)
		{
			var play = new Play(config: config);
			play.WaitFor("DoLogin");
			if (id != null)
				play.Do("type UILogin.ipUserID " + id, "click UILogin.OnBtnNext");
			return play;
		}

		/// <summary>Signs in and waits until the lobby has loaded.</summary>
		public static Play Lobby(string id, string config = null)
		{
			Play play = SignIn(id, config);
			if (id == null)
				play.Do("click UILogin.OnBtnNext");
			play.WaitFor("Scene Lobby");
			play.WaitFor("sound BGM_lobby (playing)", "screen");
			return play;
		}

		/// <summary>The server stand-in on free ports, and the Config.json text that points the client at it.</summary>
		public static GameServer Server(out string config, ServerSettings settings = null)
		{
			settings = settings ?? ServerSettings.Load();
			settings.LoginPort = settings.WorldPort = settings.BattlePort = 0;
			GameServer server = GameServer.Start(settings);
			config = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config.json")).Replace("17100", settings.LoginPort.ToString());
			return server;
		}

		/// <summary>Shows the screen each second until it holds the text, for a minute at most.</summary>
		public string Screen(string text)
		{
			string screen = "";
			for (int i = 0; i < 60 && !screen.Contains(text); i++)
				screen = Do("wait 1", "screen");
			Assert.Contains(text, screen);
			return screen;
		}

		/// <summary>
		/// Plays the user's turns as a person would (roll, OK on a chance card or a popup, a pawn's card
		/// with an arrow, then a marked node) until done, calling the handlers that the console's commands call
		/// (click, tap) without reading the output while the server writes to it.
		/// </summary>
		public void PlayTurns(Func<bool> done, int frames = 40000)
		{
			UIPlay ui = BasePlayScene.Instance.GetUIPlay();
			for (int i = 0; i < frames && !done(); i++)
			{
				Runtime.RunFrame();
				if (i % 15 != 0 || done())
					continue;
				Thread.Sleep(1);
				if (ui.uiRollTheDicePanel.btnRoll.gameObject.activeInHierarchy && ui.uiRollTheDicePanel.btnRoll.isEnabled)
					ui.uiRollTheDicePanel.OnBtnRoll();
				if (ui.uiChanceCardPanel.btnOk.gameObject.activeInHierarchy)
					ui.uiChanceCardPanel.OnBtnOk();
				foreach (UIPopup popup in UnityEngine.Object.FindObjectsOfType<UIPopup>().Where(x => x.gameObject.activeInHierarchy))
					popup.OnBtnOk();
				foreach (UIPlayerInfo.UIPawnCard card in ui.uiPlayersInfo[0].lUIPawn)
				{
					if (!card.spArrow.gameObject.activeSelf)
						continue;
					card.OnBtnPawn();
					Node node = Board.Instance.Nodes.FirstOrDefault(x => x.transform.Find("NodeNumber(Clone)").gameObject.activeSelf);
					if (node != null)
					{
						Input.Tap(node.gameObject);
						break;
					}
				}
			}
		}

		/// <summary>Runs frames until the output holds the text, for five seconds at most; a
		/// command given is carried out again each second.</summary>
		public void WaitFor(string text, string command)
		{
			for (int i = 0; i < 5 && !Output.Contains(text); i++)
			{
				Do(command);
				for (int j = 0; j < 30 && !Output.Contains(text); j++)
				{
					Runtime.RunFrame();
					Thread.Sleep(1);
				}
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
