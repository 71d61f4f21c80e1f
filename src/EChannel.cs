namespace DiceClient
{
	/// <summary>
	/// Where an account signs in; the numbers are the sign-in channels' own.
	/// </summary>
	public enum EChannel : short
	{
		Unknown = 0,
		QQHALL = 1,
		GooglePlay = 2,
	}
}
