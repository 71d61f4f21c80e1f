using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A tutorial tip: a picture and its text; OK lets the tutorial go on.
	/// </summary>
	public class UIPanelTip : MonoBehaviour
	{
		public UIButton ok;
		public UILabel lbMsg;
		public GameObject[] goPictures;

		public void Show(bool show, string msg, int texIndex)
		{
			gameObject.SetActive(show);
			lbMsg.text = msg;
			for (int i = 0; i < goPictures.Length; i++)
				goPictures[i].SetActive(i == texIndex);
		}

		public void OnBtnOk()
		{
			Show(false, string.Empty, -1);
			BasePlayScene.Instance.NextState();
		}
	}
}
