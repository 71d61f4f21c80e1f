namespace DiceClient {
    /// <summary>
    /// Skill IDs start at 1 and have no zero value. The numbers differ from eSkillType, so the two
    /// enums cannot be cast into each other.
    /// </summary>
    public enum eSkillId{
		Teleportation = 1,		// 소형 순간이동
		AutoCombine = 2,		// 자동 연결
		DiceDouble = 3,			// 주사위 배율

		Back = 4,				// 위치 되돌리기
		RefillMana = 5,			// 마나 리필
		RangedAttack = 6,		// 원거리 공격
		CoercionMove = 7,		// 강제 이동
		Vision = 8,				// 선지 제시
		DiceCurse = 9,			// 주사위 저주
		Net = 10,				// 그물
		PositionChange = 11,	// 위치 바꾸기
		MoveToShortcut = 12,	// 지름 길로 이동
		MoveForward = 13,		// 앞으로 N칸 퇴진

		Separation = 14,		// 호형 분리
		MoveCombine = 15,		// 같은 줄의 호행 합류
		Invincible = 16,		// 무적
		LeapAttack = 17,		// 도약 공격
		LineAttack = 18,		// 직선 공격
		NoUseSkill = 19,		// 스킬 봉인
		RemoveMana = 20,		// 마나 소각
    }
}
