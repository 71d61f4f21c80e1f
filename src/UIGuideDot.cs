using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A badge on a button: a "new" mark, or the number of things waiting there. The caller shows
	/// and hides the badge itself.
	/// </summary>
	public class UIGuideDot : MonoBehaviour
	{
		public UISprite spDot;
		public UILabel lbCount;

		public void Set(int count)
		{
			spDot.spriteName = "guide_dot";
			lbCount.gameObject.SetActive(true);
			lbCount.text = Helper.Bold(count.ToString());
		}

		public void SetNew()
		{
			spDot.spriteName = "guide_new";
			lbCount.gameObject.SetActive(false);
		}
	}
}
