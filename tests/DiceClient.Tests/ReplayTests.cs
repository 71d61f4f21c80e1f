using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using Xunit;

namespace DiceClient.Tests
{
	public class ReplayTests
	{
		/// <summary>
		/// The lobby's replay button: with no match recorded in the working folder it leaves the
		/// lobby as it was; after a single play with a speech it plays the match back with no input
		/// and no battle request, the speech too, to the same result, whose button returns to the
		/// lobby.
		/// </summary>
		[Fact]
		public void TheLastMatchIsReplayedFromTheLobby()
		{
			File.Delete(LocalRePlay.LOG_FILE);
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Play.Lobby("alice", config))
			{
				string lobby = Regex.Replace(play.Do("screen"), "^(login|world): .*\n", "", RegexOptions.Multiline);
				Assert.Equal(lobby, Regex.Replace(play.Do("click UILobby.OnBtnReplay", "wait 1", "screen"), "^(login|world): .*\n", "", RegexOptions.Multiline));

				play.Do("click UILobby.OnBtnSinglePlay");
				play.WaitFor("Scene Play");
				play.Screen("uiOrdering/btnCards3 [button]");
				play.Do("click UIOrderingCards.OnBtnCard 1");
				play.Screen("uiRollTheDicePanel/btnRoll [button]\n");
				UIPlayerInfo me = BasePlayScene.Instance.GetUIPlay().uiPlayersInfo[0];
				me.OnBtnSelectSpeech(Object.FindObjectsOfType<UIEmotionData>().First(x => x.emotionID == "emotion_1"));
				play.PlayTurns(() => UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() != null);
				string result = Regex.Replace(play.Screen("items3/lbMoney"), "(?m)^(?!.*/Result/).*\n", "");
				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				play.Screen("scene Lobby");

				int start = play.Output.Length;
				play.Do("click UILobby.OnBtnReplay");
				bool spoke = false;
				for (int i = 0; i < 40000 && UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() == null; i++)
				{
					Runtime.RunFrame();
					spoke |= me.lbSpeech.gameObject.activeInHierarchy;
				}
				Assert.True(spoke);
				Assert.Equal(result, Regex.Replace(play.Screen("items3/lbMoney"), "(?m)^(?!.*/Result/).*\n", ""));
				Assert.DoesNotContain("battle: ", play.Output.Substring(start));
				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				play.Screen("scene Lobby");
			}
		}
	}
}
