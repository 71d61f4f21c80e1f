using System;
using quicksdk;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The root of the first scene: reads the config, starts the game manager and opens the login
	/// screen.
	/// </summary>
	public class AppMgr : MonoSingleton<AppMgr>
	{
		/// <summary>
		/// Resources/Config: the publisher of this build, stand-alone mode and the login server.
		/// </summary>
		[Serializable]
		public class AppConfig
		{
			public ePublisher publisher;
			public bool standAlone;
			public string loginServerIP;
			public int loginServerPort;
		}

		public AppConfig ConfigData { get; private set; }

		public ePublisher GetPublisherType()
		{
			return ConfigData.publisher;
		}

		private void Awake()
		{
			DontDestroyOnLoad();
			ConfigData = JsonUtility.FromJson<AppConfig>(Resources.Load<TextAsset>("Config").text);
			if (GetPublisherType() == ePublisher.QUICKSDK)
				gameObject.AddComponent<QuickSDKLoginListener>();
		}

		private void Start()
		{
			MonoSingleton<GameMgr>.Instance.Init();
			MonoSingleton<UIMgr>.Instance.ChangeScene("Login", "Login", "Prefab/UI/Scene/Login/UILogin.prefab");
		}
	}
}
