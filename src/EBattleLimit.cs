namespace DiceClient
{
	/// <summary>
	/// Sizes fixed by the battle protocol.
	/// </summary>
	public enum EBattleLimit
	{
		/// <summary>The reward item slots of sBattleReward.</summary>
		LimitCount = 5,
	}
}
