namespace DiceClient
{
	/// <summary>
	/// Layer numbers: the pawns that a tap finds, and effects drawn on the interface.
	/// </summary>
	public enum eLayer
	{
		obj_pawn = 11,
		vfx_ui = 12,
	}
}
