using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Runs the registered loaders one after another, in the order they were registered, with a
	/// loading screen shown meanwhile, and then calls back.
	/// </summary>
	public class LoadingScene : MonoSingleton<LoadingScene>
	{
		public delegate IEnumerator LoadFunc(int arg1, int arg2);
		public delegate IEnumerator LoadResFunc(string name, string path, int count);

		private readonly Queue<Func<IEnumerator>> loaders = new Queue<Func<IEnumerator>>();
		private CallBack onEnd;
		private GameObject screen;
		private UILabel lbProgress;

		private void Awake()
		{
			screen = new GameObject("LoadingScreen");
			screen.transform.SetParent(transform, false);
			lbProgress = screen.AddComponent<UILabel>();
			screen.SetActive(false);
		}

		public void Register(LoadingScene.LoadFunc func, int arg1, int arg2)
		{
			loaders.Enqueue(() => func(arg1, arg2));
		}

		public void Register(LoadingScene.LoadResFunc func, string name, string path, int count)
		{
			loaders.Enqueue(() => func(name, path, count));
		}

		public void StartLoading(CallBack onEnd)
		{
			this.onEnd = onEnd;
			StartCoroutine(Load());
		}

		/// <summary>
		/// Forgets the loaders not run yet and the end callback.
		/// </summary>
		public void ClearCallBack()
		{
			loaders.Clear();
			onEnd = null;
		}

		private IEnumerator Load()
		{
			int total = loaders.Count;
			screen.SetActive(true);
			for (int done = 0; loaders.Count > 0; done++)
			{
				lbProgress.text = string.Format("{0}%", done * 100 / total);
				yield return StartCoroutine(loaders.Dequeue()());
			}
			lbProgress.text = "100%";
			screen.SetActive(false);

			if (onEnd != null)
				onEnd();
		}
	}
}
