/*
 * Drives the lobby against a locally started GameServer, one scenario per test. Each test opens a
 * Play in the lobby for one account and sends it console-player commands: click, type, wait and
 * screen. It then checks two things: the screen text, where path lines carry widget text in
 * brackets and a final line lists the dialogs, and the account the server has stored. Until runs
 * engine frames while a client request is answered. Get reads an account under the server state's
 * lock. Some tests edit the loaded ServerSettings before starting the server to seed their case.
 */
using System;
using System.Linq;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

namespace DiceClient.Tests
{
	/// <summary>The lobby's screens and requests, one test each, through the game's own handlers.</summary>
	public class LobbyJobTests
	{
		/// <summary>Runs frames until done, for five seconds at most.</summary>
		static void Until(Func<bool> done)
		{
			// The condition is checked before each frame, so one already true runs no frame. After
			// 5000 passes, each with a 1 ms sleep (five seconds or more), the final Assert.True
			// fails the test while the condition is still false.
			for (int i = 0; i < 5000 && !done(); i++)
			{
				Runtime.RunFrame();
				Thread.Sleep(1);
			}
			Assert.True(done());
		}

		/// <summary>Reads the server's account of that id.</summary>
		static T Get<T>(GameServer server, string id, Func<Account, T> read)
		{
			// The account is found by platform 0 and the given id, and read runs while the lock is
			// held. An id the server does not hold passes null to read, which the lambdas in these
			// tests would dereference.
			lock (server.State.Lock)
				return read(server.State.Find(0, id));
		}

		static UIMgr UI
		{
			get { return UIMgr.Instance; }
		}

