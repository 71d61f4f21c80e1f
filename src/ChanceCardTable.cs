using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The chance cards found in chance boxes on the board.
	/// </summary>
	public class ChanceCardTable
	{
		public List<ChanceCardTable.Base.Param> Bases;

		public ChanceCardTable.Base.Param FindBase(int id)
		{
			return Bases.Find(x => x.Index == id);
		}

		/// <summary>What a card does; the names match the team status that raises its chance.</summary>
		public enum eType
		{
			Double,
			BackDo,
			BigWin,
			CooltimeReset,
			Evade,
			Fine,
			HandOfGod,
			ManaCharge,
			Mine,
			OneMore,
			RemoveStructure,
			Spring,
			Stealth,
		}

		/// <summary>When a card is used: before the move, after it, or kept in a keep-buff slot.</summary>
		public enum eTiming
		{
			BeforeMove,
			AfterMove,
			Keep,
		}

		public class Base
		{
			public class Param
			{
				public int Index;
				public eType Type;
				public eTiming Timing;
				public int Value;
				public string Name;
				public string Dec;
				public string Icon;
			}
		}
	}
}
