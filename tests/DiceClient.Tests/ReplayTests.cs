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
		/// lobby as it was; after a single play with a speech, whose card is picked as the cards are
		/// dealt and whose roll time runs out to auto, it plays the match back with no input and no
		/// battle request (nor a try to send one, nor auto), the dealt cards with every pick and the
		/// speech too, to the same result, whose button returns to the lobby.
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
				UIPlay ui = null;
				for (int i = 0; i < 40000 && (ui == null || !ui.uiOrdering.gameObject.activeInHierarchy); i++, Runtime.RunFrame())
					ui = UIMgr.Instance.GetCurrentUI<UIPlay>();
				play.Do("click UIOrderingCards.OnBtnCard 1");
				play.Screen("uiRollTheDicePanel/btnRoll [button]\n");
				UIPlayerInfo me = ui.uiPlayersInfo[0];
				me.OnBtnSelectSpeech(Object.FindObjectsOfType<UIEmotionData>().First(x => x.emotionID == "emotion_1"));
				play.Screen("labelAuto [label \"Auto\"]");
				play.PlayTurns(() => UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() != null);
				string result = Regex.Replace(play.Screen("items3/lbMoney"), "(?m)^(?!.*/Result/).*\n", "");
				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				play.Screen("scene Lobby");

				// The picks as if recorded before the replay's intro has dealt the cards, which its pace can do.
				string[] log = File.ReadAllLines(LocalRePlay.LOG_FILE);
				string loaded = log.First(x => x.Contains("\tMSG_BS_ON_LOADING_END\t")).Split('\t')[0];
				File.WriteAllLines(LocalRePlay.LOG_FILE, log.Select(x => x.Contains("\tMSG_BS_ON_SELECT_ORDERING_CARD\t") ? loaded + x.Substring(x.IndexOf('\t')) : x));
				int start = play.Output.Length;
				play.Do("click UILobby.OnBtnReplay");
				bool spoke = false, dealt = false;
				for (int i = 0; i < 40000 && UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() == null; i++)
				{
					Runtime.RunFrame();
					spoke |= me.lbSpeech.gameObject.activeInHierarchy;
					dealt |= ui.uiOrdering.gameObject.activeInHierarchy && ui.uiOrdering.lbCards.All(x => x.text.Length > 0);
				}
				Assert.True(spoke);
				Assert.True(dealt);
				Assert.DoesNotContain("not connected", play.Output.Substring(start));
				Assert.Equal(result, Regex.Replace(play.Screen("items3/lbMoney"), "(?m)^(?!.*/Result/).*\n", ""));
				Assert.DoesNotContain("battle: ", play.Output.Substring(start));
				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				play.Screen("scene Lobby");
			}
		}
	}
}
