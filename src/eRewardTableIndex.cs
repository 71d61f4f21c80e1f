namespace DiceClient
{
	/// <summary>
	/// Item ids of rewards that are not pieces (pieces are MaterialTable indexes, from 1000 up).
	/// </summary>
	public enum eRewardTableIndex
	{
		Gold = 1,
		Money = 2,
		Score = 3,
		TimeBox = 4,
	}
}
