using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The account levels: EXP is the total experience that reaching the level takes.
	/// </summary>
	public class EXPTable
	{
		public List<EXPTable.Level.Param> Levels;

		/// <summary>The row of the level, or null past the last level.</summary>
		public EXPTable.Level.Param FindLevel(int level)
		{
			return Levels.Find(x => x.Level == level);
		}

		public class Level
		{
			public class Param
			{
				public int Level;
				public int EXP;
			}
		}
	}
}
