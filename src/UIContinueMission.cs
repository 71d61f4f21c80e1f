using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The list of the player's achievements, one row each with its progress; a row whose count
	/// is reached claims its reward, and the answer redraws the mission dialog and the lobby's
	/// diamonds.
	/// </summary>
	public class UIContinueMission : MonoBehaviour
	{
		public UIReuseGrid grid;

		private void Awake()
		{
			Events.Subscribe(EventEnum.OnAchievementDo, OnAchievementDo);
		}

		public void Init()
		{
			if (grid.m_ScrollViewPrefab == null)
			{
				grid.m_ScrollViewPrefab = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIAchievementItem.prefab", true);
				grid.InitData();
			}
			grid.ClearItem(false);
			foreach (GameData.AchievementGroup group in MonoSingleton<GameMgr>.Instance.MyInfo.listAchiveGroup)
				grid.AddItem(new UIAchievementItemData(group, OnBtnGet));
			grid.UpdateAllCellData();
		}

		private void OnBtnGet(UIAchievementItemData data)
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqAchievementDo(data.achiveGroup);
		}

		private void OnAchievementDo()
		{
			if (!gameObject.activeInHierarchy)
				return;
			GetComponentInParent<UIMissionMgr>().OnInit();
			MonoSingleton<LobbyScene>.Instance.UILobby.UpdateMoneyInfo(true);
		}
	}
}
