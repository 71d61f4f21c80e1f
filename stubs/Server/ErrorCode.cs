// Stand-in for the game's login, world and battle servers: how the log shows an error code.
using DiceClient;

namespace Server
{
	public static class ErrorCode
	{
		/// <summary>
		/// "0" for success, else the code's name and number.
		/// </summary>
		public static string Text(ushort code)
		{
			return code == 0 ? "0" : (eNetErrorCode)code + "(" + code + ")";
		}
	}
}
