using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The chest screen: the four time-box slots with their state; a box opens its details
	/// (UIBoxOpenInfomation), from where it is opened.
	/// </summary>
	public class UIBoxMgr : UIDialog
	{
		public const int SLOT_COUNT = 4;

		public UILabel[] lbSlots;

		public void SetShow()
		{
			RefreshSlots();
		}

		/// <summary>
		/// Also when a box's details close: the slots are redrawn, and again each second while
		/// the screen is up, so waiting boxes turn openable.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			RefreshSlots();
			CancelInvoke("RefreshSlots");
			InvokeRepeating("RefreshSlots", 1f, 1f);
		}

		public override void OnDisableUI()
		{
			base.OnDisableUI();
			CancelInvoke("RefreshSlots");
		}

		private void RefreshSlots()
		{
			for (int slot = 0; slot < SLOT_COUNT; slot++)
				lbSlots[slot].text = GetBoxText(MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(slot));
		}

		/// <summary>
		/// A box's name and state, or the empty-slot text.
		/// </summary>
		public static string GetBoxText(UserInfo.sTimeBoxInfo box)
		{
			if (box == null)
				return NJGLocalization.Get("ui_box_empty");
			return GetBoxName(box.boxID) + " - " + NJGLocalization.Get("ui_box_state_" + box.GetState().ToString().ToLower());
		}

		public static string GetBoxName(int boxID)
		{
			return NJGLocalization.Get(MonoSingleton<GameMgr>.Instance.GameTableData.GetBoxInfo(boxID).Name);
		}

		public void OnBtnSlot(int slot)
		{
			UserInfo.sTimeBoxInfo box = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(slot);
			if (box == null)
				return;
			UIBoxOpenInfomation info = MonoSingleton<UIMgr>.Instance.PushUI<UIBoxOpenInfomation>("UIBoxOpenInfomation", "Prefab/UI/Scene/Lobby/UIBoxOpenInfomation.prefab");
			info.SetShow(box);
		}

		/// <summary>
		/// The box tutorial points at the first slot.
		/// </summary>
		public void TutorialSelectSlot1Box()
		{
			OnBtnSlot(0);
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
