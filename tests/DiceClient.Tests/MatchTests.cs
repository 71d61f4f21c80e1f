using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

namespace DiceClient.Tests
{
	public class MatchTests
	{
		/// <summary>Shows the screen each second of the match until it holds the text, for a minute at most.</summary>
		static string Screen(Play play, string text)
		{
			string screen = "";
			for (int i = 0; i < 60 && !screen.Contains(text); i++)
				screen = play.Do("wait 1", "screen");
			Assert.Contains(text, screen);
			return screen;
		}

		/// <summary>
		/// Single play from the lobby against the battle server's bots, played as a person would
		/// (roll, OK on a chance card, a pawn's card with an arrow, then a marked node) to the
		/// result and back to the lobby.
		/// </summary>
		[Fact]
		public void SinglePlayIsPlayedFromTheLobbyToTheResult()
		{
			ServerSettings settings = ServerSettings.Load();
			settings.LoginPort = settings.WorldPort = settings.BattlePort = 0;
			using (GameServer server = GameServer.Start(settings))
			using (Play play = Play.Lobby("alice", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config.json")).Replace("17100", settings.LoginPort.ToString())))
			{
				play.Do("click UILobby.OnBtnSinglePlay");
				play.WaitFor("Scene Play");
				Screen(play, "uiOrdering/btnCards3 [button]");
				play.Do("click UIOrderingCards.OnBtnCard 1");
				string screen = Screen(play, "uiRollTheDicePanel/btnRoll [button]\n");
				Assert.Contains("UIPlayerInfo1/lbName [label \"Alice\"]", screen);
				Assert.Contains("UIPlayerInfo4/lbName", screen);

				// The turns are played by calling the handlers that the console's commands call (click,
				// tap), without reading the output while the server writes to it.
				UIPlay ui = BasePlayScene.Instance.GetUIPlay();
				ui.uiPlayersInfo[0].OnBtnSelectSpeech(UnityEngine.Object.FindObjectsOfType<UIEmotionData>().First(x => x.emotionID == "emotion_1"));
				Assert.Contains("UIPlayerInfo1/lbSpeech [label \"Hello!\"]", Screen(play, "UIPlayerInfo1/lbSpeech"));
				for (int i = 0; i < 40000 && UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() == null; i++)
				{
					Runtime.RunFrame();
					if (i % 15 != 0)
						continue;
					Thread.Sleep(1);
					if (ui.uiRollTheDicePanel.btnRoll.gameObject.activeInHierarchy && ui.uiRollTheDicePanel.btnRoll.isEnabled)
						ui.uiRollTheDicePanel.OnBtnRoll();
					if (ui.uiChanceCardPanel.btnOk.gameObject.activeInHierarchy)
						ui.uiChanceCardPanel.OnBtnOk();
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
				screen = play.Do("screen");
				Assert.Contains("dialogs: UIPlay > UIPlayResult_2", screen);

				string reward = play.Do("click UIPlayResult_2.BtnToReward", "screen");
				int gold = int.Parse(Regex.Match(reward, "uiResultReward/lbGold \\[label \"([0-9,]+)\"\\]").Groups[1].Value, NumberStyles.AllowThousands);
				lock (server.State.Lock)
				{
					Assert.Equal(5000 + gold, server.State.Find(0, "alice").Gold);
					Assert.Equal(3000 + GameMgr.Instance.endGameChangeMoney, server.State.Find(0, "alice").Money);
				}
				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				Screen(play, "scene Lobby");
			}
		}
	}
}
