using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The world (lobby) server: the account's data and everything done in the lobby.
	/// </summary>
	public class LobbyServerProxy : ServerProxy
	{
		/// <summary>
		/// The key that the login server gave for this account.
		/// </summary>
		public int ServerKey { get; set; }

		private int serverDate;

		private bool changeScene;

		public void ReqWSAuth()
		{
			if (MonoSingleton<AppMgr>.Instance.ConfigData.standAlone)
			{
				MonoSingleton<UIMgr>.Instance.ChangeScene("Lobby", "Lobby", "Prefab/UI/Scene/Lobby/UILobby.prefab");
				return;
			}
			MonoSingleton<UIMgr>.Instance.ShowProgess(true);

			sReqWSAuth req = new sReqWSAuth();
			req.protocolVer_major = Constants.PROTOCOL_VER_MAJOR;
			req.protocolVer_minor = Constants.PROTOCOL_VER_MINOR;
			req.uID = MonoSingleton<GameMgr>.Instance.UID;
			req.serverKey = ServerKey;
			Send(eNetMessageID.MSG_WS_AUTH, req);
		}

		/// <summary>
		/// Asks for the account's data; with changeScene the game then goes on to the lobby, or to
		/// the first tutorial match.
		/// </summary>
		public void ReqUserInfo(bool changeScene)
		{
			this.changeScene = changeScene;
			Send(eNetMessageID.MSG_WS_USERINFO, null);
		}

		public override bool OnRecieve(byte[] packet)
		{
			byte[] body;
			eNetMessageID id = Open(packet, out body);
			Debug.Log("World server: " + id);
			switch (id)
			{
			case eNetMessageID.MSG_WS_AUTH:
				ResWSAuth(Helper.PtrToStructure<sResWSAuth>(body));
				break;
			case eNetMessageID.MSG_WS_USERINFO:
				ResUserInfo(Helper.PtrToStructure<sResUserInfo>(body));
				break;
			default:
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(Helper.PtrToStructure<ushort>(body), ServerProxyMgr.EnterTitleScene);
				break;
			}
			return true;
		}

		private void ResWSAuth(sResWSAuth res)
		{
			MonoSingleton<UIMgr>.Instance.ShowProgess(false);
			if (res.errorCode != 0)
			{
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(res.errorCode, ServerProxyMgr.EnterTitleScene);
				return;
			}
			serverDate = res.serverDate;
			ReqUserInfo(true);
		}

		private void ResUserInfo(sResUserInfo res)
		{
			if (res.errorCode != 0)
			{
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(res.errorCode, ServerProxyMgr.EnterTitleScene);
				return;
			}
			UserInfo info = new UserInfo();
			info.SetLoginServerInfo(res.userInfo.uID, res.userInfo.pID, serverDate, -1);
			info.SetUserInfo(res.userInfo);
			MonoSingleton<GameMgr>.Instance.SetMyInfo(info);
			Debug.Log(string.Format("User {0}: level {1}, tutorial {2}", info.Name, info.Level, info.Tutorial));
			if (!changeScene)
				return;
			if (MonoSingleton<GameMgr>.Instance.MainTutorial < GameMgr.eMainTutorial.FirstPlayTutorial_End)
				MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
			else
				MonoSingleton<UIMgr>.Instance.ChangeScene("Lobby", "Lobby", "Prefab/UI/Scene/Lobby/UILobby.prefab");
		}
	}
}
