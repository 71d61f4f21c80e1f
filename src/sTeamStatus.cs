/*
 * Sums status bonuses from characters and dice. Each list overload looks up every character, then
 * the dice, in the game tables and passes each with its level to a single-card CalStatus.
 * Characters go through Add, which sets CharacterManaCharge and six integer stats. Dice add those
 * and thirteen chance stats on top. Nothing is ever reset, so each new total needs a new value.
 */
using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// The bonuses of a team, or of one card: the status rows of its characters and dice at their
	/// levels, added up. Each CalStatus adds to what the struct already holds.
	/// </summary>
	public struct sTeamStatus
	{
		public float CharacterManaCharge;
		public int AutoCharging;
		public int DiceGaugeSpeedReduction;
		public int DiceControl;
		public int DoubleChanceIncrease;
		public int GoldGetIncrease;
		public int ManaChargeIncrease;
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

		/// <summary>
		/// Leaves every field zero, the starting point of a sum.
		/// </summary>
		public sTeamStatus() { }

		/// <summary>
		/// Read on every use, so it follows whatever tables GameMgr holds at that moment.
		/// </summary>
		static GameData Tables
		{
			get { return MonoSingleton<GameMgr>.Instance.GameTableData; }
		}

		/// <summary>
		/// characters must not be null, or the foreach throws; an empty list adds only the dice.
		/// </summary>
		public void CalStatus(List<UserInfo.sCharacterInfo> characters, UserInfo.sDiceInfo dice)
		{
			foreach (UserInfo.sCharacterInfo character in characters)
				CalStatus(Tables.GetCharacter(character.ID), character.level);
			CalStatus(Tables.GetDice(dice.ID), dice.level);
		}

		/// <summary>
		/// Same sum for the pawn and dice records that use lowercase id fields.
		/// </summary>
		public void CalStatus(List<sPawnInfo> pawns, sDiceInfo dice)
		{
			foreach (sPawnInfo pawn in pawns)
				CalStatus(Tables.GetCharacter(pawn.id), pawn.level);
			CalStatus(Tables.GetDice(dice.id), dice.level);
		}

		public void CalStatus(CharacterTable.Base.Param character, int level)
		{
			// A null card, or one with no status row, adds nothing.
			CharacterTable.CharacterStatus.Param s = character == null ? null : Tables.CharData.FindStatus(character.Index);
			if (s != null)
				Add(s, level);
		}

		/// <summary>The stats that characters and dice both give.</summary>
		private void Add(CharacterTable.CharacterStatus.Param s, int level)
		{
			// Growth for each level above the first: Growth 2 at level 4 gives g = 6, and a level
			// below 1 makes g negative.
			int g = s.Growth * (level - 1);
			// Takes the base value only, with no growth and whether or not it is zero.
			CharacterManaCharge += s.CharacterManaCharge;
			AutoCharging += Grow(s.AutoCharging, g);
			DiceGaugeSpeedReduction += Grow(s.DiceGaugeSpeedReduction, g);
			DiceControl += Grow(s.DiceControl, g);
			DoubleChanceIncrease += Grow(s.DoubleChanceIncrease, g);
			GoldGetIncrease += Grow(s.GoldGetIncrease, g);
			ManaChargeIncrease += Grow(s.ManaChargeIncrease, g);
		}

		public void CalStatus(DiceTable.Base.Param dice, int level)
		{
			DiceTable.DiceStatus.Param s = dice == null ? null : Tables.DiceData.FindStatus(dice.Index);
			if (s == null)
				return;
			Add(s, level);
			// The same g that Add computed, worked out again for the dice-only stats.
			int g = s.Growth * (level - 1);
			BackDoIncrease += Grow(s.BackDoIncrease, g);
			ChanceCardIncrease += Grow(s.ChanceCardIncrease, g);
			BigWinChanceIncrease += Grow(s.BigWinChanceIncrease, g);
			CooltimeResetChanceIncrease += Grow(s.CooltimeResetChanceIncrease, g);
			EvadeChanceIncrease += Grow(s.EvadeChanceIncrease, g);
			FineChanceIncrease += Grow(s.FineChanceIncrease, g);
			HandOfGodChanceIncrease += Grow(s.HandOfGodChanceIncrease, g);
			ManaChargeChanceIncrease += Grow(s.ManaChargeChanceIncrease, g);
			MineChanceIncrease += Grow(s.MineChanceIncrease, g);
			OneMoreChanceIncrease += Grow(s.OneMoreChanceIncrease, g);
			RemoveStructureChanceIncrease += Grow(s.RemoveStructureChanceIncrease, g);
			SpringChanceIncrease += Grow(s.SpringChanceIncrease, g);
			StealthChanceIncrease += Grow(s.StealthChanceIncrease, g);
		}

		/// <summary>A stat the card has grows with its level; one it lacks stays zero.</summary>
		static int Grow(int value, int growth)
		{
			// Value 10 with growth 6 gives 16; a value of 0 or below gives 0, whatever the growth.
			return value > 0 ? value + growth : 0;
		}
	}
}
