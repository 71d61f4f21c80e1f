namespace DiceClient
{
	/// <summary>
	/// Item ids with a meaning of their own; None marks an empty reward slot.
	/// </summary>
	public enum eGoodsIndex
	{
		None = 0,
	}
}
