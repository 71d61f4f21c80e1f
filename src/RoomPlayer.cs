using System.Runtime.InteropServices;

namespace DiceClient
{
	/// <summary>
	/// A player of a room as the battle server sends it. A formatted class, so that it can be null
	/// and still be marshalled inline in the Pack=1 structs: 4 + 1 + 65 + 4 + 8 + 8 + 6 + 4 + 24 + 6
	/// = 130 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public class RoomPlayer
	{
		public int uID;
		public sbyte slot;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string name;
		public int level;
		public long coin;
		public long bettingMoney;
		public sDiceInfo diceInfo;
		public sFootholdInfo footholdInfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		public sPawnInfo[] pawnInfos = new sPawnInfo[4];
		public sBlueVipInfo bluevipInfo;
	}
}
