namespace DiceClient
{
	/// <summary>
	/// The achievements dialog, which the lobby keeps a field for; nothing opens it.
	/// </summary>
	public class UIAchievement : UIDialog
	{
	}
}
