using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// One component of a type for the whole program: the one in the scene, or a new object that
	/// carries it.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}

		protected void DontDestroyOnLoad()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
