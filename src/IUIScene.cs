namespace DiceClient
{
	/// <summary>
	/// Marks the UI that belongs to a scene itself rather than a dialog on the stack.
	/// </summary>
	public interface IUIScene
	{
	}
}
