/*
 * Plays a new account's first tutorial match end to end against a local server. The script signs
 * in as "zoe", clicks through the tutorial prompts, rolls the dice, moves one pawn home, then
 * passes the result and reward dialogs back to the lobby. Each Play.Do call runs its scripted
 * commands in order, with fixed waits between them. A "screen" command at the end gives a dump
 * that the assertions search for object paths, sprites and labels.
 */
using Server;
using Xunit;

namespace DiceClient.Tests
{
	public class TutorialTests
	{
		[Fact]
		public void ANewAccountPlaysTheFirstTutorialMatchBackToTheLobby()
		{
			using (GameServer.Start())
			using (Play play = Play.SignIn("zoe"))
			{
				play.WaitFor("Scene Play");
				// This blocks until the welcome label shows up in the screen dump.
				play.WaitFor("[label \"Welcome! Let us learn how to play.\"]", "screen");
				string screen = play.Do("click UIPlay.OnBtnNextTutorial", "wait 5", "screen");
				Assert.Contains("UIPlayerInfo1/lUIPawn0/spIcon [sprite \"icon_cha03\"]", screen);

				play.Do("click UIPlay.OnBtnNextTutorial", "wait 0.5", "click UIPlay.OnBtnNextTutorial", "wait 2.5",
					"click UIPlay.OnBtnNextTutorial", "wait 5.5", "click UIPlay.OnBtnNextTutorial", "wait 0.5",
					"click UIPlay.OnBtnNextTutorial", "wait 0.5", "click UIRollTheDicePanel.OnBtnRoll", "wait 2",
					"click UIPlay.OnBtnNextTutorial", "wait 0.5");
				screen = play.Do("click UIPawnCard.OnBtnPawn", "wait 0.5", "screen");
				// The scripted roll shows 3 and 5, so Node3 and Node5 flash as the squares the
				// pawn can reach.
				Assert.Contains("diceInfo/spDices0 [sprite \"dacemark_3\"]", screen);
				Assert.Contains("diceInfo/spDices1 [sprite \"dacemark_5\"]", screen);
				Assert.Contains("Nodes/Node3/NodeNumber(Clone) [tk2dSprite, Flash]", screen);
				Assert.Contains("Nodes/Node5/NodeNumber(Clone) [tk2dSprite, Flash]", screen);
				Assert.Contains("panelTip/lbMsg [label \"Roll the dice to move.\"]", screen);

				// The pawn goes to Node5, then after a roll to Node20, then after another roll to
				// Node0, where it is marked complete.
				screen = play.Do("click UIPanelTip.OnBtnOk", "wait 0.5", "click UIPlay.OnBtnNextTutorial", "wait 0.5",
					"tap Node5", "wait 3", "click UIRollTheDicePanel.OnBtnRoll", "wait 1.5", "tap Pawn0", "wait 0.5",
					"tap Node20", "wait 2.5", "click UIRollTheDicePanel.OnBtnRoll", "wait 1.5", "tap Pawn0", "wait 0.5",
					"tap Node0", "wait 4", "screen");
				Assert.Contains("UIPlayerInfo1/lUIPawn0/spComplete [sprite \"pawn_complete\"]", screen);
				Assert.Contains("[label \"Your pawn is home! Bring the others home the same way.\"]", screen);

				play.Do("click UIPlay.OnBtnNextTutorial");
				play.WaitFor("dialogs: UIPlay > UIPlayResult_2", "screen");
				// The touch blocker (a blank object on the screen) stands over the result until the reward shows.
				UIPlayResult_2 result = UIMgr.Instance.GetCurrentUI<UIPlayResult_2>();
				Assert.True(result.goTutorialTouch.activeSelf);
				screen = play.Do("click UIPlayResult_2.BtnToReward", "screen");
				Assert.False(result.goTutorialTouch.activeSelf);
				// The reward shows 100 gold and 20 money.
				Assert.Contains("uiResultReward/lbGold [label \"100\"]", screen);
				Assert.Contains("uiResultReward/lbMoney [label \"20\"]", screen);

				play.Do("click UIPlayResult_2.BtnToWaitRoom");
				play.WaitFor("Scene Lobby");
				// Returning to the lobby advances MainTutorial from FirstPlayTutorial to
				// FirstPlayTutorial_End.
				Assert.Equal(GameMgr.eMainTutorial.FirstPlayTutorial_End, GameMgr.Instance.MainTutorial);
			}
		}
	}
}
