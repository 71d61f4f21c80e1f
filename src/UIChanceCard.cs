using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// One chance card: its picture, name and text; or, as a preview, the obstacle it places.
	/// </summary>
	public class UIChanceCard : MonoBehaviour
	{
		public UISprite spIcon;
		public UILabel lbName;
		public UILabel lbDesc;

		public void Set(Player owner, ChanceCardTable.Base.Param data)
		{
			Active(true);
			spIcon.spriteName = data.Icon;
			lbName.text = data.Name;
			lbDesc.text = data.Dec;
		}

		/// <param name="mine">A mine; else a spring.</param>
		public void Set(bool mine)
		{
			Active(true);
			spIcon.spriteName = mine ? "chancecard_mine" : "chancecard_spring";
			lbName.text = string.Empty;
			lbDesc.text = string.Empty;
		}

		public void Active(bool active)
		{
			gameObject.SetActive(active);
		}
	}
}
