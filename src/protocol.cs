/*
 * Fixed-layout value types that mirror the byte image of messages exchanged with game servers.
 * Every struct except sProtocol is declared sequential with Pack=1, so fields sit back to back in
 * declaration order with no alignment padding, and a marshaled size is the plain sum of its field
 * sizes. Many messages nest others: response types put a ushort error code in front of a copy of
 * the matching request struct, and several sOn types put a playerSlot byte in front of a request
 * struct. Reordering, retyping or adding a field shifts every later offset in that struct and in
 * every struct that embeds it.
 */
using System.Net.Sockets;
using System.Runtime.InteropServices;
using UnityEngine;

namespace DiceClient
{
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnEndGame
	{
		/// <summary>
		/// I1 marshals this bool as a single byte; without it the default four-byte BOOL would take
		/// its place and move every later field.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool win;
		public sBattleReward battleReward;
		public sbyte winTeam;
		/// <summary>
		/// ByValArray stores exactly five longs inline, 40 bytes rather than a pointer, so the
		/// marshaled size is 1 + size of sBattleReward + 1 + 40.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
		public long[] changeMoneys;
	}
	
	/// <summary>
	/// Three sbytes, 3 bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAAddPawn
	{
		public sbyte playerSlot;
		public sbyte pawnIndex;
		public sbyte carriageIndex;
	}
	
	/// <summary>
	/// With Pack=1 this is 5 bytes (1 + 4); default packing would pad playerSlot out to 4 bytes and
	/// make the struct 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGABonusCoin
	{
		public sbyte playerSlot;
		public int bonusCoin;
	}
	
