using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The arenas (channels): the money an account needs to be in one, the stake of a match there
	/// and the map it is played on.
	/// </summary>
	public class ChannelTable
	{
		public List<ChannelTable.Base.Param> Bases;

		public ChannelTable.Base.Param FindBase(int channel)
		{
			return Bases.Find(x => x.ChannelIndex == channel);
		}

		public class Base
		{
			public class Param
			{
				public int ChannelIndex;
				public long LimitMoneyMin;
				public long SingleBetting;
				public string MapModel;
			}
		}
	}
}
