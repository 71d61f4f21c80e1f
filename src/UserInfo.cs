namespace DiceClient
{
	/// <summary>
	/// The signed-in account, as the world server sends it.
	/// </summary>
	public class UserInfo
	{
		public int UID { get; private set; }
		public string PID { get; private set; }
		public string Name { get; private set; }
		public int Level { get; private set; }
		public int Exp { get; private set; }
		public int CashDia { get; private set; }
		public int FreeDia { get; private set; }
		public long Gold { get; private set; }
		public long Money { get; private set; }
		public long MoneyMax { get; private set; }
		public int WinCnt { get; private set; }
		public sbyte Tutorial { get; set; }
		public int ServerDate { get; private set; }
		public int standardTime;

		public void SetLoginServerInfo(int uID, string pID, int serverDate, int standardTime)
		{
			UID = uID;
			PID = pID;
			ServerDate = serverDate;
			this.standardTime = standardTime;
		}

		public void SetUserInfo(sUserInfo info)
		{
			Name = info.userName;
			Level = info.lv;
			Exp = info.expe;
			CashDia = info.cashdia;
			FreeDia = info.freedia;
			Gold = info.gold;
			Money = info.money;
			MoneyMax = info.moneyMax;
			WinCnt = info.winCnt;
			Tutorial = info.tutorial;
		}
	}
}
