using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The dice, their status by dice and the cost of each level.
	/// </summary>
	public class DiceTable
	{
		public List<DiceTable.Base.Param> Bases;
		public List<DiceStatus.Param> Statuses;
		public List<CharacterTable.LevelUp.Param> LevelUps;

		public DiceTable.Base.Param FindBase(int index)
		{
			return Bases.Find(x => x.Index == index);
		}

		public DiceStatus.Param FindStatus(int index)
		{
			return Statuses.Find(x => x.Index == index);
		}

		/// <summary>What reaching the level costs, or null past the last level.</summary>
		public CharacterTable.LevelUp.Param FindLevelUp(int level)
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
				public bool Show;
				public int DicePiece;
			}
		}

		/// <summary>The dice's stats at level 1: a character's, and the chances only dice give.</summary>
		public class DiceStatus
		{
			public class Param : CharacterTable.CharacterStatus.Param
			{
				public int BackDoIncrease;
				public int ChanceCardIncrease;
				public int BigWinChanceIncrease;
				public int CooltimeResetChanceIncrease;
				public int EvadeChanceIncrease;
				public int FineChanceIncrease;
				public int HandOfGodChanceIncrease;
				public int ManaChargeChanceIncrease;
				public int MineChanceIncrease;
				public int OneMoreChanceIncrease;
				public int RemoveStructureChanceIncrease;
				public int SpringChanceIncrease;
				public int StealthChanceIncrease;
			}
		}
	}
}
