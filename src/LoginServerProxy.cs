/*
 * Sends the sign-in request to the login server and handles its replies. Both public ReqLSAuth
 * overloads build one request through the private overload, which shows a progress indicator and
 * remembers the channel. OnRecieve routes each packet by message id. A successful MSG_LS_AUTH
 * reply stores the account on GameMgr, gives the LobbyServerProxy the world server's address and
 * key, and raises OnLoginAuth.
 */
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The login server: signs an account in and names the world server to go on to.
	/// </summary>
	public class LoginServerProxy : ServerProxy
	{
		/// <summary>
		/// Kept from the request so ResLSAuth can hand it to GameMgr once sign-in succeeds.
		/// </summary>
		private EChannel platform;

		public void ReqLSAuth(string username, string token, EChannel channel, string productCode)
		{
			// Token sign-in: no qqPID, and a new VIP record with nothing set.
			ReqLSAuth(username, token, string.Empty, channel, productCode, new sBlueVipInfo());
		}

		public void ReqLSAuth(string username, string qqPID, EChannel channel, bool isBlueVip, bool isBlueSuperVip, bool isBlueExpandVip, bool isBlueYearVip, short blueVipLevel)
		{
			sBlueVipInfo vip = new sBlueVipInfo();
			vip.isBlueVip = isBlueVip;
			vip.isBlueSuperVip = isBlueSuperVip;
			vip.isBlueExpandVip = isBlueExpandVip;
			vip.isBlueYearVip = isBlueYearVip;
			vip.blueVipLevel = blueVipLevel;
			// This path sends an empty token and product code; the caller's VIP flags and level
			// travel in vip.
			ReqLSAuth(username, string.Empty, qqPID, channel, string.Empty, vip);
		}

		private void ReqLSAuth(string username, string token, string qqPID, EChannel channel, string productCode, sBlueVipInfo vip)
		{
			// Stays shown until ResLSAuth hides it when the auth reply arrives.
			MonoSingleton<UIMgr>.Instance.ShowProgess(true);
			platform = channel;

			sReqLSAuth req = new sReqLSAuth();
			req.protocolVer_major = Constants.PROTOCOL_VER_MAJOR;
			req.protocolVer_minor = Constants.PROTOCOL_VER_MINOR;
			req.pID = username;
			req.token = token;
			req.qqPID = qqPID;
			req.productCode = productCode;
			// The channel enum goes on the wire as a short.
			req.platform = (short)channel;
			req.blueVipInfo = vip;
			Send(eNetMessageID.MSG_LS_AUTH, req);
		}

		public override bool OnRecieve(byte[] packet)
		{
			byte[] body;
			eNetMessageID id = Open(packet, out body);
			Debug.Log("Login server: " + id);
			switch (id)
			{
			case eNetMessageID.MSG_LS_AUTH:
				// The body's bytes are read as the reply struct.
				ResLSAuth(Helper.PtrToStructure<sResLSAuth>(body));
				break;
			case eNetMessageID.MSG_LS_ON_WAIT_USER_CNT:
				Debug.Log("Waiting users: " + Helper.PtrToStructure<sOnLSWaitUserCnt>(body).waitUserCnt);
				break;
			// Any other id is read as an error code in the body, and the popup is given
			// EnterTitleScene as its callback.
			default:
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(Helper.PtrToStructure<ushort>(body), ServerProxyMgr.EnterTitleScene);
				break;
			}
			// Every packet is reported as handled, whatever its id.
			return true;
		}

		private void ResLSAuth(sResLSAuth res)
		{
			MonoSingleton<UIMgr>.Instance.ShowProgess(false);
			// On a nonzero errorCode nothing is stored, and the lobby proxy keeps its old address.
			if (res.errorCode != 0)
			{
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(res.errorCode, null);
				return;
			}
			Debug.Log(string.Format("Signed in as {0} (uID {1}); world server {2}:{3}", res.accountInfo.pID, res.accountInfo.uID, res.worldSCI.severIP, res.worldSCI.serverPort));
			MonoSingleton<GameMgr>.Instance.SetUID(res.accountInfo.uID);
			MonoSingleton<GameMgr>.Instance.SetPID(res.accountInfo.pID);
			MonoSingleton<GameMgr>.Instance.SetPlatform(platform);
			// Only Host, Port and ServerKey are set here; this method opens no connection before
			// raising OnLoginAuth.
			LobbyServerProxy world = MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy;
			world.Host = res.worldSCI.severIP;
			world.Port = res.worldSCI.serverPort;
			world.ServerKey = res.worldSCI.serverKey;
			Events.Invoke(EventEnum.OnLoginAuth);
		}
	}
}
