using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A character, dice or foothold card as the lists and slots show it: its table row, the
	/// player's level and pieces of it, and what its next level costs.
	/// </summary>
	public class UICardItemData : IReuseCellData
	{
		/// <summary>
		/// In list order: cards in use first, cards not found yet last.
		/// </summary>
		public enum eState
		{
			Use,
			Holding,
			OnlyShow,
			NotFound,
			Lock,
		}

		[System.Flags]
		public enum eUpgradeState
		{
			None = 0,
			Upgradable = 1,
			/// <summary>Everything but the gold is there.</summary>
			LackGold = 2,
		}

		public enum eSelectType
		{
			None,
			/// <summary>Selecting the card shows its buttons (use, level up, info, buy).</summary>
			Team,
		}

		public delegate void CallBackOnClick(UICardItemData data, int msgID);

		public int Index { get; set; }
		public int ID;
		public GoodsType type;
		public UICardItemData.eState state;
		public UICardItemData.eUpgradeState upgradable;
		public UICardItemData.eSelectType SelectType;
		/// <summary>The level held, 0 for a card not held.</summary>
		public int level;
		/// <summary>The user experience the next level gives.</summary>
		public int exp;
		/// <summary>The gold the next level costs (for a foothold, making it).</summary>
		public int price;
		/// <summary>The pieces held.</summary>
		public int holdAmount;
		/// <summary>The pieces the next level (or the foothold) takes; 0 at the last level.</summary>
		public int maxAmount;
		public bool maxUpgrade;
		/// <summary>The arena from which the card's pieces are found.</summary>
		public int conditionArena;
		/// <summary>The view showing the card; the view sets it.</summary>
		public GameObject go;
		public bool bSelect;
		public bool IsEnableClick = true;
		public bool IsEnableClickEvent = true;
		public bool IsShowComment = true;
		public bool IsShowSlider = true;
		/// <summary>A localization key, or the text itself.</summary>
		public string name;
		public string icon;
		public int grade;
		public UICardItemData.CallBackOnClick callBack;
		private int needUserLevel;

		public UICardItemData(CharacterTable.Base.Param data, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack = null)
			: this(data, CharacterLevel(data.Index), type, state, callBack)
		{
		}

		public UICardItemData(sPawnInfo data, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack = null)
			: this(Tables.GetCharacter(data.id), data.level, type, state, callBack)
		{
		}

		public UICardItemData(DiceTable.Base.Param data, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack = null)
			: this(data, DiceLevel(data.Index), type, state, callBack)
		{
		}

		public UICardItemData(sDiceInfo data, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack = null)
			: this(Tables.GetDice(data.id), data.level, type, state, callBack)
		{
		}

		public UICardItemData(StandTable.Base.Param data, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack = null)
			: this(data.Index, data.StandPiece, 0, type, state, callBack)
		{
			name = data.Name;
			icon = data.Icon;
			price = data.Gold;
			maxAmount = data.NeedPiece;
			maxUpgrade = true;
			upgradable = User.IsProducableFoothold(data);
		}

		private UICardItemData(CharacterTable.Base.Param data, int level, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack)
			: this(data.Index, data.CharacterPiece, level, type, state, callBack)
		{
			name = data.Name;
			icon = data.Icon;
			SetCost(Tables.CharData.FindLevelUp(level + 1));
			if (level > 0)
				upgradable = User.IsUpgradableChara(ID, level + 1);
		}

		private UICardItemData(DiceTable.Base.Param data, int level, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack)
			: this(data.Index, data.DicePiece, level, type, state, callBack)
		{
			name = data.Name;
			SetCost(Tables.DiceData.FindLevelUp(level + 1));
			if (level > 0)
				upgradable = User.IsUpgradableDice(ID, level + 1);
		}

		private UICardItemData(int id, int piece, int level, GoodsType type, UICardItemData.eState state, UICardItemData.CallBackOnClick callBack)
		{
			ID = id;
			this.level = level;
			this.type = type;
			this.state = state;
			this.callBack = callBack;
			MaterialTable.Base.Param material = Tables.GetMaterial(piece);
			conditionArena = material.Channel;
			grade = material.Grade;
			icon = material.Icon;
			holdAmount = User.GetMaterialCount(piece);
		}

		private static GameData Tables
		{
			get { return MonoSingleton<GameMgr>.Instance.GameTableData; }
		}

		private static UserInfo User
		{
			get { return MonoSingleton<GameMgr>.Instance.MyInfo; }
		}

		private static int CharacterLevel(int id)
		{
			UserInfo.sCharacterInfo info = User.GetCharacterInfo(id);
			return info == null ? 0 : info.level;
		}

		private static int DiceLevel(int id)
		{
			UserInfo.sDiceInfo info = User.GetDice(id);
			return info == null ? 0 : info.level;
		}

		/// <summary>
		/// Takes what the next level costs; a card at its last level has none.
		/// </summary>
		private void SetCost(CharacterTable.LevelUp.Param cost)
		{
			maxUpgrade = cost == null;
			if (cost == null)
				return;
			price = cost.Gold;
			maxAmount = cost.Piece;
			exp = cost.Exp;
			needUserLevel = cost.UserLevel;
		}

		public bool IsLackGold()
		{
			return User.Gold < price;
		}

		public bool IsLackCard()
		{
			return holdAmount < maxAmount;
		}

		public bool IsLackLevel()
		{
			return User.Level < needUserLevel;
		}

		public bool IsMaxLevel()
		{
			return maxUpgrade;
		}

		public bool IsNotHold()
		{
			return level <= 0;
		}

		/// <summary>
		/// By state, then higher grade first, then by ID.
		/// </summary>
		public int CompareTo(UICardItemData other)
		{
			int result = state.CompareTo(other.state);
			if (result == 0)
				result = other.grade.CompareTo(grade);
			if (result == 0)
				result = ID.CompareTo(other.ID);
			return result;
		}
	}
}
