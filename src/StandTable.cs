using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The footholds (stands) a deck stands on; one is made from NeedPiece of its pieces and Gold.
	/// </summary>
	public class StandTable
	{
		public List<StandTable.Base.Param> Bases;

		public StandTable.Base.Param FindBase(int index)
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
				public bool Show;
				public int StandPiece;
				public int NeedPiece;
				public int Gold;
			}
		}
	}
}
