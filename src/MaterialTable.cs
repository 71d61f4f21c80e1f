using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The pieces that cards are made and levelled from, with the arena where each is found.
	/// </summary>
	public class MaterialTable
	{
		public List<MaterialTable.Base.Param> Bases;

		public MaterialTable.Base.Param FindBase(int index)
		{
			return Bases.Find(x => x.Index == index);
		}

		public class Base
		{
			public class Param
			{
				public int Index;
				public int Channel;
				public int Grade;
				public string Name;
				public string Icon;
			}
		}
	}
}
