/*
 * Holds named float settings as rows; FindStatus returns the first row whose key matches, or null
 * when none does.
 */
using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// Named numbers of the game.
	/// </summary>
	public class ConfigTable
	{
		public List<ConfigTable.Status.Param> Statuses;

		public ConfigTable.Status.Param FindStatus(string key)
		{
			return Statuses.Find(x => x.Key == key);
		}

		public class Status
		{
			public class Param
			{
				public string Key;
				public float Value;
			}
		}
	}
}
