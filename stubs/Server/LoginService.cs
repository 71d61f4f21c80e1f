// Stand-in for the game's login server: checks the sign-in and hands out the world server and
// its key.
using System;
using DiceClient;

namespace Server
{
	public class LoginService
	{
		readonly ServerState state;

		public LoginService(ServerState state)
		{
			this.state = state;
		}

		public void Register(Listener listener)
		{
			listener.On(eNetMessageID.MSG_LS_AUTH, Auth);
		}

		string Auth(Session session, byte[] body)
		{
			sReqLSAuth req = Wire.Read<sReqLSAuth>(body);
			string pID = req.pID ?? "";
			string text = "pID=" + pID + " platform=" + req.platform;
			sResLSAuth res = new sResLSAuth();
			res.accountInfo.pID = "";
			res.accountInfo.name = "";
			res.worldSCI.severIP = "";
			EChannel channel = (EChannel)req.platform;
			bool quickSdk = channel != EChannel.Unknown && channel != EChannel.QQHALL && channel != EChannel.GooglePlay;
			if (req.protocolVer_major != Constants.PROTOCOL_VER_MAJOR || req.protocolVer_minor != Constants.PROTOCOL_VER_MINOR)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_PROTOCOL_VER;
				text += " ver=" + req.protocolVer_major + "." + req.protocolVer_minor;
			}
			else if (pID.Length == 0)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_LS_PID;
			}
			else if (quickSdk && string.IsNullOrEmpty(req.token))
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_LS_AUTH;
			}
			else
			{
				Account account = state.Find(req.platform, pID);
				if (account == null)
				{
					account = state.Create(req.platform, pID);
					text += " new";
				}
				account.BlueVip = req.blueVipInfo;
				if (!string.IsNullOrEmpty(req.qqPID))
				{
					account.QQPID = req.qqPID;
				}
				account.ServerKey = Random.Shared.Next(1, int.MaxValue);
				res.accountInfo.size = (ushort)System.Runtime.InteropServices.Marshal.SizeOf<sAccountInfo>();
				res.accountInfo.pID = account.PID;
				res.accountInfo.uID = account.UID;
				res.accountInfo.name = account.Name ?? "";
				res.worldSCI.severIP = "127.0.0.1";
				res.worldSCI.serverPort = (ushort)state.Settings.WorldPort;
				res.worldSCI.serverKey = account.ServerKey;
			}
			session.Send(eNetMessageID.MSG_LS_AUTH, res);
			text += " -> " + ErrorCode.Text(res.errorCode);
			if (res.errorCode == 0)
			{
				text += " uID=" + res.accountInfo.uID;
			}
			return text;
		}
	}
}
