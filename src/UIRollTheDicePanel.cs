/*
 * Shows either the roll button with its gauge or one selection hint. Show and ShowSelect both
 * store the player that OnBtnRoll later calls. ShowOnly keeps one part visible, except that the
 * roll button always brings the gauge with it. Update swings the gauge only while the button is
 * enabled, so Enable(false) freezes it where it stands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The roll button of the local player's turn, over a gauge that swings while it waits: where
	/// the gauge stands on the tap is the lucky number. The same place shows what to pick while a
	/// skill waits for a target.
	/// </summary>
	public class UIRollTheDicePanel : MonoBehaviour
	{
		public UIButton btnRoll;
		public UIProgressBar progGauge;
		public UISprite spCurse;
		public UILabel lbCurse;
		public GameObject goLucky;
		public GameObject goSelectTarget;
		public GameObject goSelectObstacle;
		public GameObject goSelectWaitingPawn;
		public float gaugeSpeed = 1.5f;

		private Player owner;

		public void Show(Player player, int diceCurseRemainTurn, string skillIconName)
		{
			owner = player;
			gameObject.SetActive(true);
			ShowOnly(btnRoll.gameObject);
			btnRoll.isEnabled = true;
			// The curse icon appears only for a nonempty skill icon name; the turn count is blank
			// at zero or below.
			spCurse.gameObject.SetActive(!string.IsNullOrEmpty(skillIconName));
			spCurse.spriteName = skillIconName;
			lbCurse.text = diceCurseRemainTurn > 0 ? diceCurseRemainTurn.ToString() : string.Empty;
		}

		private void ShowOnly(GameObject go)
		{
			// The gauge goes with the roll button, so showing the button shows both; passing null
			// hides every part.
			foreach (GameObject part in new GameObject[] { btnRoll.gameObject, progGauge.gameObject, goSelectTarget, goSelectObstacle, goSelectWaitingPawn })
				part.SetActive(part == go || (go == btnRoll.gameObject && part == progGauge.gameObject));
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void HideAll()
		{
			ShowOnly(null);
			goLucky.SetActive(false);
			Hide();
		}

		public void Enable(bool enable)
		{
			btnRoll.isEnabled = enable;
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}

		public GameObject GetGameObject()
		{
			return btnRoll.gameObject;
		}

		private void Update()
		{
			// Triangle wave: t runs from 0 up to 2 and folds back above 1, so at speed 1.5 the
			// gauge goes 0 to 1 and back every 1.33 seconds. It is driven by Time.time, so each
			// show does not restart it.
			float t = Time.time * gaugeSpeed % 2f;
			if (btnRoll.isEnabled)
				progGauge.value = t > 1f ? 2f - t : t;
		}

		public void OnBtnRoll()
		{
			// Maps the gauge from 0..1 to 1..5. Mathf.RoundToInt rounds halves to even, so 0.625
			// gives 2.5, which rounds to 2, for a lucky number of 3.
			if (btnRoll.isEnabled && owner != null)
				owner.RollTheDice(1 + Mathf.RoundToInt(progGauge.value * 4f));
		}

		public IEnumerator ShowLucky()
		{
			goLucky.SetActive(true);
			Animation ani = goLucky.GetComponent<Animation>();
			if (ani != null)
			{
				ani.Play();
				// Waits for the default clip; goLucky hides after it, or at once without an
				// Animation.
				yield return new WaitForSeconds(ani.clip.length);
			}
			goLucky.SetActive(false);
		}

		public void ShowSelectTarget(Player player)
		{
			ShowSelect(player, goSelectTarget);
		}

		public void ShowSelectObstacle(Player player)
		{
			ShowSelect(player, goSelectObstacle);
		}

		public void ShowSelectWaitingPawn(Player player)
		{
			ShowSelect(player, goSelectWaitingPawn);
		}

		private void ShowSelect(Player player, GameObject hint)
		{
			owner = player;
			gameObject.SetActive(true);
			ShowOnly(hint);
		}
	}
}
