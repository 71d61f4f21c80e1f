using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The achievements, one UIAchievementItem row per group with its progress and reward.
	/// </summary>
	public class UIAchievement : UIDialog
	{
		public UIReuseScrollView scrollView;
		public UIReuseGrid grid;

		public void SetShow()
		{
			// The row prefab becomes the grid's template on the first opening.
			if (grid.m_ScrollViewPrefab == null)
			{
				grid.m_ScrollViewPrefab = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIAchievementItem.prefab", true);
				grid.InitData(null);
			}
			grid.ClearItem(false);
			foreach (GameData.AchievementGroup group in MonoSingleton<GameMgr>.Instance.MyInfo.listAchiveGroup)
				grid.AddItem(new UIAchievementItemData(group, OnBtnGet), false);
			grid.UpdateAllCellData();
			scrollView.ResetPosition();
		}

		/// <summary>
		/// Claiming is not served yet.
		/// </summary>
		private void OnBtnGet(UIAchievementItemData data)
		{
			MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
