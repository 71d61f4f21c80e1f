// Stand-in for the game's world (lobby) server: authenticates with the login's key and serves
// the account.
using System;
using DiceClient;

namespace Server
{
	public class WorldService
	{
		readonly ServerState state;

		public WorldService(ServerState state)
		{
			this.state = state;
		}

		public void Register(Listener listener)
		{
			listener.On(eNetMessageID.MSG_WS_AUTH, Auth);
			listener.On(eNetMessageID.MSG_WS_USERINFO, UserInfo);
		}

		/// <summary>
		/// The account of an authenticated connection, or null.
		/// </summary>
		Account AccountOf(Session session)
		{
			return session.UID == 0 ? null : state.Get(session.UID);
		}

		string Auth(Session session, byte[] body)
		{
			sReqWSAuth req = Wire.Read<sReqWSAuth>(body);
			sResWSAuth res = new sResWSAuth();
			Account account = state.Get(req.uID);
			if (req.protocolVer_major != Constants.PROTOCOL_VER_MAJOR || req.protocolVer_minor != Constants.PROTOCOL_VER_MINOR)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_PROTOCOL_VER;
			}
			else if (account == null)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_WS_USER_GET;
			}
			else if (account.ServerKey == 0 || req.serverKey != account.ServerKey)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_WS_USER_LW_AUTO_K;
			}
			else
			{
				res.serverDate = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				session.UID = account.UID;
			}
			session.Send(eNetMessageID.MSG_WS_AUTH, res);
			return "uID=" + req.uID + " -> " + ErrorCode.Text(res.errorCode);
		}

		string UserInfo(Session session, byte[] body)
		{
			Account account = AccountOf(session);
			sResUserInfo res = new sResUserInfo();
			res.userInfo = ToUserInfo(account ?? new Account());
			if (account == null)
			{
				res.errorCode = (ushort)eNetErrorCode.ERR_WS_USER_GET;
			}
			session.Send(eNetMessageID.MSG_WS_USERINFO, res);
			return "uID=" + session.UID + " -> " + ErrorCode.Text(res.errorCode);
		}

		public static sUserInfo ToUserInfo(Account account)
		{
			sUserInfo info = new sUserInfo();
			info.uID = account.UID;
			info.userName = account.Name ?? "";
			info.lv = (ushort)account.Level;
			info.expe = account.Exp;
			info.cashdia = account.CashDia;
			info.freedia = account.FreeDia;
			info.gold = account.Gold;
			info.money = account.Money;
			info.usingdeck = (sbyte)account.UsingDeck;
			info.freeBoxDate = account.FreeBoxDate;
			info.moneyMax = Math.Max(account.MoneyMax, account.Money);
			info.winCnt = account.WinCnt;
			info.missionBoxDate = account.MissionBoxDate;
			info.missionGoalCount = account.MissionGoalCount;
			info.tutorial = (sbyte)account.Tutorial;
			info.channelnotice = (sbyte)account.ChannelNotice;
			info.bluvipInfo = account.BlueVip;
			info.qqPID = account.QQPID ?? "";
			info.platform = account.Platform;
			info.pID = account.PID ?? "";
			info.online = 1;
			return info;
		}
	}
}
