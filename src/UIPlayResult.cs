/*
 * Shows the end-of-game result panel and handles the chat-emotion picker that sits on it. Set
 * switches the win or lose label and sound, writes the local player's score, and fills one result
 * row per room player. It then passes the end-game data to the reward panel and starts StartExit,
 * which requests user info from the lobby server after 30 seconds. The emotion buttons send a
 * speech request and close the picker, and ShowSpeech hands an incoming message to the row whose
 * Owner matches. OnDisable stops the pending auto-exit.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using DiceClient;

namespace DiceClient
{
	//---------------------------------------------------------
	public class UIPlayResult : MonoBehaviour
	{
		public UIPlayerResultItem[] lUiPlayerResultItem;
		public UIResultReward uiResultReward;

		public UILabel lbWin;
		public UILabel lbLose;
		public UILabel lbScore;
		public ParticleSystem effWin;

		public GameObject selectSpeech;
		public GameObject goChatOpen;

		//---------------------------------------------------------
		void OnDisable()
		{
			// Name-based StopCoroutine only stops coroutines started with the string overload,
			// which is how Set starts StartExit, so a hidden panel cannot trigger the timed exit
			// later.
			StopCoroutine("StartExit");
		}

		//---------------------------------------------------------
		public void Set(sOnEndGame onEndGame)
		{
			if (MonoSingleton<GameMgr>.Instance.IsTutorial())
			{
				goChatOpen.SetActive(false);
			}

			bool win = onEndGame.win;
			if (win)
			{
				NGUITools.SetActive(lbWin.gameObject, true);
				NGUITools.SetActive(lbLose.gameObject, false);
				effWin.Play();

				MonoSingleton<SoundManager>.Instance.PlayOnce("result_win", 1.0f);
			}
			else
			{
				NGUITools.SetActive(lbWin.gameObject, false);
				NGUITools.SetActive(lbLose.gameObject, true);

				MonoSingleton<SoundManager>.Instance.PlayOnce("result_lose", 1.0f);
			}

			//// Total Score
			Player myPlayer = MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(MonoSingleton<GameMgr>.Instance.MySlot);
			// The score shown is always the local player's, found by GameMgr.MySlot, whoever won.
			lbScore.text = myPlayer.Score.ToString();

			for (int i = 0; i < lUiPlayerResultItem.Length; ++i)
			{
				// Every row is hidden first, so rows beyond the current player count stay off;
				// with 4 rows and 2 players, rows 2 and 3 remain hidden.
				lUiPlayerResultItem[i].gameObject.SetActive(false);
			}

			// Row i is paired with GameMgr player index i, not with the player's slot, so
			// lUiPlayerResultItem must have at least GetPlayerCount() entries.
			for (int i = 0; i < MonoSingleton<GameMgr>.Instance.GetPlayerCount(); i++)
			{
				RoomPlayer roomPlayer = MonoSingleton<GameMgr>.Instance.GetPlayer(i);
				Player player = MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(roomPlayer.slot);

				bool teamWin = false;
				// teamWin is true only when this player is in the winner team's list; a null list
				// leaves it false.
				List<Player> listTeam = MonoSingleton<BasePlayScene>.Instance.GetMyTeamPlayers(onEndGame.winTeam);
				if (listTeam != null)
				{
					teamWin = listTeam.Contains(player);
				}

				lUiPlayerResultItem[i].gameObject.SetActive(true);
				lUiPlayerResultItem[i].Set(player, onEndGame, teamWin);
			}

			uiResultReward.Set(onEndGame);

			// Started by name so OnDisable can stop it with the string overload.
			StartCoroutine("StartExit");
		}

		//---------------------------------------------------------
		System.Collections.IEnumerator StartExit()
		{
			// 30초후에는 자동으로 나가기
			yield return new WaitForSeconds(30);

			// After the timeout, it takes the same path as pressing the button.
			BtnToWaitRoom();
		}

		//---------------------------------------------------------
		public void BtnToWaitRoom()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserInfo(true);
		}

		//---------------------------------------------------------
		public void OnBtnChat()
		{
			// The picker and goChatOpen are kept opposite: opening the picker hides the chat-open
			// object and closing it shows it again.
			if (selectSpeech.activeSelf)
			{
				selectSpeech.SetActive(false);
				if (goChatOpen != null)
				{
					goChatOpen.SetActive(true);
				}
			}
			else
			{
				selectSpeech.SetActive(true);
				if (goChatOpen != null)
				{
					goChatOpen.SetActive(false);
				}
			}
		}

		//---------------------------------------------------------
		public void OnBtnSelectSpeech1()
		{
			// The five speech handlers differ only in the key sent to the game server, and each
			// closes the picker afterwards.
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqShowSpeech("emotion_1");
			if (selectSpeech != null)
			{
				selectSpeech.SetActive(false);
			}
			if (goChatOpen != null)
			{
				goChatOpen.SetActive(true);
			}
		}

		//---------------------------------------------------------
		public void OnBtnSelectSpeech2()
		{
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqShowSpeech("emotion_2");
			if (selectSpeech != null)
			{
				selectSpeech.SetActive(false);
			}
			if (goChatOpen != null)
			{
				goChatOpen.SetActive(true);
			}
		}

		//---------------------------------------------------------
		public void OnBtnSelectSpeech3()
		{
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqShowSpeech("emotion_3");
			if (selectSpeech != null)
			{
				selectSpeech.SetActive(false);
			}
			if (goChatOpen != null)
			{
				goChatOpen.SetActive(true);
			}
		}

		//---------------------------------------------------------
		public void OnBtnSelectSpeech4()
		{
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqShowSpeech("emotion_4");
			if (selectSpeech != null)
			{
				selectSpeech.SetActive(false);
			}
			if (goChatOpen != null)
			{
				goChatOpen.SetActive(true);
			}
		}

		//---------------------------------------------------------
		public void OnBtnSelectSpeech5()
		{
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqShowSpeech("emotion_5");
			if (selectSpeech != null)
			{
				selectSpeech.SetActive(false);
			}
			if (goChatOpen != null)
			{
				goChatOpen.SetActive(true);
			}
		}

		//---------------------------------------------------------
		public void ShowSpeech(Player player, string msg)
		{
			for (int i = 0; i < lUiPlayerResultItem.Length; ++i)
			{
				// Rows are matched by Player reference, and only the first match gets the message;
				// with no match nothing is shown.
				if (lUiPlayerResultItem[i].Owner == player)
				{
					lUiPlayerResultItem[i].ShowSpeech(msg);
					break;
				}
			}
		}
	}
}
