using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A message box over the other dialogs, closed by its one button.
	/// </summary>
	public class UIPopup : MonoBehaviour
	{
		public enum eType
		{
			OnlyOk,
			OneButton,
		}

		public enum eMsgType
		{
			Default,
			Notice,
		}

		public UILabel lbMsg;

		private CallBack okCallback;

		public void Show(string msg, CallBack okCallback)
		{
			lbMsg.text = msg;
			this.okCallback = okCallback;
			gameObject.SetActive(true);
		}

		public void OnBtnOk()
		{
			gameObject.SetActive(false);
			if (okCallback != null)
				okCallback();
		}
	}
}
