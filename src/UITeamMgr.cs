/*
 * Drives the lobby team screen: a scrolling list of character, dice or foothold cards, four
 * equipped-card slots, a team status summary and the player's gold, diamonds, level and
 * experience. OnInit is the central refresh. It creates the pooled items once through PreLoad,
 * rebuilds the list for curType, refills the equip slots from the user's deck, recomputes the
 * status rows and updates the guide dots, and most actions and server events end by calling it.
 * Selection lives in three shared fields: curCardItemData for the list, curEquipCardItem for an
 * equip slot, and changeModeType for swap mode. Using a card moves the matching equip slots into
 * the card select window, and clicking one there sends a deck-set request to the lobby server. The
 * OnDeckSet events subscribed in OnConnectEvents then close the window and rebuild the screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DiceClient
{
	public class UITeamMgr : UIDialog
	{
		/// <summary>
		/// NGUI widget depths for the parts of the card, equip and experience items; a higher depth
		/// draws on top, so selectableDepth 30 sits above clickDepth 20 and everything else listed
		/// here.
		/// </summary>
		public static int selectableDepth = 30; // EquipItem Selectable
		public static int clickDepth = 20; // EquipItem ClickBG
		public static int NameBG = 13; // Card Item Name BG
		public static int lbName = 14; // Card Item Name BG
		public static int skillIconDepth = 10; // Card Item Icon
		public static int levelLabelDepth = 9; // Card Item Lv.Label
		public static int levelBgDepth = 8; // Card Item Lv.BG
		public static int iconDepth = 7; // Card Item Icon
		public static int bgDepth = 6; // Card Item BG
		public static int selectBG = 2; // Card Item select
		public static int sliderBack = 16; // Exp Item Slider Back
		public static int sliderforeground = 17; // Exp Item Slider Foreground
		public static int sliderLabel = 18; // Exp Item Label
		public static int sliderArrow = 19; // Exp Item Arrow
		/// <summary>
		/// Strength passed to SpringPanel.Begin when a newly selected card is scrolled back into
		/// view.
		/// </summary>
		public static float selectScrollSpeed = 20f; // Speed
		/// <summary>
		/// Indices into lUIEquipCard: slots 0 to 2 hold characters and slot 3 holds the dice,
		/// matching the order OnInit fills them.
		/// </summary>
		private enum eEquipSlot
		{
			Chara1,
			Chara2,
			Chara3,
			Dice
		}

		public UILabel lbGold;
		public UILabel lbDia;
		public UILabel lbUserLevel;
		public UIWidget expEffectDest;
		public Animation expAnim;
		public UISlider sliderExp;
		public UILabel lbSliderExp;

		public UIGrid gridEquip;
		public UIGrid gridStatus;
		public UICardSelectWindow uiCardSelectWindow;
		public GameObject goEquip;
		public GameObject goStatus;
		public GameObject goCharaWnd;

		public UIReuseScrollView scrollview;
		public UIReuseGrid grid;

		public UIToggle tgChara;
		public UIToggle tgDice;
		public UIToggle tgFoothold;

		// Guide Dot
		public UIGuideDot gdChara;
		public UIGuideDot gdDice;

		// Charge Mana
		public GameObject goChargeMana;
		public UILabel lbChargeMana;

		/// <summary>
		/// The card selected in the scrolling list, or null; OnUseCardItem leaves it set, and
		/// OnSelectEquipCardItem reads its ID as the card to equip.
		/// </summary>
		UICardItemData curCardItemData = null;
		/// <summary>
		/// The equip slot currently selected outside swap mode; OnInit re-points it to the rebuilt
		/// slot data after each refresh.
		/// </summary>
		UICardItemData curEquipCardItem = null;
		private GameObject goCardItem;
		/// <summary>
		/// GoodsType.None means normal browsing; any other value means swap mode is active for that
		/// card type.
		/// </summary>
		private GoodsType changeModeType;
		/// <summary>
		/// Pool of 12 status rows under gridStatus, created once in PreLoad; OnInit shows only the
		/// rows that have a value.
		/// </summary>
		private UIPlayerDetailStatusItem_2[] lUIStatus;
		/// <summary>
		/// The four equip slot items, indexed by eEquipSlot.
		/// </summary>
		private UIEquipCardItem[] lUIEquipCard;

		/// <summary>
		/// Equip slot chosen as the swap target; the OnDeckSet handlers play its select effect once
		/// the server confirms.
		/// </summary>
		private UICardItemData equipedCardData = null;

		/// <summary>
		/// Which card type the list shows; the tab handlers change it and OnInit branches on it.
		/// </summary>
		GoodsType curType = GoodsType.Character;

		/// <summary>
		/// When true, OnInit asks the user info to check for a level up; SetShow turns it on.
		/// </summary>
		public bool CheckLevelUP { get; set;}
		
		#region override function
		/// <summary>
		/// Subscribes to the server's deck-set replies and the level-up event; each reply handler
		/// closes swap mode and rebuilds through OnInit.
		/// </summary>
		public override void OnConnectEvents ()
		{
			base.OnConnectEvents ();
			Events.Subscribe(EventEnum.OnDeckSetCharacter, OnDeckSetCharacter);
			Events.Subscribe(EventEnum.OnDeckSetDice, OnDeckSetDice);
			Events.Subscribe(EventEnum.OnDeckSetStand, OnDeckSetStand);
			Events.Subscribe(EventEnum.OnUserLvUp, OnUserLvUp);
		}
		#endregion
		#region method
		/// <summary>
		/// Opens the screen on a given tab. The scroll position is reset before OnInit fills the
		/// grid, and OnBtnReturn(true) shows the equip panel and clears any selection before OnShow
		/// displays the dialog.
		/// </summary>
		public void SetShow(GoodsType type)
		{
			CheckLevelUP = true;
			curType = type;
			scrollview.ResetPosition();
			OnInit();
			UpdateUserInfo(false);
			OnBtnReturn(true);
			OnShow();
		}

		/// <summary>
		/// One-time setup guarded by IsLoad: it gives the grid its cell prefab, hooks the drag
		/// handler and creates the status and equip item pools. Without the guard, each call would
		/// subscribe OnDrag again.
		/// </summary>
		public void PreLoad()
		{
			if (IsLoad)
			{
				return;
			}
			
			if (goCardItem == null)
			{
				// The card prefab becomes the template the reusable grid copies for its cells.
				goCardItem = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UICardItem.prefab", true); 
			}

			grid.m_ScrollViewPrefab = goCardItem;
			grid.InitData();
			scrollview.onDrag += OnDrag;

			if (lUIStatus == null)
			{
				lUIStatus = new UIPlayerDetailStatusItem_2[12]; 

				for (int i = 0; i < lUIStatus.Length; i++)
				{
					GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIStatusItem_Team_All.prefab", false); 
					lUIStatus[i] = go.GetComponent<UIPlayerDetailStatusItem_2>();

					// Reset the local transform after reparenting, and copy the grid's layer so
					// the rows render with the rest of the panel.
					Transform tr = go.transform;
					tr.parent = gridStatus.transform;
					tr.localPosition = Vector3.zero;
					tr.localRotation = Quaternion.identity;
					tr.localScale = Vector3.one;
					go.layer = gridStatus.gameObject.layer;
				}
			}

			if (lUIEquipCard == null)
			{
				lUIEquipCard = new UIEquipCardItem[4];
				
				for (int i = 0; i < lUIEquipCard.Length; i++)
				{
					GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIEquipCardItem.prefab", false); 
					lUIEquipCard[i] = go.GetComponent<UIEquipCardItem>();
					
					Transform tr = go.transform;
					tr.parent = gridEquip.transform;
					tr.localPosition = Vector3.zero;
					tr.localRotation = Quaternion.identity;
					tr.localScale = Vector3.one;
					go.layer = gridEquip.gameObject.layer;
				}

			}

			// Lays out the four equip slots now that they are all children of gridEquip.
			gridEquip.Reposition();

			IsLoad = true;
		}

		/// <summary>
		/// Any drag on the list drops the current list selection, un-highlights its cell if it is
		/// on screen and refreshes that cell.
		/// </summary>
		public void OnDrag()
		{
			if (curCardItemData == null)
				return;

			curCardItemData.bSelect = false;
			UIReuseScrollViewCell cell = grid.GetScrViewCell(curCardItemData.Index);
			if (cell != null)
			{
				cell.GetComponent<UICardItem>().ReleaseSelect(false);
				cell.GetComponent<UICardItem>().SetUI();
			}
			curCardItemData = null;
		}

		/// <summary>
		/// Restores the list selection after a rebuild, because the rebuild creates new data
		/// objects. It finds the new entry with the old ID and re-clicks its visible cell. If the
		/// card was filtered out (for example it is now equipped) or its cell is not visible, the
		/// selection stays cleared.
		/// </summary>
		private void RetainCardItem(List<UICardItemData> lCardItemData)
		{
			if (curCardItemData != null)
			{
				int oldID = curCardItemData.ID;
				ClearCardItem();
				curCardItemData = lCardItemData.Find(x => x.ID == oldID);
				
				if (curCardItemData != null)
				{
					for (int i = 0; i < grid.CellListData.Length; i++)
					{
						if (grid.CellListData[i].Index == curCardItemData.Index)
						{
							// The field is nulled before the click so that the equality check in
							// OnSelectCardItem, if the click reaches it, does not treat the
							// restored card as already selected and deselect it.
							curCardItemData = null;
							grid.CellListData[i].GetComponent<UICardItem>().OnBtnClick();
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the dice list from the dice table. Entries with Show off are skipped, and so is
		/// the dice in use, which appears in the equip slot instead. Owned dice are Holding.
		/// Unowned dice are Lock when the user's channel is below the channel of the dice's piece
		/// material, and NotFound otherwise.
		/// </summary>
		private void InitDiceItem()
		{
			grid.ClearItem(false);

			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			List<UICardItemData> lCardData = new List<UICardItemData>();

			List<DiceTable.Base.Param> lTableData = MonoSingleton<GameMgr>.Instance.GameTableData.DiceData.Bases;
			for (int i = 0; i < lTableData.Count; i++)
			{
				DiceTable.Base.Param diceInfo = lTableData[i];
				if (!diceInfo.Show) continue;

				UICardItemData.eState state = UICardItemData.eState.NotFound;

				UserInfo.sDiceInfo info = user.listDiceInfo.Find(x => x.ID == diceInfo.Index);

				if (info == null)
				{
					int diceChannel = MonoSingleton<GameMgr>.Instance.GameTableData.GetMaterial(diceInfo.DicePiece).Channel;

					if (MonoSingleton<GameMgr>.Instance.MyInfo.Channel < diceChannel)
					{
						state = UICardItemData.eState.Lock;
					}
					else
					{
						state = UICardItemData.eState.NotFound;
					}
				}
				else
				{
					if (user.UseDiceInfo.ID == diceInfo.Index)
					{
						continue;
					}
					state = UICardItemData.eState.Holding;
				}

		
                UICardItemData cardData = new UICardItemData(diceInfo, GoodsType.Dice, state, OnClickCardItem);
				cardData.SelectType = UICardItemData.eSelectType.Team;
				
				lCardData.Add(cardData);
			}

			// Ordering comes from UICardItemData.CompareTo; cells are added in that order, so a
			// card's Index is its position in the sorted list.
			lCardData.Sort((lv, rv) => { return lv.CompareTo(rv); });

			for (int i = 0; i < lCardData.Count; i++)
			{
				grid.AddItem(lCardData[i]);
			}
			
			grid.UpdateAllCellData();
			RetainCardItem(lCardData);
		}
		
		/// <summary>
		/// Same rules as InitDiceItem for characters: characters the deck uses are left out, owned
		/// ones are Holding, and unowned ones are locked by the channel of their piece material.
		/// </summary>
		private void InitCharaItem()
		{
			grid.ClearItem(false);

			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			List<UICardItemData> lCardData = new List<UICardItemData>();

			List<CharacterTable.Base.Param> lTableData = MonoSingleton<GameMgr>.Instance.GameTableData.CharData.Bases;
			for (int i = 0; i < lTableData.Count; i++)
			{
				CharacterTable.Base.Param info = lTableData[i];
				if (!info.Show) continue;

				UICardItemData.eState state = UICardItemData.eState.NotFound;

				int charID = info.Index;
				
				if (user.ContainCharacter(charID))
				{
					if (user.UseCharacter(charID))
					{
						continue;
					}
					state = UICardItemData.eState.Holding;
				}
				else
				{
					int charChannel = MonoSingleton<GameMgr>.Instance.GameTableData.GetMaterial(info.CharacterPiece).Channel;

					if (MonoSingleton<GameMgr>.Instance.MyInfo.Channel < charChannel)
					{
						state = UICardItemData.eState.Lock;
					}
					else
					{
						state = UICardItemData.eState.NotFound;
					}
				}

				UICardItemData cardData = new UICardItemData(info, GoodsType.Character, state, OnClickCardItem);
				cardData.SelectType = UICardItemData.eSelectType.Team;

				lCardData.Add(cardData);
			}

			lCardData.Sort((lv, rv) => { return lv.CompareTo(rv); });

			for (int i = 0; i < lCardData.Count; i++)
			{
				grid.AddItem(lCardData[i]);
			}
			
			grid.UpdateAllCellData();
			RetainCardItem(lCardData);
		}

		/// <summary>
		/// Foothold version of the list build. An unowned foothold counts as Holding when the user
		/// has at least one of its piece material, and as NotFound otherwise; footholds are never
		/// Lock. The foothold in use is left out.
		/// </summary>
		private void InitFootholdItem()
		{
			grid.ClearItem(false);
			
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			List<UICardItemData> lCardData = new List<UICardItemData>();

			List<StandTable.Base.Param> lTableData = MonoSingleton<GameMgr>.Instance.GameTableData.StandData.Bases;
			for (int i = 0; i < lTableData.Count; i++)
			{
				StandTable.Base.Param footholdInfo = lTableData[i];
				if (!footholdInfo.Show) continue;
				
				UICardItemData.eState state = UICardItemData.eState.NotFound;
				
				UserInfo.sStandInfo info = MonoSingleton<GameMgr>.Instance.MyInfo.listFootholdInfo.Find(x => x.ID == footholdInfo.Index);
				if (info == null)
				{
					int materialCount = MonoSingleton<GameMgr>.Instance.MyInfo.GetMaterialCount(footholdInfo.StandPiece);
					
					if (materialCount > 0)
					{
						state = UICardItemData.eState.Holding;
					}
					else
					{
						state = UICardItemData.eState.NotFound;
					}
				}
				else
				{
					if (MonoSingleton<GameMgr>.Instance.MyInfo.UseFootholdInfo.ID == footholdInfo.Index)
					{
						continue;
					}
					state = UICardItemData.eState.Holding;
				}
				
				UICardItemData cardData = new UICardItemData(footholdInfo, GoodsType.Foothold, state, OnClickCardItem);
				cardData.SelectType = UICardItemData.eSelectType.Team;
				
				lCardData.Add(cardData);
			}

			lCardData.Sort((lv, rv) => { return lv.CompareTo(rv); });

			for (int i = 0; i < lCardData.Count; i++)
			{
				grid.AddItem(lCardData[i]);
			}
			
			grid.UpdateAllCellData();
			RetainCardItem(lCardData);
		}

		/// <summary>
		/// Full refresh of the screen. PreLoad must run first because the code below indexes
		/// lUIEquipCard and lUIStatus. Setting changeModeType to None leaves swap mode.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			
			PreLoad();
			
			changeModeType = GoodsType.None;
			
			UpdateUserInfo();

			switch (curType)
			{
			case GoodsType.Character:
				tgChara.value = true;
				InitCharaItem();
				break;

			case GoodsType.Dice:
				tgDice.value = true;
				InitDiceItem();
				break;

			case GoodsType.Foothold:
				tgFoothold.value = true;
				InitFootholdItem();
				break;
			}


			// Set Team
			const int max_equip_count = 3;
			
			// Slots 0 to 2 come from the user's pawn slots. An empty slot shows a placeholder
			// built from character table entry 3 and is marked blocked.
			int iter = -1;

			UserInfo.sCharacterInfo charInfo = null;
			CharacterTable.Base.Param charTable = null;
			UICardItemData cardItemData = null;
			
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			// Character
			for (iter = 0; iter < max_equip_count; iter++)
			{
				int slot = iter;
				
				charInfo = user.GetPawnInfoBySlot(slot);

				if (charInfo == null)
				{
					charTable = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacter(3);
					cardItemData = new UICardItemData(charTable, GoodsType.Character, UICardItemData.eState.Use, OnClickEquipCardItem);
					lUIEquipCard[slot].Set(slot, cardItemData, true);
					lUIEquipCard[slot].SetBlock();
				}
				else
				{
					charTable = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacter(charInfo.ID);
					cardItemData = new UICardItemData(charTable, GoodsType.Character, UICardItemData.eState.Use, OnClickEquipCardItem);
					lUIEquipCard[slot].Set(slot, cardItemData, true);
				}
			}

			// Dice
			{
				// The dice slot always shows the user's current dice.
				int slot = (int)eEquipSlot.Dice;

				UserInfo.sDiceInfo diceInfo = user.UseDiceInfo;

				DiceTable.Base.Param diceTable = MonoSingleton<GameMgr>.Instance.GameTableData.GetDice(diceInfo.ID);

				cardItemData = new UICardItemData(diceTable, GoodsType.Dice, UICardItemData.eState.Use, OnClickEquipCardItem);
				lUIEquipCard[slot].Set(slot, cardItemData, true);
			}

			// The slot items now hold new data objects, so a selected equip card is matched again:
			// characters by ID across the slots, and dice by the fixed dice slot.
			if (curEquipCardItem != null)
			{
				switch (curEquipCardItem.type)
				{
				case GoodsType.Character:
					for (int i = 0; i < lUIEquipCard.Length; i++)
					{
						if (curEquipCardItem.ID == lUIEquipCard[i].itemData.ID)
						{
							curEquipCardItem = lUIEquipCard[i].itemData;
							break;
						}
					}
					break;
					
				case GoodsType.Dice:
					curEquipCardItem = lUIEquipCard[(int)eEquipSlot.Dice].itemData;
					break;
				}
			}
			
			ConfigTable.Status.Param maxStatus = MonoSingleton<GameMgr>.Instance.GameTableData.Config.FindStatus("TeamMaxStatusValue");
			
			// Collects the owned characters whose ID has a slot in the current deck; their stats
			// and the dice in use feed the team status totals.
			List<UserInfo.sCharacterInfo> cur4Charas = new List<UserInfo.sCharacterInfo>();
			UserInfo.sDeckInfo curDeckInfo = user.GetDeck();
			for(int i = 0; i < user.listPawnInfo.Count; ++i)
			{
				if(curDeckInfo.GetCharaSlot(user.listPawnInfo[i].ID) != -1)
				{
					cur4Charas.Add(user.listPawnInfo[i]);
				}
			}
			
			int maxStatusValue = (int)maxStatus.Value;
			
			sTeamStatus teamStatus = new sTeamStatus();
			teamStatus.CalStatus(cur4Charas, user.UseDiceInfo);
			
			string header = "name_status_";

			for (int i = 0; i < lUIStatus.Length; i++)
			{
				NGUITools.SetActive(lUIStatus[i].gameObject, true);
			}

			// Only stats above zero get a row, packed from row 0 upward. In each line, the index
			// count++ is evaluated first, so the count-1 argument equals that same row index. For
			// example, if only AutoCharging and DiceControl are positive, they fill rows 0 and 1
			// and count ends at 2.
			int count = 0;
			
			if (teamStatus.AutoCharging > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "autocharging"), teamStatus.AutoCharging, maxStatusValue, 0.0f);

			if (teamStatus.DiceGaugeSpeedReduction > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "dicegaugespeedreduction"), teamStatus.DiceGaugeSpeedReduction, maxStatusValue, 0.0f);
			
			if (teamStatus.ManaChargeIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "manachargeincrease"), teamStatus.ManaChargeIncrease, maxStatusValue, 0.0f);

			if (teamStatus.DiceControl > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "dicecontrol"), teamStatus.DiceControl, maxStatusValue, 0.0f);

			if (teamStatus.DoubleChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "doublechanceincrease"), teamStatus.DoubleChanceIncrease, maxStatusValue, 0.0f);

			if (teamStatus.GoldGetIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "goldgetincrease"), teamStatus.GoldGetIncrease, maxStatusValue, 0.0f);

			if (teamStatus.BackDoIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "backdoincrease"), teamStatus.BackDoIncrease, maxStatusValue, 0.0f);

			if (teamStatus.ChanceCardIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "chancecardincrease"), teamStatus.ChanceCardIncrease, maxStatusValue, 0.0f);

			if (teamStatus.MineChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "minechanceincrease"), teamStatus.MineChanceIncrease, maxStatusValue, 0.0f);

			if (teamStatus.StealthChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "stealthchanceincrease"), teamStatus.StealthChanceIncrease, maxStatusValue, 0.0f);

			if (teamStatus.SpringChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "springchanceincrease"), teamStatus.SpringChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.FineChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "finechanceincrease"), teamStatus.FineChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.OneMoreChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "onemorechanceincrease"), teamStatus.OneMoreChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.ManaChargeChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "manachargechanceincrease"), teamStatus.ManaChargeChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.RemoveStructureChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "removestructurechanceincrease"), teamStatus.RemoveStructureChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.EvadeChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "evadechanceincrease"), teamStatus.EvadeChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.HandOfGodChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "handofgodchanceincrease"), teamStatus.HandOfGodChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.BigWinChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "bigwinchanceincrease"), teamStatus.BigWinChanceIncrease, maxStatusValue, 0.0f);
			
			if (teamStatus.CooltimeResetChanceIncrease > 0)
				lUIStatus[count++].SetStaturs(count-1, NJGLocalization.Get(header + "cooltimeresetchanceincrease"), teamStatus.CooltimeResetChanceIncrease, maxStatusValue, 0.0f);

			// Hides the unused rows, starting at the first row not filled.
			for (int i = count; i < lUIStatus.Length; i++)
			{
				NGUITools.SetActive(lUIStatus[i].gameObject, false);
			}

			// Puts the mana charge row right after the visible status rows before gridStatus lays
			// them out; with count 2 it becomes the third child.
			goChargeMana.transform.SetSiblingIndex(count);
			lbChargeMana.text = teamStatus.CharacterManaCharge.ToString();
			Helper.ToBold(lbChargeMana);

			gridStatus.Reposition();

			if (CheckLevelUP)
			{
				MonoSingleton<GameMgr>.Instance.MyInfo.IsUserLevelUp();	
			}

			CheckGuideDot();
		}
		
		/// <summary>
		/// Refreshes the new/upgradable markers on the character and dice tabs.
		/// </summary>
		public void CheckGuideDot()
		{
			CheckGuideDot_Team();
		}

		/// <summary>
		/// Counts new and upgradable cards per type. A card marked new is not checked for upgrades.
		/// A card counts as upgradable when its next level is Upgradable or only short of gold
		/// (LackGold).
		/// </summary>
		private void CheckGuideDot_Team()
		{
			// Guide Dot
			
			int newChara = 0;
			int upgradableChara = 0;
			
			for (int i = 0; i < MonoSingleton<GameMgr>.Instance.MyInfo.listPawnInfo.Count; i++)
			{
				var character = MonoSingleton<GameMgr>.Instance.MyInfo.listPawnInfo[i];

				bool bIsNewCard = Helper.IsNewCard(GoodsType.Character, character.ID, -1);
				if (bIsNewCard)
				{
					newChara++;
				}
				else
				{
					// The upgrade check is made for the level after the current one.
					int level = character.level + 1;
					UICardItemData.eUpgradeState state = MonoSingleton<GameMgr>.Instance.MyInfo.IsUpgradableChara(character.ID, level);
					
					if (state == UICardItemData.eUpgradeState.LackGold || state == UICardItemData.eUpgradeState.Upgradable)
					{
						upgradableChara++;
					}
				}
			}

			int newDice = 0;
			int upgradableDice = 0;
			
			for (int i = 0; i < MonoSingleton<GameMgr>.Instance.MyInfo.listDiceInfo.Count; i++)
			{
				var dice = MonoSingleton<GameMgr>.Instance.MyInfo.listDiceInfo[i];
			
				bool bIsNewCard = Helper.IsNewCard(GoodsType.Dice, dice.ID, -1);
				if (bIsNewCard)
				{
					newDice++;
				}
				else
				{
					int level = dice.level + 1;
					UICardItemData.eUpgradeState state = MonoSingleton<GameMgr>.Instance.MyInfo.IsUpgradableDice(dice.ID, level);
				
					if (state == UICardItemData.eUpgradeState.LackGold || state == UICardItemData.eUpgradeState.Upgradable)
					{
						upgradableDice++;
					}
				}
			}

			int newFoothold = 0;
			int upgradableFoothold = 0;
			
			for (int i = 0; i < MonoSingleton<GameMgr>.Instance.GameTableData.StandData.Bases.Count; i++)
			{
				var table = MonoSingleton<GameMgr>.Instance.GameTableData.StandData.Bases[i];
				if (MonoSingleton<GameMgr>.Instance.MyInfo.ContainStand(table.Index) == true) continue;
				
				bool bIsNewCard = Helper.IsNewCard(GoodsType.Foothold, table.Index, -1);
				if (bIsNewCard)
				{
					newFoothold++;
				}
				else
				{
					UICardItemData.eUpgradeState state = MonoSingleton<GameMgr>.Instance.MyInfo.IsProducableFoothold(table);
					
					if (state == UICardItemData.eUpgradeState.LackGold || state == UICardItemData.eUpgradeState.Upgradable)
					{
						upgradableFoothold++;
					}
				}
			}

			// Chara
			if (newChara > 0)
			{
				NGUITools.SetActive(gdChara.gameObject, true);
				
				gdChara.SetNew();
			}
			else if (upgradableChara > 0)
			{
				NGUITools.SetActive(gdChara.gameObject, true);
				
				gdChara.Set(upgradableChara);
			}
			else
			{
				NGUITools.SetActive(gdChara.gameObject, false);
			}

			// Dice
			if (newDice > 0)
			{
				NGUITools.SetActive(gdDice.gameObject, true);
				
				gdDice.SetNew();
			}
			else if (upgradableDice > 0)
			{
				NGUITools.SetActive(gdDice.gameObject, true);
				
				gdDice.Set(upgradableDice);
			}
			else
			{
				NGUITools.SetActive(gdDice.gameObject, false);
			}
		}
		
		/// <summary>
		/// Writes gold, diamonds, level and experience to the labels. It first stops any running
		/// label animations. With rollEffect the numbers animate to the new values; without it they
		/// are set at once.
		/// </summary>
		public void UpdateUserInfo (bool rollEffect = false)
		{
			Helper.StopInit(lbGold.GetComponent<Animation>());
			Helper.StopInit(lbDia.GetComponent<Animation>());
			Helper.StopInit(lbSliderExp.GetComponent<Animation>());
			
			if (rollEffect)
			{
				lbGold.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
				lbDia.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);
			}
			else
			{
				lbGold.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
				lbDia.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);
			}
			

			UserInfo myInfo = MonoSingleton<GameMgr>.Instance.MyInfo;
			lbUserLevel.text = string.Format("{0}", myInfo.Level);
			
			EXPTable.Level.Param currTable = MonoSingleton<GameMgr>.Instance.GameTableData.ExpData.FindLevel(myInfo.Level);
			EXPTable.Level.Param nextTable = MonoSingleton<GameMgr>.Instance.GameTableData.ExpData.FindLevel(myInfo.Level + 1);
			
			// No entry for the next level means the user is at max level: the bar is full and the
			// label shows total experience with no suffix.
			if (nextTable == null) // maxLevel
			{
				int totalExp = myInfo.Exp;
				sliderExp.value = 1;
				lbSliderExp.GetComponent<NumberRollEffect>().AddString = string.Empty;
				
				if (rollEffect)
				{
					lbSliderExp.GetComponent<NumberRollEffect>().MoveToTime(totalExp);
				}
				else
				{
					lbSliderExp.GetComponent<NumberRollEffect>().InitValue(totalExp);
				}
			}
			else
			{
				// Progress is measured within the current level. With a current level threshold of
				// 100, a next threshold of 250 and 180 experience, calcValue is 150 and currExp is
				// 80, so the bar is about 0.53 and the label reads 80 followed by "/150". The
				// clamp keeps currExp between 0 and calcValue.
				ulong calcValue;
				int currExp;
				if (currTable != null)
				{
					calcValue = (ulong)nextTable.EXP - (ulong)currTable.EXP;
					currExp = (int)Mathf.Clamp(myInfo.Exp - currTable.EXP, 0, calcValue);
				}
				else
				{
					// Without a table row for the current level, the raw experience is measured
					// against the next threshold.
					currExp = myInfo.Exp;
					calcValue = (ulong)nextTable.EXP;
				}
				sliderExp.value = currExp / (float)calcValue;
				lbSliderExp.GetComponent<NumberRollEffect>().AddString = "/" + calcValue;
				
				if (rollEffect)
				{
					lbSliderExp.GetComponent<NumberRollEffect>().MoveToTime(currExp);
				}
				else
				{
					lbSliderExp.GetComponent<NumberRollEffect>().InitValue(currExp);
				}
			}
		}

		public override void SetImmedUserInfo ()
		{
			UpdateUserInfo(false);
		}
		
		/// <summary>
		/// Routes a list card's message ID to its handler; an unlisted ID does nothing.
		/// </summary>
		public void OnClickCardItem(UICardItemData data, int msgID)
		{
			switch ((UICardItem.eMsgType)msgID)
			{
			case UICardItem.eMsgType.OnClick:		OnSelectCardItem(data);			break;
			case UICardItem.eMsgType.OnBtnBuy:		OnBuyCardItem(data);			break;
			case UICardItem.eMsgType.OnBtnInfo:		OnInfoCardItem(data);			break;
			case UICardItem.eMsgType.OnBtnLevelup:	OnLevelUpCardItem(data);		break;
			case UICardItem.eMsgType.OnBtnUse:		OnUseCardItem(data);			break;
			}
		}
		
		/// <summary>
		/// Handles a click on a list card. A card the user lacks either shows the required arena
		/// (when the user's channel is too low) or opens its info window, and all selection is
		/// cleared. For an owned card, clicking the selected card deselects it, and any other card
		/// becomes selected and is scrolled into view.
		/// </summary>
		public void OnSelectCardItem(UICardItemData data)
		{
			// NotHolding Item Click !!
			if (data.state == UICardItemData.eState.NotFound || data.state == UICardItemData.eState.Lock)
			{
				switch(data.type)
				{
				case GoodsType.Character:
					if (MonoSingleton<GameMgr>.Instance.MyInfo.Channel < data.conditionArena)
					{
						MonoSingleton<UIMgr>.Instance.ShowPopupMessage(string.Format(NJGLocalization.Get("ui_findable_arena"), data.conditionArena));
					}
					else
					{
						UICardInfomation window = MonoSingleton<UIMgr>.Instance.PushUI<UICardInfomation>("UICardInfomation", "Prefab/UI/Scene/Lobby/UICardInfomation.prefab");
						window.SetShow(data.type, data.ID, false, true);
					}
					break;
				case GoodsType.Dice:
					// Dice use the same handling as characters.
					goto case GoodsType.Character;
				case GoodsType.Foothold:
					if (MonoSingleton<GameMgr>.Instance.MyInfo.Channel < data.conditionArena)
					{
						MonoSingleton<UIMgr>.Instance.ShowPopupMessage(string.Format(NJGLocalization.Get("ui_findable_arena"), data.conditionArena));
					}
					else
					{
						UIStandInfomation window = MonoSingleton<UIMgr>.Instance.PushUI<UIStandInfomation>("UIStandInfomation", "Prefab/UI/Scene/Lobby/UIStandInfomation.prefab");
						window.SetShow(data.ID);
					}
					break;
				}
				ClearCardItem();
				ClearEquipCardItem(true);
			}
			else
			{
				bool equal = (curCardItemData == data);
				ClearEquipCardItem(true);
				ClearCardItem();
				if (equal)
				{
				}
				else
				{
					// The cell may not be built, for example when it has scrolled away in the
					// reusable grid; the screen is then rebuilt instead.
					UICardItem cardItem = grid.GetCell(data.Index) as UICardItem;
					if (cardItem == null)
					{
						OnInit();
						return;
					}
					cardItem.spIcon.gameObject.SetActive(false);

					data.bSelect = true;
					curCardItemData = data;

					Bounds CellBounds = NGUIMath.CalculateAbsoluteWidgetBounds2(grid.GetCell(data.Index).transform, grid.m_ReuseScrollView.panel);
					
					cardItem.spIcon.gameObject.SetActive(true);
					
					// The panel's view spans -W/2 to W/2. The cell's edges, shifted by the panel
					// offset, are compared with that range. For example, with W = 800, panel x = 0
					// and cell bounds -450 to -300, the left edge -450 is past -400, so the panel
					// springs to x = 50 plus half the clip softness.
					Vector3 BGPosition = grid.m_ReuseScrollView.panel.transform.localPosition;
						
					float xMinData, xMaxData;
					
					xMinData = -grid.m_ReuseScrollView.panel.GetViewSize().x / 2.0f;
					xMaxData = grid.m_ReuseScrollView.panel.GetViewSize().x / 2.0f;
					
					float xMinPos = CellBounds.min.x + grid.m_ReuseScrollView.panel.transform.localPosition.x;
					float xMaxPos = CellBounds.max.x + grid.m_ReuseScrollView.panel.transform.localPosition.x;
						
					float xMin = xMinData - CellBounds.min.x;
					float xMax = xMaxData - CellBounds.max.x;
					
					
					if (xMinPos < xMinData)
					{
						float fOffset = scrollview.panel.clipSoftness.x / 2.0f;
						SpringPanel.Begin(grid.m_ReuseScrollView.gameObject, new Vector3(xMin + fOffset, BGPosition.y, 0.0f), selectScrollSpeed, true);
					}
					else if (xMaxData < xMaxPos)
					{
						SpringPanel.Begin(grid.m_ReuseScrollView.gameObject, new Vector3(xMax, BGPosition.y, 0.0f), selectScrollSpeed, true);
					}
				}
				
				// Redraws every cell so the select flags set above show up.
				grid.UpdateAllCellData();
			}
		}

		/// <summary>
		/// Only footholds can be bought here; the foothold info window opens, and other types are
		/// ignored.
		/// </summary>
		public void OnBuyCardItem(UICardItemData data)
		{
			if (data.type != GoodsType.Foothold)
			{
				return;
			}

			UIStandInfomation window = MonoSingleton<UIMgr>.Instance.PushUI<UIStandInfomation>("UIStandInfomation", "Prefab/UI/Scene/Lobby/UIStandInfomation.prefab");
			window.SetShow(data.ID);
		}
		/// <summary>
		/// Starts swap mode for the current tab. OnBtnReturn(false) keeps the list selection,
		/// because its ID is the card that will be equipped.
		/// </summary>
		public void OnUseCardItem(UICardItemData data)
		{			
			changeModeType = curType;

			OnBtnReturn(false);
			
			uiCardSelectWindow.Set(data);
			
			for (int i = 0; i < lUIEquipCard.Length; i++)
			{
				UICardItemData card = lUIEquipCard[i].itemData;

				if (card != null)
				{
					// Only slots whose card type matches move into the select window; in foothold
					// mode none of the four slots match.
					if (changeModeType == card.type)
					{
						lUIEquipCard[i].transform.parent = uiCardSelectWindow.transform;
						
						// Toggling the object off and on lets the NGUI widgets pick up their new
						// parent panel after the reparent.
						lUIEquipCard[i].gameObject.SetActive(false);
						lUIEquipCard[i].gameObject.SetActive(true);
						lUIEquipCard[i].ShowSelectable(true);
						lUIEquipCard[i].HideFxSelect();
					}
				}
			}
			
			uiCardSelectWindow.Show();
		}

		/// <summary>
		/// Routes an equip slot's message ID; no Use or Buy action is handled for equip slots.
		/// </summary>
		public void OnClickEquipCardItem(UICardItemData data, int msgID)
		{
			UIEquipCardItem.eMsgType message = (UIEquipCardItem.eMsgType)msgID;
			
			switch (message)
			{
			case UIEquipCardItem.eMsgType.OnClick:
				OnSelectEquipCardItem(data);
				break;

			case UIEquipCardItem.eMsgType.OnBtnInfo:
				OnInfoCardItem(data);
				break;

			case UIEquipCardItem.eMsgType.OnBtnLevelup:
				OnLevelUpCardItem(data);
				break;
			}
		}
		
		/// <summary>
		/// In swap mode, a click on a slot of the swapped type sends a deck-set request with the
		/// selected list card's ID. Standalone mode skips the request. A slot of another type
		/// cancels swap mode. Outside swap mode, a click toggles curEquipCardItem.
		/// </summary>
		public void OnSelectEquipCardItem(UICardItemData data)
		{
			if (changeModeType != GoodsType.None)
			{
				if (data.go != null && data.go.GetComponent<UIEquipCardItem>() != null)
				{
					data.go.GetComponent<UIEquipCardItem>().ReleaseSelect();
				}

				if (data != null && changeModeType == data.type)
				{
					if (MonoSingleton<AppMgr>.Instance.ConfigData.standAlone == false)
					{
						equipedCardData = data;

						switch (changeModeType)
						{
						case GoodsType.Character:
							// The character request also carries the clicked slot's index; the
							// dice and foothold requests only need the deck slot and the card ID.
							MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqDeckSetCharacter(MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck().slot, (sbyte)data.go.GetComponent<UIEquipCardItem>().index, curCardItemData.ID);
							break;
							
						case GoodsType.Dice:
							MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqDeckSetDice(MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck().slot, curCardItemData.ID);
							break;
							
						case GoodsType.Foothold:
							MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqDeckSetStand(MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck().slot, curCardItemData.ID);
							break;
						}
					}
				}
				else
				{
					OnReleaseSelectCradItem();
					uiCardSelectWindow.Hide();
				}
			}
			else
			{
				ClearCardItem();
				// False keeps curEquipCardItem, so the comparison below can tell a second click on
				// the same slot, which deselects it.
				ClearEquipCardItem(false);

				if (curEquipCardItem == data)
				{
					curEquipCardItem = null;
				}
				else
				{
					curEquipCardItem = data;
				}
			}
		}
		
		#region information
		/// <summary>
		/// Opens the card info window for characters and dice, or the stand info window for
		/// footholds; other types do nothing.
		/// </summary>
		public void OnInfoCardItem(UICardItemData data)
		{
			switch(data.type)
			{
			case GoodsType.Character:
				UICardInfomation window = MonoSingleton<UIMgr>.Instance.PushUI<UICardInfomation>("UICardInfomation", "Prefab/UI/Scene/Lobby/UICardInfomation.prefab");
				window.SetShow(data.type, data.ID, false, true);
				break;
			case GoodsType.Dice:
				goto case GoodsType.Character;
			case GoodsType.Foothold:
				UIStandInfomation standWindow = MonoSingleton<UIMgr>.Instance.PushUI<UIStandInfomation>("UIStandInfomation", "Prefab/UI/Scene/Lobby/UIStandInfomation.prefab");
				standWindow.SetShow(data.ID);
				break;
			}
		}
		#endregion

		#region levelup
		/// <summary>
		/// Opens the same windows as OnInfoCardItem; any level up is handled inside those windows.
		/// </summary>
		public void OnLevelUpCardItem(UICardItemData data)
		{
			switch(data.type)
			{
			case GoodsType.Character:
				UICardInfomation window = MonoSingleton<UIMgr>.Instance.PushUI<UICardInfomation>("UICardInfomation", "Prefab/UI/Scene/Lobby/UICardInfomation.prefab");
				window.SetShow(data.type, data.ID, false, true);
				break;
			case GoodsType.Dice:
				goto case GoodsType.Character;
			case GoodsType.Foothold:
				UIStandInfomation standWindow = MonoSingleton<UIMgr>.Instance.PushUI<UIStandInfomation>("UIStandInfomation", "Prefab/UI/Scene/Lobby/UIStandInfomation.prefab");
				standWindow.SetShow(data.ID);
				break;
			}
		}
		#endregion

		public void OnSelectEquipCharaItem(UICardItemData data)
		{
		}
		
		// 돌아갈때 이상태로 돌아감..
		public void DisableChangeMode()
		{
			// Leaves swap mode, clears both selections and puts the equip slots back under
			// gridEquip without their selectable markers.
			changeModeType = GoodsType.None;
			
			ClearCardItem();
			ClearEquipCardItem(true);
			
			for (int i = 0; i < lUIEquipCard.Length; i++)
			{
				lUIEquipCard[i].ShowSelectable(false);
				lUIEquipCard[i].transform.parent = gridEquip.transform;
			}
		}


		
		
		/// <summary>
		/// Server confirmation of a character swap: it plays the select effect on the target slot,
		/// closes swap mode and the select window, and rebuilds the screen with the new deck.
		/// </summary>
		public void OnDeckSetCharacter()
		{
			if (equipedCardData != null)
			{
				equipedCardData.go.GetComponent<UIEquipCardItem>().ShowFxSelect();
			}
			
			OnReleaseSelectCradItem();
			uiCardSelectWindow.Hide();
			
			OnInit();
		}
		
		public void OnDeckSetDice()
		{
			if (equipedCardData != null)
			{
				equipedCardData.go.GetComponent<UIEquipCardItem>().ShowFxSelect();
			}
			
			OnReleaseSelectCradItem();
			uiCardSelectWindow.Hide();
			
			OnInit();
		}
		
		
		
		/// <summary>
		/// No slot effect here, because footholds have no equip slot.
		/// </summary>
		public void OnDeckSetStand()
		{
			OnReleaseSelectCradItem();
			uiCardSelectWindow.Hide();
			
			OnInit();
		}

		/// <summary>
		/// Switching tabs clears the selection. Any running spring is disabled first, so a scroll
		/// started by a selection does not move the reset list.
		/// </summary>
		public void OnCharaTap()
		{
			if (curType == GoodsType.Character) return;
			
			OnReleaseSelectCradItem();
			curType = GoodsType.Character;
			if (scrollview.gameObject.GetComponent<SpringPanel>() != null)
				scrollview.gameObject.GetComponent<SpringPanel>().enabled = false;
			scrollview.ResetPosition();
			OnInit();
		}

		public void OnDiceTap()
		{
			if (curType == GoodsType.Dice) return;
			
			OnReleaseSelectCradItem();
			curType = GoodsType.Dice;
			if (scrollview.gameObject.GetComponent<SpringPanel>() != null)
				scrollview.gameObject.GetComponent<SpringPanel>().enabled = false;
			scrollview.ResetPosition();
			OnInit();
		}

		/// <summary>
		/// Unlike the other two tabs, this one rebuilds even when the foothold tab is already
		/// showing.
		/// </summary>
		public void OnFootholdTap()
		{
			OnReleaseSelectCradItem();
			
			curType = GoodsType.Foothold;
			if (scrollview.gameObject.GetComponent<SpringPanel>() != null)
				scrollview.gameObject.GetComponent<SpringPanel>().enabled = false;
			scrollview.ResetPosition();
			OnInit();
		}

		/// <summary>
		/// Shows the status panel instead of the equip panel and drops the selection.
		/// </summary>
		public void OnBtnMoreInfo()
		{
			goEquip.SetActive(false);
			goStatus.SetActive(true);
			OnReleaseSelectCradItem();
		}
		
		/// <summary>
		/// Shows the equip panel again; passing false keeps the current selection, as OnUseCardItem
		/// needs.
		/// </summary>
		public void OnBtnReturn(bool bReleaseSelectCard = true)
		{
			goEquip.SetActive(true);
			goStatus.SetActive(false);
			if (bReleaseSelectCard)
			{
				OnReleaseSelectCradItem();
			}
		}
		
		/// <summary>
		/// When the dialog finishes hiding, it clears both selections, hides the select window and
		/// pops this UI off the stack.
		/// </summary>
		public override void OnFinishedPopupHide ()
		{
			base.OnFinishedPopupHide ();
			
			ClearCardItem();
			ClearEquipCardItem(true);
			uiCardSelectWindow.Hide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
		
		/// <summary>
		/// Un-highlights the selected list card if its cell is on screen, and always clears the
		/// field.
		/// </summary>
		private void ClearCardItem()
		{
			if (curCardItemData != null)
			{
				curCardItemData.bSelect = false;
				UIReuseScrollViewCell cell = grid.GetScrViewCell(curCardItemData.Index);
				if (cell != null)
				{
					cell.GetComponent<UICardItem>().ReleaseSelect(false);
				}
				curCardItemData = null;
			}
		}
		
		/// <summary>
		/// Removes the equip slot highlight; when bClearValue is false the field keeps its value,
		/// so the caller can compare against it.
		/// </summary>
		private void ClearEquipCardItem(bool bClearValue)
		{
			if (curEquipCardItem != null)
			{
				curEquipCardItem.go.GetComponent<UIEquipCardItem>().ReleaseSelect();
				
				if (bClearValue)
				{
					curEquipCardItem = null;
				}
			}
		}

		/// <summary>
		/// Clears both selections and leaves swap mode; the equip slots keep their current parent.
		/// </summary>
		public void OnReleaseSelectCradItem()
		{
			ClearEquipCardItem(true);
			ClearCardItem();
			
			changeModeType = GoodsType.None;
		}

		/// <summary>
		/// Reparents the experience slider to another panel, toggling it off and on so its widgets
		/// register with the new panel; InitExpItemPanel moves it back under this dialog the same
		/// way.
		/// </summary>
		public void MoveExpItemToPanel(GameObject panel)
		{
			sliderExp.transform.parent = panel.transform;

			sliderExp.gameObject.SetActive(false);
			sliderExp.gameObject.SetActive(true);
		}

		public void InitExpItemPanel()
		{
			sliderExp.transform.parent = transform;

			sliderExp.gameObject.SetActive(false);
			sliderExp.gameObject.SetActive(true);
		}



		/// <summary>
		/// Shows the level-up window and then refreshes the labels and experience bar for the new
		/// level.
		/// </summary>
		public void OnUserLvUp()
		{
			UIUserLevelUpWindow window = MonoSingleton<UIMgr>.Instance.PushUI<UIUserLevelUpWindow>("UIUserLevelUpWindow", "Prefab/UI/Scene/Lobby/UIUserLevelUpWindow.prefab");
			window.SetShow();
			UpdateUserInfo();
		}
		#region Tutorial

		public void TutorialSelectHoldCard_1()
		{
			// Tutorial hooks that press buttons on the first list cell; that cell must be built,
			// or GetCell returns nothing to act on.
			grid.GetCell(0).GetComponent<UICardItem>().OnBtnClick();
		}

		public void TutorialSelectHoldCard_1_Use()
		{
			grid.GetCell(0).GetComponent<UICardItem>().OnBtnUse();
		}

		public void TutorialSelectHoldCard_1_Upgrade()
		{
			grid.GetCell(0).GetComponent<UICardItem>().OnBtnLevelup();
		}

		public void TutorialSelectEquipCard_Slot2_Change()
		{
			// Equip slot indices follow eEquipSlot, so index 3 is the dice slot.
			lUIEquipCard[1].OnBtnClick();
		}

		public void TutorialSelectEquipCard_Slot3_Change()
		{
			lUIEquipCard[2].OnBtnClick();
		}
		
		public void TutorialSelectEquipCard_Slot4_Change()
		{
			lUIEquipCard[3].OnBtnClick();
		}
		#endregion


		/// <summary>
		/// Writes a fixed deck into user deck slot 0, with -1 marking an empty character slot, and
		/// then rebuilds. No server request is made here. The later variants fill one more
		/// character slot each.
		/// </summary>
		public void SetTeamMgrCardSet_1()
		{
			var deck = new UserInfo.sDeckInfo();
			deck.slot = 0;
			deck.characterIDs = new int[4];
			deck.characterIDs[0] = 3;
			deck.characterIDs[1] = -1;
			deck.characterIDs[2] = -1;
			deck.characterIDs[3] = -1;
			
			deck.diceID = 1;
			deck.standID = 1;

			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, deck);
			
			OnInit();
		}
		
		public void SetTeamMgrCardSet_2()
		{
			var deck = new UserInfo.sDeckInfo();
			deck.slot = 0;
			deck.characterIDs = new int[4];
			deck.characterIDs[0] = 3;
			deck.characterIDs[1] = 9;
			deck.characterIDs[2] = -1;
			deck.characterIDs[3] = -1;
			
			deck.diceID = 1;
			deck.standID = 1;
			
			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, deck);

			OnInit();
		}
		
		public void SetTeamMgrCardSet_3()
		{
			var deck = new UserInfo.sDeckInfo();
			deck.slot = 0;
			deck.characterIDs = new int[4];
			deck.characterIDs[0] = 3;
			deck.characterIDs[1] = 9;
			deck.characterIDs[2] = 4;
			deck.characterIDs[3] = -1;
			
			deck.diceID = 1;
			deck.standID = 1;
			
			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, deck);
			OnInit();
		}
		
		public void SetTeamMgrCardSet_4()
		{
			var deck = new UserInfo.sDeckInfo();
			deck.slot = 0;
			deck.characterIDs = new int[4];
			deck.characterIDs[0] = 3;
			deck.characterIDs[1] = 9;
			deck.characterIDs[2] = 4;
			deck.characterIDs[3] = 7;
			
			deck.diceID = 1;
			deck.standID = 1;
			
			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, deck);
			
			OnInit();
		}

		#endregion
	}
}
