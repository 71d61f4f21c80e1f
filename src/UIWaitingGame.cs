using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Matchmaking: asks the world server for a match of four and waits, counting the seconds.
	/// When the match is made it joins the battle server and, once the battle starts, changes to
	/// the Play scene (LobbyScene leaves both to this dialog while it is on top). Closing it
	/// leaves the queue.
	/// </summary>
	public class UIWaitingGame : UIDialog
	{
		private const int MODE_MATCH = 1;
		private const sbyte MATCH_PLAYER_NUM = 4;

		public UILabel lbWait;

		private float waitTime;
		private int shownSeconds = -1;

		public override void OnConnectEvents()
		{
			base.OnConnectEvents();
			Events.Subscribe(EventEnum.OnWSBattleStart, OnWSBattleStart);
			Events.Subscribe(EventEnum.OnStartGame, OnStartGame);
		}

		public void SetShow()
		{
			waitTime = 0f;
			shownSeconds = -1;
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqWSBattleEnter(MODE_MATCH, MATCH_PLAYER_NUM);
		}

		private void Update()
		{
			waitTime += Time.deltaTime;
			if ((int)waitTime == shownSeconds)
				return;
			shownSeconds = (int)waitTime;
			lbWait.text = string.Format(NJGLocalization.Get("ui_waiting_game"), shownSeconds);
		}

		public override void OnBtnClose()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqWSBattleExit();
			base.OnBtnClose();
		}

		private bool IsWaiting
		{
			get { return MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIWaitingGame>() == this; }
		}

		private void OnWSBattleStart()
		{
			if (!IsWaiting)
				return;
			MonoSingleton<ServerProxyMgr>.Instance.ConnectServer(ServerProxyMgr.eType.Game, delegate()
			{
				MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqBSAuth();
			}, null);
		}

		/// <summary>
		/// The scene changes on the next frame, after every handler of this event has seen this
		/// dialog on top (LobbyScene's then leaves the start to it).
		/// </summary>
		private void OnStartGame()
		{
			if (IsWaiting)
				Invoke("EnterPlay", 0f);
		}

		/// <summary>
		/// The lobby map is kept across scenes, so it is hidden before the change.
		/// </summary>
		private void EnterPlay()
		{
			GameObject map = MonoSingleton<ResourceMgr>.Instance.goLobbyMap;
			if (map != null)
				map.SetActive(false);
			MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
