using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A screen or window that UIMgr stacks: it is told when it comes on top, shows and closes.
	/// </summary>
	public class UIDialog : MonoBehaviour
	{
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

		public virtual void OnBtnClose()
		{
			OnFinishedPopupHide();
		}

		public virtual void OnFinishedPopupHide()
		{
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
