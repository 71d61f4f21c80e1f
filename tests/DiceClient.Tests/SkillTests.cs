using System;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

namespace DiceClient.Tests
{
	/// <summary>
	/// Skills in single play of erin against one bot. Each test sets the match's state: the deck,
	/// the throws of both seats, no chance boxes and mana that a pawn fills at its first move; so
	/// the board is known when a skill is used, whichever seat begins.
	/// </summary>
	public class SkillTests
	{
		/// <summary>
		/// Starts the match: the first characters of the deck, which fill their mana at once and
		/// which the bot gets none of (its own charge nothing, so it uses no skill), the faces of
		/// the user's and the bot's throws, the match's state (set), the chance cards left in the
		/// table (none by default) and other changes of the tables.
		/// </summary>
		internal static Play Start(GameServer server, string config, int[] deck, int[] mine, int[] bot, Action<Match> set = null, Predicate<ChanceCardTable.Base.Param> cards = null, Action<GameData> tables = null)
		{
			lock (server.State.Lock)
			{
				Array.Copy(deck, server.State.Find(0, "erin").Decks[0].characterIDs, deck.Length);
				foreach (CharacterTable.Base.Param character in server.State.Tables.CharData.Bases)
				{
					character.Show = Array.IndexOf(deck, character.Index) < 0;
					server.State.Tables.CharData.FindStatus(character.Index).CharacterManaCharge = character.Show ? 0f : 10f;
				}
				server.State.Tables.ChanceCardData.Bases.RemoveAll(x => cards == null || !cards(x));
				tables?.Invoke(server.State.Tables);
			}
			Play play = Play.Lobby("erin", config);
			MonoSingleton<GameMgr>.Instance.SetPlayerNum(2);
			play.Do("click UILobby.OnBtnSinglePlay");
			play.WaitFor("Scene Play");
			lock (server.State.Lock)
			{
				Match match = BattleService.Of(1005);
				Array.ForEach(mine, match.Me.Throws.Enqueue);
				Array.ForEach(bot, match.Seats[1].Throws.Enqueue);
				set?.Invoke(match);
			}
			play.Screen("uiOrdering/btnCards1 [button]");
			play.Do("click UIOrderingCards.OnBtnCard 1");
			return play;
		}

		/// <summary>The user (slot 0) or the bot (slot 1) in the client.</summary>
		internal static Player Seat(int slot)
		{
			return BasePlayScene.Instance.GetPlayerBySlot(slot);
		}

		/// <summary>Runs frames until the condition holds, for half a minute at most.</summary>
		internal static void Until(Func<bool> done, string what = null)
		{
			for (int i = 0; i < 15000 && !done(); i++)
			{
				Runtime.RunFrame();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), what);
		}

		/// <summary>The user waits to roll.</summary>
		internal static bool WaitsToRoll()
		{
			UIRollTheDicePanel panel = BasePlayScene.Instance.GetUIPlay().uiRollTheDicePanel;
			return panel.btnRoll.gameObject.activeInHierarchy && panel.btnRoll.isEnabled;
		}

		/// <summary>The user waits to roll and the pawn's skill can be used.</summary>
		internal static bool CanUse(int pawn)
		{
			return WaitsToRoll() && BasePlayScene.Instance.GetUIPlay().uiPlayersInfo[0].lUIPawn[pawn].uiSkill.btnSkillOn.isEnabled;
		}

		/// <summary>The pawn's skill, as a person uses it: its card's skill, Use, then a tap on the target.</summary>
		internal static void UseSkill(int pawn, Pawn target)
		{
			UIPlay ui = BasePlayScene.Instance.GetUIPlay();
			ui.uiPlayersInfo[0].lUIPawn[pawn].uiSkill.OnBtnSkill();
			ui.uiSkillInfo.OnBtnUse();
			Runtime.RunFrame();
			if (target != null)
				Input.Tap(target.gameObject);
		}

		/// <summary>
		/// The user throws if she is to, picks the pawn's card and taps the node (the first marked
		/// one by default); returns once the pawn has moved.
		/// </summary>
		internal static void Move(int pawn, int node = -1)
		{
			UIPlay ui = BasePlayScene.Instance.GetUIPlay();
			UIPlayerInfo.UIPawnCard card = ui.uiPlayersInfo[0].lUIPawn[pawn];
			Until(() =>
			{
				if (ui.uiRollTheDicePanel.btnRoll.gameObject.activeInHierarchy)
					ui.uiRollTheDicePanel.OnBtnRoll();
				return card.spArrow.gameObject.activeSelf;
			});
			card.OnBtnPawn();
			Func<Node, bool> marked = x => x.transform.Find("NodeNumber(Clone)").gameObject.activeSelf;
			Input.Tap((node == -1 ? Board.Instance.Nodes.First(marked) : Board.Instance.GetNodeById(node)).gameObject);
			Until(() => !card.spArrow.gameObject.activeSelf);
		}

