/*
 * Drives the client's sign-in along each entry path and checks where it lands: a typed id against
 * a locally started GameServer, an empty id, stand-alone mode, publisher SDK sign-ins, and no
 * server at all. Each test nests a Play session inside the server so both are disposed when the
 * test ends, and it reads the Play output log, a screen dump and the shared GameMgr.Instance
 * state.
 */
using Server;
using Xunit;

namespace DiceClient.Tests
{
	public class LoginTests
	{
		/// <summary>
		/// Doubled braces become literal braces, so the result is a JSON object, and {0} and {1}
		/// are inserted unquoted, so "true" becomes a JSON boolean; string.Format(Publisher, 0,
		/// "true") gives {"publisher": 0, "standAlone": true, ...}.
		/// </summary>
		const string Publisher = "{{\"publisher\": {0}, \"standAlone\": {1}, \"loginServerIP\": \"127.0.0.1\", \"loginServerPort\": 17100}}";

		[Fact]
		public void AKnownTypedIdReachesTheLobby()
		{
			// The nested using disposes the Play session before the server it talks to.
			using (GameServer.Start())
			using (Play play = Play.SignIn("alice"))
			{
				play.WaitFor("Scene Lobby");
				Assert.Contains("World server: MSG_WS_USERINFO", play.Output);
				Assert.Equal("Alice", GameMgr.Instance.MyInfo.Name);
				Assert.Equal(1001, GameMgr.Instance.MyInfo.UID);
			}
		}

		[Fact]
		public void ANewTypedIdStartsTheFirstTutorialMatch()
		{
			using (GameServer.Start())
			using (Play play = Play.SignIn("zoe"))
			{
				play.WaitFor("Scene Play");
				Assert.Equal(GameMgr.eMainTutorial.FirstPlayTutorial, GameMgr.Instance.MainTutorial);
			}
		}

		[Fact]
		public void AnEmptyIdShowsTheNeedIdPopup()
		{
			using (GameServer.Start())
			using (Play play = Play.SignIn(null))
			{
				string screen = play.Do("click UILogin.OnBtnNext", "screen");

				Assert.Contains("/UIPopup/lbMsg [label \"Please enter your user id.\"]", screen);
				// The popup must appear before any MSG_LS_AUTH request is sent.
				Assert.DoesNotContain("login: MSG_LS_AUTH", play.Output);
			}
		}

		[Fact]
		public void StandAloneReachesTheLobbyWithoutAServer()
		{
			// No GameServer is started here, so reaching the lobby shows that stand-alone mode
			// needs no server.
			using (Play play = Play.SignIn(null, string.Format(Publisher, 0, "true")))
			{
				Assert.Contains("/Login/ipUserID [input \"LocalVersionUser\"]", play.Do("screen"));
				play.Do("click UILogin.OnBtnNext");
				play.WaitFor("Scene Lobby");
				Assert.Equal(123456789, GameMgr.Instance.MyInfo.UID);
			}
		}

		[Theory]
		[InlineData(3, "qs-carol", (EChannel)7)]
		[InlineData(1, "qq-erin", EChannel.QQHALL)]
		[InlineData(2, "gp-dave", EChannel.GooglePlay)]
		public void ASignInSdkLogsInThroughTheLoginServer(int publisher, string pID, EChannel platform)
		{
			using (GameServer.Start())
			using (Play play = Play.SignIn(null, string.Format(Publisher, publisher, "false")))
			{
				play.WaitFor("Scene Play");
				Assert.Equal(pID, GameMgr.Instance.PID);
				Assert.Equal(platform, GameMgr.Instance.Platform);
			}
		}

		[Fact]
		public void AnUnreachableLoginServerIsShown()
		{
			// With no GameServer started, the connection to the login server fails.
			using (Play play = Play.SignIn("alice"))
			{
				Assert.Contains("[label \"The server cannot be reached.\"]", play.Do("screen"));
			}
		}
	}
}
