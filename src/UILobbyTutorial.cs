using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The lobby tutorial overlay: a comment panel and the panels of the box steps, which the
	/// lobby shows one at a time, and a next button that moves the tutorial on.
	/// </summary>
	public class UILobbyTutorial : MonoBehaviour
	{
		public GameObject tutorialPanel_comment;
		public GameObject tutorialPanel_boxopen_1;
		public GameObject tutorialPanel_boxopen_2;
		public GameObject tutorialPanel_boxopen_3;
		public GameObject tutorialPanel_boxopen_4;
		public GameObject tutorialPanel_boxopen_5;
		public GameObject tutorialPanel_boxopen_6;
		public GameObject tutorialPanel_boxopen_12;
		public UIButton btnNext;
		private GameObject mTarget;
		private string mMethod;

		/// <summary>
		/// Hides every panel and makes the next button call method on obj by name.
		/// </summary>
		public void OnInit(GameObject obj, string method)
		{
			mTarget = obj;
			mMethod = method;
			EventDelegate.Add(btnNext.onClick, new EventDelegate(this, "OnBtnNext"));
			GameObject[] panels = { tutorialPanel_comment, tutorialPanel_boxopen_1, tutorialPanel_boxopen_2, tutorialPanel_boxopen_3,
				tutorialPanel_boxopen_4, tutorialPanel_boxopen_5, tutorialPanel_boxopen_6, tutorialPanel_boxopen_12 };
			foreach (GameObject panel in panels)
				panel.SetActive(false);
		}

		public void OnBtnNext()
		{
			mTarget.SendMessage(mMethod);
		}
	}
}
