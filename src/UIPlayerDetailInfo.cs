/*
 * Popup that shows one player's profile, equipped pawns and dice as small cards, and their
 * non-zero team status bonuses. SetShow records the player slot and then calls OnInit, which reads
 * that slot to rebuild the content. The status rows and card items are created on the first OnInit
 * and reused after that. A finger object passed to SetShow is hidden while the popup is open and
 * shown again on close if it was visible before. When hiding finishes, the popup clears its
 * selection, resets the slot to -1, and pops itself from UIMgr.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace DiceClient
{
	public class UIPlayerDetailInfo : UIDialog
	{
		public UIGrid		gridCardItem;
		public UIGrid		gridStatus;
		public UILabel		lbTurnChargeMana;

		public UILabel		lbUserName;
		public UILabel		lbUserLevel;
		public UISprite		spBluevip;

		public GameObject	goAUtoPlay;
		public GameObject	disableBtnAuto;

		private UIPlayerDetailStatusItem_2[] lUIStatus;
		private UICardItem[] lUICardItem;

		private UICardItemData selectItem;

		////Check show finger
		public GameObject Finger;
		private bool isShowingFinger = false;

		private int mPlayerSlot = -1;
		public override bool IsShowBackground { get { return true; } }

		//---------------------------------------------------------
		public void SetShow(int playerSlot, GameObject finger)
		{
			// OnInit reads mPlayerSlot, so it must be set before the OnInit call.
			mPlayerSlot = playerSlot;
			OnInit();
			OnShow();

			////Close finger
			Finger = finger;
			// finger must be non-null; its visibility is saved so OnBtnClose can restore it.
			isShowingFinger = Finger.activeSelf;
			Finger.SetActive(false);
		}

		//---------------------------------------------------------
		public override void OnInit()
		{
			base.OnInit();

			selectItem = null;

			// 스테이터스 먼저 - 생성
			if (lUIStatus == null)
			{
				// maxStatusCount is 19, matching the 19 status checks below, so every positive
				// stat has a row.
				lUIStatus = new UIPlayerDetailStatusItem_2[maxStatusCount];
				for (int i = 0; i < lUIStatus.Length; i++)
				{
					GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIStatusItem_Team_4.prefab", false);
					lUIStatus[i] = go.GetComponent<UIPlayerDetailStatusItem_2>();

					Transform trans = go.transform;
					trans.parent = gridStatus.transform;
					// Local transform values are reset after parenting so the grid controls where
					// each row is placed.
					trans.localPosition = Vector3.zero;
					trans.localRotation = Quaternion.identity;
					trans.localScale = Vector3.one;
					go.layer = gridStatus.gameObject.layer;
				}
			}

			// 카드 - 생성
			if (lUICardItem == null)
			{
				// Four cards are created: pawns fill from index 0 and the dice always takes index
				// 3, so the pawns and the dice stay apart only while MAX_PAWN_COUNT is at most 3.
				lUICardItem = new UICardItem[4];
				for (int i = 0; i < lUICardItem.Length; i++)
				{
					GameObject goCardItem = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UICardItem.prefab", false);
					lUICardItem[i] = goCardItem.GetComponent<UICardItem>();						

					Transform trans = goCardItem.transform;
					trans.parent = gridCardItem.transform;
					trans.localPosition = Vector3.zero;
					trans.localRotation = Quaternion.identity;
					trans.localScale = Vector3.one;
					goCardItem.layer = gridCardItem.gameObject.layer;

					// 슬라이더도 없는 작은 버전으로 만든다.
					lUICardItem[i].SetScale(0.69f);
					lUICardItem[i].ResetOffset();
				}
			}

			// Repositioned after the lazy creation so newly parented cards are laid out.
			gridCardItem.Reposition();

			// The auto-play control is shown only when viewing the local player.
			if (mPlayerSlot == MonoSingleton<GameMgr>.Instance.MySlot)
			{
				NGUITools.SetActive(goAUtoPlay, true);
			}
			else
			{
				NGUITools.SetActive(goAUtoPlay, false);
			}

			Player player = MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(mPlayerSlot);
			UICardItemData data = null;

			//// Profile
			lbUserName.text = player.Info.name;
			Helper.ToBold(lbUserName);
			lbUserLevel.text = "Lv." + player.Info.level.ToString();
			Helper.ToBold(lbUserLevel);
			spBluevip.spriteName = Helper.GetBlueVipSprite(player.Info.bluevipInfo);
			// The sprite name is always set. An invalid VIP state collapses the sprite to width 0
			// so it takes no space, and a valid one is sized to the sprite with MakePixelPerfect.
			if (Helper.IsBlueVipValide(player.Info.bluevipInfo))
			{
				spBluevip.MakePixelPerfect();
			}
			else
			{
				spBluevip.width = 0;
			}

			// Pawn
			for (int i = 0; i < Constants.MAX_PAWN_COUNT; i++)
			{
				sPawnInfo pawnInfo = player.GetPawnInfo(i);
				data = new UICardItemData(pawnInfo, GoodsType.Character, UICardItemData.eState.OnlyShow, OnSelectEquipCardItem);
				// Cards are display-only: clicks are disabled and no slider is shown.
				data.IsEnableClick = false;
				data.IsShowSlider = false;
				lUICardItem[i].UpdateData(data);
			}

			// Dice
			data = new UICardItemData(player.Info.diceInfo, GoodsType.Dice, UICardItemData.eState.OnlyShow, OnSelectEquipCardItem);
			data.IsEnableClick = false;
			data.IsShowSlider = false;
			lUICardItem[3].UpdateData(data);

			//// Status
			//// 스텟값 계산
			ConfigTable.Status.Param param = MonoSingleton<GameMgr>.Instance.GameTableData.Config.FindStatus("TeamMaxStatusValue");

			List<sPawnInfo> listPawn = new List<sPawnInfo>();
			// The pawn array is copied into a list because CalStatus takes a List.
			for (int i = 0; i < player.Info.pawnInfos.Length; i++)
			{
				listPawn.Add(player.Info.pawnInfos[i]);
			}

			int fullValue = (int)param.Value;

			sTeamStatus teamStatus = new sTeamStatus();
			teamStatus.CalStatus(listPawn, player.Info.diceInfo);

			string tableKey = "name_status_";

			// Every row is switched on first, and the rows left unused are switched off after the
			// fill.
			for (int i = 0; i < lUIStatus.Length; i++)
			{
				NGUITools.SetActive(lUIStatus[i].gameObject, true);
			}

			int statusCount = 0;
			// Only positive stats get a row, packed in this fixed order with no gaps. The
			// post-increment writes row statusCount and passes statusCount - 1, the same index;
			// for example, the first positive stat fills row 0 with index 0 and leaves statusCount
			// at 1.
			if (teamStatus.AutoCharging > 0)                    { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "autocharging"), teamStatus.AutoCharging, fullValue, 0f); }
			if (teamStatus.DiceGaugeSpeedReduction > 0)         { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "dicegaugespeedreduction"), teamStatus.DiceGaugeSpeedReduction, fullValue, 0f); }
			if (teamStatus.ManaChargeIncrease > 0)              { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "manachargeincrease"), teamStatus.ManaChargeIncrease, fullValue, 0f); }
			if (teamStatus.DiceControl > 0)                     { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "dicecontrol"), teamStatus.DiceControl, fullValue, 0f); }
			if (teamStatus.DoubleChanceIncrease > 0)            { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "doublechanceincrease"), teamStatus.DoubleChanceIncrease, fullValue, 0f); }
			if (teamStatus.GoldGetIncrease > 0)                 { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "goldgetincrease"), teamStatus.GoldGetIncrease, fullValue, 0f); }
			if (teamStatus.BackDoIncrease > 0)                  { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "backdoincrease"), teamStatus.BackDoIncrease, fullValue, 0f); }
			if (teamStatus.ChanceCardIncrease > 0)              { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "chancecardincrease"), teamStatus.ChanceCardIncrease, fullValue, 0f); }
			if (teamStatus.MineChanceIncrease > 0)              { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "minechanceincrease"), teamStatus.MineChanceIncrease, fullValue, 0f); }
			if (teamStatus.StealthChanceIncrease > 0)           { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "stealthchanceincrease"), teamStatus.StealthChanceIncrease, fullValue, 0f); }
			if (teamStatus.SpringChanceIncrease > 0)            { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "springchanceincrease"), teamStatus.SpringChanceIncrease, fullValue, 0f); }
			if (teamStatus.FineChanceIncrease > 0)              { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "finechanceincrease"), teamStatus.FineChanceIncrease, fullValue, 0f); }
			if (teamStatus.OneMoreChanceIncrease > 0)           { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "onemorechanceincrease"), teamStatus.OneMoreChanceIncrease, fullValue, 0f); }
			if (teamStatus.ManaChargeChanceIncrease > 0)        { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "manachargechanceincrease"), teamStatus.ManaChargeChanceIncrease, fullValue, 0f); }
			if (teamStatus.RemoveStructureChanceIncrease > 0)   { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "removestructurechanceincrease"), teamStatus.RemoveStructureChanceIncrease, fullValue, 0f); }
			if (teamStatus.EvadeChanceIncrease > 0)             { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "evadechanceincrease"), teamStatus.EvadeChanceIncrease, fullValue, 0f); }
			if (teamStatus.HandOfGodChanceIncrease > 0)         { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "handofgodchanceincrease"), teamStatus.HandOfGodChanceIncrease, fullValue, 0f); }
			if (teamStatus.BigWinChanceIncrease > 0)            { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "bigwinchanceincrease"), teamStatus.BigWinChanceIncrease, fullValue, 0f); }
			if (teamStatus.CooltimeResetChanceIncrease > 0)     { lUIStatus[statusCount++].SetStaturs(statusCount - 1, NJGLocalization.Get(tableKey + "cooltimeresetchanceincrease"), teamStatus.CooltimeResetChanceIncrease, fullValue, 0f); }

			// 남은 슬롯은 끈다.
			for (int i = statusCount; i < lUIStatus.Length; i++)
			{
				NGUITools.SetActive(lUIStatus[i].gameObject, false);
			}

			// Shown with one decimal place, so 2.5 displays as "2.5" and 3 as "3.0".
			lbTurnChargeMana.text = teamStatus.CharacterManaCharge.ToString("F1");
			Helper.ToBold(lbTurnChargeMana);

			// The overlay on the auto button is active only for beginner accounts.
			disableBtnAuto.gameObject.SetActive(MonoSingleton<GameMgr>.Instance.IsBeginner);
		}

		//---------------------------------------------------------
		public void OnSelectEquipCardItem(UICardItemData data, int msgID)
		{

		}

		//---------------------------------------------------------
		public override void	OnBtnClose()
		{
			////Show finger
			if (isShowingFinger)
				Finger.SetActive(true);

			// The close is logged to the local replay before the base dialog closes.
			MonoSingleton<LocalRePlay>.Instance.StampLog(LocalRePlay.Type.User, "UIPlayerDetailInfo_OnBtnClose", null);
			base.OnBtnClose();
		}

		//---------------------------------------------------------
		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();

			// The selected card is found by ItemData reference; cards with no data are skipped,
			// and only the first match is released.
			if (selectItem != null)
			{
				for (int i = 0; i < lUICardItem.Length; i++)
				{
					if (lUICardItem[i].ItemData == null)
						continue;
					if(lUICardItem[i].ItemData == selectItem)
					{
						lUICardItem[i].ReleaseSelect(false);
						break;
					}
				}
				selectItem = null;
			}
			// Resetting the slot to -1 means OnBtnSetAuto no longer matches the local slot once
			// the popup is gone.
			mPlayerSlot = -1;

			MonoSingleton<UIMgr>.Instance.PopUI();
		}

		//---------------------------------------------------------
		public void OnBtnSetAuto()
		{
			// Acts only on the local player's own popup; if that player cannot be found, it
			// returns without closing.
			if (mPlayerSlot == MonoSingleton<GameMgr>.Instance.MySlot)
			{
				Player player = MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(mPlayerSlot);
				if (player == null)
				{
					return;
				}

				// Auto play is turned off, then the popup closes through the same path as the
				// close button, restoring the finger.
				player.SetAuto(false);
				OnBtnClose();
			}
		}

		private static int		maxStatusCount = 19;
	}
}