	/// <summary>
	/// 1 + 1 + 4 = 6 bytes, the I1 bool taking one byte so chanceCardID starts at offset 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAChanceCardInstall
	{
		public sbyte boardNodeID;
		[MarshalAs(UnmanagedType.I1)]
		public bool bInstall;
		public int chanceCardID;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGACombine
	{
		public sbyte destCarriageIndex;
		public sbyte srcCarriageIndex;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAComplete
	{
		public sbyte carriageIndex;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGADeathMine
	{
		public sbyte carriageIndex;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGADeathMoveAt
	{
		public sbyte carriageIndex;
		public sbyte attackerCarriageIndex;
	}
	
	/// <summary>
	/// 1 + 1 + 4 = 6 bytes, skillIndex unaligned at offset 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGADeathSkill
	{
		public sbyte carriageIndex;
		public sbyte attackerCarriageIndex;
		public int skillIndex;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGADemining
	{
		public sbyte nodeId;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAMineInstall
	{
		public sbyte nodeId;
		[MarshalAs(UnmanagedType.I1)]
		public bool install;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAMoveDice
	{
		public sbyte carriageIndex;
		public sbyte nodeId;
		public sbyte diceNumber;
	}
	
	/// <summary>
	/// Five single-byte fields, 5 bytes; the first three match sOnGAMoveDice in order and type, so
	/// those 3 leading bytes line up.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAMoveDiceStart
	{
		public sbyte carriageIndex;
		public sbyte nodeId;
		public sbyte diceNumber;
		public sbyte playerSlot;
		public sbyte pawnSlot;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAMoveSeparate
	{
		public sbyte carriageIndex;
		public sbyte nodeId;
		public sbyte playerSlot;
		public sbyte pawnSlot;
	}
	
	/// <summary>
	/// pawnSlot comes first here, unlike the other move messages, giving 1 + 1 + 1 + 4 = 7 bytes
	/// with skillIndex at offset 3.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAMoveSkill
	{
		public sbyte pawnSlot;
		public sbyte carriageIndex;
		public sbyte nodeId;
		public int skillIndex;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAMoveSpring
	{
		public sbyte carriageIndex;
		public sbyte nodeId;
	}
	
	/// <summary>
	/// The float sits unaligned at offset 1 for a 5-byte struct, the same shape as
	/// sOnGAPlayerSetBigWin.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerMana
	{
		public sbyte playerSlot;
		public float mana;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerResetSkillCoolTime
	{
		public sbyte playerSlot;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetBigWin
	{
		public sbyte playerSlot;
		public float bigWin;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetDiceControlBackDo
	{
		public sbyte playerSlot;
		public sbyte pawnSlot;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetDiceControlDouble
	{
		public sbyte playerSlot;
		public sbyte pawnSlot;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetDiceCurse
	{
		public sbyte playerSlot;
		public sbyte remainTurn;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetGetManaPerKill
	{
		public sbyte playerSlot;
		public sbyte pawnSlot;
		public sbyte remainRound;
	}
	
	/// <summary>
	/// playerSlot, keepBufSlot and a one-byte I1 bool: 3 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetKeepBuf
	{
		public sbyte playerSlot;
		public sbyte keepBufSlot;
		[MarshalAs(UnmanagedType.I1)]
		public bool keepBuf;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerSetSkipMove
	{
		public sbyte playerSlot;
		[MarshalAs(UnmanagedType.I1)]
		public bool autoDefence;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPlayerVision
	{
		public sbyte team;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAPositionChange
	{
		public sbyte carriageIndex;
		public sbyte myCarriageIndex;
	}
	
	/// <summary>
	/// 1 + 4 = 5 bytes, the int at offset 1; sOnGAUpdateScore has the same shape.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGARepairMoney
	{
		public sbyte playerSlot;
		public int repairMoney;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGASetBufDefenceACS
	{
		public sbyte carriageIndex;
		public sbyte remainTurn;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGASetBufNoMove
	{
		public sbyte carriageIndex;
		public sbyte remainTurn;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGASetBufStealth
	{
		public sbyte carriageIndex;
		public sbyte remainTurn;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGASetNoUseSkill
	{
		public sbyte playerSlot;
		public sbyte remainTurn;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGASpringInstall
	{
		public sbyte nodeId;
		[MarshalAs(UnmanagedType.I1)]
		public bool install;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnGAUpdateScore
	{
		public sbyte playerSlot;
		public int score;
	}
	
	/// <summary>
	/// A single int, 4 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnLSWaitUserCnt
	{
		public int waitUserCnt;
	}
	
	/// <summary>
	/// Puts a playerSlot byte before the 3-byte sReqMovePawn, giving 4 bytes with the request
	/// fields at offsets 1 to 3.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnMovePawn
	{
		public sbyte playerSlot;
		public sReqMovePawn reqMovePawn;
	}
	
	/// <summary>
	/// A lone ushort, 2 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnReEnterRoom
	{
		public ushort err;
	}
	
	/// <summary>
	/// 1 + 1 + 1 = 3 bytes, the bool marshaled as one byte.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnSelectOrderingCard
	{
		public sbyte playerSlot;
		public sbyte cardSlot;
		[MarshalAs(UnmanagedType.I1)]
		public bool leadCard;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnSimplePlayerSlot
	{
		public sbyte playerSlot;
	}
	
	/// <summary>
	/// playerSlot plus the 8-byte sReqUseChanceCard: 9 bytes, request starting at offset 1.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnUseChanceCard
	{
		public sbyte playerSlot;
		public sReqUseChanceCard reqUseChanceCard;
	}
	
	/// <summary>
	/// playerSlot plus the 5-byte sReqUseKeepBufSlot: 6 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnUseKeepBufSlot
	{
		public sbyte playerSlot;
		public sReqUseKeepBufSlot reqUseKeepBufSlot;
	}
	
	/// <summary>
	/// Unlike the other sOn wrappers this adds a trailing targetNodeId after the 7-byte
	/// sReqUseSkill, 9 bytes in all with targetNodeId at offset 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnUseSkill
	{
		public sbyte playerSlot;
		public sReqUseSkill reqUseSkill;
		public sbyte targetNodeId;
	}
	
	/// <summary>
	/// Carries only the 46-byte sServerConnectInfo, so its layout is exactly that struct's.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sOnWSBattleStart
	{
		public sServerConnectInfo battleSCI;
	}
	
	/// <summary>
	/// 4 + 2 = 6 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sPawnInfo
	{
		public int id;
		public ushort level;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sPlayerInfo
	{
		public ushort size;
		public int uID;
		/// <summary>
		/// ByValTStr reserves 65 inline bytes for an ANSI string including its terminating null, so
		/// at most 64 characters survive marshaling; the struct totals 2 + 4 + 65 + 2 + 8 = 81
		/// bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string name;
		public ushort level;
		public long coin;
	}
	
	/// <summary>
	/// No StructLayout attribute, but a lone ushort marshals to 2 bytes under any packing.
	/// </summary>
	public struct sProtocol
	{
		public ushort id;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReEnterPlayerInfo
	{
		public RoomPlayer roomPlayer;
		public sBattlePlayer battlePlayer;
		[MarshalAs(UnmanagedType.I1)]
		public bool loadingEnd;
		public sbyte selectOrderingCardPos;
		/// <summary>
		/// Both arrays are fixed at four one-byte elements stored inline, U1 for the unsigned one
		/// and I1 for the signed one, so each adds exactly 4 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4, ArraySubType=UnmanagedType.U1)]
		public byte[] completePawn;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4, ArraySubType=UnmanagedType.I1)]
		public sbyte[] skillCoolTime;
	}
	
	/// <summary>
	/// 1 + 1 + 4 + 4 = 10 bytes, the two version bytes first and uID at offset 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqBSAuth
	{
		public sbyte protocolVer_major;
		public sbyte protocolVer_minor;
		public int uID;
		public int serverKey;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqClientRelay
	{
		public sbyte pawnIndex;
		/// <summary>
		/// 33 inline bytes hold at most 32 characters plus the terminator, so the struct is 34
		/// bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=33)]
		public string msg;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqDiceNumber
	{
		public sbyte luckyNumber;
	}
	
	/// <summary>
	/// A byte, the 15-byte sRoomInfoHeader, RoomPlayer, then a one-byte bool; sResEnterRoom embeds
	/// this whole struct, so changes here reach that response too.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqEnterRoom
	{
		public byte enterType;
		public sRoomInfoHeader roomInfoHeader;
		public RoomPlayer roomPlayer;
		[MarshalAs(UnmanagedType.I1)]
		public bool testBot;
	}
	
	/// <summary>
	/// Three sbytes, 3 bytes; embedded in sOnMovePawn, which therefore shifts with any change here.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqMovePawn
	{
		public sbyte pawnSlot;
		public sbyte diceNumber;
		public sbyte targetNodeId;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqReEnterRoom
	{
		public int uID;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqSelectOrderingCard
	{
		public sbyte cardSlot;
	}
		
	/// <summary>
	/// An int followed by four sbytes: 8 bytes, with the target fields at offsets 4 to 7.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUseChanceCard
	{
		public int chanceCardId;
		public sbyte targetPlayerSlot;
		public sbyte targetCarriageIndex;
		public sbyte targetNodeId;
		public sbyte myCarriageIndex;
	}
	
	/// <summary>
	/// 1 + 4 = 5 bytes, the int unaligned at offset 1.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUseKeepBufSlot
	{
		public sbyte keepBufSlot;
		public int askUseKeepBufIndex;
	}
	
	/// <summary>
	/// 4 + 1 + 1 + 1 = 7 bytes; embedded in sOnUseSkill ahead of its targetNodeId.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUseSkill
	{
		public int skillIndex;
		public sbyte pawnSlot;
		public sbyte targetPlayerSlot;
		public sbyte targetPawnSlot;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUserChannelNotice
	{
		public sbyte channelNotice;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqWSBattleEnter
	{
		public sbyte mode;
		public sbyte playerNum;
	}
	
	/// <summary>
	/// 2 + 4 = 6 bytes, serverDate at offset 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResBSAuth
	{
		public ushort errorCode;
		public int serverDate;
	}
	
	/// <summary>
	/// Echoes an entire sReqEnterRoom after the 2-byte error code, so the request's layout fixes
	/// this response's layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResEnterRoom
	{
		public ushort errorCode;
		public sReqEnterRoom req;
	}
	
	/// <summary>
	/// 2 + 1 = 3 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserChannelNotice
	{
		public ushort errorCode;
		public sReqUserChannelNotice req;
	}
	
	/// <summary>
	/// 2-byte error code plus the 2-byte request echo: 4 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResWSBattleEnter
	{
		public ushort errorCode;
		public sReqWSBattleEnter req;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResWSBattleExit
	{
		public ushort errorCode;
	}
	
	/// <summary>
	/// 8 + 1 + 1 + 1 + 4 = 15 bytes, mapId at offset 11.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sRoomInfoHeader
	{
		public long battleId;
		public byte channel;
		public byte mode;
		public byte playerNum;
		public int mapId;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sServerConnectInfo
	{
		/// <summary>
		/// 40 inline bytes hold at most 39 characters plus the terminator; with the port and key
		/// the struct is 40 + 2 + 4 = 46 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=40)]
		public string severIP;
		public ushort serverPort;
		public int serverKey;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sUserInfo
	{
		public int uID;
		/// <summary>
		/// Like qqPID and pID below, a 65-byte inline field holding at most 64 characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string userName;
		public ushort lv;
		public int expe;
		public int cashdia;
		public int freedia;
		public long gold;
		public long money;
		public sbyte usingdeck;
		public int freeBoxDate;
		public long moneyMax;
		public int winCnt;
		public int missionBoxDate;
		public int missionGoalCount;
		public sbyte tutorial;
		public sbyte channelnotice;
		/// <summary>
		/// Offsets of this field's successors depend on sBlueVipInfo's marshaled size, so changing
		/// that struct moves everything from here to online.
		/// </summary>
		public sBlueVipInfo bluvipInfo;
		public sbyte blueVipRewardRedeemed;
		public sbyte qqhallRewardNew;
		public int qqhallRewardDaily;
		public ushort qqhallRewardLv;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string qqPID;
		public short platform;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string pID;
		public int online;
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sVisionInfo
	{
		public sbyte visionTeam;
		public byte visionTeamCarriageIndexCount;
		public sbyte[] visionTeamCarriageIdxs;
	}
}
