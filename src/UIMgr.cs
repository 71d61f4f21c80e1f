using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The stack of open dialogs, each loaded once and kept by name, and what is shown over them:
	/// the front layer, a popup, a short message and the progress. It outlives the scenes.
	/// </summary>
	public class UIMgr : MonoSingleton<UIMgr>
	{
		public enum eBGType
		{
			Flat,
			Ground,
		}

		/// <summary>
		/// The connection's round trip, shown in a corner.
		/// </summary>
		public class AppInfo
		{
			public float PingSent { get; set; }

			public string Text { get; private set; }

			public void ResBSPong()
			{
				Text = string.Format("ping {0} ms", Mathf.RoundToInt((Time.unscaledTime - PingSent) * 1000f));
			}
		}

		private readonly List<MonoBehaviour> dialogs = new List<MonoBehaviour>();

		private readonly Dictionary<string, MonoBehaviour> loaded = new Dictionary<string, MonoBehaviour>();

		private UIPopup popup;

		private UILabel popupMessage;

		private GameObject progress;

		private GameObject background;

		private GameObject dim;

		private GameObject rootDisable;

		private GameObject bgFlat;

		private GameObject bgGround;

		public AppInfo AppInfoDisplay { get; private set; }

		public GameObject UIRoot { get; private set; }

		public GameObject UIFrontRoot { get; private set; }

		public UIPanel UIFrontPanel { get; private set; }

		public Camera UICamera { get; private set; }

		public bool IsUIPreLoad { get; set; }

		public bool IsUIPreLoading { get; set; }

		private void Awake()
		{
			DontDestroyOnLoad();
			AppInfoDisplay = new AppInfo();
			UIRoot = Child("UIRoot");
			UICamera = UIRoot.AddComponent<Camera>();
			background = Child("BGRoot");
			bgFlat = Child("Flat", background);
			bgGround = Child("Ground", background);
			SetBGType(eBGType.Flat);
			dim = Child("Dim", UIRoot);
			UIFrontRoot = Child("UIFrontRoot");
			UIFrontPanel = UIFrontRoot.AddComponent<UIPanel>();
			popup = Load("UIPopup", "Prefab/UI/Common/UIPopup.prefab").GetComponent<UIPopup>();
			popupMessage = Child("PopupMessage").AddComponent<UILabel>();
			popupMessage.gameObject.SetActive(false);
			progress = Load("UIProgress", "Prefab/UI/Common/UIProgress.prefab");
			rootDisable = Child("RootDisable");
			rootDisable.SetActive(false);
		}

		private GameObject Child(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent((parent ?? gameObject).transform, false);
			return go;
		}

		private GameObject Load(string name, string prefabPath)
		{
			GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate(prefabPath);
			go.name = name;
			go.transform.SetParent(UIRoot.transform, false);
			go.SetActive(false);
			return go;
		}

		public bool IsLoadedUI(string name, string prefabPath)
		{
			MonoBehaviour dialog;
			return loaded.TryGetValue(name, out dialog) && dialog != null;
		}

		public T PushUI<T>(string name, string prefabPath) where T : MonoBehaviour
		{
			MonoBehaviour dialog;
			if (!loaded.TryGetValue(name, out dialog) || dialog == null)
			{
				dialog = Load(name, prefabPath).GetComponent<T>();
				loaded[name] = dialog;
				(dialog as UIDialog)?.OnConnectEvents();
			}
			dialogs.Remove(dialog);
			dialogs.Add(dialog);
			dialog.transform.SetAsLastSibling();
			dialog.gameObject.SetActive(true);
			UpdateDim();
			return dialog as T;
		}

		public T GetCurrentUI<T>() where T : MonoBehaviour
		{
			return dialogs.Count == 0 ? null : dialogs[dialogs.Count - 1] as T;
		}

		/// <summary>
		/// Closes the top dialog; the one below it comes on top again and is told so, unless the
		/// dialogs are being loaded ahead (pushed and closed at once).
		/// </summary>
		public void PopUI()
		{
			if (dialogs.Count == 0)
				return;
			MonoBehaviour top = dialogs[dialogs.Count - 1];
			dialogs.RemoveAt(dialogs.Count - 1);
			top.gameObject.SetActive(false);
			(top as UIDialog)?.OnDisableUI();
			UpdateDim();
			if (!IsUIPreLoading)
				(GetCurrentUI<MonoBehaviour>() as UIDialog)?.OnInit();
		}

		/// <summary>
		/// Dims what lies below the top dialog when it asks for that.
		/// </summary>
		private void UpdateDim()
		{
			MonoBehaviour top = GetCurrentUI<MonoBehaviour>();
			dim.SetActive(top is UIDialog dialog && dialog.IsShowBackground);
			if (top != null)
				dim.transform.SetSiblingIndex(top.transform.GetSiblingIndex() - 1);
		}

		/// <summary>
		/// Loads a scene with its own dialog on top, there before the scene starts. The dialogs
		/// loaded before are kept for later.
		/// </summary>
		public void ChangeScene(string sceneName, string uiName, string uiPrefabPath)
		{
			Events.Invoke(EventEnum.OnChangeSceneLoadingStart);
			foreach (MonoBehaviour dialog in dialogs)
				dialog.gameObject.SetActive(false);
			dialogs.Clear();
			UpdateDim();
			ShowProgess(false);
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			PushUI<MonoBehaviour>(uiName, uiPrefabPath);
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

		public void ClosePopupImmediate()
		{
			popup.gameObject.SetActive(false);
		}

		/// <summary>
		/// A short message that goes away by itself.
		/// </summary>
		public void ShowPopupMessage(string msg)
		{
			popupMessage.text = msg;
			popupMessage.gameObject.SetActive(true);
			CancelInvoke("HidePopupMessage");
			Invoke("HidePopupMessage", 2f);
		}

		private void HidePopupMessage()
		{
			popupMessage.gameObject.SetActive(false);
		}

		public void ShowBGRoot(bool show)
		{
			background.SetActive(show);
		}

		public void SetBGType(eBGType type)
		{
			bgFlat.SetActive(type == eBGType.Flat);
			bgGround.SetActive(type == eBGType.Ground);
		}

		/// <summary>
		/// While enabled, a cover over the dialogs takes every touch.
		/// </summary>
		public void EnableRootDisable(bool enable)
		{
			rootDisable.SetActive(enable);
		}

		public UIAtlas GetAtlas(string atlasName)
		{
			return Resources.Load<UIAtlas>("Atlas/" + atlasName);
		}
	}
}
