namespace DiceClient
{
	/// <summary>
	/// A pawn model's animations.
	/// </summary>
	public enum eAnimation
	{
		Idle,
		Jump_Start,
		Jump_End,
		Attack,
		Hit,
		UseSkill,
		Win,
		Lose,
	}
}
