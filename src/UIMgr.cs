using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The stack of open dialogs, each loaded once and kept by name, and the popup and progress
	/// shown over them. It outlives the scenes.
	/// </summary>
	public class UIMgr : MonoSingleton<UIMgr>
	{
		private readonly List<UIDialog> dialogs = new List<UIDialog>();

		private readonly Dictionary<string, UIDialog> loaded = new Dictionary<string, UIDialog>();

		private UIPopup popup;

		private GameObject progress;

		private void Awake()
		{
			DontDestroyOnLoad();
			popup = Load("UIPopup", "Prefab/UI/Common/UIPopup.prefab").GetComponent<UIPopup>();
			progress = Load("UIProgress", "Prefab/UI/Common/UIProgress.prefab");
		}

		private GameObject Load(string name, string prefabPath)
		{
			GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate(prefabPath);
			go.name = name;
			go.transform.SetParent(transform, false);
			go.SetActive(false);
			return go;
		}

		public T PushUI<T>(string name, string prefabPath) where T : MonoBehaviour
		{
			UIDialog dialog;
			if (!loaded.TryGetValue(name, out dialog) || dialog == null)
			{
				dialog = Load(name, prefabPath).GetComponent<UIDialog>();
				loaded[name] = dialog;
				dialog.OnConnectEvents();
			}
			dialogs.Remove(dialog);
			dialogs.Add(dialog);
			dialog.gameObject.SetActive(true);
			dialog.OnInit();
			dialog.OnShow();
			return dialog as T;
		}

		public T GetCurrentUI<T>() where T : MonoBehaviour
		{
			return dialogs.Count == 0 ? null : dialogs[dialogs.Count - 1] as T;
		}

		/// <summary>
		/// Closes the top dialog; the one below it comes on top again.
		/// </summary>
		public void PopUI()
		{
			if (dialogs.Count == 0)
				return;
			UIDialog top = dialogs[dialogs.Count - 1];
			dialogs.RemoveAt(dialogs.Count - 1);
			top.gameObject.SetActive(false);
			if (dialogs.Count > 0)
				dialogs[dialogs.Count - 1].OnInit();
		}

		/// <summary>
		/// Loads a scene with its own dialog on top, there before the scene starts. The dialogs
		/// loaded before are kept for later.
		/// </summary>
		public void ChangeScene(string sceneName, string uiName, string uiPrefabPath)
		{
			foreach (UIDialog dialog in dialogs)
				dialog.gameObject.SetActive(false);
			dialogs.Clear();
			ShowProgess(false);
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			PushUI<UIDialog>(uiName, uiPrefabPath);
		}

		public void ShowProgess(bool show)
		{
			progress.SetActive(show);
		}

		public void ShowPopup(UIPopup.eType type, UIPopup.eMsgType msgType, string msg, CallBack okCallback = null, CallBack cancelCallback = null)
		{
			popup.transform.SetAsLastSibling();
			popup.Show(msg, okCallback);
		}

		public void ShowNetErrorPopup(ushort errorCode, CallBack okCallback, CallBack cancelCallback = null)
		{
			ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, string.Format(NJGLocalization.Get("ui_net_error"), (eNetErrorCode)errorCode), okCallback, cancelCallback);
		}
	}
}
