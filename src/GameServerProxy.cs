/*
 * Client side of the battle-server connection for a dice board game. It builds outgoing request
 * packets and decodes incoming ones, handing each decoded message to the play scene or the game
 * manager. Server packets arrive through OnRecieve and relay packets through OnRelayRecieve; both
 * read a 4-byte header of total size and message id, store the body length in packetSize and
 * switch on the id, and most handlers then read exactly packetSize bytes into a structure. Most
 * server messages call Lock, which makes OnRecieve refuse further packets until Unlock runs.
 * Within this class that happens after ReqMovePawn, ReqUseKeepCard, a ReqUseChanceCard with unlock
 * set, in AskDiceEnd, and after a failed re-enter returns to the lobby. A reconnect goes from
 * ReqBSAuth to ReqReEnterRoom when the server asks for it, and ResReEnterRoom stores a snapshot of
 * the whole board in the public properties while ReEnter is true.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace DiceClient
{
	/// <summary>
	/// Send, the two receive overrides and the lockRecieve flag come from ServerProxy; apart from
	/// the game-end flag, lockRecieve is the only gate OnRecieve checks before dispatching.
	/// </summary>
	public class GameServerProxy : ServerProxy
	{
		/// <summary>
		/// Body length of the packet being handled: the total size from the header minus the 4
		/// header bytes. For example, a 14-byte packet leaves 10. Handlers read this field after
		/// the dispatcher has set it, so it only describes the packet of the current receive call.
		/// </summary>
		private ushort packetSize;

		/// <summary>
		/// Message id of the packet being handled, read from the second header field and
		/// overwritten by every receive call.
		/// </summary>
		private eNetMessageID protocol;

		/// <summary>
		/// Set when MSG_BS_ON_END_GAME is handled. Nothing in this class clears it, so outside
		/// replay mode every later server packet is dropped.
		/// </summary>
		private bool isGameEnd = false;

		private long battleId;

		/// <summary>
		/// Carriage taken by ParseAction from the action embedded in a keep-buf question.
		/// OnUseKeepCard consumes it and sets it back to null.
		/// </summary>
		private Carriage askUseKeepBufCarriage;

		/// <summary>
		/// Starts with receiving unlocked and with no skill request and no re-enter in progress.
		/// </summary>
		public GameServerProxy()
		{
			lockRecieve = false;

			RequestingUseSkill = false;

			ReEnter = false;

			ReEnterFirstAddMana = false;
		}

		/// <summary>
		/// True from ReqUseSkill until OnUseSkill handles the MSG_BS_ON_USE_SKILL reply.
		/// </summary>
		public bool RequestingUseSkill { get; private set; }

		/// <summary>
		/// Set by ResReEnterRoom. While it is true, relay messages are ignored and OnEndLoading
		/// does nothing.
		/// </summary>
		public bool ReEnter { get; private set; }

		/// <summary>
		/// This property and the snapshot arrays below are assigned only in ResReEnterRoom, and
		/// they keep their values until the next re-enter.
		/// </summary>
		public sBattleInfo BattleInfo { get; private set; }

		public sCarriageInfo[] CarriageInfos { get; private set; }

		public sVisionInfo[] VisionInfos { get; private set; }

		public sbyte[] MineOnNodeIds { get; private set; }

		public sbyte[] SpringOnNodeIds { get; private set; }

		public sbyte[] ChanceCardNodeIds { get; private set; }

		/// <summary>
		/// Parallel to ChanceCardNodeIds: entry i is the id read together with node
		/// ChanceCardNodeIds[i].
		/// </summary>
		public int[] ChanceCardIds { get; private set; }

		public sReEnterPlayerInfo[] PlayerInfos { get; private set; }

		/// <summary>
		/// Set true alongside ReEnter. Unlike the other flags it has a public setter, so code
		/// outside this class can clear it.
		/// </summary>
		public bool ReEnterFirstAddMana { get; set; }

		/// <summary>
		/// Handles relay-channel messages: speech, skill in use, pong and score. It reads the same
		/// 4-byte header as OnRecieve but ignores lockRecieve and isGameEnd. Ids not in the switch
		/// are consumed silently, with no error path.
		/// </summary>
		protected override void OnRelayRecieve(byte[] packet)
		{
			var stream = new System.IO.MemoryStream(packet);
			var br = new System.IO.BinaryReader(stream);
			packetSize = br.ReadUInt16();
			protocol = (eNetMessageID)br.ReadUInt16();
			packetSize -= 4;
			// Pongs are left out of the replay log. Every other relay message is stamped with its
			// raw bytes before dispatch, even when ReEnter then discards it.
			if (protocol != eNetMessageID.MSG_PONG)
				LocalRePlay.Instance.StampLog(LocalRePlay.Type.Relay, protocol.ToString(), packet);

			// While ReEnter is true, every relay message, pongs included, is read and thrown away.
			if (ReEnter == false)
			{
				switch (protocol)
				{
				case eNetMessageID.MSG_BS_SPEECH:
					ResSpeech(br);
					break;

				case eNetMessageID.MSG_BS_USING_SKILL:
					ResUsingSkill(br);
					break;

				case eNetMessageID.MSG_PONG:
					ResPong();
					break;

				case eNetMessageID.MSG_BS_ON_GA_PLAYER_GAMEPOINT:
					OnGAUpdateScore(br);
					break;
				}
			}
			
			// Closing the reader also closes the stream it wraps, so the second Close has no
			// further effect.
			br.Close();
			stream.Close();
		}

		/// <summary>
		/// Returns true when the packet was handled or deliberately dropped. It returns false when
		/// receiving is locked or when the default branch reported a real error. The game-end check
		/// runs before the header is parsed. The lock check runs after parsing but before logging,
		/// so refused packets are not stamped into the replay log.
		/// </summary>
		public override bool OnRecieve(byte[] packet)
		{
			// Once MSG_BS_ON_END_GAME has been handled, every later packet is dropped but still
			// reported as handled, except in a replay, which plays a recorded match on this proxy.
			if (isGameEnd == true && AppMgr.Instance.ReplayMode == false)
			{
				return true;
			}

			var result = true;

			var stream = new System.IO.MemoryStream(packet);
			var br = new System.IO.BinaryReader(stream);
			// The header is little-endian, as BinaryReader reads it: a ushort total size,
			// including these 4 bytes, then a ushort message id.
			packetSize = br.ReadUInt16();
			protocol = (eNetMessageID)br.ReadUInt16();
			packetSize -= 4;

			// A locked proxy refuses the packet without dispatching it and returns false, so the
			// caller can tell the packet was not consumed.
			if (lockRecieve == true)
			{
				br.Close();
				stream.Close();
				return false;
			}

			LocalRePlay.Instance.StampLog(LocalRePlay.Type.Server, protocol.ToString(), packet);

			// The comparison uses the enum's numeric order. The first id greater than
			// MSG_BS_ON_LOADING_END ends re-enter mode before that packet is dispatched, so that
			// packet is already handled as normal play.
			if (ReEnter == true)
			{
				if (protocol > eNetMessageID.MSG_BS_ON_LOADING_END)
				{
					ReEnter = false;
				}
			}

			switch (protocol)
			{
			// Pattern for most cases: Lock runs before the handler, so while the scene plays the
			// result, later server packets are refused until something calls Unlock.
			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_DICE_START:
				Lock();
				{
					OnGAMoveDiceStart(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_DICE:
				Lock();
				{
					OnGAMoveDice(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_SKILL:
				Lock();
				{
					OnGAMoveSkill(br);
				}
				break;

			// Here the handler runs before Lock, so receiving is still open while OnMoveSpring
			// runs.
			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_SPRING:
				{
					OnGAMoveSpring(br);
				}
				Lock();
				break;

			// Separate moves are dispatched without locking.
			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_MOVE_SEPARATE:
				OnGAMoveSeparate(br);
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_COMBINE:
				Lock();
				{
					OnGACombine(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_GOAL:
				Lock();
				{
					OnGAComplete(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_VISION:
				Lock();
				{
					OnGAPlayerVision(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_SKIPMOVE:
				Lock();
				{
					OnGAPlayerSkipMove(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_NOUSESKILL:
				Lock();
				{
					OnGASetNoUseSkill(br);
				}
				break;
			
			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICEONE:
				Lock();
				{
					OnGADiceCurse(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_BIGWIN:
				Lock();
				{
					OnGASetBigWin(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_NUMBER:
				{
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_KEEPBUF:
				Lock();
				{
					OnGASetKeepBuf(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_DOUBLE:
				{
					OnGAPlayerSetDiceControlDouble(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_BACKDO:
				{
					OnGASkillDiceControlBackDo(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_SET_GETMANAPERKILL:
				{
					OnGAGetManaPerKill(br);
				}
				break;

			case eNetMessageID.MSG_BS_ASK_USE_A_CHANCE_CARD:
				Lock();
				{
					AskAfterChanceCard(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_USE_A_CHANCE_CARD:
				{
					OnUseAfterChanceCard(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_MINE_INSTALL:
				Lock();
				{
					OnGAMineInstall(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_SPRING_INSTALL:
				Lock();
				{
					OnGASpringInstall(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_INIT_SKILL_COOL_TIME:
				Lock();
				{
					OnGAResetSkillCoolTime(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFSTEALTH:
				Lock();
				{
					OnGASetStealth(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFNOMOVE:
				Lock();
				{
					OnGASetNoMovement(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_SETBUFDEFENCEACS:
				Lock();
				{
					OnGASetBufDefenceACS(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_POSITION_CHANGE:
				Lock();
				{
					OnGAPositionChange(br);
				}
				break;

			// Locks receiving. ReqUseKeepCard unlocks again after it sends the player's answer.
			case eNetMessageID.MSG_BS_ASK_USE_KEEPBUFSLOT:
				Lock();
				{
					AskUseKeepBuf(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_USE_KEEPBUFSLOT:
				{
					OnUseKeepCard(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_ADD_CHARACTER:
				Lock();
				{
					OnGAAddPawn(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_USE_SKILL:
				Lock();
				{
					OnUseSkill(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CHANCECARD_INSTALL:
				{
					Lock();
					OnGAChanceCardInstall(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_EXTRADICE_CHANCECARD:

				break;

			case eNetMessageID.MSG_BS_ON_GA_EXTRADICE_DOUBLE:

				break;

			case eNetMessageID.MSG_BS_ON_GA_EXTRADICE_ATTACK:

				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MOVEAT:
				Lock();
				{
					OnGADeathMoveAt(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MINE:
				Lock();
				{
					OnGADeathMine(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_SKILL:
				Lock();
				{
					OnGADeathSkill(br);
				}
				break;

			// Not locked. If ResBSAuth asks to re-enter, the reply arrives as
			// MSG_BS_RE_ENTER_ROOM, the next case, which does lock.
			case eNetMessageID.MSG_BS_AUTH:
				{
					ResBSAuth(br);
				}
				break;

			case eNetMessageID.MSG_BS_RE_ENTER_ROOM:
				Lock();
				{
					ResReEnterRoom(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_START_GAME:
				{
					OnStartGame(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_LOADING_END:
				{
					OnEndLoading(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_SELECT_ORDERING_CARD:
				{
					OnSelectOrderingCard(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_BEGIN_TURN:
				Lock();
				{
					OnBeginTurn(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_MANA:
				{
					OnGAPlayerMana(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_END_TURN:
				Lock();
				{
					OnEndTurn(br);
				}
				break;
				
			// Does not lock. The answer goes out through ReqDiceNumber, and the following
			// MSG_BS_ON_DICE_NUMBER locks.
			case eNetMessageID.MSG_BS_ASK_DICE_NUMBER:
				AskDiceNumber(br);
				break;

			case eNetMessageID.MSG_BS_ON_DICE_NUMBER:
				Lock();
				{
					OnDiceNumber(br);
				}
				break;
				
			// Locks receiving. ReqMovePawn unlocks after it sends the chosen move.
			case eNetMessageID.MSG_BS_ASK_MOVE_CHARACTER:
				Lock();
				{
					AskMovePawn(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_MOVE_CHARACTER:
				{
					OnMovePawn(br);
				}
				break;
				
			// Locks receiving. AskDiceEnd unlocks on every path before it returns.
			case eNetMessageID.MSG_BS_ASK_DICE_END:
				Lock();
				{
					AskDiceEnd(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_DICE_END:
				Lock();
				{
					OnDiceEnd(br);
				}
				break;

			// isGameEnd is set before the handler runs, so outside replay mode any later packet is
			// dropped at the top of OnRecieve, even while this end-game handling is still playing.
			case eNetMessageID.MSG_BS_ON_END_GAME:
				{
					isGameEnd = true;
					Lock();
					OnEndGame(br);
				}
				break;

			case eNetMessageID.MSG_BS_ASK_USE_B_CHANCE_CARD:
				Lock();
				{
					AskBeforeChanceCard(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_USE_B_CHANCE_CARD:
				{
					OnUseBeforeChanceCard(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_BONUS_MONEY:
				Lock();
				{
					OnGAPlayerBonusMoney(br);
				}
				break;

			case eNetMessageID.MSG_BS_ON_GA_PLAYER_REPAIR_MONEY:
				Lock();
				{
					OnGAPlayerRepairMoney(br);
				}
				break;

			// Any id not listed is treated as an error report. NetError reads a code, and result
			// becomes false only when NetError reports a real error.
			default:
				{
					result = !NetError(br);
				}
				break;
			}

			br.Close();
			stream.Close();
			return result;
		}

		/// <summary>
		/// returns true if error
		/// </summary>
		/// <param name="br"></param>
		/// <returns></returns>
		private bool NetError(System.IO.BinaryReader br)
		{
			// Code 0 means no error. The card-stealing code cancels the ordering-card selection
			// and the cheat-card code is ignored; both return false, so the packet counts as
			// handled. Any other code shows the error popup, whose confirm returns to the title
			// scene, and then locks receiving, so later packets are refused.
			var errorCode = br.ReadUInt16();

			if (errorCode == 0)
			{
				return false;
			}

			if (errorCode == (ushort)eNetErrorCode.ERR_BS_USE_CARD_STEALING)
			{
				BasePlayScene.Instance.CancelSelectOrderingCard();
				return false;
			}

			if (errorCode == (ushort)eNetErrorCode.ERR_BS_CHEAT_CARD_USE)
			{
				return false;
			}

			UIMgr.Instance.ShowNetErrorPopup(errorCode, () =>
				{
					ServerProxyMgr.EnterTitleScene();
				}, null);

			// 패킷 수신 차단
			Lock();

			return true;
		}

		/// <summary>
		/// Reads the first two bytes as a ushort in the platform's byte order. The array must hold
		/// at least two bytes.
		/// </summary>
		private ushort GetError(byte[] bytes)
		{
			var tempBytes = new byte[2];
			tempBytes[0] = bytes[0];
			tempBytes[1] = bytes[1];
			return System.BitConverter.ToUInt16(tempBytes, 0);
		}

		/// <summary>
		/// Sets the inherited lockRecieve flag that OnRecieve checks, and stamps a user event named
		/// Lock, with no payload, into LocalRePlay.
		/// </summary>
		public void Lock()
		{
			lockRecieve = true;
			LocalRePlay.Instance.StampLog(LocalRePlay.Type.User, "Lock", null);
		}
		
		/// <summary>
		/// The reverse of Lock, also stamped into LocalRePlay. Nothing counts nested calls, so one
		/// Unlock releases any number of earlier Lock calls.
		/// </summary>
		public void Unlock()
		{
			lockRecieve = false;
			LocalRePlay.Instance.StampLog(LocalRePlay.Type.User, "Unlock", null);
		}

		#region Ping

		/// <summary>
		/// Sends a header-only MSG_PING. MSG_PONG is handled only by OnRelayRecieve, which calls
		/// ResPong.
		/// </summary>
		public void ReqPing()
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_PING);

			// Every request here follows the same order: push the id, push the body, call
			// UpdateHeader, then Send.
			packet.UpdateHeader();
			Send(packet.Data);
		}

		public void ResPong()
		{
			UIMgr.Instance.AppInfoDisplay.ResBSPong();
		}

		#endregion

		#region BS auth

		/// <summary>
		/// Shows the progress indicator that ResBSAuth hides. It then authenticates with the
		/// protocol version, the battle key held by AppMgr and the user's UID, marshalled as one
		/// sReqBSAuth block after the message id.
		/// </summary>
		public void ReqBSAuth()
		{
			UIMgr.Instance.ShowProgess(true);

			sReqBSAuth req = new sReqBSAuth();
			req.protocolVer_major = Constants.PROTOCOL_VER_MAJOR;
			req.protocolVer_minor = Constants.PROTOCOL_VER_MINOR;
			req.serverKey = AppMgr.Instance.battleKey;
			req.uID = GameMgr.Instance.MyInfo.UID;

			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_AUTH);
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		/// <summary>
		/// When the code is 0, only the server date follows, and it is kept in a local structure.
		/// ERR_BS_NEED_RE_ENTER_ROOM starts the re-enter flow with ReqReEnterRoom.
		/// ERR_WS_USER_WB_AUTO_R shows a notice whose OK loads the lobby scene. Any other code
		/// calls EnableRootDisable(false) and shows the net error popup, which leads to the title
		/// scene.
		/// </summary>
		public void ResBSAuth(System.IO.BinaryReader br)
		{
			UIMgr.Instance.ShowProgess(false);

			var resBSAuth = new sResBSAuth();
			resBSAuth.errorCode = Helper.ReadUShort(br);

			if (resBSAuth.errorCode == 0)
			{
				resBSAuth.serverDate = br.ReadInt32();
			}
			else
			{
				switch ((eNetErrorCode)resBSAuth.errorCode)
				{
				case eNetErrorCode.ERR_BS_NEED_RE_ENTER_ROOM:
					ReqReEnterRoom();
					break;
				case eNetErrorCode.ERR_WS_USER_WB_AUTO_R:
					UIMgr.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, NJGLocalization.Get("ui_reenter_error_endgame"), () =>
						{
							UIMgr.Instance.ChangeScene("Lobby", "Lobby", "Prefab/UI/Scene/Lobby/UILobby.prefab");
						}, null
						);
					break;
				default:
					UIMgr.Instance.EnableRootDisable(false);
					UIMgr.Instance.ShowNetErrorPopup(resBSAuth.errorCode, () =>
						{
							ServerProxyMgr.EnterTitleScene();
						}, null);
					break;
				}
			}
		}

		#endregion

		#region re-enter

		/// <summary>
		/// Sends only the user's UID after the id. The reply comes back under the same id and is
		/// handled by ResReEnterRoom with receiving locked.
		/// </summary>
		public void ReqReEnterRoom()
		{
			UIMgr.Instance.ShowProgess(true);

			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_RE_ENTER_ROOM);
			packet.Push(GameMgr.Instance.MyInfo.UID);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		/// <summary>
		/// Parses the board snapshot in a fixed order: error block, battle info, carriages,
		/// visions, mines, players, springs, chance cards. Each list is prefixed by a one-byte
		/// count, so it holds 0 to 255 entries, and a count of 0 leaves an empty array. Fixed parts
		/// are read as SizeOf-sized blocks and marshalled, while variable-length parts are read
		/// field by field.
		/// </summary>
		void ResReEnterRoom(System.IO.BinaryReader br)
		{
			UIMgr.Instance.ShowProgess(false);

			ReEnter = true;
			ReEnterFirstAddMana = true;

			// The leading sOnReEnterRoom block is read whole, but only its first two bytes, the
			// error code, are inspected.
			int recvSize = Marshal.SizeOf(typeof(sOnReEnterRoom));
			byte[] data = br.ReadBytes(recvSize);
			ushort errorCode = GetError(data);

			// 에러체크
			if (errorCode != 0)
			{
				// On error the client reconnects to the lobby server. Only when that completes
				// does it load the lobby scene and release the lock taken by the dispatcher.
				ServerProxyMgr.Instance.ConnectServer(ServerProxyMgr.eType.Lobby, () =>
					{
						UIMgr.Instance.ChangeScene("Lobby", "Lobby", "Prefab/UI/Scene/Lobby/UILobby.prefab");
						Unlock();
					}, null);
				return;
			}

			recvSize = Marshal.SizeOf(typeof(sBattleInfo));
			data = br.ReadBytes(recvSize);
			BattleInfo = Helper.PtrToStructure<sBattleInfo>(data);
			// Here the ante comes from the battle info, whereas a fresh start builds it from the
			// players' bets in OnStartGame.
			GameMgr.Instance.SetAnte(BattleInfo.ante);

			// carriage info
			byte carriageInfoCount = br.ReadByte();
			CarriageInfos = new sCarriageInfo[carriageInfoCount];
			// Per carriage: a 2-byte field that is read and discarded, then index, team, node id,
			// a pawn count and that many fixed-size pawn blocks, then three remaining-turn
			// counters.
			for (int i = 0; i < carriageInfoCount; ++i)
			{
				br.ReadUInt16();

				CarriageInfos[i].index = br.ReadSByte();
				CarriageInfos[i].team = br.ReadSByte();
				CarriageInfos[i].nodeId = br.ReadSByte();
				CarriageInfos[i].pawnInfoCount = br.ReadByte();
				CarriageInfos[i].pawnInfos = new sCarriagePawnInfo[CarriageInfos[i].pawnInfoCount];
				for (int j = 0; j < CarriageInfos[i].pawnInfoCount; ++j)
				{
					recvSize = Marshal.SizeOf(typeof(sCarriagePawnInfo));
					data = br.ReadBytes(recvSize);
					CarriageInfos[i].pawnInfos[j] = Helper.PtrToStructure<sCarriagePawnInfo>(data);
				}

				CarriageInfos[i].stealthRemainTurn = br.ReadSByte();
				CarriageInfos[i].noMovementRemainTurn = br.ReadSByte();
				CarriageInfos[i].defenceACSRemainTurn = br.ReadSByte();
			}

			// visio info
			byte visionCount = br.ReadByte();
			VisionInfos = new sVisionInfo[visionCount];
			// Each vision entry is a team followed by a counted list of carriage indexes.
			for (int i = 0; i < visionCount; ++i)
			{
				VisionInfos[i].visionTeam = br.ReadSByte();
				VisionInfos[i].visionTeamCarriageIndexCount = br.ReadByte();
				VisionInfos[i].visionTeamCarriageIdxs = new sbyte[VisionInfos[i].visionTeamCarriageIndexCount];
				for (int j = 0; j < VisionInfos[i].visionTeamCarriageIndexCount; ++j)
				{
					VisionInfos[i].visionTeamCarriageIdxs[j] = br.ReadSByte();
				}
			}

			// mine on node
			byte mineOnNodeIdCount = br.ReadByte();
			MineOnNodeIds = new sbyte[mineOnNodeIdCount];
			for (int i = 0; i < mineOnNodeIdCount; ++i)
			{
				MineOnNodeIds[i] = br.ReadSByte();
			}

			// player info
			byte playerInfoCount = br.ReadByte();
			PlayerInfos = new sReEnterPlayerInfo[playerInfoCount];
			// Per player: a discarded 2-byte field, a RoomPlayer block, then battle stats read
			// field by field. A flag byte counts as true for any nonzero value, so 2 is true.
			// keepCard always has 3 entries and completePawn and skillCoolTime 4 each, with no
			// count on the wire.
			for (int i = 0; i < playerInfoCount; ++i)
			{
				br.ReadUInt16();

				// room player
				recvSize = Marshal.SizeOf(typeof(RoomPlayer));
				data = br.ReadBytes(recvSize);
				PlayerInfos[i].roomPlayer = Helper.PtrToStructure<RoomPlayer>(data);

				// battle player
				PlayerInfos[i].battlePlayer.score = br.ReadInt32();
				PlayerInfos[i].battlePlayer.mana = br.ReadSingle();
				PlayerInfos[i].battlePlayer.changeCoin = br.ReadInt64();
				PlayerInfos[i].battlePlayer.keepCard = new bool[3];
				for (int j = 0; j < 3; ++j)
				{
					var b = br.ReadByte();
					PlayerInfos[i].battlePlayer.keepCard[j] = b == 0 ? false : true;
				}
				PlayerInfos[i].battlePlayer.bigWin = br.ReadSingle();
				PlayerInfos[i].battlePlayer.diceCurseRemainTurn = br.ReadSByte();
				PlayerInfos[i].battlePlayer.noUseSkillRemainTurn = br.ReadSByte();
				{
					var b = br.ReadByte();
					PlayerInfos[i].battlePlayer.skipMove = b == 0 ? false : true;
				}
				{
					var b = br.ReadByte();
					PlayerInfos[i].battlePlayer.diceControlNumber = b == 0 ? false : true;
				}
				{
					var b = br.ReadByte();
					PlayerInfos[i].battlePlayer.diceControlDouble = b == 0 ? false : true;
				}
				{
					var b = br.ReadByte();
					PlayerInfos[i].battlePlayer.diceControlBakcDo = b == 0 ? false : true;
				}
				PlayerInfos[i].battlePlayer.getManaPerKill = br.ReadSByte();

				// battle player state
				{
					var b = br.ReadByte();
					PlayerInfos[i].loadingEnd = b == 0 ? false : true;
				}
				PlayerInfos[i].selectOrderingCardPos = br.ReadSByte();

				PlayerInfos[i].completePawn = new byte[4];
				for (int j = 0; j < 4; ++j)
				{
					PlayerInfos[i].completePawn[j] = br.ReadByte();
				}

				// skill cooltime
				PlayerInfos[i].skillCoolTime = new sbyte[4];
				for (int j = 0; j < 4; ++j)
				{
					PlayerInfos[i].skillCoolTime[j] = br.ReadSByte();
				}
			}

			// spring on node
			byte springOnNodeIdCount = br.ReadByte();
			SpringOnNodeIds = new sbyte[springOnNodeIdCount];
			for (int i = 0; i < springOnNodeIdCount; ++i)
			{
				SpringOnNodeIds[i] = br.ReadSByte();
			}

			// chancecard on node
			byte chanceCardOnNodeIdCount = br.ReadByte();
			ChanceCardNodeIds = new sbyte[chanceCardOnNodeIdCount];
			ChanceCardIds = new int[chanceCardOnNodeIdCount];
			// Node ids and card ids arrive interleaved: each entry is one sbyte node id followed
			// by a 4-byte card id.
			for (int i = 0; i < chanceCardOnNodeIdCount; ++i)
			{
				ChanceCardNodeIds[i] = br.ReadSByte();
				ChanceCardIds[i] = br.ReadInt32();
			}

			GameMgr.Instance.SkipCheckTutorial = true;

			// The player list is rebuilt the same way as in OnStartGame: clear it, add each
			// RoomPlayer, set this client's slot when the UID matches, then sort.
			GameMgr.Instance.ClearPlayerList();
			// set player list
			for (int i = 0; i < playerInfoCount; ++i)
			{
				if (PlayerInfos[i].roomPlayer.uID == GameMgr.Instance.MyInfo.UID)
				{
					GameMgr.Instance.SetMySlot(PlayerInfos[i].roomPlayer.slot);
				}
				GameMgr.Instance.AddPlayer(PlayerInfos[i].roomPlayer);
			}
			GameMgr.Instance.SortPlayerList();

			// The scene change comes last, after every snapshot property has been assigned.
			UIMgr.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
		}

		#endregion
		#region Main Process

		/// <summary>
		/// #채널 시작
		/// </summary>
		private void OnStartGame(System.IO.BinaryReader br)
		{
			// Each player block is playerInfoSize bytes, as given in the packet, rather than
			// SizeOf(RoomPlayer). Ante is reset to 0 and AddAnte then receives each player's
			// bettingMoney in turn; bets of 100 and 200 pass 100, then 200.
			var channelID = br.ReadInt32();
			var playerCount = br.ReadByte();
			var playerInfoSize = br.ReadUInt16();

			GameMgr.Instance.Ante = 0;
			GameMgr.Instance.ClearPlayerList();
			for (int i = 0; i < playerCount; ++i)
			{
				var data = br.ReadBytes(playerInfoSize);
				var player = Helper.PtrToStructure<RoomPlayer>(data);
				if (player.uID == GameMgr.Instance.MyInfo.UID)
				{
					GameMgr.Instance.SetMySlot(player.slot);
				}
				GameMgr.Instance.AddAnte(player.bettingMoney);
				GameMgr.Instance.AddPlayer(player);
			}

			GameMgr.Instance.SortPlayerList();

			Events.Invoke(EventEnum.OnStartGame);
		}

		/// <summary>
		/// #로딩 완료시
		/// </summary>
		public void ReqEndLoading()
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_ON_LOADING_END);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		/// <summary>
		/// During a re-enter the intro is not started. Otherwise the loading-end broadcast starts
		/// it.
		/// </summary>
		private void OnEndLoading(System.IO.BinaryReader br)
		{
			if (ReEnter)
			{
				return;
			}
			BasePlayScene.Instance.StartIntro();
		}

		/// <summary>
		/// #오더 카드 선택(서버)
		/// </summary>
		public void ReqSelectOrderingCard(sbyte slot)
		{
			// Sends the chosen card slot as an sReqSelectOrderingCard under the same id the server
			// uses for its ordering-card broadcast.
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_ON_SELECT_ORDERING_CARD);
			sReqSelectOrderingCard req;
			req.cardSlot = slot;
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		void OnSelectOrderingCard(System.IO.BinaryReader br)
		{
			// Like most handlers below, it reads exactly packetSize bytes and converts them with
			// Helper.PtrToStructure. It therefore depends on the dispatcher having set packetSize
			// for this packet.
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnSelectOrderingCard>(data);
			BasePlayScene.Instance.OnSelectOrderingCard(pkt);
		}

		/// <summary>
		/// #턴 시작
		/// </summary>
		void OnBeginTurn(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnSimplePlayerSlot>(data);

			BasePlayScene.Instance.BeginTurn(pkt);
		}

		void OnGAPlayerMana(System.IO.BinaryReader br)
		{
			// Not marshalled: a one-byte slot, then a 4-byte float, read directly in that order.
			sbyte playerSlot = br.ReadSByte();
			float mana = br.ReadSingle();
			BasePlayScene.Instance.PlayerMana(playerSlot, mana);
		}

		/// <summary>
		/// #턴 종료
		/// </summary>
		void OnEndTurn(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnSimplePlayerSlot>(data);

			BasePlayScene.Instance.EndTurn(pkt);
		}

		/// <summary>
		/// #주사위 던지기(서버)
		/// </summary>
		public void AskDiceNumber(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnSimplePlayerSlot>(data);
			BasePlayScene.Instance.ShowUIRollTheDice(pkt);
		}

		public void ReqDiceNumber(int diceValue)
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_DICE_NUMBER);
			sReqDiceNumber req;
			// unchecked keeps the narrowing from throwing. Values outside -128 to 127 wrap, so 200
			// becomes -56.
			req.luckyNumber = unchecked((sbyte)diceValue);
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		void OnDiceNumber(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnDiceNumber>(data);
			// ShowDices is a coroutine, so the dice animation runs over later frames on the scene
			// object. The dispatcher returns immediately with receiving still locked.
			BasePlayScene.Instance.StartCoroutine(BasePlayScene.Instance.ShowDices(pkt));
		}

		void AskMovePawn(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnSimplePlayerSlot>(data);
			BasePlayScene.Instance.ShowMovableNode(pkt);
		}

		void OnGAMoveDiceStart(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAMoveDiceStart>(data);
			BasePlayScene.Instance.CreateCarriage(pkt, false);
		}

		void OnGAMoveDice(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAMoveDice>(data);
			BasePlayScene.Instance.StartMove(pkt);
		}

		void OnGACombine(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGACombine>(data);
			BasePlayScene.Instance.CombineCarriage(pkt);
		}

		void OnGAComplete(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAComplete>(data);
			BasePlayScene.Instance.CompleteCarriage(pkt, false);
		}

		void OnGADeathMoveAt(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGADeathMoveAt>(data);
			BasePlayScene.Instance.AttackCarriage(pkt);
		}

		void OnGADeathMine(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGADeathMine>(data);
			BasePlayScene.Instance.StepOnMine(pkt);
		}

		void OnGADeathSkill(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGADeathSkill>(data);
			BasePlayScene.Instance.AttackBySkill(pkt);
		}

		void OnGAUpdateScore(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAUpdateScore>(data);
			BasePlayScene.Instance.KeepAddScore(pkt);
		}
        
		/// <summary>
		/// All three ints are narrowed to sbyte with the same wrapping as in ReqDiceNumber. Unlock
		/// comes after Send, releasing the lock taken for MSG_BS_ASK_MOVE_CHARACTER.
		/// </summary>
		public void ReqMovePawn(int pawnSlot, int diceNumber, int targetNodeId)
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_MOVE_CHARACTER);
			sReqMovePawn req;
			req.pawnSlot = unchecked((sbyte)pawnSlot);
			req.diceNumber = unchecked((sbyte)diceNumber);
			req.targetNodeId = unchecked((sbyte)targetNodeId);
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
			Unlock();
		}

		void OnMovePawn(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnMovePawn>(data);
		}
        
		/// <summary>
		/// 주사위 종료
		/// </summary>
		void AskDiceEnd(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnSimplePlayerSlot>(data);

			// An unknown slot still unlocks, so the lock taken for MSG_BS_ASK_DICE_END does not
			// stay set.
			var player = BasePlayScene.Instance.GetPlayerBySlot(pkt.playerSlot);
			if (player == null)
			{
				Unlock();
				return;
			}

			// Only the client whose slot ends the dice phase sends the response, not in a replay.
			// Every client unlocks.
			if (player.IsMine && AppMgr.Instance.ReplayMode == false)
			{
				ReqDiceEnd();
			}
			Unlock();
		}

		/// <summary>
		/// Header-only answer to MSG_BS_ASK_DICE_END. It is sent only from AskDiceEnd.
		/// </summary>
		void ReqDiceEnd()
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_DICE_END);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		void OnDiceEnd(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnDiceEnd>(data);
			BasePlayScene.Instance.OnDiceEnd(pkt);
		}

		void OnEndGame(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnEndGame>(data);
			BasePlayScene.Instance.EndGame(pkt);
		}

		void AskBeforeChanceCard(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sAskUseChanceCard>(data);
			BasePlayScene.Instance.AskUseBeforeChanceCard(pkt);
		}

		void OnUseBeforeChanceCard(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnUseChanceCard>(data);
			BasePlayScene.Instance.HideChanceCard(pkt.playerSlot);
		}

		void OnUseAfterChanceCard(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnUseChanceCard>(data);
			Carriage carriage = null;
			if (pkt.reqUseChanceCard.targetCarriageIndex > -1)
			{
				carriage = BasePlayScene.Instance.GetCarriage(pkt.reqUseChanceCard.targetCarriageIndex);
			}
			BasePlayScene.Instance.HideChanceCard(pkt.playerSlot);
		}

		void AskAfterChanceCard(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sAskUseChanceCard>(data);
			BasePlayScene.Instance.ActionAfterMoveChanceCard(pkt);
		}

		/// <summary>
		/// before picks the before-move or after-move message id; both carry the same
		/// sReqUseChanceCard body. Unlock runs only when unlock is true, so a caller passing false
		/// keeps receiving locked.
		/// </summary>
		public void ReqUseChanceCard(bool before, int chanceCardId, sbyte targetPlayerSlot, sbyte targetCarriageIndex, sbyte targetNodeId, sbyte myCarriageIndex, bool unlock)
		{
			Packet packet = new Packet();
			if (before == true)
			{
				packet.Push((ushort)eNetMessageID.MSG_BS_USE_B_CHANCE_CARD);
			}
			else
			{
				packet.Push((ushort)eNetMessageID.MSG_BS_USE_A_CHANCE_CARD);
			}
			sReqUseChanceCard req;
			req.chanceCardId = chanceCardId;
			req.targetPlayerSlot = targetPlayerSlot;
			req.targetCarriageIndex = targetCarriageIndex;
			req.targetNodeId = targetNodeId;
			req.myCarriageIndex = myCarriageIndex;
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);

			if (unlock == true)
			{
				Unlock();
			}
		}

		/// <summary>
		/// Speech and skill-in-use share the sReqClientRelay layout: speech always sends pawnIndex
		/// 0, and skill-in-use sends an empty msg.
		/// </summary>
		public void ReqShowSpeech(string msg)
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_SPEECH);
			sReqClientRelay req;
			req.msg = msg;
			req.pawnIndex = 0;
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		public void ReqUsingSkill(Pawn pawn)
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_USING_SKILL);
			sReqClientRelay req;
			req.msg = string.Empty;
			req.pawnIndex = unchecked((sbyte)pawn.Index);
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		/// <summary>
		/// bonusCoin is passed once as is and once negated, so a bonus of 50 gives 50 and -50.
		/// OnGAPlayerRepairMoney passes the opposite signs, so a repair of 30 gives -30 and 30.
		/// </summary>
		void OnGAPlayerBonusMoney(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGABonusCoin>(data);
			BasePlayScene.Instance.UpdateCoin(pkt.playerSlot, pkt.bonusCoin, -pkt.bonusCoin);
		}

		void OnGAPlayerRepairMoney(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGARepairMoney>(data);
			BasePlayScene.Instance.UpdateCoin(pkt.playerSlot, -pkt.repairMoney, pkt.repairMoney);
		}

		void OnGAPlayerVision(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerVision>(data);
			BasePlayScene.Instance.Vision(pkt.team);
		}

		void OnGAPlayerSkipMove(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerSetSkipMove>(data);
			BasePlayScene.Instance.SkipMove(pkt);
		}

		void OnGAMineInstall(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAMineInstall>(data);
			BasePlayScene.Instance.InstallMine(pkt);
		}

		void OnGASpringInstall(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGASpringInstall>(data);
			BasePlayScene.Instance.InstallSpring(pkt);
		}

		void OnGAResetSkillCoolTime(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerResetSkillCoolTime>(data);
			BasePlayScene.Instance.ResetSkillCoolTime(pkt);
		}

		void OnGASetStealth(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGASetBufStealth>(data);
			BasePlayScene.Instance.SetStealth(pkt);
		}

		void OnGASetNoMovement(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGASetBufNoMove>(data);
			BasePlayScene.Instance.SetNoMovement(pkt);
		}

		void OnGASetBufDefenceACS(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGASetBufDefenceACS>(data);
			BasePlayScene.Instance.SetDefenceACS(pkt);
		}

		void OnGASetNoUseSkill(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGASetNoUseSkill>(data);
			BasePlayScene.Instance.SetNoUseSkill(pkt);
		}

		void OnGADiceCurse(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerSetDiceCurse>(data);
			BasePlayScene.Instance.SetDiceCurse(pkt);
		}

		void OnGASetBigWin(System.IO.BinaryReader br)
		{
			// Read directly rather than marshalled: a one-byte slot, then a 4-byte float.
			sbyte playerSlot = br.ReadSByte();
			float value = br.ReadSingle();
			BasePlayScene.Instance.SetBigWin(playerSlot, value);
		}

		void OnGAPositionChange(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPositionChange>(data);
			BasePlayScene.Instance.PositionChange(pkt);
		}

		void OnGASetKeepBuf(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerSetKeepBuf>(data);
			BasePlayScene.Instance.SetKeepBuf(pkt);
		}

		/// <summary>
		/// The body is an sAskUseKeepBufSlot block, then a 2-byte message id, then the embedded
		/// action body. With packetSize 30 and a struct of 10, actionSize is 20. That reads 10
		/// bytes, the id, and 18 action bytes.
		/// </summary>
		void AskUseKeepBuf(System.IO.BinaryReader br)
		{
			var askUseKeepBufSlotSize = Marshal.SizeOf(typeof(sAskUseKeepBufSlot));
			var actionSize = packetSize - askUseKeepBufSlotSize;
			var data = br.ReadBytes(packetSize - actionSize);
			var msgID = br.ReadUInt16();

			// ParseAction runs before the scene is asked, so askUseKeepBufCarriage is already set
			// when the scene's AskUseKeepBuf runs and when OnUseKeepCard later reads it.
			ParseAction(msgID, br.ReadBytes(actionSize - 2));

			var pkt = Helper.PtrToStructure<sAskUseKeepBufSlot>(data);
			BasePlayScene.Instance.AskUseKeepBuf(pkt);
		}

		/// <summary>
		/// Only the two death messages set askUseKeepBufCarriage, from the embedded carriageIndex.
		/// Any other id leaves the field as it was.
		/// </summary>
		void ParseAction(ushort msgId, byte[] action)
		{
			switch ((eNetMessageID)msgId)
			{
			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MOVEAT:
				var onGADeathMoveAt = Helper.PtrToStructure<sOnGADeathMoveAt>(action);
				askUseKeepBufCarriage = BasePlayScene.Instance.GetCarriage(onGADeathMoveAt.carriageIndex);
				break;
			case eNetMessageID.MSG_BS_ON_GA_CARRIAGE_DEATH_MINE:
				var onGADeathMine = Helper.PtrToStructure<sOnGADeathMine>(action);
				askUseKeepBufCarriage = BasePlayScene.Instance.GetCarriage(onGADeathMine.carriageIndex);
				break;
			}
		}

		/// <summary>
		/// Sends the chosen keep-buf slot and the ask index, then releases the lock taken for
		/// MSG_BS_ASK_USE_KEEPBUFSLOT.
		/// </summary>
		public void ReqUseKeepCard(sbyte keepCardSlot, int askUseBufIndex)
		{
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_ON_USE_KEEPBUFSLOT);
			sReqUseKeepBufSlot req;
			req.keepBufSlot = keepCardSlot;
			req.askUseKeepBufIndex = askUseBufIndex;
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
			Unlock();
		}

		/// <summary>
		/// The play timer is stopped on every reply. The buf effect plays only when ParseAction
		/// found a carriage, and the field is cleared afterwards, so one stored carriage serves a
		/// single reply.
		/// </summary>
		void OnUseKeepCard(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnUseKeepBufSlot>(data);
			BasePlayScene.Instance.StopUIPlayTimer();
			if (askUseKeepBufCarriage != null)
			{
				BasePlayScene.Instance.OnUseKeepBuf(pkt.reqUseKeepBufSlot.keepBufSlot, askUseKeepBufCarriage);

				askUseKeepBufCarriage = null;
			}
		}

		/// <summary>
		/// RequestingUseSkill stays true until OnUseSkill handles the reply. No receive lock is
		/// taken or released here.
		/// </summary>
		public void ReqUseSkill(int skillIndex, sbyte pawnSlot, sbyte targetPlayerSlot, sbyte targetPawnSlot)
		{
			RequestingUseSkill = true;
			Packet packet = new Packet();
			packet.Push((ushort)eNetMessageID.MSG_BS_ON_USE_SKILL);
			sReqUseSkill req;
			req.skillIndex = skillIndex;
			req.pawnSlot = pawnSlot;
			req.targetPlayerSlot = targetPlayerSlot;
			req.targetPawnSlot = targetPawnSlot;
			var sreqByte = Helper.StructureToPtr(req);
			packet.Push(sreqByte, sreqByte.Length);
			packet.UpdateHeader();
			Send(packet.Data);
		}

		void OnGAMoveSkill(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAMoveSkill>(data);
			BasePlayScene.Instance.OnUseMoveSkill(pkt);
		}

		void OnGAMoveSpring(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAMoveSpring>(data);
			BasePlayScene.Instance.OnMoveSpring(pkt);
		}

		void OnGAMoveSeparate(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAMoveSeparate>(data);
			BasePlayScene.Instance.OnMoveSeparate(pkt);
		}

		void OnGAAddPawn(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAAddPawn>(data);
			BasePlayScene.Instance.OnUseAddPawn(pkt);
		}

		void OnGAPlayerSetDiceControlDouble(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerSetDiceControlDouble>(data);
		}

		void OnGASkillDiceControlBackDo(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerSetDiceControlBackDo>(data);
		}

		void OnGAGetManaPerKill(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAPlayerSetGetManaPerKill>(data);
		}

		void OnUseSkill(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnUseSkill>(data);
			RequestingUseSkill = false;
			BasePlayScene.Instance.PlayUseSkillEffect(pkt);
		}

		/// <summary>
		/// Called only from OnRelayRecieve, and only while ReEnter is false.
		/// </summary>
		void ResSpeech(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnClientRelay>(data);
			BasePlayScene.Instance.ShowSpeech(pkt);
		}

		void ResUsingSkill(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnClientRelay>(data);
			BasePlayScene.Instance.UsingSkill(pkt);
		}

		/// <summary>
		/// bInstall chooses between showing a card box on the given node and passing the whole
		/// packet to EndChanceCard.
		/// </summary>
		void OnGAChanceCardInstall(System.IO.BinaryReader br)
		{
			var data = br.ReadBytes(packetSize);
			var pkt = Helper.PtrToStructure<sOnGAChanceCardInstall>(data);
			if (pkt.bInstall == true)
			{
				BasePlayScene.Instance.ShowChanceCardBox(pkt.boardNodeID, pkt.chanceCardID);
			}
			else
			{
				BasePlayScene.Instance.EndChanceCard(pkt);
			}
		}
		#endregion
	}
}
