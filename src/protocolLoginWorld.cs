using System.Runtime.InteropServices;

namespace DiceClient
{
	/// <summary>
	/// The login and world server messages, in the layout of protocol.cs: Pack=1, fixed-size
	/// strings, answers led by their error code.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqLSAuth
	{
		public sbyte protocolVer_major;
		public sbyte protocolVer_minor;
		/// <summary>
		/// The typed id, the QQ open id, the platform's user id or the QuickSDK channel user id.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string pID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string token;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string qqPID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string productCode;
		public short platform;
		public sBlueVipInfo blueVipInfo;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResLSAuth
	{
		public ushort errorCode;
		public sAccountInfo accountInfo;
		/// <summary>
		/// The world server to go on to, and the key that it takes from this account.
		/// </summary>
		public sServerConnectInfo worldSCI;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqWSAuth
	{
		public sbyte protocolVer_major;
		public sbyte protocolVer_minor;
		public int uID;
		public int serverKey;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResWSAuth
	{
		public ushort errorCode;
		public int serverDate;
	}

	/// <summary>
	/// The account. After it come the account's lists, each a u16 count and that many structs, in
	/// this order: characters (sPawnInfo), dice (sDiceInfo), stands (sFootholdInfo), decks
	/// (sUserDeckInfo), time boxes (sUserTimeBoxInfo), inventory (sItemInfo), mail (sMailInfo),
	/// achievements (sAchievementInfo).
	/// The server also sends it unasked, before the answer to a request that changed the account.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserInfo
	{
		public ushort errorCode;
		/// <summary>
		/// The server's clock now, in seconds since 1970.
		/// </summary>
		public int serverDate;
		public sUserInfo userInfo;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sUserDeckInfo
	{
		public sbyte slot;
		/// <summary>
		/// -1 marks an empty slot.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		public int[] characterIDs;
		public int diceID;
		public int standID;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sUserTimeBoxInfo
	{
		public sbyte slot;
		public int boxID;
		/// <summary>
		/// When the box can be opened without diamonds, in server seconds.
		/// </summary>
		public int openDate;
	}

	/// <summary>
	/// An item and its count: a piece (MaterialTable index) or one of eRewardTableIndex.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sItemInfo
	{
		public int id;
		public int cnt;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUserTutorialStep
	{
		public sbyte tutorial;
	}

	/// <summary>
	/// The rewards are set when the step ends a tutorial match (FirstPlayTutorial_End,
	/// SecondPlayTutorial_End); a box slot of -1 means the box found no free slot.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserTutorialStep
	{
		public ushort errorCode;
		public sReqUserTutorialStep req;
		public long rewardMoney;
		public long rewardGold;
		public int rewardBoxID;
		public sbyte rewardBoxSlot;
		public sItemInfo rewardItem1;
		public sItemInfo rewardItem2;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUserNameSet
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string userName;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserNameSet
	{
		public ushort errorCode;
		public sReqUserNameSet req;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqUserNameRecommand
	{
		/// <summary>
		/// eLanguageType.
		/// </summary>
		public sbyte language;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserNameRecommand
	{
		public ushort errorCode;
		public byte count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
		public sReqUserNameSet[] names;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserLvUp
	{
		public ushort errorCode;
		public ushort lv;
	}

	/// <summary>
	/// Ten mail ids; 0 is an unused slot.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqMail
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
		public long[] idxs;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResMailRead
	{
		public ushort errorCode;
		public sReqMail req;
	}

	/// <summary>
	/// The items taken, one a mail, merged by id.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResMailItemTake
	{
		public ushort errorCode;
		public sReqMail req;
		public byte count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
		public sItemInfo[] items;
	}

	/// <summary>
	/// A deck change: the character, dice or stand id; charSlot only for a character.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqDeckSet
	{
		public sbyte deckSlot;
		public sbyte charSlot;
		public int id;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResDeckSet
	{
		public ushort errorCode;
		public sReqDeckSet req;
	}

	/// <summary>
	/// A character's or dice's level up from its current level.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqCardLvUp
	{
		public int id;
		public ushort level;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResCardLvUp
	{
		public ushort errorCode;
		public sReqCardLvUp req;
	}

	/// <summary>
	/// A purchase of the shop row with this Index (ShopTable GoldLists, DiaLists, BoxLists).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqShopBuy
	{
		public int shopIndex;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResShopBuy
	{
		public ushort errorCode;
		public sReqShopBuy req;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqTimeBoxOpen
	{
		public sbyte slot;
	}

	/// <summary>
	/// An opened box (time box, free box, mission box or one bought in the shop) and what it gave.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResBoxOpen
	{
		public ushort errorCode;
		public int boxID;
		public byte count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
		public sItemInfo[] items;
	}

	/// <summary>
	/// An achievement group's progress: the step to claim next (past the last when all are
	/// claimed) and the count towards it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sAchievementInfo
	{
		public int group;
		public int step;
		public int count;
	}

	/// <summary>
	/// Claims the reward of an achievement group's step.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sReqAchievementDo
	{
		public int group;
		public int step;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResAchievementDo
	{
		public ushort errorCode;
		public sReqAchievementDo req;
	}
}
