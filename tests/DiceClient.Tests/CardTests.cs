using System.Collections.Generic;
using System.Linq;
using Server;
using Xunit;

namespace DiceClient.Tests
{
	/// <summary>
	/// Chance cards in single play of erin against one bot, the match's state set as in
	/// SkillTests: the only card the table deals, where the box goes, the cards a seat holds and
	/// the throws.
	/// </summary>
	public class CardTests
	{
		static readonly int[] Idle = Enumerable.Repeat(-1, 6).ToArray();

		/// <summary>The user is asked (a popup) whether to use a kept card.</summary>
		static bool Asked()
		{
			return UnityEngine.Object.FindObjectsOfType<UIPopup>().Any(x => x.gameObject.activeInHierarchy && x.lbMsg.text == "Use your kept card?");
		}

		/// <summary>
		/// The before-move card that the user holds (Double Dice) is offered at the
		/// user's turn and taken; the throw that follows is a double.
		/// </summary>
		[Fact]
		public void ABeforeMoveCardIsOfferedTakenAndDoublesTheThrow()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = SkillTests.Start(server, config, new[] { 14 }, new[] { 3 }, Idle, match => match.Me.Before = 1, x => x.Index == 1))
			{
				UIPlay ui = BasePlayScene.Instance.GetUIPlay();
				SkillTests.Until(() => ui.uiChanceCardPanel.btnOk.gameObject.activeInHierarchy);
				Assert.Equal("Double Dice", ui.uiChanceCardPanel.cards[0].lbName.text);
				play.Do("click UIChanceCardPanel.OnBtnOk");
				play.PlayTurns(() => SkillTests.Seat(0).DoubleDice);
				SkillTests.Until(() => ui.diceInfo.spDices.Take(2).All(x => x.gameObject.activeInHierarchy && x.spriteName == "dacemark_3"));
			}
		}

		/// <summary>
		/// Evade drawn from a box fills its keep slot; when the bot's pawn lands on the user's,
		/// the user is asked to use it and lets her timer run out: auto says yes, the pawn stays
		/// and the slot empties.
		/// </summary>
		[Fact]
		public void AKeptEvadeSavesThePawnFromCapture()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = SkillTests.Start(server, config, new[] { 14 }, new[] { 2, -1 }, Idle, match => match.BoxNodes.Enqueue(2), x => x.Type == ChanceCardTable.eType.Evade))
			{
				UIPlayerInfo me = BasePlayScene.Instance.GetUIPlay().uiPlayersInfo[0];
				play.PlayTurns(() => BasePlayScene.Instance.GetUIPlay().uiChanceCardPanel.btnOk.gameObject.activeInHierarchy);
				lock (server.State.Lock)
				{
					Queue<int> bot = BattleService.Of(1005).Seats[1].Throws;
					bot.Clear();
					bot.Enqueue(2);
					bot.Enqueue(-1);
				}
				play.PlayTurns(() => me.spKeepCard[1].gameObject.activeSelf);
				play.PlayTurns(Asked);
				SkillTests.Until(() => !me.spKeepCard[1].gameObject.activeSelf && !Asked());
				Assert.True(SkillTests.Seat(0).IsAuto);
				Assert.True(SkillTests.Seat(0).GetPawn(0).IsOnBoard());
			}
		}

		/// <summary>
		/// A kept Big Win (the table deals only the Fine until the box stands): the Fine that the
		/// user draws pays the user double once the user says yes, and the panel shows the big win;
		/// the coin labels count what each player paid or got.
		/// </summary>
		[Fact]
		public void AKeptBigWinDoublesTheFinesMoney()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			{
				ChanceCardTable.Base.Param bigWin = server.State.Tables.ChanceCardData.FindBase(3);
				using (Play play = SkillTests.Start(server, config, new[] { 14 }, new[] { 2, -1 }, Idle, match =>
				{
					match.BoxNodes.Enqueue(2);
					match.Me.Kept[0] = bigWin.Index;
				}, x => x.Type == ChanceCardTable.eType.Fine))
				{
					long mine = SkillTests.Seat(0).Info.coin, theirs = SkillTests.Seat(1).Info.coin;
					play.WaitFor("box 2;");
					lock (server.State.Lock)
						server.State.Tables.ChanceCardData.Bases.Add(bigWin);
					play.PlayTurns(Asked);
					play.Do("click UIPopup.OnBtnOk");
					SkillTests.Until(() => SkillTests.Seat(0).GetUIPlayerInfo().lbStatus.text == "Big win!");
					lock (server.State.Lock)
						Assert.Equal(40, BattleService.Of(1005).Me.Coin);
					SkillTests.Until(() => SkillTests.Seat(0).GetUIPlayerInfo().lbCoin.text == string.Format("{0:N0}", mine + 40) && SkillTests.Seat(1).GetUIPlayerInfo().lbCoin.text == string.Format("{0:N0}", theirs - 20));
				}
			}
		}

		/// <summary>
		/// Stealth drawn by the bot hides the bot's pawn; the user's Vision shows it again.
		/// </summary>
		[Fact]
		public void AHiddenPawnIsShownByVision()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = SkillTests.Start(server, config, new[] { 8 }, new[] { 3, 3, 1, 2 }, new[] { 4, -1 }, match => match.BoxNodes.Enqueue(4), x => x.Type == ChanceCardTable.eType.Stealth))
			{
				play.PlayTurns(() => SkillTests.CanUse(0));
				Pawn hidden = SkillTests.Seat(1).GetPawn(0);
				Assert.True(hidden.Stealth);
				SkillTests.UseSkill(0, null);
				SkillTests.Until(() => !hidden.Stealth);
			}
		}
	}
}
