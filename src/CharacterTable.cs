using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The characters (pawns), their status by character and the cost of each level.
	/// </summary>
	public class CharacterTable
	{
		public List<CharacterTable.Base.Param> Bases;
		public List<CharacterTable.CharacterStatus.Param> Statuses;
		public List<LevelUp.Param> LevelUps;

		public CharacterTable.Base.Param FindBase(int index)
		{
			return Bases.Find(x => x.Index == index);
		}

		/// <summary>The character's status row; its values are those of level 1.</summary>
		public CharacterStatus.Param FindStatus(int index)
		{
			return Statuses.Find(x => x.Index == index);
		}

		/// <summary>What reaching the level costs, or null past the last level.</summary>
		public LevelUp.Param FindLevelUp(int level)
		{
			return LevelUps.Find(x => x.Level == level);
		}

		public class Base
		{
			public class Param
			{
				public int Index;
				public string Name;
				public string Model;
				public string Icon;
				public int Grade;
				public bool Show;
				public int Skill;
				public int CharacterPiece;
				public int HideUsingSkill;
				public int SkillJumpReverse;
				public string SkillStartSound;
				public string SkillMoveStart;
				public string SkillMoveEnd;
				public string SkillTargetStart;
				public string SkillTargetHolding;
				public string SkillTargetEnd;
				public float SkillMoveStartDelay;
				public float SkillTargetStartDelay;
			}
		}

		/// <summary>
		/// Every stat above zero grows by Growth with each level after the first; the mana charge
		/// per turn does not grow.
		/// </summary>
		public class CharacterStatus
		{
			public class Param
			{
				public int Index;
				public int Growth;
				public float CharacterManaCharge;
				public int AutoCharging;
				public int DiceGaugeSpeedReduction;
				public int DiceControl;
				public int DoubleChanceIncrease;
				public int GoldGetIncrease;
				public int ManaChargeIncrease;
			}
		}

		/// <summary>
		/// The cost of a card level, shared by the character and dice tables: the gold, the pieces
		/// spent, the account experience it gives and the account level it needs.
		/// </summary>
		public class LevelUp
		{
			public class Param
			{
				public int Level;
				public int Gold;
				public int Piece;
				public int Exp;
				public int UserLevel;
			}
		}
	}
}
