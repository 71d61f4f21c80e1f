using System;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// What the page that hosts the game passed to it: the arguments of its address.
	/// </summary>
	public class Environment : MonoSingleton<Environment>
	{
		public bool bGetQQInfoSuccessed;

		private void Awake()
		{
			DontDestroyOnLoad();
		}

		public string GetArgument(string key)
		{
			string url = Application.absoluteURL ?? string.Empty;
			int query = url.IndexOf('?');
			if (query < 0)
				return string.Empty;
			foreach (string pair in url.Substring(query + 1).Split('&'))
			{
				string[] parts = pair.Split(new[] { '=' }, 2);
				if (parts[0] == key)
					return parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
			}
			return string.Empty;
		}
	}
}
