using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The connections to the login, world and battle servers. In stand-alone mode nothing is
	/// connected and the callers go on at once.
	/// </summary>
	public class ServerProxyMgr : MonoSingleton<ServerProxyMgr>
	{
		public enum eType
		{
			Login,
			Lobby,
			Game,
		}

		private const float PING_INTERVAL = 10f;

		private float lastPing;

		public LoginServerProxy LoginServerProxy { get; private set; }

		public LobbyServerProxy LobbyServerProxy { get; private set; }

		/// <summary>
		/// The battle server of the current match; a new one for each connection, at the address
		/// that the world server gave.
		/// </summary>
		public GameServerProxy GameServerProxy { get; private set; }

		private void Awake()
		{
			DontDestroyOnLoad();
			LoginServerProxy = new LoginServerProxy();
			LoginServerProxy.Host = MonoSingleton<AppMgr>.Instance.ConfigData.loginServerIP;
			LoginServerProxy.Port = MonoSingleton<AppMgr>.Instance.ConfigData.loginServerPort;
			LobbyServerProxy = new LobbyServerProxy();
			GameServerProxy = new GameServerProxy();
		}

		private ServerProxy GetProxy(eType type)
		{
			switch (type)
			{
			case eType.Login:
				return LoginServerProxy;
			case eType.Lobby:
				return LobbyServerProxy;
			}
			return GameServerProxy;
		}

		public void ConnectServer(eType type, CallBack onConnected, CallBack onFail = null)
		{
			if (type == eType.Game)
			{
				GameServerProxy.Disconnect();
				GameServerProxy = new GameServerProxy { Host = GameServerProxy.Host, Port = GameServerProxy.Port };
			}
			if (MonoSingleton<AppMgr>.Instance.ConfigData.standAlone || GetProxy(type).Connect())
			{
				if (onConnected != null)
					onConnected();
			}
			else if (onFail != null)
				onFail();
			else
				MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, NJGLocalization.Get("ui_server_connect_failed"), null, null);
		}

		public void DisconnectServer(eType type)
		{
			GetProxy(type).Disconnect();
		}

		public void GameServerLock()
		{
			GameServerProxy.Lock();
		}

		public void GameServerUnlock()
		{
			GameServerProxy.Unlock();
		}

		/// <summary>
		/// Leaves every server and goes back to the login screen.
		/// </summary>
		public static void EnterTitleScene()
		{
			Instance.DisconnectServer(eType.Login);
			Instance.DisconnectServer(eType.Lobby);
			Instance.DisconnectServer(eType.Game);
			MonoSingleton<UIMgr>.Instance.ChangeScene("Login", "Login", "Prefab/UI/Scene/Login/UILogin.prefab");
			// On top: its re-enter wait panel shows while GameMgr.ReEnterInGame is set.
			MonoSingleton<UIMgr>.Instance.GetCurrentUI<UILogin>().OnInit();
		}

		private void Update()
		{
			// A match whose battle connection is lost is entered again after the user signs in.
			if (GameServerProxy.Lost && FindObjectOfType<UIPlay>() != null)
			{
				Debug.LogWarning("GameServerProxy lost its connection during a match");
				MonoSingleton<GameMgr>.Instance.ReEnterInGame = true;
				EnterTitleScene();
			}
			bool ping = Time.unscaledTime - lastPing >= PING_INTERVAL;
			if (ping)
				lastPing = Time.unscaledTime;
			if (ping && GameServerProxy.IsConnected)
				MonoSingleton<UIMgr>.Instance.AppInfoDisplay.PingSent = Time.unscaledTime;
			foreach (eType type in new[] { eType.Login, eType.Lobby, eType.Game })
			{
				ServerProxy proxy = GetProxy(type);
				if (!proxy.IsConnected)
					continue;
				if (ping)
					proxy.ReqPing();
				proxy.Dispatch();
			}
		}
	}
}
