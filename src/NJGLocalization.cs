using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The texts of the game by key, from the Localization text asset: a header line of languages,
	/// then a key and its texts on each line, separated by tabs.
	/// </summary>
	public static class NJGLocalization
	{
		private static Dictionary<string, string> texts;

		public static string Get(string key)
		{
			if (texts == null)
			{
				texts = new Dictionary<string, string>();
				string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
				for (int i = 1; i < lines.Length; i++)
				{
					string[] columns = lines[i].TrimEnd('\r').Split('\t');
					if (columns.Length > 1)
						texts[columns[0]] = columns[1];
				}
			}
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
