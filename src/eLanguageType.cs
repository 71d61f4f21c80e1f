namespace DiceClient
{
	/// <summary>
	/// The language of the suggested nicknames, sent to the world server as an sbyte.
	/// </summary>
	public enum eLanguageType
	{
		English,
		Chinese,
		Korean,
	}
}
