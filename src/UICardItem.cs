using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A card in a list: name, level, icon, the pieces held towards the next level, and, while
	/// selected in the team list, its buttons. Clicks go to the data's callback.
	/// </summary>
	public class UICardItem : UIReuseScrollViewCell
	{
		public enum eMsgType
		{
			OnClick,
			OnBtnInfo,
			OnBtnLevelup,
			OnBtnUse,
			OnBtnBuy,
		}

		public UISprite spIcon;
		public UILabel lbName;
		public UILabel lbLevel;
		/// <summary>Where a locked card is found.</summary>
		public UILabel lbComment;
		public UISlider sliderAmount;
		public UILabel lbAmount;
		/// <summary>Holds the widgets, so that an offset moves them inside the cell.</summary>
		public Transform trContent;
		public GameObject goSelect;
		public UIButton btnUse;
		public UIButton btnLevelup;
		public UIButton btnInfo;
		public UIButton btnBuy;
		private bool mClickable = true;

		public UICardItemData ItemData { get; set; }

		public override void UpdateData(IReuseCellData CellData)
		{
			UpdateData(CellData as UICardItemData);
		}

		public void UpdateData(UICardItemData data)
		{
			ItemData = data;
			Index = data.Index;
			data.go = gameObject;
			SetUI();
		}

		public void SetUI()
		{
			UICardItemData data = ItemData;
			bool held = data.state == UICardItemData.eState.Holding || data.state == UICardItemData.eState.Use;
			lbName.text = Helper.Bold(NJGLocalization.Get(data.name));
			lbLevel.gameObject.SetActive(data.level > 0);
			lbLevel.text = Helper.Bold("Lv." + data.level);
			spIcon.spriteName = data.icon;
			spIcon.color = data.state == UICardItemData.eState.Lock || data.state == UICardItemData.eState.NotFound ? Color.gray : Color.white;

			lbComment.gameObject.SetActive(data.IsShowComment && data.state == UICardItemData.eState.Lock);
			lbComment.text = Helper.Bold(string.Format(NJGLocalization.Get("ui_findable_arena"), data.conditionArena));

			bool showAmount = data.IsShowSlider && held && data.maxAmount > 0;
			sliderAmount.gameObject.SetActive(showAmount);
			lbAmount.gameObject.SetActive(showAmount);
			sliderAmount.value = showAmount ? (float)data.holdAmount / data.maxAmount : 0f;
			lbAmount.text = Helper.Bold(string.Format("{0}/{1}", data.holdAmount, data.maxAmount));

			// Use and level-up for cards held; buy for footholds made from pieces but not owned.
			bool selected = data.bSelect && data.IsEnableClick && data.SelectType == UICardItemData.eSelectType.Team;
			bool foothold = data.type == GoodsType.Foothold;
			goSelect.SetActive(selected);
			btnInfo.gameObject.SetActive(selected);
			btnUse.gameObject.SetActive(selected && held && !foothold);
			btnLevelup.gameObject.SetActive(selected && held && !foothold);
			btnBuy.gameObject.SetActive(selected && foothold && !MonoSingleton<GameMgr>.Instance.MyInfo.ContainStand(data.ID));
		}

		public void SetScale(float scale)
		{
			transform.localScale = Vector3.one * scale;
		}

		public void SetOffset(Vector3 offset)
		{
			trContent.localPosition = offset;
		}

		public void ResetOffset()
		{
			trContent.localPosition = Vector3.zero;
		}

		/// <param name="select">The selection the card is left with.</param>
		public void ReleaseSelect(bool select)
		{
			ItemData.bSelect = select;
			SetUI();
		}

		/// <summary>
		/// Whether the card takes touches at all.
		/// </summary>
		public void EnableCollider(bool enable)
		{
			Collider collider = GetComponent<Collider>();
			if (collider != null)
				collider.enabled = enable;
			mClickable = enable;
		}

		public void OnBtnClick()
		{
			if (ItemData != null && ItemData.IsEnableClickEvent)
				Send(eMsgType.OnClick);
		}

		public void OnBtnUse()
		{
			Send(eMsgType.OnBtnUse);
		}

		public void OnBtnLevelup()
		{
			Send(eMsgType.OnBtnLevelup);
		}

		public void OnBtnInfo()
		{
			Send(eMsgType.OnBtnInfo);
		}

		public void OnBtnBuy()
		{
			Send(eMsgType.OnBtnBuy);
		}

		private void Send(eMsgType msg)
		{
			if (mClickable && ItemData != null && ItemData.callBack != null)
				ItemData.callBack(ItemData, (int)msg);
		}
	}
}
