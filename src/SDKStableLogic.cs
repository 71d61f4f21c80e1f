using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The outside SDKs that the game starts once signed in.
	/// </summary>
	public class SDKStableLogic : MonoSingleton<SDKStableLogic>
	{
		/// <summary>
		/// Umeng's analytics, started for the channel that the account signed in through.
		/// </summary>
		public class YouMengSDK
		{
			public EChannel Channel { get; private set; }

			public void Init(EChannel channel)
			{
				Channel = channel;
				Debug.Log("Umeng analytics for channel " + channel);
			}
		}

		private readonly YouMengSDK youMeng = new YouMengSDK();

		public YouMengSDK GetYouMengSDK()
		{
			return youMeng;
		}
	}
}
