using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DiceClient
{
	/// <summary>
	/// A player's panel in a match: name, coin, score and rank, mana, status, and the four pawn
	/// cards with their skills. Tapping the panel opens the player's details, or picks the player
	/// as a skill's target.
	/// </summary>
	public class UIPlayerInfo : MonoBehaviour
	{
		public UIPlayerInfo.UIPawnCard[] lUIPawn;
		public UIPlayerInfo.UIPlayerMana uiPlayerMana;
		public UIPlayerInfo.UISelectMovableNode uiSelectMovableNode;
		public UISprite uiFlag;
		public UISprite sprScore;
		public GameObject animRoot;
		public UILabel lbName;
		public UILabel lbCoin;
		public UILabel lbScore;
		public UILabel lbRank;
		public UILabel lbStatus;
		public UILabel lbSpeech;
		public UISprite spDark;
		public UISprite[] spKeepCard;

		public Player Owner { get; private set; }

		public void SetOwner(Player owner)
		{
			Owner = owner;
			uiFlag.spriteName = string.Format("Flag_{0}", owner.Index + 1);
			spDark.spriteName = "panel_dark";
			for (int i = 0; i < lUIPawn.Length; i++)
				lUIPawn[i].Set(owner.GetPawn(i));
			lbSpeech.gameObject.SetActive(false);
			HideStatus();
			ShowDark(false);
			UpdatePlayerInfo(true, true);
		}

		public void Active(bool active)
		{
			gameObject.SetActive(active);
		}

		public void ShowDark(bool show)
		{
			spDark.gameObject.SetActive(show);
		}

		/// <summary>
		/// Arrows on the cards of the pawns that can move.
		/// </summary>
		public void ShowArrow()
		{
			foreach (UIPawnCard card in lUIPawn)
				card.spArrow.gameObject.SetActive(card.Pawn != null && !card.Pawn.IsNoMovement(false));
		}

		public void ShowAllArrow(bool show)
		{
			foreach (UIPawnCard card in lUIPawn)
				card.spArrow.gameObject.SetActive(show);
		}

		/// <summary>
		/// The skills can be used while the dice wait to be rolled.
		/// </summary>
		public void ShowSkill()
		{
			foreach (UIPawnCard card in lUIPawn)
				card.uiSkill.UpdateSkillInfo(card.Pawn, false);
		}

		public void HideSkill()
		{
			foreach (UIPawnCard card in lUIPawn)
				card.uiSkill.btnSkillOn.isEnabled = false;
		}

		/// <summary>
		/// The other players' skill cards, shown but not usable here.
		/// </summary>
		public void ShowSkillCard()
		{
			foreach (UIPawnCard card in lUIPawn)
			{
				card.uiSkill.Active(true);
				card.uiSkill.UpdateSkillInfo(card.Pawn, false);
			}
		}

		/// <param name="coin">Also the coin and rank.</param>
		/// <param name="mana">Also the mana, at once.</param>
		public void UpdatePlayerInfo(bool coin, bool mana)
		{
			lbName.text = Owner.Info.name;
			lbScore.text = Owner.Score.ToString();
			if (coin)
			{
				lbCoin.text = string.Format("{0:N0}", Owner.Info.coin);
				lbRank.text = Owner.Ranking > 0 ? Owner.Ranking.ToString() : string.Empty;
			}
			if (mana)
				uiPlayerMana.Set(Owner.Mana);
			for (int i = 0; i < spKeepCard.Length; i++)
				spKeepCard[i].gameObject.SetActive(Owner.HasKeepCard(i));
			foreach (UIPawnCard card in lUIPawn)
				card.uiSkill.UpdateSkillInfo(card.Pawn, false);
		}

		public void InitManaForReEnter()
		{
			uiPlayerMana.Set(Owner.Mana);
		}

		public void PlayEffComplete(int pawnIndex)
		{
			lUIPawn[pawnIndex].spComplete.gameObject.SetActive(true);
			lUIPawn[pawnIndex].PlayEffSummon();
		}

		public void PlayEffDie(int pawnIndex)
		{
			lUIPawn[pawnIndex].PlayEffSummon();
		}

		public void SetEnablePawnBtn(int pawnIndex, bool enable)
		{
			lUIPawn[pawnIndex].btnPawn.isEnabled = enable;
		}

		public IEnumerator IEPlayIntroPawn()
		{
			for (int i = 0; i < lUIPawn.Length; i++)
			{
				lUIPawn[i].gameObject.SetActive(true);
				Owner.GetPawn(i).PlayIntroPawn();
				yield return new WaitForSeconds(0.1f);
			}
		}

		public IEnumerator IEPlayIntroSkill()
		{
			foreach (UIPawnCard card in lUIPawn)
			{
				card.uiSkill.Active(true);
				card.uiSkill.UpdateSkillInfo(card.Pawn, false);
				yield return new WaitForSeconds(0.1f);
			}
		}

		public void ShowStatus(string msg)
		{
			lbStatus.text = msg;
			lbStatus.gameObject.SetActive(true);
		}

		public void HideStatus()
		{
			lbStatus.gameObject.SetActive(false);
		}

		public void ShowSpeech(string msg)
		{
			StopCoroutine("HideSpeech");
			lbSpeech.text = msg;
			lbSpeech.gameObject.SetActive(true);
			StartCoroutine("HideSpeech");
		}

		private IEnumerator HideSpeech()
		{
			yield return new WaitForSeconds(2f);
			lbSpeech.gameObject.SetActive(false);
		}

		/// <summary>
		/// An emote button of the emotion panel: said to the other players.
		/// </summary>
		public void OnBtnSelectSpeech(UIEmotionData emotion)
		{
			MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqShowSpeech(emotion.emotionID);
		}

		public void OnBtnPlayer()
		{
			Player me = BasePlayScene.Instance.GetPlayerByIndex(0);
			if (me.IsSelectingPlayer)
			{
				me.SelectPlayer(Owner);
				return;
			}
			UIPlayerDetailInfo ui = MonoSingleton<UIMgr>.Instance.PushUI<UIPlayerDetailInfo>("UIPlayerDetailInfo", "Prefab/UI/Scene/Play/UIPlayerDetailInfo.prefab");
			ui.SetShow(Owner.Slot, BasePlayScene.Instance.GetUIPlay().GetFinger());
		}

		/// <summary>
		/// A pawn's card: its face while the pawn waits off the board, an arrow when it can move,
		/// a mark when it has finished, and its skill.
		/// </summary>
		public class UIPawnCard : MonoBehaviour
		{
			public UIPlayerInfo.UIPawnSkill uiSkill;
			public UIButton btnPawn;
			public UISprite spIcon;
			public UISprite spArrow;
			public UISprite spHighlight;
			public UISprite spComplete;

			private Vector3 home;

			public Pawn Pawn { get; private set; }

			private void Awake()
			{
				home = transform.localPosition;
			}

			public void Set(Pawn pawn)
			{
				Pawn = pawn;
				spIcon.spriteName = pawn.IconName;
				spArrow.spriteName = "play_arrow";
				spHighlight.spriteName = "card_highlight";
				spComplete.spriteName = "pawn_complete";
				spArrow.gameObject.SetActive(false);
				spHighlight.gameObject.SetActive(false);
				spComplete.gameObject.SetActive(false);
				uiSkill.SetLock(true);
				uiSkill.Highlight(false);
			}

			public void Highlight(bool on)
			{
				spHighlight.gameObject.SetActive(on);
			}

			/// <summary>
			/// A short flash of the card.
			/// </summary>
			public void PlayEffSummon()
			{
				if (gameObject.activeInHierarchy)
					StartCoroutine(Flash());
			}

			private IEnumerator Flash()
			{
				Highlight(true);
				yield return new WaitForSeconds(0.5f);
				Highlight(false);
			}

			/// <summary>
			/// The face shows while the pawn is off the board.
			/// </summary>
			public void ShowPawn(bool show)
			{
				spIcon.gameObject.SetActive(show);
			}

			/// <summary>
			/// The card comes back to its place from a point of the screen.
			/// </summary>
			public void FlyFrom(Vector3 pos)
			{
				transform.position = pos;
				transform.DOLocalMove(home, Constants.MOVE_PAWN_CARD_DURATION);
			}

			public void OnBtnPawn()
			{
				if (btnPawn.isEnabled && Pawn != null)
					Pawn.Owner.SelectPawnInUpdateManual(Pawn);
			}
		}

		/// <summary>
		/// A pawn's skill on its card: usable while its button is on.
		/// </summary>
		public class UIPawnSkill : MonoBehaviour
		{
			public UIButton btnSkillOn;
			public UISprite spIcon;
			public GameObject goLock;
			public GameObject goHighlight;

			private Pawn pawn;

			public void Active(bool active)
			{
				gameObject.SetActive(active);
			}

			public void Highlight(bool on)
			{
				goHighlight.SetActive(on);
			}

			/// <param name="forceOn">Usable whatever the pawn's state (the tutorial).</param>
			public void UpdateSkillInfo(Pawn pawn, bool forceOn)
			{
				this.pawn = pawn;
				spIcon.spriteName = pawn.skillIconName;
				btnSkillOn.isEnabled = forceOn || (pawn.Owner.IsMine && pawn.Owner.IsMyTurn && pawn.IsActivateSkill());
			}

			public void SetLock(bool on)
			{
				goLock.SetActive(on);
			}

			public void OnBtnSkill()
			{
				if (!btnSkillOn.isEnabled)
					return;
				if (MonoSingleton<GameMgr>.Instance.IsTutorial())
				{
					Highlight(false);
					BasePlayScene.Instance.NextState();
				}
				else
					BasePlayScene.Instance.GetUIPlay().ShowSkillInfo(pawn.Owner, pawn, false);
			}
		}

		/// <summary>
		/// The mana bar, counting to a new value.
		/// </summary>
		public class UIPlayerMana : MonoBehaviour
		{
			public UIProgressBar progMana;
			public UILabel lbMana;
			public float maxMana = 10f;

			public IEnumerator IEPlayInit()
			{
				Set(0f);
				yield return StartCoroutine(Modify(0.3f, 0f, GetComponentInParent<UIPlayerInfo>().Owner.Mana));
			}

			public void Set(float mana)
			{
				lbMana.text = Mathf.FloorToInt(mana).ToString();
				progMana.value = mana / maxMana;
			}

			public void PlayModify(float duration, float from, float to)
			{
				StopAllCoroutines();
				if (gameObject.activeInHierarchy)
					StartCoroutine(Modify(duration, from, to));
				else
					Set(to);
			}

			private IEnumerator Modify(float duration, float from, float to)
			{
				for (float t = 0f; t < duration; t += Time.deltaTime)
				{
					Set(Mathf.Lerp(from, to, t / duration));
					yield return null;
				}
				Set(to);
			}
		}

		/// <summary>
		/// The panel's place for the move button.
		/// </summary>
		public class UISelectMovableNode : MonoBehaviour
		{
			public UIButton btnSelect;
		}
	}
}
