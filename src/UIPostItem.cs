using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A mail, as a row of the mail list or opened on its own: a click opens it, and its take
	/// button asks the server for the item attached.
	/// </summary>
	public class UIPostItem : UIReuseScrollViewCell
	{
		public UILabel lbTitle;
		/// <summary>How many of the attached item, if any.</summary>
		public UILabel lbCount;
		/// <summary>An opened or closed envelope, by whether the mail was read.</summary>
		public UISprite spState;
		public UIButton btnTake;
		private UIPostItemData mData;

		public override void UpdateData(IReuseCellData CellData)
		{
			UpdateData(CellData as UIPostItemData);
		}

		public void UpdateData(UIPostItemData data)
		{
			mData = data;
			sMailInfo mail = data.mMailInfo;
			lbTitle.text = Helper.Bold(mail.title);
			lbCount.gameObject.SetActive(mail.item.id != 0);
			lbCount.text = Helper.Bold("x" + mail.item.cnt);
			spState.spriteName = (mail.state & sMailInfo.READ) != 0 ? "mail_open" : "mail_close";
			btnTake.gameObject.SetActive(data.bSelect && mail.isTakableItem());
		}

		public void OnBtnClick()
		{
			Events.Invoke<sMailInfo>(EventEnum.OnClickMailItem, mData.mMailInfo);
			if (mData.callBack != null)
				mData.callBack();
		}

		/// <summary>
		/// Take requests always carry ten slots; only the first is set.
		/// </summary>
		public void OnBtnTake()
		{
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqMailItemTake(new long[10] { mData.mMailInfo.idx, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
		}
	}
}
