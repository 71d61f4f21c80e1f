using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class UIPanelTip : MonoBehaviour
	{
		public UIButton ok;
		public void Show(bool show, string msg, int texIndex) { throw new System.NotImplementedException(); }
	}
}
