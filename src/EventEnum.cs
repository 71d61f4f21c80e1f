namespace DiceClient
{
	/// <summary>
	/// The events that Events carries between the server proxies, the scenes and the dialogs.
	/// </summary>
	public enum EventEnum
	{
		OnLoginAuth,
		OnLoginSuccess,
		OnUserNameRecommand,
		OnUserNameSet,
		OnUserTutorialStep,
		OnNickNameInsertClose,
		OnUserChannelNotice,
		OnUserLvUp,
		OnWSBattleStart,
		OnStartGame,
		OnChangeSceneLoadingStart,
		OnTimeBoxOpen,
		OnFinishBoxOpen,
		OnShopDiaBuy,
		OnShopGoldBuy,
		OnCharacterLvUp,
		OnDiceLvUp,
		OnDeckSetCharacter,
		OnDeckSetDice,
		OnDeckSetStand,
		OnMailRead,
		OnMailItemTake,
		OnMailDelete,
		OnUpdateMailTable,
		OnClickMailItem,
		OnAchievementDo,
	}
}
