using quicksdk;

namespace DiceClient
{
	/// <summary>
	/// Hands QuickSDK's sign-in on to the login screen.
	/// </summary>
	public class QuickSDKLoginListener : QuickSDKListener
	{
		private void Awake()
		{
			QuickSDK.getInstance().setListener(this);
		}

		public override void onLoginSuccess(quicksdk.UserInfo userInfo)
		{
			Events.Invoke<quicksdk.UserInfo>(EventEnum.OnLoginSuccess, userInfo);
		}
	}
}
