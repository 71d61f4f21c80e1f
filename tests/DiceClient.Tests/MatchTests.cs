using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

namespace DiceClient.Tests
{
	public class MatchTests
	{
		/// <summary>
		/// Single play from the lobby against the battle server's bots, played as a person would
		/// (roll, OK on a chance card, a pawn's card with an arrow, then a marked node) to the
		/// result and back to the lobby, where the reward counts the gold up; a second match
		/// signs in to the battle server once, shows none of the first's state (her auto, scores,
		/// cards, dice, chance cards) and deals the turn-order cards again.
		/// </summary>
		[Fact]
		public void SinglePlayIsPlayedFromTheLobbyToTheResult()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Play.Lobby("alice", config))
			{
				play.Do("click UILobby.OnBtnSinglePlay");
				play.WaitFor("Scene Play");
				play.Screen("uiOrdering/btnCards3 [button]");
				play.Do("click UIOrderingCards.OnBtnCard 1");
				string screen = play.Screen("uiRollTheDicePanel/btnRoll [button]\n");
				Assert.Contains("UIPlayerInfo1/lbName [label \"Alice\"]", screen);
				Assert.Contains("UIPlayerInfo4/lbName", screen);

				UIPlay ui = BasePlayScene.Instance.GetUIPlay();
				ui.uiPlayersInfo[0].OnBtnSelectSpeech(UnityEngine.Object.FindObjectsOfType<UIEmotionData>().First(x => x.emotionID == "emotion_1"));
				Assert.Contains("UIPlayerInfo1/lbSpeech [label \"Hello!\"]", play.Screen("UIPlayerInfo1/lbSpeech"));
				// She lets her roll time run out, and auto plays for her.
				SkillTests.Until(() => ui.auto.activeSelf);
				play.PlayTurns(() => UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() != null);
				screen = play.Do("screen");
				Assert.Contains("dialogs: UIPlay > UIPlayResult_2", screen);
				// A bot's drawn card, and the card that changed a throw, may still show when the match ends.
				ui.ShowChanceCard(SkillTests.Seat(1), new[] { GameMgr.Instance.GameTableData.ChanceCardData.FindBase(7) }, false);
				ui.ShowPreviewChanceCard(7);

				string reward = play.Do("click UIPlayResult_2.BtnToReward", "screen");
				int gold = int.Parse(Regex.Match(reward, "uiResultReward/lbGold \\[label \"([0-9,]+)\"\\]").Groups[1].Value, NumberStyles.AllowThousands);
				lock (server.State.Lock)
				{
					Assert.Equal(5000 + gold, server.State.Find(0, "alice").Gold);
					Assert.Equal(3000 + GameMgr.Instance.endGameChangeMoney, server.State.Find(0, "alice").Money);
				}
				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				// A match lost with no pawn home pays no gold, and then no reward shows.
				if (gold > 0)
				{
					string lobby = "";
					for (int i = 0; i < 5000 && !lobby.Contains("> UIRewardOpen\n"); i++)
						lobby = play.Do("screen");
					Assert.Contains("Lobby/lbGold [label \"[b]5,000[/b]\"", lobby);
					play.WaitFor("Lobby/lbGold [label \"[b]" + (5000 + gold).ToString("n0") + "[/b]\"", "screen");
					Assert.Contains("UIRewardOpen/lbRewards [label \"Gold x" + gold, play.Do("screen"));
					play.Do("click UIRewardOpen.OnBtnClose");
				}
				else
					play.Screen("scene Lobby");
				// The lobbies left behind answer no battle start: one sign-in, and its match plays.
				int start = play.Output.Length;
				play.Do("click UILobby.OnBtnSinglePlay");
				// From its start (it loads) it shows its own state: scores zero, every card's face, no auto, no dice, no chance cards.
				SkillTests.Until(() => play.Output.IndexOf("Scene Play", start) >= 0);
				screen = play.Do("wait 0.1", "screen");
				Assert.Equal(4, Regex.Matches(screen, "lbScore \\[label \"0\"\\]").Count);
				Assert.Equal(16, Regex.Matches(screen, "lUIPawn\\d/spIcon ").Count);
				Assert.DoesNotContain("labelAuto", screen);
				Assert.DoesNotContain("diceInfo", screen);
				Assert.DoesNotContain("uiChanceCardPanel", screen);
				Assert.DoesNotContain("previewChanceCard", screen);
				play.Screen("uiOrdering/btnCards3 [button]");
				play.Do("click UIOrderingCards.OnBtnCard 1");
				play.Screen("uiRollTheDicePanel/btnRoll [button]\n");
				Assert.Single(Regex.Matches(play.Output.Substring(start), "MSG_BS_AUTH uID="));
			}
		}
	}
}
