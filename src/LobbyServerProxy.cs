using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The world (lobby) server: the account's data and everything done in the lobby. An answer
	/// to a request that changed the account comes after a fresh MSG_WS_USERINFO, so MyInfo is
	/// up to date when the answer's event is raised.
	/// </summary>
	public class LobbyServerProxy : ServerProxy
	{
		/// <summary>
		/// The key that the login server gave for this account.
		/// </summary>
		public int ServerKey { get; set; }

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

		public void ReqUserTutorialStep(sbyte step)
		{
			Send(eNetMessageID.MSG_WS_USER_TUTORIAL_STEP, new sReqUserTutorialStep { tutorial = step });
		}

		public void ReqUserNameSet(string name)
		{
			Send(eNetMessageID.MSG_WS_USER_NAME_SET, new sReqUserNameSet { userName = name });
		}

		/// <param name="language">eLanguageType</param>
		public void ReqUserNameRecommand(sbyte language)
		{
			Send(eNetMessageID.MSG_WS_USER_NAME_RECOMMNAD, new sReqUserNameRecommand { language = language });
		}

		/// <summary>
		/// Records the arena that the account has been told about.
		/// </summary>
		public void ReqUserChannelNotice(sbyte channel)
		{
			Send(eNetMessageID.MSG_WS_USER_CHANNEL_NOTICE, new sReqUserChannelNotice { channelNotice = channel });
		}

		/// <summary>
		/// Asks for the next account level, once the experience reaches it (UserInfo.IsUserLevelUp).
		/// </summary>
		public void ReqUserLvUp()
		{
			Send(eNetMessageID.MSG_WS_USER_LVUP, null);
		}

		/// <param name="mode">0 a single play against computer players, else matchmaking.</param>
		public void ReqWSBattleEnter(int mode, sbyte playerNum)
		{
			Send(eNetMessageID.MSG_WS_BATTLE_ENTER, new sReqWSBattleEnter { mode = (sbyte)mode, playerNum = playerNum });
		}

		/// <summary>
		/// Leaves the matchmaking queue.
		/// </summary>
		public void ReqWSBattleExit()
		{
			Send(eNetMessageID.MSG_WS_BATTLE_EXIT, null);
		}

		/// <param name="idxs">Ten mail ids, 0 for an unused slot.</param>
		public void ReqMailRead(long[] idxs)
		{
			Send(eNetMessageID.MSG_WS_MAIL_READ, new sReqMail { idxs = idxs });
		}

		/// <param name="idxs">Ten mail ids, 0 for an unused slot.</param>
		public void ReqMailItemTake(long[] idxs)
		{
			Send(eNetMessageID.MSG_WS_MAIL_ITEMTAKE, new sReqMail { idxs = idxs });
		}

		public void ReqDeckSetCharacter(int deckSlot, sbyte charSlot, int characterID)
		{
			Send(eNetMessageID.MSG_WS_DECK_SET_CHARACTER, new sReqDeckSet { deckSlot = (sbyte)deckSlot, charSlot = charSlot, id = characterID });
		}

		public void ReqDeckSetDice(int deckSlot, int diceID)
		{
			Send(eNetMessageID.MSG_WS_DECK_SET_DICE, new sReqDeckSet { deckSlot = (sbyte)deckSlot, id = diceID });
		}

		public void ReqDeckSetStand(int deckSlot, int standID)
		{
			Send(eNetMessageID.MSG_WS_DECK_SET_STAND, new sReqDeckSet { deckSlot = (sbyte)deckSlot, id = standID });
		}

		/// <param name="level">The character's level now.</param>
		public void ReqCharacterLvUp(int characterID, int level)
		{
			Send(eNetMessageID.MSG_WS_CHARACTER_LVUP, new sReqCardLvUp { id = characterID, level = (ushort)level });
		}

		/// <param name="level">The dice's level now.</param>
		public void ReqDiceLvUp(int diceID, int level)
		{
			Send(eNetMessageID.MSG_WS_DICE_LVUP, new sReqCardLvUp { id = diceID, level = (ushort)level });
		}

		public void ReqShopGoldBuy(int shopIndex)
		{
			Send(eNetMessageID.MSG_WS_SHOP_GOLD_BUY, new sReqShopBuy { shopIndex = shopIndex });
		}

		/// <summary>
		/// A diamond purchase for real money, which the server takes only when paid.
		/// </summary>
		public void ReqShopDiaBuy(int shopIndex)
		{
			Send(eNetMessageID.MSG_WS_SHOP_DIA_BUY, new sReqShopBuy { shopIndex = shopIndex });
		}

		public void ReqShopBoxBuy(int shopIndex)
		{
			Send(eNetMessageID.MSG_WS_SHOP_BOX_BUY, new sReqShopBuy { shopIndex = shopIndex });
		}

		/// <summary>
		/// Opens the box in that slot: free once it is openable, for diamonds while it waits.
		/// </summary>
		public void ReqTimeBoxOpen(sbyte slot)
		{
			Send(eNetMessageID.MSG_WS_TIMEBOX_OPEN, new sReqTimeBoxOpen { slot = slot });
		}

		public void ReqFreeBoxOpen()
		{
			Send(eNetMessageID.MSG_WS_FREEBOX_OPEN, null);
		}

		public void ReqMissionBoxOpen()
		{
			Send(eNetMessageID.MSG_WS_MISSIONBOX_OPEN, null);
		}

		/// <summary>
		/// Claims the reward of the group's current step.
		/// </summary>
		public void ReqAchievementDo(GameData.AchievementGroup group)
		{
			Send(eNetMessageID.MSG_WS_ACHIEVEMENT_DO, new sReqAchievementDo { group = group.group, step = group.curStep });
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
				ResUserInfo(body);
				break;
			case eNetMessageID.MSG_WS_USER_TUTORIAL_STEP:
				ResUserTutorialStep(Helper.PtrToStructure<sResUserTutorialStep>(body));
				break;
			case eNetMessageID.MSG_WS_USER_NAME_SET:
				Events.Invoke<ushort>(EventEnum.OnUserNameSet, Helper.PtrToStructure<sResUserNameSet>(body).errorCode);
				break;
			case eNetMessageID.MSG_WS_USER_NAME_RECOMMNAD:
				sResUserNameRecommand names = Helper.PtrToStructure<sResUserNameRecommand>(body);
				if (!Failed(names.errorCode))
					Events.Invoke<string[]>(EventEnum.OnUserNameRecommand, Array.ConvertAll(names.names, x => x.userName).AsSpan(0, names.count).ToArray());
				break;
			case eNetMessageID.MSG_WS_ON_BATTLE_START:
				OnWSBattleStart(Helper.PtrToStructure<sOnWSBattleStart>(body));
				break;
			case eNetMessageID.MSG_WS_MAIL_READ:
				sResMailRead read = Helper.PtrToStructure<sResMailRead>(body);
				if (!Failed(read.errorCode))
					Events.Invoke<long[]>(EventEnum.OnMailRead, read.req.idxs);
				break;
			case eNetMessageID.MSG_WS_MAIL_ITEMTAKE:
				sResMailItemTake take = Helper.PtrToStructure<sResMailItemTake>(body);
				if (!Failed(take.errorCode))
					Events.Invoke<long[], UserInfo.sInvenInfo[]>(EventEnum.OnMailItemTake, take.req.idxs, Items(take.items, take.count));
				break;
			case eNetMessageID.MSG_WS_SHOP_GOLD_BUY:
				sResShopBuy gold = Helper.PtrToStructure<sResShopBuy>(body);
				if (!Failed(gold.errorCode))
					Events.Invoke<ResShopGoldBuy>(EventEnum.OnShopGoldBuy, new ResShopGoldBuy { req = gold.req });
				break;
			case eNetMessageID.MSG_WS_SHOP_DIA_BUY:
				sResShopBuy dia = Helper.PtrToStructure<sResShopBuy>(body);
				if (!Failed(dia.errorCode))
					Events.Invoke<ResShopDiaBuy>(EventEnum.OnShopDiaBuy, new ResShopDiaBuy { shopIndex = dia.req.shopIndex });
				break;
			case eNetMessageID.MSG_WS_TIMEBOX_OPEN:
			case eNetMessageID.MSG_WS_FREEBOX_OPEN:
			case eNetMessageID.MSG_WS_MISSIONBOX_OPEN:
			case eNetMessageID.MSG_WS_SHOP_BOX_BUY:
				sResBoxOpen box = Helper.PtrToStructure<sResBoxOpen>(body);
				if (!Failed(box.errorCode))
					Events.Invoke<int, UserInfo.sInvenInfo[]>(EventEnum.OnTimeBoxOpen, box.boxID, Items(box.items, box.count));
				break;
			case eNetMessageID.MSG_WS_USER_CHANNEL_NOTICE:
				Done(body, EventEnum.OnUserChannelNotice);
				break;
			case eNetMessageID.MSG_WS_USER_LVUP:
				Done(body, EventEnum.OnUserLvUp);
				break;
			case eNetMessageID.MSG_WS_DECK_SET_CHARACTER:
				Done(body, EventEnum.OnDeckSetCharacter);
				break;
			case eNetMessageID.MSG_WS_DECK_SET_DICE:
				Done(body, EventEnum.OnDeckSetDice);
				break;
			case eNetMessageID.MSG_WS_DECK_SET_STAND:
				Done(body, EventEnum.OnDeckSetStand);
				break;
			case eNetMessageID.MSG_WS_CHARACTER_LVUP:
				Done(body, EventEnum.OnCharacterLvUp);
				break;
			case eNetMessageID.MSG_WS_DICE_LVUP:
				Done(body, EventEnum.OnDiceLvUp);
				break;
			case eNetMessageID.MSG_WS_ACHIEVEMENT_DO:
				Done(body, EventEnum.OnAchievementDo);
				break;
			case eNetMessageID.MSG_WS_BATTLE_ENTER:
			case eNetMessageID.MSG_WS_BATTLE_EXIT:
				Failed(Helper.PtrToStructure<ushort>(body));
				break;
			default:
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(Helper.PtrToStructure<ushort>(body), ServerProxyMgr.EnterTitleScene);
				break;
			}
			return true;
		}

		/// <summary>
		/// Shows a refused request's error; the caller's dialog stays as it is.
		/// </summary>
		private static bool Failed(ushort errorCode)
		{
			if (errorCode != 0)
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(errorCode, null);
			return errorCode != 0;
		}

		/// <summary>
		/// An answer whose event carries nothing: raised unless the answer's error code is set.
		/// </summary>
		private static void Done(byte[] body, EventEnum done)
		{
			if (!Failed(Helper.PtrToStructure<ushort>(body)))
				Events.Invoke(done);
		}

		private static UserInfo.sInvenInfo[] Items(sItemInfo[] items, int count)
		{
			return Array.ConvertAll(items.AsSpan(0, count).ToArray(), x => new UserInfo.sInvenInfo(x.id, x.cnt));
		}

		/// <summary>
		/// The next list of the user info answer: a u16 count and that many structs.
		/// </summary>
		private static T[] ReadList<T>(byte[] body, ref int at)
		{
			int count = BitConverter.ToUInt16(body, at);
			int size = Marshal.SizeOf(typeof(T));
			at += 2;
			T[] list = new T[count];
			for (int i = 0; i < count; i++, at += size)
				list[i] = Helper.PtrToStructure<T>(body.AsSpan(at, size).ToArray());
			return list;
		}

		private void ResWSAuth(sResWSAuth res)
		{
			MonoSingleton<UIMgr>.Instance.ShowProgess(false);
			if (res.errorCode != 0)
			{
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(res.errorCode, ServerProxyMgr.EnterTitleScene);
				return;
			}
			ReqUserInfo(true);
		}

		/// <summary>
		/// Fills MyInfo (the same object while the account stays the same); the answer to
		/// ReqUserInfo(true) then changes the scene.
		/// </summary>
		private void ResUserInfo(byte[] body)
		{
			sResUserInfo res = Helper.PtrToStructure<sResUserInfo>(body);
			if (res.errorCode != 0)
			{
				MonoSingleton<UIMgr>.Instance.ShowNetErrorPopup(res.errorCode, ServerProxyMgr.EnterTitleScene);
				return;
			}
			UserInfo info = MonoSingleton<GameMgr>.Instance.MyInfo;
			if (info == null || info.UID != res.userInfo.uID)
				info = new UserInfo();
			info.SetLoginServerInfo(res.userInfo.uID, res.userInfo.pID, res.serverDate, -1);
			info.SetUserInfo(res.userInfo);
			int at = Marshal.SizeOf(typeof(sResUserInfo));
			info.SetLists(ReadList<sPawnInfo>(body, ref at), ReadList<sDiceInfo>(body, ref at), ReadList<sFootholdInfo>(body, ref at), ReadList<sUserDeckInfo>(body, ref at), ReadList<sUserTimeBoxInfo>(body, ref at), ReadList<sItemInfo>(body, ref at), ReadList<sMailInfo>(body, ref at), ReadList<sAchievementInfo>(body, ref at));
			MonoSingleton<GameMgr>.Instance.SetMyInfo(info);
			Debug.Log(string.Format("User {0}: level {1}, tutorial {2}", info.Name, info.Level, info.Tutorial));
			bool change = changeScene;
			changeScene = false;
			if (!change)
			{
				Events.Invoke(EventEnum.OnUpdateMailTable);
				return;
			}
			if (MonoSingleton<GameMgr>.Instance.MainTutorial < GameMgr.eMainTutorial.FirstPlayTutorial_End)
				MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
			else
				MonoSingleton<UIMgr>.Instance.ChangeScene("Lobby", "Lobby", "Prefab/UI/Scene/Lobby/UILobby.prefab");
		}

		/// <summary>
		/// A step that ends a tutorial match brings its rewards, which the match shows as its
		/// result.
		/// </summary>
		private void ResUserTutorialStep(sResUserTutorialStep res)
		{
			if (Failed(res.errorCode))
				return;
			Events.Invoke<sbyte>(EventEnum.OnUserTutorialStep, res.req.tutorial);
			GameMgr.eMainTutorial step = (GameMgr.eMainTutorial)res.req.tutorial;
			BasePlayScene play = UnityEngine.Object.FindObjectOfType<BasePlayScene>();
			if (play != null && (step == GameMgr.eMainTutorial.FirstPlayTutorial_End || step == GameMgr.eMainTutorial.SecondPlayTutorial_End))
				play.OnEndTutorialStep(new ResUserTutorialStep(res));
		}

		/// <summary>
		/// The battle server and its key for the match; the scene (or the waiting dialog) then
		/// connects.
		/// </summary>
		private void OnWSBattleStart(sOnWSBattleStart on)
		{
			MonoSingleton<AppMgr>.Instance.battleKey = on.battleSCI.serverKey;
			GameServerProxy battle = MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy;
			battle.Host = on.battleSCI.severIP;
			battle.Port = on.battleSCI.serverPort;
			Events.Invoke(EventEnum.OnWSBattleStart);
		}
	}
}
