namespace DiceClient
{
	/// <summary>
	/// Layer numbers: the pawns that a tap finds (the card screen's mask 2048 is this layer), and effects drawn on the interface.
	/// </summary>
	public enum eLayer
	{
		obj_pawn = 11,
		vfx_ui = 12,
	}
}
