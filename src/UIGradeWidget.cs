using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A row of stars: grade 0 shows the first.
	/// </summary>
	public class UIGradeWidget : MonoBehaviour
	{
		public UISprite[] spStars;

		public void SetGrade(int grade)
		{
			for (int i = 0; i < spStars.Length; i++)
				spStars[i].gameObject.SetActive(i <= grade);
		}
	}
}