		[Fact]
		public void ANicknameIsTypedOrChosenFromSuggestions()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("dave"))
			{
				// Waits for the tutorial's nickname prompt to be on screen before the first Next
				// click, so the click reaches an open tutorial.
				play.WaitFor("[label \"Choose your nickname.\"]", "screen");
				play.Do("click UILobbyTutorial.OnBtnNext");
				play.WaitFor("lNickNameItem0/lbName", "screen");

				// The first register leaves the field empty, reached through the Type option of
				// OnBtnInsertName. The second types ABCDEFGHIJKLM, 13 letters, one over the 12 the
				// help message allows.
				string empty = play.Do("click UIInsertNickname.OnBtnInsertName Type", "click UIInsertNickNamePopup.OnBtnInsertNickNameRegister", "screen");
				string tooLong = play.Do("type UIInsertNickNamePopup.inputNickName ABCDEFGHIJKLM", "click UIInsertNickNamePopup.OnBtnInsertNickNameRegister", "screen");
				Assert.Contains("lbInsertNameHelpMsg [label \"Please enter a nickname.\"]", empty);
				Assert.Contains("lbInsertNameHelpMsg [label \"A nickname has at most 12 characters.\"]", tooLong);

				// The refreshed suggestions are not there at once, so Until keeps running frames
				// until a second row, lNickNameItem1, is active.
				play.Do("click UIInsertNickNamePopup.OnBtnClose", "wait 0.5", "click UIInsertNickname.OnRefresh");
				Until(() => Runtime.SceneObjects.Any(go => go.activeSelf && go.name == "lNickNameItem1"));
				// UINickNameItem#1 is the first active UINickNameItem, since the console player's
				// Find counts from 1. The screen printed right after the pick is kept to compare
				// with the name the server stores.
				string names = play.Do("click UINickNameItem#1.OnBtnClick", "screen");
				play.Do("click UIInsertNickname.OnRegister");
				// Registration counts as done only when both hold: the server account has reached
				// the InsertName tutorial step, and the lobby is the current dialog.
				Until(() => Get(server, "dave", a => a.Tutorial) == (int)GameMgr.eMainTutorial.InsertName && UI.GetCurrentUI<UILobby>() != null);

				string name = Get(server, "dave", a => a.Name);
				// The stored name must have been shown on a suggestion row, wrapped in [b] tags as
				// the label prints it.
				Assert.Contains("/lbName [label \"[b]" + name + "[/b]\"]", names);
				Assert.Contains("dialogs: UILobby\n", play.Do("screen"));
			}
		}

		[Fact]
		public void TheBoxTutorialOpensTheBoxAndGoesOnToTheNextMatch()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("carol"))
			{
				// Nothing is clicked before this: carol's lobby opens straight into the box
				// tutorial, with the wooden box in slot 0 already shown ready.
				play.WaitFor("Comment [label \"A box takes time to open; speed it up with diamonds.\"]", "screen");
				Assert.Contains("lbSlots0 [label \"Wooden Box - Ready to open\"]", play.Output);

				play.Do("click UILobbyTutorial.OnBtnNext", "click UILobbyTutorial.OnBtnNext", "click UILobbyTutorial.OnBtnNext");
				Until(() => UI.GetCurrentUI<UIBoxOpen>() != null);
				Assert.Contains("UIBoxOpen/lbTitle [label \"[b]Wooden Box[/b]\"]", play.Do("screen"));
				// Opening took the box out of carol's server account, which holds none afterwards.
				Assert.Equal(0, Get(server, "carol", a => a.Boxes.Count));

				// Three more Next clicks end the tutorial; the Play scene loads and the server
				// records OpenBox_End.
				play.Do("click UILobbyTutorial.OnBtnNext", "click UILobbyTutorial.OnBtnNext", "click UILobbyTutorial.OnBtnNext");
				play.WaitFor("Scene Play");
				Assert.Equal((int)GameMgr.eMainTutorial.OpenBox_End, Get(server, "carol", a => a.Tutorial));
			}
		}

		[Fact]
		public void TheTeamScreenPutsACharacterDiceAndStandInTheDeck()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				// Opening and closing the team manager, then waiting a second, must leave only
				// UILobby on the dialog stack.
				Assert.Contains("dialogs: UILobby\n", play.Do("click UILobby.OnBtnuiTeamMgrDlgOpen", "click UITeamMgr.OnBtnClose", "wait 1", "screen"));
				string team = play.Do("click UILobby.OnBtnuiTeamMgrDlgOpen", "click UITeamMgr.OnBtnMoreInfo", "screen");
				Assert.Contains("tgChara [toggle on]", team);
				Assert.Contains("UIStatusItem_Team_All(Clone)/lbName [label \"Auto charging\"]", team);
				// Held cards come before locked ones: the Rabbit label must print ahead of the
				// Kangaroo label.
				Assert.True(team.IndexOf("[b]Rabbit[/b]") < team.IndexOf("[b]Kangaroo[/b]"), "cards held come before cards locked");

				// The true argument is converted to bool by the console player. The first listed
				// card is selected, used and dropped on the second equipped slot. The world
				// server's deck message is awaited before the dice edit begins, so the three deck
				// edits reach the server one after another.
				play.Do("click UITeamMgr.OnBtnReturn true", "click UICardItem#1.OnBtnClick", "click UICardItem#1.OnBtnUse", "click UIEquipCardItem#2.OnBtnClick");
				play.WaitFor("World server: MSG_WS_DECK_SET_CHARACTER");
				play.Do("click UITeamMgr.OnDiceTap", "click UICardItem#1.OnBtnClick", "click UICardItem#1.OnBtnUse", "click UIEquipCardItem#4.OnBtnClick");
				play.WaitFor("World server: MSG_WS_DECK_SET_DICE");
				play.Do("click UITeamMgr.OnFootholdTap", "click UICardItem#1.OnBtnClick", "click UICardItem#1.OnBtnInfo", "click UIStandInfomation.OnBtnUse");
				play.WaitFor("World server: MSG_WS_DECK_SET_STAND");

				string deck = play.Do("wait 0.2", "screen");
				Assert.Contains("tgFoothold [toggle on]", deck);
				Assert.Contains("gridEquip/UIEquipCardItem(Clone)/lbName [label \"[b]Rabbit[/b]\"]", deck);
				Assert.Contains("gridEquip/UIEquipCardItem(Clone)/lbName [label \"[b]Stone Dice[/b]\"]", deck);
				// The server's first deck must hold these four character ids afterwards, with dice
				// id 2 and stand id 2.
				Assert.Equal(new[] { 3, 1, 7, 9 }, Get(server, "alice", a => a.Decks[0].characterIDs));
				Assert.Equal((2, 2), Get(server, "alice", a => (a.Decks[0].diceID, a.Decks[0].standID)));
			}
		}

		[Fact]
		public void CardDetailsLevelACardUpUntilGoldOrPiecesRunOut()
		{
			// Alice gets 60 gold and 158 experience before the server starts, so her account
			// begins the test with them.
			ServerSettings settings = ServerSettings.Load();
			Account alice = settings.Accounts.Find(a => a.PID == "alice");
			alice.Exp = 158;
			alice.Gold = 60;
			using (GameServer server = GameServer.Start(settings))
			using (Play play = Play.Lobby("alice"))
			{
				string fox = play.Do("click UILobby.OnBtnuiTeamMgrDlgOpen", "click UIEquipCardItem#1.OnBtnClick", "click UIEquipCardItem#1.OnBtnInfo", "wait 0.5", "screen");
				Assert.Contains("lbCardName [label \"Fox\"]", fox);
				Assert.Contains("UIFrontRoot/btnLevelup [button]", fox);

				play.Do("click UICardInfomation.OnLevelUp");
				Until(() => UI.GetCurrentUI<UIUserLevelUpWindow>() != null);
				string leveled = play.Do("screen");
				Assert.Contains("lbCardLevel [label \"[b]3[/b]\"]", leveled);
				Assert.Contains("lbSlider [label \"[b]2 / 10[/b]\"]", leveled);
				Assert.DoesNotContain("UIFrontRoot/btnLevelup [button]", leveled);
				Assert.Contains("UIUserLevelUpWindow/lbLevel [label \"[b]Lv.6[/b]\"]", leveled);
				// The 60 seeded gold drops to 10, so the Fox level-up cost 50. The Bear level-up
				// then fails on the 10 that remain.
				Assert.Equal(10, Get(server, "alice", a => a.Gold));
				Assert.Equal(6, Get(server, "alice", a => a.Level));

				play.Do("click UIUserLevelUpWindow.OnBtnClose", "click UICardInfomation.OnBtnNext", "wait 1");
				string bear = play.Do("click UICardInfomation.OnLevelUp", "screen");
				Assert.Contains("lbCardName [label \"Bear\"]", bear);
				Assert.Contains("PopupMessage [label \"Not enough gold\"]", bear);
				play.Do("click UICardInfomation.OnBtnPrev", "wait 1");
				Assert.Contains("lbCardName [label \"Fox\"]", play.Do("screen"));

				// A card she does not own shows no level badge.
				string mole = play.Do("click UICardInfomation.OnBtnClose", "wait 1", "click UICardItem#3.OnBtnClick", "click UICardItem#3.OnBtnInfo", "wait 0.5", "screen");
				Assert.Contains("lbCardName [label \"Mole\"]", mole);
				Assert.DoesNotContain("spLevelBG", mole);
			}
		}

		[Fact]
		public void MailIsReadAndItsItemsTakenOneByOneOrAll()
		{
			ServerSettings settings = ServerSettings.Load();
			// The added mail, idx 3, carries two Stone pieces (item 3002), so take-all has a
			// second mail to hand out.
			settings.Accounts.Find(a => a.PID == "alice").Mails.Add(new sMailInfo { idx = 3, item = new sItemInfo { id = 3002, cnt = 2 }, title = "Stone pieces" });
			using (GameServer server = GameServer.Start(settings))
			using (Play play = Play.Lobby("alice"))
			{
				// UIPostItem#2 is the second active post item; reading it must show the Fox pieces
				// mail once MSG_WS_MAIL_READ has gone out.
				play.Do("click UILobby.OnBtnPost", "click UIPostItem#2.OnBtnClick");
				play.WaitFor("World server: MSG_WS_MAIL_READ");
				Assert.Contains("selectedPost/lbTitle [label \"[b]Fox pieces[/b]\"]", play.Do("screen"));

				play.Do("click UIPostItem#1.OnBtnTake");
				Until(() => UI.GetCurrentUI<UIBoxOpen>() != null);
				Assert.Contains("UIBoxOpen/lbRewards [label \"Fox x5\"]", play.Do("screen"));
				// Taking the first mail's Fox x5 brings item 1003 to 11 on the server.
				Assert.Equal(11, Get(server, "alice", a => a.Items[1003]));

				play.Do("click UIBoxOpen.OnBtnClose", "click UIPostMgr.OnBtnGetAll");
				Until(() => UI.GetCurrentUI<UIBoxOpen>() != null);
				// Take-all hands out the two Stone pieces and 500 gold, which brings gold from
				// 5,000 to 5,500.
				Assert.Contains("UIBoxOpen/lbRewards [label \"Stone x2\nGold x500\"]", play.Do("screen"));
				string mail = play.Do("click UIBoxOpen.OnBtnClose", "wait 1", "screen");
				Assert.Contains("Lobby/lbGold [label \"[b]5,500[/b]\"", mail);
				Assert.DoesNotContain("grid/UIPostItem(Clone)(Clone)/spState [sprite \"mail_close\"]", mail);
				Assert.Contains("dialogs: UILobby > UIPostMgr\n", mail);
				Assert.Equal(5500, Get(server, "alice", a => a.Gold));

				// With nothing left to read or take, take all asks the server nothing.
				int asked = play.Output.Length;
				play.Do("click UIPostMgr.OnBtnGetAll", "wait 1");
				Assert.DoesNotContain("World server: MSG_WS_MAIL", play.Output.Substring(asked));
			}
		}

		[Fact]
		public void TheShopSellsGoldForDiamondsAndDiamondsOnlyWhenPaid()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				play.Do("click UILobby.OnBtnUIShopMgrDlgOpen", "click UIShopMgr.OnBtnGold", "click UIShopMgr.OnBtnBuy 0");
				play.WaitFor("World server: MSG_WS_SHOP_GOLD_BUY");
				string gold = play.Do("wait 1", "screen");
				// Gold pack 0 adds 1,000 gold (5,000 to 6,000) and takes 10 diamonds (210 to 200).
				Assert.Contains("UIShopMgr/lbGold [label \"[b]6,000[/b]\"]", gold);
				Assert.Contains("Lobby/lbDia [label \"[b]200[/b]\"", gold);

				Assert.Equal(6000, Get(server, "alice", a => a.Gold));
				// Typing Dia sets the btbState field by enum name before OnBtnShop reads it, and
				// the shop opens with its diamond tab on. While the store answers Unpaid, buying
				// pack 1 leaves diamonds at 200.
				string dia = play.Do("click UIShopMgr.OnBtnClose", "click UILobby.OnBtnuiTeamMgrDlgOpen",
					"type UIGoShopButton.btbState Dia", "click UIGoShopButton.OnBtnShop", "click UIShopMgr.OnBtnBuy 1", "wait 0.2", "screen");
				Assert.Contains("tgDia [toggle on]", dia);
				Assert.Contains("PopupMessage [label \"The purchase was not paid.\"]", dia);
				Assert.Equal(200, Get(server, "alice", a => a.FreeDia + a.CashDia));

				// With the store answering a receipt, the same pack 1 is paid and adds 550
				// diamonds, from 200 to 750.
				Billing.Store.Answer = "receipt";
				play.Do("click UIShopMgr.OnBtnBuy 1");
				Billing.Store.Answer = Billing.Store.Unpaid;
				play.WaitFor("Lobby/lbDia [label \"[b]750[/b]\"", "screen");
				Assert.Equal(750, Get(server, "alice", a => a.FreeDia + a.CashDia));
			}
		}

		[Fact]
		public void ABoxOpensForFreeWhenReadyOrForDiamondsWhileItWaits()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				string chest = play.Do("click UILobby.OnBtnChest", "click UIBoxMgr.OnBtnSlot 0", "screen");
				Assert.Contains("UIBoxOpenInfomation/lbBox [label \"Wooden Box - Ready to open\"]", chest);
				play.Do("click UIBoxOpenInfomation.OnOpenBox");
				Until(() => UI.GetCurrentUI<UIBoxOpen>() != null);
				Assert.Contains("UIBoxOpen/lbRewards [label \"Gold x20\n", play.Do("screen"));
				// The ready wooden box opens free, and its 20 gold takes alice from 5,000 to
				// 5,020.
				Assert.Equal(5020, Get(server, "alice", a => a.Gold));

				string back = play.Do("click UIBoxOpen.OnBtnClose", "wait 1", "screen");
				Assert.Contains("Lobby/lbGold [label \"[b]5,020[/b]\"", back);
				Assert.Contains("lbSlots0 [label \"Empty slot\"]", back);
				Assert.Contains("dialogs: UILobby > UIBoxMgr\n", back);

				play.Do("click UIBoxMgr.OnBtnSlot 1", "click UIBoxOpenInfomation.OnOpenBox");
				Until(() => UI.GetCurrentUI<UIBoxOpen>() != null);
				Assert.Contains("UIBoxOpen/lbTitle [label \"[b]Silver Box[/b]\"]", play.Do("screen"));
				// The silver box in slot 1 is still waiting, so opening it now costs 18 of the 210
				// diamonds.
				Assert.Equal(210 - 18, Get(server, "alice", a => a.FreeDia + a.CashDia));
			}
		}

		[Fact]
		public void AnAchievementShowsItsProgressAndIsClaimed()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				string missions = play.Do("click UILobby.OnBtnScore", "click UIScoreBox.OnBtnAchievement", "screen");
				Assert.Contains("UIScoreBox/lbGoal [label \"[b]0/20[/b]\"]", missions);
				Assert.Contains("lbDec [label \"[b]Win 1 match[/b]\"]", missions);
				// Progress 4/1 means the first step's goal is already passed, so the item can be
				// claimed.
				Assert.Contains("lbSlider [label \"[b]4/1[/b]\"]", missions);

				play.Do("click UIAchievementItem#1.OnBtnClick");
				play.WaitFor("World server: MSG_WS_ACHIEVEMENT_DO");
				string claimed = play.Do("screen");
				Assert.Contains("lbDec [label \"[b]Win 10 matches[/b]\"]", claimed);
				Assert.Contains("lbSlider [label \"[b]4/10[/b]\"]", claimed);
				Assert.Contains("UIMissionMgr/lbDia [label \"215\"]", claimed);
				// Claiming moves the achievement to step 2, whose goal is 10 wins, and shows 215
				// diamonds.
				Assert.Equal((2, 130), Get(server, "alice", a => (a.Achievements[0].step, a.Exp)));
			}
		}

		[Fact]
		public void AMatchIsAskedForAndTheBattleServerCalled()
		{
			using (GameServer server = GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				string start = play.Do("click UILobby.OnBtnNext", "screen");
				Assert.Contains("lUIEquipCard0/lbName [label \"[b]Fox[/b]\"]", start);
				Assert.Contains("dialogs: UILobby > UIGameStartMgr\n", start);
				play.Do("click UIGameStartMgr.OnBtnPrev");
				play.Screen("LobbyScene [LobbyScene, EffBlackHole]");

				string waiting = play.Do("click UILobby.OnBtnPlay", "wait 0.5", "screen");
				Assert.Contains("lbWait [label \"Looking for players... 0s\"]", waiting);
				play.Do("click UIWaitingGame.OnBtnClose");
				// Closing the wait makes the client send MSG_WS_BATTLE_EXIT, which must show up in
				// the output.
				play.WaitFor("World server: MSG_WS_BATTLE_EXIT");

				play.Do("click UILobby.OnBtnSinglePlay");
				// Single play signs in to the battle server as uID 1001, and then the Play scene
				// loads.
				play.WaitFor("battle: MSG_BS_AUTH uID=1001 -> 0");
				play.WaitFor("Scene Play");
			}
		}
	}
}
