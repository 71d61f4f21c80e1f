using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A deck slot: the card equipped there, a mark while it can take a new card, and, while
	/// selected, the info and level-up buttons. Clicks go to the data's callback.
	/// </summary>
	public class UIEquipCardItem : MonoBehaviour
	{
		public enum eMsgType
		{
			OnClick,
			OnBtnInfo,
			OnBtnLevelup,
		}

		public int index;
		public UICardItemData itemData;
		public UISprite spIcon;
		public UILabel lbName;
		public UILabel lbLevel;
		/// <summary>The empty-slot cover.</summary>
		public GameObject goBlock;
		/// <summary>Shown while a card chosen for use can go into this slot.</summary>
		public GameObject goSelectable;
		public GameObject goFxSelect;
		public GameObject goSelect;
		private bool mBlocked;
		private bool mClickable;

		/// <param name="clickable">Whether taps reach the data's callback.</param>
		public void Set(int index, UICardItemData data, bool clickable = true)
		{
			this.index = index;
			itemData = data;
			data.go = gameObject;
			mClickable = clickable;
			mBlocked = false;
			spIcon.spriteName = data.icon;
			lbName.text = Helper.Bold(NJGLocalization.Get(data.name));
			lbLevel.gameObject.SetActive(data.level > 0);
			lbLevel.text = Helper.Bold("Lv." + data.level);
			goBlock.SetActive(false);
			goSelectable.SetActive(false);
			goSelect.SetActive(false);
		}

		/// <summary>
		/// Shows the slot as empty: a card can still be put in, but it has no info or level-up.
		/// </summary>
		public void SetBlock()
		{
			mBlocked = true;
			spIcon.spriteName = string.Empty;
			lbName.text = string.Empty;
			lbLevel.gameObject.SetActive(false);
			goBlock.SetActive(true);
		}

		public void OnBtnClick()
		{
			if (!mBlocked)
				goSelect.SetActive(true);
			Send(eMsgType.OnClick);
		}

		public void OnBtnInfo()
		{
			Send(eMsgType.OnBtnInfo);
		}

		public void OnBtnLevelup()
		{
			Send(eMsgType.OnBtnLevelup);
		}

		private void Send(eMsgType msg)
		{
			if (mClickable && itemData != null && itemData.callBack != null)
				itemData.callBack(itemData, (int)msg);
		}

		public void ShowSelectable(bool show)
		{
			goSelectable.SetActive(show);
		}

		/// <summary>
		/// Plays the effect of a card going into the slot.
		/// </summary>
		public void ShowFxSelect()
		{
			goFxSelect.SetActive(true);
			Invoke("HideFxSelect", 1f);
		}

		public void HideFxSelect()
		{
			CancelInvoke("HideFxSelect");
			goFxSelect.SetActive(false);
		}

		public void ReleaseSelect()
		{
			goSelect.SetActive(false);
		}
	}
}
