namespace DiceClient
{
	/// <summary>
	/// The world server's answer to a tutorial step, with the rewards of a tutorial match that it
	/// ended (BasePlayScene.OnEndTutorialStep shows them as the match result).
	/// </summary>
	public class ResUserTutorialStep
	{
		public sbyte Tutorial;
		public long RewardMoney;
		public long RewardGold;
		public int RewardBoxID;
		public sbyte RewardBoxSlot;
		public int RewardItem1;
		public int RewardItem2;
		public int RewardItemQty1;
		public int RewardItemQty2;

		public ResUserTutorialStep(sResUserTutorialStep res)
		{
			Tutorial = res.req.tutorial;
			RewardMoney = res.rewardMoney;
			RewardGold = res.rewardGold;
			RewardBoxID = res.rewardBoxID;
			RewardBoxSlot = res.rewardBoxSlot;
			RewardItem1 = res.rewardItem1.id;
			RewardItemQty1 = res.rewardItem1.cnt;
			RewardItem2 = res.rewardItem2.id;
			RewardItemQty2 = res.rewardItem2.cnt;
		}
	}
}
