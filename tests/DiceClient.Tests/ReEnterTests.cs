using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

namespace DiceClient.Tests
{
	public class ReEnterTests
	{
		/// <summary>
		/// Single play as alice (her turn-order card picked for her) until a pawn of hers is on the
		/// board; leave takes her out of the match and signs her in again. The match comes back in
		/// the Play scene with her roll: the same players, and the pawns and scores of the
		/// server's state in its log.
		/// </summary>
		private static void LeaveAndComeBack(Action<GameServer, Play> leave, Action<Play> then)
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Play.Lobby("alice", config))
			{
				play.Do("click UILobby.OnBtnSinglePlay");
				play.Screen("scene Play");
				play.PlayTurns(() => BasePlayScene.Instance.GetPlayerBySlot(0).ListPawn.Any(x => x.IsOnNode()));
				string[] names = Enumerable.Range(0, 4).Select(i => BasePlayScene.Instance.GetUIPlay().uiPlayersInfo[i].lbName.text).ToArray();
				leave(server, play);

				play.WaitFor("battle: MSG_BS_RE_ENTER_ROOM");
				string screen = play.Screen("uiRollTheDicePanel/btnRoll [button]\n");
				for (int i = 0; i < names.Length; i++)
					Assert.Contains("UIPlayerInfo" + (i + 1) + "/lbName [label \"" + names[i] + "\"]", screen);
				string state = play.Output.Split('\n').Last(x => x.Contains("MSG_BS_RE_ENTER_ROOM"));
				List<string> pawns = new List<string>();
				foreach (System.Text.RegularExpressions.Match stack in Regex.Matches(state, "slot (\\d+) pawns ([\\d,]+) on (\\d+);"))
					pawns.AddRange(stack.Groups[2].Value.Split(',').Select(x => stack.Groups[1].Value + "/" + x + "@" + stack.Groups[3].Value));
				List<string> shown = new List<string>();
				for (int i = 0; i < 16; i++)
				{
					Carriage carriage = BasePlayScene.Instance.GetCarriage(i);
					if (carriage != null)
						shown.AddRange(carriage.GetPawnIterator().Select(x => x.Owner.Slot + "/" + x.Index + "@" + carriage.MainPawn.GetCurNode().id));
				}
				Assert.NotEmpty(pawns);
				Assert.Equal(pawns.OrderBy(x => x), shown.OrderBy(x => x));
				// Each pawn card shows its face exactly while its pawn is off the board.
				foreach (Player player in Enumerable.Range(0, 4).Select(BasePlayScene.Instance.GetPlayerBySlot))
					for (int i = 0; i < 4; i++)
						Assert.True(player.GetUIPlayerInfo().lUIPawn[i].spIcon.gameObject.activeSelf == !pawns.Any(x => x.StartsWith(player.Slot + "/" + i + "@")), "card " + player.Slot + "/" + i);
				foreach (System.Text.RegularExpressions.Match seat in Regex.Matches(state, "slot (\\d+) score (\\d+)"))
					Assert.Equal(int.Parse(seat.Groups[2].Value), BasePlayScene.Instance.GetPlayerBySlot(int.Parse(seat.Groups[1].Value)).Score);
				Assert.False(GameMgr.Instance.ReEnterInGame);
				then(play);
			}
		}

		/// <summary>
		/// Quitting the player mid-match and signing in again as alice brings back the same match,
		/// which then plays on to the result.
		/// </summary>
		[Fact]
		public void AMatchLeftIsBackAfterSigningInAgain()
		{
			LeaveAndComeBack((server, play) =>
			{
				play.Restart();
				play.WaitFor("DoLogin");
				play.Do("type UILogin.ipUserID alice", "click UILogin.OnBtnNext");
			}, play =>
			{
				Assert.Contains("battle: MSG_BS_AUTH uID=1001 -> ERR_BS_NEED_RE_ENTER_ROOM(26)", play.Output);
				play.PlayTurns(() => UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() != null);
				Assert.Contains("dialogs: UIPlay > UIPlayResult_2", play.Do("screen"));
			});
		}

		/// <summary>
		/// When the server closes her battle connection the login screen shows the re-enter wait
		/// panel, and signing in brings the match back. It closes as a pawn attacks, before the
		/// card of the pawn it takes comes back, so that card is left as the cut found it.
		/// </summary>
		[Fact]
		public void AClosedBattleConnectionLeadsToTheLoginAndBackToTheMatch()
		{
			LeaveAndComeBack((server, play) =>
			{
				play.PlayTurns(() => Enumerable.Range(0, 4).Any(i => BasePlayScene.Instance.GetPlayerBySlot(i).ListPawn.Any(x => x.State == Pawn.eState.Attack)));
				lock (server.State.Lock)
					server.State.Find(0, "alice").Match.Session.Close();
				play.Screen("Login/goReEnterWaitPanel [UIPanel]");
				Assert.Contains("GameServerProxy lost its connection during a match", play.Output);
				play.Do("click UILogin.OnBtnNext");
			}, play => { });
		}
	}
}
