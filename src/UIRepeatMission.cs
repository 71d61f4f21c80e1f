using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The lobby's goal gauge: the goal points won in matches towards the mission box.
	/// </summary>
	public class UIRepeatMission : MonoBehaviour
	{
		public UISlider sliderGoal;
		public UILabel lbGoal;

		public void OnInit()
		{
			int goal = MonoSingleton<GameMgr>.Instance.MyInfo.MissionGoalCount;
			sliderGoal.value = goal / (float)Constants.MISSION_GOAL_COUNT;
			lbGoal.text = Helper.Bold(string.Format("{0}/{1}", goal, Constants.MISSION_GOAL_COUNT));
		}
	}
}
