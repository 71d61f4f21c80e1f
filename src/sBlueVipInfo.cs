using System.Runtime.InteropServices;

namespace DiceClient
{
	/// <summary>
	/// The QQ blue VIP state that the login request sends: four one-byte flags and the level.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sBlueVipInfo
	{
		[MarshalAs(UnmanagedType.I1)]
		public bool isBlueVip;
		[MarshalAs(UnmanagedType.I1)]
		public bool isBlueSuperVip;
		[MarshalAs(UnmanagedType.I1)]
		public bool isBlueExpandVip;
		[MarshalAs(UnmanagedType.I1)]
		public bool isBlueYearVip;
		public short blueVipLevel;
	}
}
