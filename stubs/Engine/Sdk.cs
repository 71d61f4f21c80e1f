// Stand-ins for the sign-in SDKs: QuickSDK, the QQ game hall's open API and the platform's
// Social user. They answer from the console player's settings on the next frame, and hold no
// account of their own. Also Umeng's analytics, which records nothing here, and the platform's
// in-app billing, where no payment is ever made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace quicksdk
{
	public class UserInfo
	{
		public string uid;
		public string userName;
		public string token;
	}

	public class GameRoleInfo
	{
		public string gameRoleName, gameRoleID, roleCreateTime, gameRoleBalance, vipLevel, serverID, serverName, partyName, gameRoleLevel;
	}

	public abstract class QuickSDKListener : MonoBehaviour
	{
		public abstract void onLoginSuccess(UserInfo userInfo);
	}

	public class QuickSDK
	{
		static readonly QuickSDK instance = new QuickSDK();
		QuickSDKListener listener;
		UserInfo signedIn;

		/// <summary>The user that the SDK's login screen signs in, and its channel; from the player's settings.</summary>
		public static UserInfo LoginUser;
		public static int ChannelType;

		public static QuickSDK getInstance() { return instance; }

		public void setListener(QuickSDKListener listener) { this.listener = listener; }

		public void login()
		{
			if (LoginUser == null || listener == null)
				return;
			Runtime.NextFrame(() =>
			{
				signedIn = LoginUser;
				if (listener)
					listener.onLoginSuccess(signedIn);
			});
		}

		public void logout() { signedIn = null; }

		public int channelType() { return ChannelType; }

		public string channelVersion() { return "1.0"; }

		public string userId() { return signedIn?.uid ?? ""; }
	}
}

/// <summary>The QQ game hall's open API: a profile request answers through the HandleQQProfile message.</summary>
public class QQGameOpenAPI
{
	public class Result
	{
		public string Error;
		public string Text;
	}

	/// <summary>The profile JSON that the hall answers with; from the player's settings.</summary>
	public static string Profile;

	public void SetPID(string pid) { }

	public void RequestProfile()
	{
		var result = Profile == null ? new Result { Error = "no profile" } : new Result { Text = Profile };
		Runtime.NextFrame(() => Runtime.Broadcast("HandleQQProfile", result));
	}

	public void RequestBlueVipInfo() { }
}

public class QQ
{
	public static readonly QQ Instance = new QQ();
	readonly QQGameOpenAPI api = new QQGameOpenAPI();
	bool loggedIn;

	public void Login(string appID, string appKey) { loggedIn = QQGameOpenAPI.Profile != null; }

	public bool IsLoggedIn() { return loggedIn; }

	public QQGameOpenAPI GetAPI() { return api; }
}

namespace Umeng
{
	/// <summary>Analytics: nothing is sent.</summary>
	public static class GA
	{
		public static void ProfileSignOff() { }
	}
}

namespace Billing
{
	/// <summary>The platform's in-app store: a purchase answers on the next frame.</summary>
	public static class Store
	{
		public const string Unpaid = "unpaid";

		/// <summary>What every purchase answers: Unpaid, unless a test sets a receipt here.</summary>
		public static string Answer = Unpaid;

		public static void Purchase(string productID, Action<string> answered)
		{
			string answer = Answer;
			Runtime.NextFrame(() => answered(answer));
		}
	}
}

namespace MiniJSON
{
	/// <summary>JSON text to dictionaries, lists, strings, numbers and booleans.</summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			try
			{
				return Convert(System.Text.Json.JsonDocument.Parse(json).RootElement);
			}
			catch (System.Text.Json.JsonException)
			{
				return null;
			}
		}

		static object Convert(System.Text.Json.JsonElement e)
		{
			switch (e.ValueKind)
			{
			case System.Text.Json.JsonValueKind.Object:
				var map = new Dictionary<string, object>();
				foreach (var p in e.EnumerateObject())
					map[p.Name] = Convert(p.Value);
				return map;
			case System.Text.Json.JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in e.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case System.Text.Json.JsonValueKind.String:
				return e.GetString();
			case System.Text.Json.JsonValueKind.Number:
				return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
			case System.Text.Json.JsonValueKind.True:
				return true;
			case System.Text.Json.JsonValueKind.False:
				return false;
			}
			return null;
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

		/// <summary>The platform's user id that signs in; from the player's settings.</summary>
		public static string PlatformUserId;

		class LocalUser : SocialPlatforms.ILocalUser
		{
			public string id { get; private set; } = "";

			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				Runtime.NextFrame(() =>
				{
					authenticated = !string.IsNullOrEmpty(PlatformUserId);
					id = authenticated ? PlatformUserId : "";
					callback(authenticated);
				});
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }

		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}
}
