namespace DiceClient
{
	/// <summary>
	/// A mail row.
	/// </summary>
	public class UIPostItemData : IReuseCellData
	{
		public sMailInfo mMailInfo;
		/// <summary>The mail is shown opened, with its take button.</summary>
		public bool bSelect;
		/// <summary>Called after the row is clicked.</summary>
		public CallBack callBack;

		public UIPostItemData(sMailInfo mail, CallBack callBack)
		{
			mMailInfo = mail;
			this.callBack = callBack;
		}

		public int Index { get; set; }
	}
}
