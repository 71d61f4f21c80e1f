using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The texts of the game by key, from the Localization text asset: a header line naming the
	/// languages, then a key and its text in each language on each line, separated by tabs. A key
	/// with no text in the chosen language falls back to the first language.
	/// </summary>
	public static class NJGLocalization
	{
		private static string[] languages;

		private static Dictionary<string, string[]> texts;

		public static string Get(string key)
		{
			if (texts == null)
			{
				texts = new Dictionary<string, string[]>();
				string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
				languages = lines[0].TrimEnd('\r').Split('\t');
				for (int i = 1; i < lines.Length; i++)
				{
					string[] columns = lines[i].TrimEnd('\r').Split('\t');
					if (columns.Length > 1)
						texts[columns[0]] = columns;
				}
			}
			string[] row;
			if (!texts.TryGetValue(key, out row))
				return key;
			int column = System.Array.IndexOf(languages, MonoSingleton<AppMgr>.Instance.language.ToString());
			return column > 0 && column < row.Length && row[column].Length > 0 ? row[column] : row[1];
		}

		public static string GetBold(string key)
		{
			return Helper.Bold(Get(key));
		}
	}
}
