using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Makes objects from the prefabs under Resources. The lobby's map is kept here, so that it is
	/// built once.
	/// </summary>
	public class ResourceMgr : MonoSingleton<ResourceMgr>
	{
		public GameObject goLobbyMap { get; set; }

		private void Awake()
		{
			DontDestroyOnLoad();
		}

		/// <param name="fromBundle">Whether the prefab is packed in a bundle; here bundles are read
		/// from Resources as well.</param>
		public GameObject Instantiate(string path, bool fromBundle = false)
		{
			return Instantiate(Resources.Load<GameObject>(path));
		}

		public T Instantiate<T>(string path, bool fromBundle) where T : Component
		{
			return Instantiate(Resources.Load<T>(path));
		}

		/// <summary>
		/// An asset packed in a bundle, read from Resources/bundleName.
		/// </summary>
		public Object LoadFromAssetBundle(string bundleName, string assetName)
		{
			return Resources.Load(bundleName + "/" + assetName);
		}
	}
}
