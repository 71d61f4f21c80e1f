using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A screen or window that UIMgr stacks: it is told when it comes on top, shows and closes.
	/// </summary>
	public class UIDialog : MonoBehaviour
	{
		/// <summary>
		/// Whether UIMgr dims what lies below this dialog.
		/// </summary>
		public virtual bool IsShowBackground
		{
			get { return false; }
		}

		public bool IsLoad { get; set; }

		/// <summary>
		/// Called once, when the dialog is first loaded.
		/// </summary>
		public virtual void OnConnectEvents()
		{
		}

		/// <summary>
		/// Called each time the dialog comes on top.
		/// </summary>
		public virtual void OnInit()
		{
		}

		public virtual void OnShow()
		{
		}

		/// <summary>
		/// Called when the dialog leaves the stack.
		/// </summary>
		public virtual void OnDisableUI()
		{
		}

		/// <summary>
		/// Shows the user's currencies at once, without counting up.
		/// </summary>
		public virtual void SetImmedUserInfo()
		{
		}

		/// <summary>
		/// Closes the dialog; OnFinishedPopupHide follows once it is hidden. A dialog already
		/// hidden has nothing to close, as its hide animation would not run again.
		/// </summary>
		public virtual void OnBtnClose()
		{
			if (gameObject.activeSelf)
				OnFinishedPopupHide();
		}

		/// <summary>
		/// Called when the dialog has finished hiding; a dialog leaves the stack from here.
		/// </summary>
		public virtual void OnFinishedPopupHide()
		{
		}
	}
}
