using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Makes objects from the prefabs under Resources.
	/// </summary>
	public class ResourceMgr : MonoSingleton<ResourceMgr>
	{
		public GameObject Instantiate(string path)
		{
			return Instantiate(Resources.Load<GameObject>(path));
		}
	}
}
