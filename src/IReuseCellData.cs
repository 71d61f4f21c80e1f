namespace DiceClient
{
	/// <summary>
	/// One row of a UIReuseGrid; Index is its position in the grid's data list.
	/// </summary>
	public interface IReuseCellData
	{
		int Index { get; set; }
	}
}
