/*
 * Runs a three-stage end-of-game dialog that moves from a main win/lose view to an info view and
 * then a reward view. SetShow must run first: it stores the end-game data in onEndGame, which
 * OpenInfoWnd and OpenRewardWnd read later. It also copies reward figures into GameMgr and plays
 * the win or lose animation and sound. OpenMainWnd starts a 3-second coroutine that switches to
 * the info view, and the buttons move on to rewards, the lobby, or a new quick match. StartExit
 * runs only under a test flag and is stopped by quick start or when the popup finishes hiding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DiceClient
{
	//---------------------------------------------------------
	public class UIPlayResult_2 : UIDialog
	{
		public GameObject goMainWnd;

		public UIResultInfo uiResultInfo;
		public UIResultReward uiResultReward;

		[HideInInspector]
		public GameObject goTutorialTouch;

		[Header("Win Object")]
		public GameObject goWin;
		public UILabel lbWin;

		[Header("Lose Object")]
		public GameObject goLose;
		public UILabel lbLose;

		public UIButton btnQuickStart;

		private bool mWin = false;
		private sOnEndGame onEndGame;

		//---------------------------------------------------------
		public void SetShow(sOnEndGame _onEndGame)
		{
			// Kept in a field because the info and reward views are filled from it later, after
			// SetShow has returned.
			onEndGame = _onEndGame;

			// 튜토리얼 움직임 막기. 결과창 보임에 따라 무조건 필요함. 하지만 인스턴스되는 시간이 있어 저장해둬야함.
			if (goTutorialTouch == null)
			{
				// The touch blocker is created only once and then reused on later SetShow calls.
				// It is given this dialog's layer and parent, with a reset transform, so it sits
				// inside the dialog's UI.
				goTutorialTouch = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/TutorialTouch.prefab", false);
				Helper.ChangeLayers(goTutorialTouch, gameObject.layer);
				goTutorialTouch.transform.parent = transform;
				Helper.InitialTransform(goTutorialTouch);
			}
			// It is shown here and hidden when the reward view opens.
			goTutorialTouch.SetActive(true);

			MonoSingleton<GameMgr>.Instance.isEndGameReward = true;

			// endGameChangeMoney
			MonoSingleton<GameMgr>.Instance.endGameRewardData = onEndGame;
			// changeMoneys is indexed by the local slot, so it must have an entry at MySlot.
			MonoSingleton<GameMgr>.Instance.endGameChangeMoney = onEndGame.changeMoneys[MonoSingleton<GameMgr>.Instance.MySlot];

			// 20 넘지않게.
			if (MonoSingleton<GameMgr>.Instance.MyInfo.MissionGoalCount + onEndGame.battleReward.goalCnt > Constants.MISSION_GOAL_COUNT)
			{
				MonoSingleton<GameMgr>.Instance.endGameChangeGoal = Constants.MISSION_GOAL_COUNT - MonoSingleton<GameMgr>.Instance.MyInfo.MissionGoalCount;
			}
			else
			{
				MonoSingleton<GameMgr>.Instance.endGameChangeGoal = onEndGame.battleReward.goalCnt;
			}

			// 시간 보상
			if (onEndGame.battleReward.winTimeBoxIndex > 0 && onEndGame.battleReward.timeBoxSlot >= 0)
			{
				// A box is registered as new only when both a positive box index and a
				// non-negative slot came back.
				Helper.SetNewCard(GoodsType.Box, onEndGame.battleReward.winTimeBoxIndex, onEndGame.battleReward.timeBoxSlot);
			}

			mWin = onEndGame.win;

			if (mWin)
			{
				goWin.SetActive(true);
				goLose.SetActive(false);
				// goWin and goLose each need an Animation component, or GetComponent returns null
				// here.
				goWin.GetComponent<Animation>().Play();
				NGUITools.SetActive(lbWin.gameObject, true);
				NGUITools.SetActive(lbLose.gameObject, false);

				MonoSingleton<SoundManager>.Instance.PlayOnce("result_win", 1.0f);
			}
			else
			{
				goWin.SetActive(false);
				goLose.SetActive(true);
				goLose.GetComponent<Animation>().Play();
				NGUITools.SetActive(lbWin.gameObject, false);
				NGUITools.SetActive(lbLose.gameObject, true);

				MonoSingleton<SoundManager>.Instance.PlayOnce("result_lose", 1.0f);
			}

			Player myPlayer = MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(MonoSingleton<GameMgr>.Instance.MySlot);

			List<Pawn> listPlayer = new List<Pawn>();
			listPlayer.AddRange(myPlayer.ListPawn);

			// The comparator puts Complete pawns ahead of all others and treats every other pair
			// as equal; List.Sort is unstable, so pawns within each group may change order.
			listPlayer.Sort((lv, rv) =>
			{
				if(lv.State == Pawn.eState.Complete && rv.State != Pawn.eState.Complete)
				{
					return -1;
				}
				else if (lv.State != Pawn.eState.Complete && rv.State == Pawn.eState.Complete)
				{
					return 1;
				}

				return 0;
			});

			// Opens the main view, which also starts the 3-second timer to the info view.
			OpenMainWnd();

			// 테스트 옵션
			if (MonoSingleton<GameMgr>.Instance.isTestOutResult)
			{
				// Auto-exit is started only when the test option is set, and by name so it can be
				// stopped with StopCoroutine("StartExit").
				StartCoroutine("StartExit");
			}

			// The dialog is initialised and shown only after every panel has been filled.
			OnInit();
			OnShow();
		}

		//---------------------------------------------------------
		public override void OnInit()
		{
			base.OnInit();
		}

		//---------------------------------------------------------
		System.Collections.IEnumerator IEPlayerMainWnd()
		{
			// This timer is started through the IEnumerator overload, so the name-based
			// StopCoroutine calls in this class do not affect it.
			yield return new WaitForSeconds(3f);
			OpenInfoWnd();
		}

		//---------------------------------------------------------
		System.Collections.IEnumerator StartExit()
		{
			// 30초후에는 자동으로 나가기
			yield return new WaitForSeconds(30);

			BtnToWaitRoom();
		}

		//---------------------------------------------------------
		public void BtnToInfoWnd()
		{
			OpenInfoWnd();
		}

		//---------------------------------------------------------
		public void BtnToReward()
		{
			OpenRewardWnd();
		}

		//---------------------------------------------------------
		public void BtnToWaitRoom()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserInfo(true);
		}

		//---------------------------------------------------------
		public void BtnQuickStart()
		{
			// Cancels any pending auto-exit so it cannot request lobby user info while the player
			// is queuing for a new game.
			StopCoroutine("StartExit");
			MonoSingleton<UIMgr>.Instance.ShowBGRoot(true);
			MonoSingleton<UIMgr>.Instance.SetBGType(UIMgr.eBGType.Flat);
			// The game server connection is dropped before the waiting screen is pushed and shown.
			MonoSingleton<ServerProxyMgr>.Instance.DisconnectServer(ServerProxyMgr.eType.Game);
			UIWaitingGame uiWaitingGame = MonoSingleton<UIMgr>.Instance.PushUI<UIWaitingGame>("UIWaitingGame", "Prefab/UI/Scene/Lobby/UIWaitingGame.prefab");
			uiWaitingGame.SetShow();
		}

		//---------------------------------------------------------
		void OpenMainWnd()
		{
			// Each Open* method leaves exactly one of the three views active: main, info, or
			// reward.
			NGUITools.SetActive(goMainWnd, true);
			NGUITools.SetActive(uiResultInfo.gameObject, false);
			NGUITools.SetActive(uiResultReward.gameObject, false);

			StartCoroutine(IEPlayerMainWnd());
		}

		//---------------------------------------------------------
		void OpenInfoWnd()
		{
			NGUITools.SetActive(goMainWnd, false);
			NGUITools.SetActive(uiResultInfo.gameObject, true);
			NGUITools.SetActive(uiResultReward.gameObject, false);
			MonoSingleton<UIMgr>.Instance.ShowBGRoot(true);
			MonoSingleton<UIMgr>.Instance.SetBGType(UIMgr.eBGType.Flat);
			uiResultInfo.Set(onEndGame);
		}

		void ReturnEffect()
		{
			// Returns every pooled instance of these three effect keys to the effect pool.
			MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Petal_Position");
			MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_FireWork_Map");
			MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Lose_Cloud");
		}

		//---------------------------------------------------------
		void OpenRewardWnd()
		{
			NGUITools.SetActive(goMainWnd, false);
			NGUITools.SetActive(uiResultInfo.gameObject, false);
			NGUITools.SetActive(uiResultReward.gameObject, true);
			goTutorialTouch.SetActive(false);
			// Quick start appears only after a loss outside the tutorial.
			if (MonoSingleton<GameMgr>.Instance.IsTutorial() || mWin)
			{
				NGUITools.SetActive(btnQuickStart.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(btnQuickStart.gameObject, true);
			}
			uiResultReward.Set(onEndGame);
		}

		//---------------------------------------------------------
		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();

			// Stops any pending auto-exit once the dialog has finished hiding.
			StopCoroutine("StartExit");
		}

		public override void OnDisableUI()
		{
			base.OnDisableUI();
		}
	}
}
