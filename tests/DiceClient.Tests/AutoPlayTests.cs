using System;
using System.Text.RegularExpressions;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

namespace DiceClient.Tests
{
	public class AutoPlayTests
	{
		/// <summary>Runs frames until done, for 40000 frames at most.</summary>
		private static void Run(Func<bool> done)
		{
			for (int i = 0; i < 40000 && !done(); i++)
			{
				Runtime.RunFrame();
				if (i % 15 == 0)
					Thread.Sleep(1);
			}
			Assert.True(done());
		}

		/// <summary>Single play as alice from the lobby, to the turn-order cards.</summary>
		private static Play SinglePlay(string config)
		{
			Play play = Play.Lobby("alice", config);
			play.Do("click UILobby.OnBtnSinglePlay");
			play.WaitFor("Scene Play");
			play.Screen("uiOrdering/btnCards3 [button]");
			return play;
		}

		/// <summary>How many of the request alice sent, as the server's log has them.</summary>
		private static int Count(Play play, string request)
		{
			return Regex.Matches(play.Output, "battle: " + request + " uID=1001 ").Count;
		}

		/// <summary>
		/// Single play as alice, who does nothing after the turn-order card: her timer runs out,
		/// Auto shows and her turns are played for her (her throws and moves reach the server);
		/// switched off from her detail popup, her next throw waits for her until her timer runs
		/// out again, and the match is played to the result page.
		/// </summary>
		[Fact]
		public void AutoPlaysHerTurnsToTheResultAndSwitchedOffGivesHerTheTurn()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			{
				// No kept cards: their ask, unanswered while auto is off, would run her timer out to auto.
				lock (server.State.Lock)
					server.State.Tables.ChanceCardData.Bases.RemoveAll(x => x.Type == ChanceCardTable.eType.BigWin || x.Type == ChanceCardTable.eType.Evade);
				using Play play = SinglePlay(config);
				play.Do("click UIOrderingCards.OnBtnCard 1");
				Player alice = BasePlayScene.Instance.GetPlayerByIndex(0);
				UIPlay ui = BasePlayScene.Instance.GetUIPlay();
				Run(() => alice.IsAuto);
				Assert.Contains("labelAuto [label \"Auto\"]", play.Do("screen"));
				Run(() => !alice.IsMyTurn && Count(play, "MSG_BS_MOVE_CHARACTER") > 0);
				Assert.True(Count(play, "MSG_BS_DICE_NUMBER") > 0);

				ui.uiPlayersInfo[0].OnBtnPlayer();
				play.Do("click UIPlayerDetailInfo.OnBtnSetAuto");
				Assert.DoesNotContain("labelAuto", play.Do("screen"));
				int throws = Count(play, "MSG_BS_DICE_NUMBER");
				Run(() => alice.IsMyTurn && ui.uiRollTheDicePanel.btnRoll.gameObject.activeInHierarchy);
				play.Do("wait 5");
				Assert.True(ui.uiRollTheDicePanel.btnRoll.isEnabled);
				Assert.Equal(throws, Count(play, "MSG_BS_DICE_NUMBER"));
				// A dice-end ask for a slot that no player holds leaves the packets after it handled.
				Packet ask = new Packet();
				ask.Push((ushort)eNetMessageID.MSG_BS_ASK_DICE_END);
				ask.Push(new byte[] { 4 }, 1);
				ask.UpdateHeader();
				Assert.True(ServerProxyMgr.Instance.GameServerProxy.OnRecieve(ask.Data));
				Assert.True(ServerProxyMgr.Instance.GameServerProxy.OnRecieve(ask.Data));

				Run(() => UIMgr.Instance.GetCurrentUI<UIPlayResult_2>() != null);
				Assert.True(alice.IsAuto);
				Assert.True(Count(play, "MSG_BS_DICE_NUMBER") > throws);
			}
		}

		/// <summary>
		/// The advisor on alice's deck (Fox: double, Bear: back-do, Bull: push, Spider: net), her
		/// pawns and a bot's put on nodes before the first turn: the double is advised 5 to 8 steps
		/// from the goal, not 3 or 9; push and net are not advised with no opponent near the goal,
		/// and take the one within 8 steps as their target; back-do is advised on node 1 and leaves
		/// no target.
		/// </summary>
		[Fact]
		public void TheAdvisorGivesSkillsAndTargets()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = SinglePlay(config))
			{
				Player alice = BasePlayScene.Instance.GetPlayerByIndex(0);
				Pawn near = BasePlayScene.Instance.GetPlayerByIndex(1).GetPawn(0);
				int[] nodes = { 17, 1, 3, 3 };
				for (int i = 0; i < nodes.Length; i++)
				{
					alice.GetPawn(i).SetPositionData(nodes[i]);
					alice.GetPawn(i).Active(true);
				}
				Assert.False(alice.GetPawn(0).CheckAutoSkill());
				Assert.False(alice.GetPawn(2).CheckAutoSkill());
				Assert.Null(alice.AutoSkillTargetPawn);
				Assert.False(alice.GetPawn(3).CheckAutoSkill());

				alice.GetPawn(0).SetPositionData(15);
				Assert.True(alice.GetPawn(0).CheckAutoSkill());
				alice.GetPawn(0).SetPositionData(2);
				Assert.False(alice.GetPawn(0).CheckAutoSkill());

				near.SetPositionData(17);
				near.Active(true);
				Assert.True(alice.GetPawn(2).CheckAutoSkill());
				Assert.Same(near, alice.AutoSkillTargetPawn);
				alice.AutoSkillTargetPawn = null;
				Assert.True(alice.GetPawn(3).CheckAutoSkill());
				Assert.Same(near, alice.AutoSkillTargetPawn);

				alice.AutoSkillTargetPlayerSlot = -1;
				Assert.True(alice.GetPawn(1).CheckAutoSkill());
				Assert.Equal(-1, alice.AutoSkillTargetPlayerSlot);
			}
		}
	}
}
