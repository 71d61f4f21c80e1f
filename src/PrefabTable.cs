/*
 * Gives resource paths of lobby and wait-room UI prefabs under constant keys. Each key is its path
 * without the Prefab folder and the .prefab extension, with slashes turned into underscores. A new
 * entry's key can be written the same way.
 */
namespace DiceClient
{
	/// <summary>
	/// The prefab paths that the lobby's code names by key.
	/// </summary>
	public class PrefabTable
	{
		/// <summary>
		/// These are const, so the compiler copies each string into the code that uses it, and code
		/// in another assembly must be rebuilt to see a changed path.
		/// </summary>
		public static class PrefabKey
		{
			public const string UI_Scene_Lobby_UIArenaInfo = "Prefab/UI/Scene/Lobby/UIArenaInfo.prefab";
			public const string UI_Scene_Lobby_UIBlueVipMgr = "Prefab/UI/Scene/Lobby/UIBlueVipMgr.prefab";
			public const string UI_Scene_Lobby_UIBoxMgr = "Prefab/UI/Scene/Lobby/UIBoxMgr.prefab";
			public const string UI_Scene_Lobby_UIItems_EndGameRewardBox = "Prefab/UI/Scene/Lobby/UIItems/EndGameRewardBox.prefab";
			public const string UI_Scene_Lobby_UIItems_MissionGoalIcon = "Prefab/UI/Scene/Lobby/UIItems/MissionGoalIcon.prefab";
			public const string UI_Scene_Lobby_UIItems_UICardItem = "Prefab/UI/Scene/Lobby/UIItems/UICardItem.prefab";
			public const string UI_Scene_Lobby_UILobbyEvent = "Prefab/UI/Scene/Lobby/UILobbyEvent.prefab";
			public const string UI_Scene_Lobby_UILobbyUserInfo = "Prefab/UI/Scene/Lobby/UILobbyUserInfo.prefab";
			public const string UI_Scene_Lobby_UIOptionMgr = "Prefab/UI/Scene/Lobby/UIOptionMgr.prefab";
			public const string UI_Scene_Lobby_UIPostMgr = "Prefab/UI/Scene/Lobby/UIPostMgr.prefab";
			public const string UI_Scene_Lobby_UIQQHallMgr = "Prefab/UI/Scene/Lobby/UIQQHallMgr.prefab";
			public const string UI_Scene_Lobby_UIRankMgr = "Prefab/UI/Scene/Lobby/UIRankMgr.prefab";
			public const string UI_Scene_Lobby_UIRewardOpen = "Prefab/UI/Scene/Lobby/UIRewardOpen.prefab";
			public const string UI_Scene_Lobby_UIScoreBox = "Prefab/UI/Scene/Lobby/UIScoreBox.prefab";
			public const string UI_Scene_Lobby_UIShopMgr = "Prefab/UI/Scene/Lobby/UIShopMgr.prefab";
			public const string UI_Scene_Lobby_UITeamMgr = "Prefab/UI/Scene/Lobby/UITeamMgr.prefab";
			public const string UI_Scene_Lobby_UIWaitingGame = "Prefab/UI/Scene/Lobby/UIWaitingGame.prefab";
			/// <summary>
			/// The only entry outside the Lobby folder; its key names WaitRoom the same way.
			/// </summary>
			public const string UI_Scene_WaitRoom_UIGameStartMgr = "Prefab/UI/Scene/WaitRoom/UIGameStartMgr.prefab";
		}
	}
}
