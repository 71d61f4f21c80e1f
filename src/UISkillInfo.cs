using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A pawn's skill: its icon, name, text and mana cost, with the button that uses it when it can
	/// be used now.
	/// </summary>
	public class UISkillInfo : MonoBehaviour
	{
		public UISprite spIcon;
		public UILabel lbName;
		public UILabel lbDesc;
		public UILabel lbCost;
		public UIButton btnUse;
		public UIButton btnClose;

		private Pawn pawn;

		/// <param name="disableBtnClose">Shown while the skill plays: nothing to press.</param>
		public void Show(Player player, Pawn pawn, bool disableBtnClose)
		{
			this.pawn = pawn;
			gameObject.SetActive(true);
			spIcon.spriteName = pawn.skillIconName;
			lbName.text = pawn.ParamSkill.SkillName;
			lbDesc.text = pawn.ParamSkill.SkillDec;
			lbCost.text = pawn.SkillMana.ToString();
			btnUse.gameObject.SetActive(!disableBtnClose && player.IsMine);
			btnUse.isEnabled = pawn.IsActivateSkill();
			btnClose.gameObject.SetActive(!disableBtnClose);
		}

		public void UseSkill(Pawn pawn)
		{
			gameObject.SetActive(false);
			pawn.UseSkill();
		}

		public void OnBtnUse()
		{
			if (btnUse.isEnabled)
				UseSkill(pawn);
		}

		public void OnBtnClose()
		{
			gameObject.SetActive(false);
		}

		public Vector3 GetUseBtnPos()
		{
			return Helper.Get3DPosFromNGUIObj(btnUse.gameObject);
		}
	}
}
