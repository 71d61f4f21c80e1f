/*
 * Names two attack kinds as enum values: Normal is 0 and PositionChange is 1.
 */
namespace DiceClient
{
	public enum eAttackType
	{
		Normal,
		PositionChange,
	}
}
