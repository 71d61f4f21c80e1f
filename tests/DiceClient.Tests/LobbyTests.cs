/*
 * Checks what the lobby shows and how its dialogs, options and logout behave. Each test starts a
 * Play signed in to one account and matches lines of the printed screen. Every test but the
 * options one also starts a GameServer. The screen lines follow the console player's format: an
 * object's path, then its components or widget text in brackets. A last dialogs line lists the
 * open dialogs joined by " > ".
 */
using System.Linq;
using Server;
using Xunit;

namespace DiceClient.Tests
{
	public class LobbyTests
	{
		/// <summary>
		/// Client settings with standAlone set. Only OptionsAreKeptAfterARestart uses them; it
		/// passes no account id and starts no GameServer.
		/// </summary>
		const string StandAlone = "{\"publisher\": 0, \"standAlone\": true, \"loginServerIP\": \"127.0.0.1\", \"loginServerPort\": 17100, \"language\": \"English\"}";

		[Fact]
		public void TheLobbyShowsTheAccountItsPawnsAndBadges()
		{
			using (GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				string screen = play.Do("screen");

				Assert.Contains("uiUserInfo/lbName [label \"[b]Alice[/b]\"]", screen);
				Assert.Contains("uiUserInfo/lbLevel [label \"[b]5[/b]\"]", screen);
				Assert.Contains("Lobby/lbGold [label \"[b]5,000[/b]\"", screen);
				Assert.Contains("Lobby/lbDia [label \"[b]210[/b]\"", screen);
				Assert.Contains("Lobby/lbMoney [label \"[b]3,000[/b]\"]", screen);
				// Exactly four Pawn lines must show. They are matched by how the line starts, so
				// other components after Pawn do not matter.
				Assert.Equal(4, screen.Split('\n').Count(l => l.StartsWith("LobbyScene/Pawn(Clone) [Pawn")));
				Assert.Contains("gdBox/lbCount [label \"[b]1[/b]\"]", screen);
				Assert.Contains("gdPost/lbCount [label \"[b]2[/b]\"]", screen);
				Assert.Contains("gdAchieve/lbCount [label \"[b]2[/b]\"]", screen);
				Assert.Contains("dialogs: UILobby", screen);
			}
		}

