namespace DiceClient
{
	/// <summary>
	/// The game's tables, read from the text assets under Resources/Table.
	/// </summary>
	public class GameData
	{
	}
}
