using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The effects a match loads into the effect pools: the name they are played by, the prefab
	/// and the pool size.
	/// </summary>
	public class CommonEffectTable
	{
		public List<CommonEffectTable.Base.Param> Bases;

		public class Base
		{
			public class Param
			{
				public string Name;
				public string Path;
				public int Count;
			}
		}
	}
}