		/// <summary>
		/// A deck character that the client's table lacks: the pawns before it load and stand on
		/// the map, and the lobby's refreshes find the slots left empty.
		/// </summary>
		[Fact]
		public void ADeckCharacterWithNoTableEntryLeavesItsSlotEmpty()
		{
			ServerSettings settings = ServerSettings.Load();
			// Index 2 is the deck's third character id; 99 is the id the client's table lacks.
			settings.Accounts.Find(a => a.PID == "alice").Decks[0].characterIDs[2] = 99;
			using (GameServer.Start(settings))
			using (Play play = Play.Lobby("alice"))
			{
				string screen = play.Do("click UILobby.OnBtnPost", "click UIPostMgr.OnBtnClose", "wait 1", "screen");
				// The pawns are counted after mail is opened, closed and a second waited, so a
				// lobby refresh has run too. Runtime.Errors must still be empty.
				Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith("LobbyScene/Pawn(Clone) [Pawn")));
				Assert.Empty(UnityEngine.Runtime.Errors);
			}
		}

		[Fact]
		public void ARisenArenaIsAnnouncedWithTheArenaList()
		{
			using (GameServer.Start())
			using (Play play = Play.Lobby("bob"))
			{
				play.WaitFor("dialogs: UILobby > UIArenaInfo", "screen");
				string screen = play.Do("screen");

				Assert.Contains("[label \"Arena 2 up!\"]", screen);
				Assert.Contains("arenaItem/lbArena [label \"[b]Arena 2[/b]\"]", screen);
				Assert.Contains("lbName [label \"[b]Monkey[/b]\"]", screen);
				// The stored notice of 2 matches the Arena 2 announcement on screen.
				Assert.Equal(2, GameMgr.Instance.MyInfo.ChannelNotice);
			}
		}

		[Fact]
		public void OptionsAreKeptAfterARestart()
		{
			using (Play play = Play.Lobby(null, StandAlone))
			{
				// The type command sets a widget through its value property where it has one, so
				// each following handler reads the new slider or toggle value.
				play.Do("click UILobby.OnBtnUIOptionMgrDlgOpen",
					"type UIOptionMgr.sliderBG 0.3", "click UIOptionMgr.OnChangeBGSound",
					"type UIOptionMgr.sliderEffect 0.6", "click UIOptionMgr.OnChangeEffectSound",
					"type UIOptionMgr.tgQltHigh false", "type UIOptionMgr.tgQltLow true", "click UIOptionMgr.OnChangeQuality",
					"click UIOptionMgr.OnOpenLanguage", "click UILanguage.OnBtnKorean");
				// After the restart the login screen must come back and a Next click must reach
				// the lobby again before the options are read.
				play.Restart();
				play.WaitFor("DoLogin");
				play.Do("click UILogin.OnBtnNext");
				play.WaitFor("sound BGM_lobby (playing)", "screen");
				string screen = play.Do("click UILobby.OnBtnUIOptionMgrDlgOpen", "screen");

				Assert.Contains("sliderBG [slider 0.3]", screen);
				Assert.Contains("sliderEffect [slider 0.6]", screen);
				Assert.Contains("tgQltLow [toggle on]", screen);
				Assert.Contains("tgQltHigh [toggle off]", screen);
				// The label in Korean shows the language picked before the restart was kept.
				Assert.Contains("lbLanguage [label \"[b]언어[/b]\"]", screen);
				Assert.Equal(AppMgr.eQualityLevel.Low, AppMgr.Instance.QualityLevel);
			}
		}

		[Fact]
		public void EachOtherLobbyDialogOpensAndCloses()
		{
			using (GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				// Each pair gives a click handler and the dialog it opens. UILanguage needs the
				// option manager open first, and UIPopupMapDescription needs the arena dialog open
				// first.
				foreach (string[] dialog in new[] {
					new[] { "UILobby.OnBtnUserinfo", "UILobbyUserInfo" }, new[] { "UILobby.OnBtnUIRankMgrDlgOpen", "UIRankMgr" },
					new[] { "UILobby.OnBtnEventDlgOpen", "UILobbyEvent" }, new[] { "UILobby.OnBtnScore", "UIScoreBox" },
					new[] { "UILobby.OnBtnQQHall", "UIQQHallMgr" }, new[] { "UILobby.OnBtnBlueVip", "UIBlueVipMgr" },
					new[] { "UIOptionMgr.OnOpenLanguage", "UILanguage" }, new[] { "UIArenaInfo.OnBtnMapDescription", "UIPopupMapDescription" } })
				{
					if (dialog[1] == "UILanguage")
						play.Do("click UILobby.OnBtnUIOptionMgrDlgOpen");
					if (dialog[1] == "UIPopupMapDescription")
						play.Do("click UILobby.OnBtnArena");
					string opened = play.Do("click " + dialog[0], "screen");
					string closed = play.Do("click " + dialog[1] + ".OnBtnClose", "screen");

					Assert.Contains(" > " + dialog[1] + "\n", opened);
					// Matching the name followed by a line break checks that the dialog is no
					// longer the last entry of the dialogs line.
					Assert.DoesNotContain(dialog[1] + "\n", closed);
					play.Do("click " + (dialog[1] == "UILanguage" ? "UIOptionMgr" : "UIArenaInfo") + ".OnBtnClose");
				}
				Assert.EndsWith("dialogs: UILobby\n", play.Do("screen"));
			}
		}

		[Fact]
		public void LoggingOutOrGoingBackReturnsToTheLoginScreen()
		{
			using (GameServer.Start())
			using (Play play = Play.Lobby("alice"))
			{
				play.Do("click UILobby.OnBtnUIOptionMgrDlgOpen", "click UIOptionMgr.OnLogout");
				play.WaitFor("dialogs: UILogin", "screen");
				// Logging out must also drop the lobby server connection, not only show the login
				// dialog.
				Assert.False(ServerProxyMgr.Instance.LobbyServerProxy.IsConnected);

				play.Do("click UILogin.OnBtnNext");
				play.WaitFor("sound BGM_lobby (playing)", "screen");
				play.Do("click UILobby.OnBtnPrev");
				// Going back from the lobby loads the Login scene, and DoLogin must follow it in
				// the output.
				play.WaitFor("Scene Login\nDoLogin", "screen");
			}
		}
	}
}
