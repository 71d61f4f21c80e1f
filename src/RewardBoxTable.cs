using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The reward boxes: how long one takes to unlock, the diamonds that open it at once, and what
	/// it holds (gold and a number of pieces from the arenas reached).
	/// </summary>
	public class RewardBoxTable
	{
		public List<RewardBoxTable.Base.Param> Bases;

		public RewardBoxTable.Base.Param FindBase(int index)
		{
			return Bases.Find(x => x.Index == index);
		}

		public class Base
		{
			public class Param
			{
				public int Index;
				public string Name;
				public string Icon;
				public int Grade;
				public int OpenTime;
				public int OpenDia;
				public int Gold;
				public int Piece;
			}
		}
	}
}
