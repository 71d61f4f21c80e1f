using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UISkillInfo : MonoBehaviour
	{
		public void Show(Player player, Pawn pawn, bool b) { throw new System.NotImplementedException(); }
		public void UseSkill(Pawn pawn) { throw new System.NotImplementedException(); }
		public Vector3 GetUseBtnPos() { throw new System.NotImplementedException(); }
	}
}
