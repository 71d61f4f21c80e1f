/*
 * Names pawn skill timings; Active, the only value, is 0, so an unset field reads as Active.
 */
namespace DiceClient
{
	public enum ePawnSkillTiming
	{
		Active,
	}
}
