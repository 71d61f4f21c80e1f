/*
 * Numbers skill types at 1–6 and 10–28 with gaps, with None at 0. The same names carry other
 * numbers in eSkillId; Teleportation, for example, is 1 there and 3 here.
 */
namespace DiceClient {
    public enum eSkillType{
		None = 0,
		
		MoveToShortcut = 1,
		MoveForward = 2,
		Teleportation = 3,
		Separation = 4,
		LineCombine = 5,
		AutoCombine = 6,
		
		DiceDouble = 10,
		DiceCurse = 11,
		DiceBack = 12,
		Invincible = 13,
		LeapAttack = 14,
		RefillMana = 16,
		RangedAttack = 17,
		LineAttack = 18,
		Net = 20,
		NoUseSkill = 22,
		ManaRemove = 23,
		CoercionMove = 25,
		PositionChange = 27,
		Vision = 28,
    }
}
