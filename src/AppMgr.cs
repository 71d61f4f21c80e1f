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
		public enum eQualityLevel
		{
			Low,
			Middle,
			High,
		}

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
			public SystemLanguage language;
		}

		public AppConfig ConfigData { get; private set; }

		public eQualityLevel QualityLevel { get; set; }

		/// <summary>
		/// The language of the texts: the one chosen in the options, else the config's.
		/// </summary>
		public SystemLanguage language
		{
			get { return (SystemLanguage)PlayerPrefs.GetInt("Language", (int)ConfigData.language); }
		}

		/// <summary>
		/// Set while a recorded match is played back instead of a live one.
		/// </summary>
		public bool ReplayMode { get; set; }

		/// <summary>
		/// The key that the world server gave for the battle server.
		/// </summary>
		public int battleKey { get; set; }

		public ePublisher GetPublisherType()
		{
			return ConfigData.publisher;
		}

		private void Awake()
		{
			DontDestroyOnLoad();
			ConfigData = JsonUtility.FromJson<AppConfig>(Resources.Load<TextAsset>("Config").text);
			QualityLevel = (eQualityLevel)PlayerPrefs.GetInt("Quality", (int)eQualityLevel.High);
			QualitySettings.SetQualityLevel((int)QualityLevel, true);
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