		/// <summary>
		/// The user's Kangaroo leaps onto the bot's pawn, which goes home.
		/// </summary>
		[Fact]
		public void ASkillUsedOnAPawnShowsItsEffectOnTheBoard()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Start(server, config, new[] { 17 }, new[] { 3, 3, 1, 2 }, new[] { 5, -1 }))
			{
				play.PlayTurns(() => CanUse(0));
				Pawn target = Seat(1).GetPawn(0);
				Assert.Equal(5, target.GetCurNodeId());
				UseSkill(0, target);
				Until(() => !target.IsOnBoard() && Seat(0).GetPawn(0).GetCurNodeId() == 5 && BasePlayScene.Instance.UsingSkillPlayer == null);
			}
		}

		/// <summary>
		/// Each skill's path: the throws build the board it needs (the user moves the first pawn
		/// that can, or the pawns of the moves list, of which the last uses the skill), then the
		/// skill shows its effect.
		/// </summary>
		[Theory]
		[MemberData(nameof(Skills))]
		public void EachSkillShowsItsEffect(string effect, int character, int[] mine, int[] bot, int[] moves, Func<Pawn> target, Func<bool> done)
		{
			string config;
			int pawn = moves == null ? 0 : moves.Last();
			using (GameServer server = Play.Server(out config))
			using (Play play = Start(server, config, pawn == 0 ? new[] { character } : new[] { 3, character }, mine, bot))
			{
				foreach (int moved in moves ?? new int[0])
					Move(moved);
				play.PlayTurns(() => CanUse(pawn));
				UseSkill(pawn, target?.Invoke());
				Until(done, effect);
			}
		}

		public static TheoryData<string, int, int[], int[], int[], Func<Pawn>, Func<bool>> Skills = new TheoryData<string, int, int[], int[], int[], Func<Pawn>, Func<bool>>
		{
			{ "the bot's stack of two splits where it stands", 14, new[] { 3, 3, 1, 2 }, new[] { 5, 5, -1, -1, -1, -1 }, null, () => Seat(1).GetPawn(0),
				() => Seat(1).GetPawn(1).CombineState == Pawn.eCombineState.None && Seat(1).GetPawn(1).MyCarriage.OriginMainPawn == Seat(1).GetPawn(1) && Seat(1).GetPawn(1).GetCurNodeId() == 1 },
			{ "the pawn behind joins the one ahead on its line", 15, new[] { 2, 2, 1, 1 }, new[] { -1, -1, -1, -1, -1, -1 }, new[] { 0, 0, 1, 1 }, () => Seat(0).GetPawn(0),
				() => Seat(0).GetPawn(1).CombineState == Pawn.eCombineState.Child && Seat(0).GetPawn(0).CombineState == Pawn.eCombineState.Parent && Seat(0).GetPawn(0).GetCurNodeId() == 4 },
			{ "a waiting pawn is called onto the pawn", 2, new[] { 2, 2 }, new[] { -1, -1, -1, -1, -1, -1 }, null, null,
				() => Seat(0).GetPawn(1).CombineState == Pawn.eCombineState.Child && Seat(0).GetPawn(0).MyCarriage.GetPawnCount() == 2 },
			{ "the pawn is shielded", 16, new[] { 2, 2 }, new[] { -1, -1, -1, -1, -1, -1 }, null, null,
				() => Seat(0).GetPawn(0).IsInvincible() },
			{ "the bot's pawn ahead on the line goes home", 18, new[] { 1, 1, -1, 1 }, new[] { 4, -1 }, null, null,
				() => !Seat(1).GetPawn(0).IsOnBoard() && BasePlayScene.Instance.UsingSkillPlayer == null },
		};

		/// <summary>
		/// The Line Up pawn rides in the stack of her first pawn, and no other pawn of hers is on
		/// the board: its own stack is no pawn to line up with, so its skill is not offered.
		/// </summary>
		[Fact]
		public void LineUpIsNotOfferedForThePawnsOwnStack()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Start(server, config, new[] { 3, 15 }, new[] { 2, 2, 1, 3 }, new[] { -1, -1, -1, -1, -1, -1 }))
			{
				foreach (int moved in new[] { 0, 1, 0, 0 })
					Move(moved);
				Pawn lineUp = Seat(0).GetPawn(1);
				Until(WaitsToRoll);
				Assert.Equal(Pawn.eCombineState.Child, lineUp.CombineState);
				Assert.True(Seat(0).Mana >= lineUp.SkillMana);
				Assert.False(lineUp.IsActivateSkill());
			}
		}

		/// <summary>
		/// Her Kangaroo stands on node 10 (the fork to 25 across the centre) and leaps onto the
		/// bot's pawn on node 22, which took her other pawn there: the Kangaroo now goes on by
		/// node 5's fork, so two pips take it across the centre to 27, the node the game marks,
		/// and the server takes that move.
		/// </summary>
		[Fact]
		public void AfterALeapOntoTheOtherDiagonalTheMarkedMoveIsTaken()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Start(server, config, new[] { 17, 3 }, new[] { 5, 5, 5, 2 }, new[] { -1, -1, -1, -1, -1, -1 }))
			{
				Match match = BattleService.Of(1005);
				Until(() => match.Wait == Match.eWait.Dice);
				lock (server.State.Lock)
				{
					// Whichever seat began, the bot's next turn (its last throw of three) takes her pawn on 22.
					match.Seats[1].Throws.Clear();
					Array.ForEach(new[] { -1, -1, -1, -1, 5, 2 }, match.Seats[1].Throws.Enqueue);
					Array.ForEach(new[] { 2, 1 }, match.Me.Throws.Enqueue);
				}
				Move(0, 5);
				Move(0, 10);
				Move(1, 5);
				Move(1, 22);
				Pawn bot = Seat(1).GetPawn(0);
				Until(() => bot.GetCurNodeId() == 22 && CanUse(0));
				UseSkill(0, bot);
				Until(() => Seat(0).GetPawn(0).GetCurNodeId() == 22 && BasePlayScene.Instance.UsingSkillPlayer == null);
				Move(0, 27);
				Until(() => Seat(0).GetPawn(0).GetCurNodeId() == 27);
			}
		}

		/// <summary>
		/// No shortcut lies ahead of the Burrow: the server's error, whose OK leads to the login
		/// screen; signing in again and single play (before the world server sends her back)
		/// take erin back to her match.
		/// </summary>
		[Fact]
		public void ARefusedSkillIsTheServersErrorAndSigningInLeadsBackToTheMatch()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Start(server, config, new[] { 12 }, new[] { 5, 5 }, new[] { -1, -1, -1, -1, -1, -1 }))
			{
				play.PlayTurns(() => CanUse(0));
				UseSkill(0, null);
				UIPopup popup = null;
				Until(() => (popup = UnityEngine.Object.FindObjectsOfType<UIPopup>().FirstOrDefault(x => x.gameObject.activeInHierarchy && x.lbMsg.text.Contains("ERR_BS_TARGET_BRANCH_NODE_ID"))) != null);
				popup.OnBtnOk();
				play.Do("type UILogin.ipUserID erin", "click UILogin.OnBtnNext");
				play.Screen("scene Lobby");
				play.Do("click UILobby.OnBtnSinglePlay");
				play.WaitFor("battle: MSG_BS_RE_ENTER_ROOM");
				play.Screen("uiRollTheDicePanel/btnRoll [button]\n");
			}
		}

		/// <summary>
		/// A bot's skill lands on the user: the bot's pawns are all Wasps, whose silence locks the
		/// user's skills; her pawns at the start take no mark until they set out.
		/// </summary>
		[Fact]
		public void AComputerPlayersSkillLandsOnTheUser()
		{
			string config;
			using (GameServer server = Play.Server(out config))
			using (Play play = Start(server, config, new[] { 16 }, Enumerable.Repeat(-1, 12).ToArray(), new[] { 3, -1 }, null, null, tables =>
			{
				CharacterTable.Base.Param wasp = tables.CharData.FindBase(19);
				tables.CharData.Bases.ForEach(x => x.Show = x == wasp);
				tables.CharData.Bases.AddRange(new[] { wasp, wasp, wasp });
				tables.CharData.FindStatus(wasp.Index).CharacterManaCharge = 10f;
			}))
			{
				Func<Pawn, bool> marked = x => x.transform.Find("Poison(Clone)")?.gameObject.activeSelf == true;
				play.PlayTurns(() => Seat(0).RemainNoUseSkill > 0);
				Assert.DoesNotContain(Seat(0).ListPawn, x => !x.IsOnBoard() && marked(x));
			}
		}
	}
}
