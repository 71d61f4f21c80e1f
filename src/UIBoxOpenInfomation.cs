using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// One time box's details; the open button asks the server to open it, and the server decides
	/// by the box's state, while these details close. The answer (OnTimeBoxOpen) is shown by
	/// LobbyScene, which brings the chest screen back afterwards.
	/// </summary>
	public class UIBoxOpenInfomation : UIDialog
	{
		public UILabel lbBox;

		private UserInfo.sTimeBoxInfo box;

		public void SetShow(UserInfo.sTimeBoxInfo box)
		{
			this.box = box;
			lbBox.text = UIBoxMgr.GetBoxText(box);
		}

		public void OnOpenBox()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqTimeBoxOpen(box.slot);
			OnBtnClose();
		}

		/// <summary>
		/// The tutorial's open: only a box that is ready or counting down; false when there is
		/// nothing to open.
		/// </summary>
		public bool OnOpenBoxTutorial()
		{
			UserInfo.sTimeBoxInfo.State state = box.GetState();
			if (state != UserInfo.sTimeBoxInfo.State.Openable && state != UserInfo.sTimeBoxInfo.State.Wait)
				return false;
			OnOpenBox();
			return true;
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
