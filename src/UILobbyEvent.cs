using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// An event notice of the lobby, by the moment it belongs to.
	/// </summary>
	public class UILobbyEvent : UIDialog
	{
		public enum EventState
		{
			Login,
		}

		public UILabel lbTitle;
		public UILabel lbDesc;

		public void SetShow(UILobbyEvent.EventState state)
		{
			string key = "ui_event_" + state.ToString().ToLower();
			lbTitle.text = NJGLocalization.GetBold(key + "_title");
			lbDesc.text = NJGLocalization.Get(key + "_desc");
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
