using System;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The game's tables, read from the text assets under Resources/Table, and lookups across
	/// them. It holds no scene object, so the server stand-in reads the same tables.
	/// </summary>
	public class GameData
	{
		/// <summary>Card grades; the names are the suffixes of the grade sprites.</summary>
		public enum eGrade
		{
			Normal,
			Rare,
			Epic,
			Legend,
		}

		public CharacterTable CharData { get; private set; }
		public DiceTable DiceData { get; private set; }
		public SkillTable SkillData { get; private set; }
		public StandTable StandData { get; private set; }
		public ChannelTable ChannelData { get; private set; }
		public ChanceCardTable ChanceCardData { get; private set; }
		public CommonEffectTable CommonEffectData { get; private set; }
		public ConfigTable Config { get; private set; }
		public EXPTable ExpData { get; private set; }
		public RewardBoxTable BoxData { get; private set; }
		public MaterialTable MaterialData { get; private set; }
		public ShopTable ShopData { get; private set; }
		public AchievementTable AchievementData { get; private set; }

		public GameData()
		{
			CharData = Load<CharacterTable>("Character");
			DiceData = Load<DiceTable>("Dice");
			SkillData = Load<SkillTable>("Skill");
			StandData = Load<StandTable>("Stand");
			ChannelData = Load<ChannelTable>("Channel");
			ChanceCardData = Load<ChanceCardTable>("ChanceCard");
			CommonEffectData = Load<CommonEffectTable>("CommonEffect");
			Config = Load<ConfigTable>("Config");
			ExpData = Load<EXPTable>("EXP");
			BoxData = Load<RewardBoxTable>("RewardBox");
			MaterialData = Load<MaterialTable>("Material");
			ShopData = Load<ShopTable>("Shop");
			AchievementData = Load<AchievementTable>("Achievement");
		}

		static T Load<T>(string name)
		{
			return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Table/" + name).text);
		}

		public CharacterTable.Base.Param GetCharacter(int id)
		{
			return CharData.FindBase(id);
		}

		/// <summary>The shown character before this one in table order, wrapping around.</summary>
		public CharacterTable.Base.Param GetPrevCharacter(int id)
		{
			return Step(CharData.Bases, x => x.Index == id, x => x.Show, -1);
		}

		public CharacterTable.Base.Param GetNextCharacter(int id)
		{
			return Step(CharData.Bases, x => x.Index == id, x => x.Show, 1);
		}

		public CharacterTable.Base.Param GetCharacterByPiece(int materialID)
		{
			return CharData.Bases.Find(x => x.CharacterPiece == materialID);
		}

		public SkillTable.Base.Param GetCharacterSkill(int characterID)
		{
			CharacterTable.Base.Param character = GetCharacter(characterID);
			return character == null ? null : SkillData.FindBase(character.Skill);
		}

		public DiceTable.Base.Param GetDice(int id)
		{
			return DiceData.FindBase(id);
		}

		public DiceTable.Base.Param GetPrevDice(int id)
		{
			return Step(DiceData.Bases, x => x.Index == id, x => x.Show, -1);
		}

		public DiceTable.Base.Param GetNextDice(int id)
		{
			return Step(DiceData.Bases, x => x.Index == id, x => x.Show, 1);
		}

		public DiceTable.Base.Param GetDiceByPiece(int materialID)
		{
			return DiceData.Bases.Find(x => x.DicePiece == materialID);
		}

		public StandTable.Base.Param GetFoothold(int id)
		{
			return StandData.FindBase(id);
		}

		public StandTable.Base.Param GetFootholdByPiece(int materialID)
		{
			return StandData.Bases.Find(x => x.StandPiece == materialID);
		}

		public MaterialTable.Base.Param GetMaterial(int id)
		{
			return MaterialData.FindBase(id);
		}

		/// <summary>The pieces found in the arena, in a new list.</summary>
		public List<MaterialTable.Base.Param> GetMaterialByChannel(int channel)
		{
			return MaterialData.Bases.FindAll(x => x.Channel == channel);
		}

		/// <summary>The kind of card that a piece makes.</summary>
		public GoodsType GetCardType(int materialID)
		{
			if (GetCharacterByPiece(materialID) != null)
				return GoodsType.Character;
			if (GetDiceByPiece(materialID) != null)
				return GoodsType.Dice;
			if (GetFootholdByPiece(materialID) != null)
				return GoodsType.Foothold;
			return GoodsType.None;
		}

		/// <summary>The box's row, or null for an unknown id (a mail's items come as box -1).</summary>
		public RewardBoxTable.Base.Param GetBoxInfo(int boxID)
		{
			return BoxData.FindBase(boxID);
		}

		public ShopTable.DiaGoods.Param GetDiaGoodsByShopIndex(int shopIndex)
		{
			return ShopData.DiaLists.Find(x => x.Index == shopIndex);
		}

		/// <summary>The highest arena whose money limit the money reaches.</summary>
		public int GetChannelByMoney(long money)
		{
			int channel = ChannelData.Bases[0].ChannelIndex;
			foreach (ChannelTable.Base.Param row in ChannelData.Bases)
				if (money >= row.LimitMoneyMin)
					channel = row.ChannelIndex;
			return channel;
		}

		/// <summary>A new group for each achievement in the table, at its first step.</summary>
		public List<AchievementGroup> GetAchievementGroups()
		{
			List<AchievementGroup> groups = new List<AchievementGroup>();
			foreach (AchievementStep row in AchievementData.Steps)
			{
				AchievementGroup group = groups.Find(x => x.group == row.Group);
				if (group == null)
					groups.Add(group = new AchievementGroup(row.Group));
				group.steps.Add(row);
			}
			groups.ForEach(x => x.Update());
			return groups;
		}

		static T Step<T>(List<T> rows, Predicate<T> isCard, Predicate<T> shown, int step) where T : class
		{
			int at = rows.FindIndex(isCard);
			for (int n = 1; n <= rows.Count; n++)
			{
				T row = rows[((at + step * n) % rows.Count + rows.Count) % rows.Count];
				if (shown(row))
					return row;
			}
			return null;
		}

		public class AchievementTable
		{
			public List<AchievementStep> Steps;
		}

		/// <summary>One step of an achievement: reach ConditionCount to earn the rewards.</summary>
		public class AchievementStep
		{
			public int Group;
			public int Step;
			public string Name;
			public string Dec;
			public int ConditionCount;
			public int RewardExp;
			public int RewardDia;
		}

		/// <summary>
		/// An achievement and the account's progress in it: the step it is at (from 1), the count
		/// towards that step, and whether every step is done.
		/// </summary>
		public class AchievementGroup
		{
			public int group;
			public string name;
			public bool bComplete;
			public int curStep = 1;
			public int curConditionCnt;
			public AchievementStep curAchiveData;
			public List<AchievementStep> steps = new List<AchievementStep>();

			public AchievementGroup(int group)
			{
				this.group = group;
			}

			/// <summary>Takes the current step's row; a step past the last marks the group complete.</summary>
			public void Update()
			{
				if (curStep > steps.Count)
				{
					bComplete = true;
					curStep = steps.Count;
				}
				curAchiveData = steps[curStep - 1];
				name = curAchiveData.Name;
			}

			/// <summary>Whether the current step's reward can be claimed.</summary>
			public bool IsAchieve()
			{
				return !bComplete && curConditionCnt >= curAchiveData.ConditionCount;
			}
		}
	}
}
