namespace DiceClient
{
	/// <summary>
	/// The slots of sOnDiceNumber.diceNumber; Max is their count.
	/// </summary>
	public enum eDice
	{
		_1,
		_2,
		_3,
		Max,
	}
}
