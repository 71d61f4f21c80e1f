using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The characters' skills: Index as in eSkillId, SkillType an eSkillType.
	/// </summary>
	public class SkillTable
	{
		public List<SkillTable.Base.Param> Bases;

		public SkillTable.Base.Param FindBase(int index)
		{
			return Bases.Find(x => x.Index == index);
		}

		public class Base
		{
			public class Param
			{
				public int Index;
				public int SkillType;
				public int CostMana;
				public string SkillName;
				public string SkillDec;
				public string SkillIcon;
				public string AtlasName;
			}
		}
	}
}
