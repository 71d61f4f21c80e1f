namespace DiceClient
{
	/// <summary>
	/// Fixed numbers of the game.
	/// </summary>
	public static class Constants
	{
		public const sbyte PROTOCOL_VER_MAJOR = 1;
		public const sbyte PROTOCOL_VER_MINOR = 0;
	}
}
