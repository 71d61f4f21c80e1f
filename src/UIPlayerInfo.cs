using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIPlayerInfo : MonoBehaviour
	{
		public UIPlayerInfo.UIPawnSlotProbe[] lUIPawn;
		public UIPlayerInfo.UIPlayerManaProbe uiPlayerMana;
		public UIPlayerInfo.UISelectMovableNodeProbe uiSelectMovableNode;
		public UISprite uiFlag;
		public UISprite sprScore;
		public GameObject animRoot;
		public void Active(bool b) { throw new System.NotImplementedException(); }
		public void ShowDark(bool b) { throw new System.NotImplementedException(); }
		public void ShowArrow() { throw new System.NotImplementedException(); }
		public void ShowAllArrow(bool b) { throw new System.NotImplementedException(); }
		public void ShowSkill() { throw new System.NotImplementedException(); }
		public void HideSkill() { throw new System.NotImplementedException(); }
		public void ShowSkillCard() { throw new System.NotImplementedException(); }
		public void UpdatePlayerInfo(bool b1, bool b2) { throw new System.NotImplementedException(); }
		public void InitManaForReEnter() { throw new System.NotImplementedException(); }
		public void PlayEffComplete(int pawnIndex) { throw new System.NotImplementedException(); }
		public void PlayEffDie(int pawnIndex) { throw new System.NotImplementedException(); }
		public void SetEnablePawnBtn(int pawnIndex, bool b) { throw new System.NotImplementedException(); }
		public IEnumerator IEPlayIntroPawn() { throw new System.NotImplementedException(); }
		public IEnumerator IEPlayIntroSkill() { throw new System.NotImplementedException(); }
		public class UIPawnSlotProbe : MonoBehaviour
		{
			public UIPlayerInfo.UISkillButtonProbe uiSkill;
			public void Highlight(bool on) { throw new System.NotImplementedException(); }
			public void PlayEffSummon() { throw new System.NotImplementedException(); }
		}
		public class UISkillButtonProbe : MonoBehaviour
		{
			public UIButton btnSkillOn;
			public void Active(bool b) { throw new System.NotImplementedException(); }
			public void Highlight(bool b) { throw new System.NotImplementedException(); }
			public void UpdateSkillInfo(Pawn pawn, bool b) { throw new System.NotImplementedException(); }
		}
		public class UIPlayerManaProbe : MonoBehaviour
		{
			public IEnumerator IEPlayInit() { throw new System.NotImplementedException(); }
			public void PlayModify(float duration, float from, float to) { throw new System.NotImplementedException(); }
		}
		public class UISelectMovableNodeProbe : MonoBehaviour
		{
			public UIButton btnSelect;
		}
	}
}
