using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The list of the player's achievements, one row each with its progress.
	/// </summary>
	public class UIContinueMission : MonoBehaviour
	{
		public UIReuseGrid grid;

		public void Init()
		{
			if (grid.m_ScrollViewPrefab == null)
			{
				grid.m_ScrollViewPrefab = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIAchievementItem.prefab", true);
				grid.InitData();
			}
			grid.ClearItem(false);
			foreach (GameData.AchievementGroup group in MonoSingleton<GameMgr>.Instance.MyInfo.listAchiveGroup)
				grid.AddItem(new UIAchievementItemData(group, null));
			grid.UpdateAllCellData();
		}
	}
}
