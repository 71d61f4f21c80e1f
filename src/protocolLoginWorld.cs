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

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sResUserInfo
	{
		public ushort errorCode;
		public sUserInfo userInfo;
	}
}
