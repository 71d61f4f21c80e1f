using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A row of stat bars: the stat's name, its value as a bar of the full value, and the value
	/// it reaches at the card's top level where that is given.
	/// </summary>
	public class UIPlayerDetailStatusItem_2 : MonoBehaviour
	{
		public UILabel lbName;
		public UILabel lbValue;
		public UISlider sliderValue;
		public UISlider sliderMax;
		public Animation aniLevelUp;

		/// <param name="full">The value of a full bar.</param>
		/// <param name="maxValue">The value at the top level, 0 when not shown.</param>
		public void SetStaturs(int index, string name, float value, int full, float maxValue = 0)
		{
			gameObject.SetActive(true);
			lbName.text = name;
			lbValue.text = Helper.Bold(value.ToString("0.##"));
			sliderValue.value = full > 0 ? value / full : 0f;
			sliderMax.gameObject.SetActive(maxValue > 0);
			sliderMax.value = full > 0 ? maxValue / full : 0f;
		}

		/// <summary>
		/// The flash of a row that went up with a level.
		/// </summary>
		public void Play()
		{
			aniLevelUp.Play();
		}
	}
}
