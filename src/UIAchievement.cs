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
		/// The rows show the claim once its answer comes (OnAchievementDo).
		/// </summary>
		public override void OnConnectEvents()
		{
			base.OnConnectEvents();
			Events.Subscribe(EventEnum.OnAchievementDo, SetShow);
		}

		private void OnBtnGet(UIAchievementItemData data)
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqAchievementDo(data.achiveGroup);
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
