using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Objects made ahead from a prefab and reused, by key.
	/// </summary>
	public class ObjectPool
	{
		private class Pool
		{
			public string path;
			public bool grow;
			public Transform parent;
			public List<GameObject> objs = new List<GameObject>();
		}

		private readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

		public ObjectPool() { }

		/// <param name="grow">Makes another object when all are in use.</param>
		/// <param name="parent">Where the idle objects wait; null for the scene root.</param>
		public void Create(string key, string path, int count, bool grow, Transform parent)
		{
			Pool pool = new Pool { path = path, grow = grow, parent = parent };
			pools[key] = pool;
			for (int i = 0; i < count; i++)
				Add(pool);
		}

		private GameObject Add(Pool pool)
		{
			GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate(pool.path);
			go.transform.SetParent(pool.parent, false);
			go.SetActive(false);
			pool.objs.Add(go);
			return go;
		}

		/// <summary>
		/// An idle object of the key, shown; null when all are in use and the pool does not grow.
		/// </summary>
		public GameObject Get(string key)
		{
			Pool pool = pools[key];
			pool.objs.RemoveAll(o => o == null);
			GameObject go = pool.objs.Find(o => !o.activeSelf);
			if (go == null && pool.grow)
				go = Add(pool);
			if (go != null)
				go.SetActive(true);
			return go;
		}

		public void Return(GameObject go)
		{
			foreach (Pool pool in pools.Values)
			{
				if (pool.objs.Contains(go))
				{
					go.transform.SetParent(pool.parent, false);
					go.SetActive(false);
				}
			}
		}

		public void ReturnAllObjs(string key)
		{
			Pool pool;
			if (!pools.TryGetValue(key, out pool))
				return;
			pool.objs.RemoveAll(o => o == null);
			foreach (GameObject go in pool.objs)
				Return(go);
		}
	}
}
