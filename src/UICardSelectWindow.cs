using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The team screen's change mode: names the card chosen for use while the matching deck slots
	/// are moved onto this window to be tapped.
	/// </summary>
	public class UICardSelectWindow : MonoBehaviour
	{
		public UILabel lbName;
		private UITeamMgr mTeamMgr;

		public void Set(UICardItemData data)
		{
			mTeamMgr = GetComponentInParent<UITeamMgr>();
			lbName.text = Helper.Bold(NJGLocalization.Get(data.name) + (data.level > 0 ? " Lv." + data.level : string.Empty));
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Closes the window and puts the slots back on the team screen.
		/// </summary>
		public void Hide()
		{
			if (mTeamMgr != null)
				mTeamMgr.DisableChangeMode();
			gameObject.SetActive(false);
		}

		public void OnBtnCancel()
		{
			if (mTeamMgr != null)
				mTeamMgr.OnReleaseSelectCradItem();
			Hide();
		}
	}
}
