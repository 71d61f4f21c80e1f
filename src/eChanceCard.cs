namespace DiceClient
{
	/// <summary>
	/// The slots of sOnDiceNumber.chanceCardIds.
	/// </summary>
	public enum eChanceCard
	{
		DicePlus,
		DiceDouble,
	}
}
