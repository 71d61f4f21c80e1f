using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The lobby's goal gauge: the goal points won in matches towards the mission box.
	/// </summary>
	public class UIRepeatMission : MonoBehaviour
	{
		/// <summary>
		/// The points that open the mission box, and the most that are kept.
		/// </summary>
		private const int MaxGoal = 20;

		public UISlider sliderGoal;
		public UILabel lbGoal;

		public void OnInit()
		{
			int goal = MonoSingleton<GameMgr>.Instance.MyInfo.MissionGoalCount;
			sliderGoal.value = goal / (float)MaxGoal;
			lbGoal.text = Helper.Bold(string.Format("{0}/{1}", goal, MaxGoal));
		}
	}
}
