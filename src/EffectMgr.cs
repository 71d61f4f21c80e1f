using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Pools of particle effects by name. A played effect goes back to its pool when its particles
	/// end, unless it loops or is kept until the caller returns it.
	/// </summary>
	public class EffectMgr : MonoSingleton<EffectMgr>
	{
		public static class TableKey
		{
			public const string FX_Result_Diamond = "FX_Result_Diamond";
			public const string FX_Result_Gold = "FX_Result_Gold";
		}

		private class Pool
		{
			public string path;
			public Vector3 localPos;
			public List<ParticleSystem> objs = new List<ParticleSystem>();
			public Coroutine pendingReturn;
		}

		private readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

		public void Create(string name, string path, int count)
		{
			if (pools.ContainsKey(name))
				return;
			Pool pool = new Pool { path = path };
			pools[name] = pool;
			for (int i = 0; i < count; i++)
				pool.localPos = Add(pool).transform.localPosition;
		}

		private ParticleSystem Add(Pool pool)
		{
			ParticleSystem ps = MonoSingleton<ResourceMgr>.Instance.Instantiate<ParticleSystem>(pool.path, false);
			Vector3 localPos = ps.transform.localPosition;
			ps.transform.SetParent(transform, false);
			ps.transform.localPosition = localPos;
			ps.gameObject.SetActive(false);
			pool.objs.Add(ps);
			return ps;
		}

		/// <summary>
		/// A free effect of the pool, which grows when all are in use; null for an unknown name.
		/// </summary>
		private ParticleSystem Take(string name)
		{
			Pool pool;
			if (!pools.TryGetValue(name, out pool))
				return null;
			pool.objs.RemoveAll(o => o == null);
			ParticleSystem ps = pool.objs.Find(o => !o.gameObject.activeSelf);
			return ps != null ? ps : Add(pool);
		}

		/// <param name="loop">Plays until stopped.</param>
		/// <param name="keep">Stays until the caller stops it or returns its pool.</param>
		public ParticleSystem Play(string name, Vector3 pos, bool loop = false, bool keep = false)
		{
			ParticleSystem ps = Take(name);
			if (ps == null)
				return null;
			ps.transform.position = pos;
			PlayNow(ps, !loop && !keep);
			return ps;
		}

		/// <param name="returnAtEnd">Goes back to the pool when its particles end; otherwise it
		/// stays on the parent until stopped.</param>
		public ParticleSystem AttachPlay(string name, Transform parent, Vector3 localPos, bool returnAtEnd)
		{
			ParticleSystem ps = Take(name);
			if (ps == null)
				return null;
			ps.transform.SetParent(parent, false);
			ps.transform.localPosition = localPos;
			PlayNow(ps, returnAtEnd);
			return ps;
		}

		private void PlayNow(ParticleSystem ps, bool returnAtEnd)
		{
			ps.gameObject.SetActive(true);
			ps.Play();
			if (returnAtEnd)
				StartCoroutine(ReturnAtEnd(ps));
		}

		private IEnumerator ReturnAtEnd(ParticleSystem ps)
		{
			yield return new WaitForSeconds(ps.main.duration);
			// Played again meanwhile: that play returns it.
			if (ps != null && !ps.isPlaying)
				Return(ps);
		}

		/// <summary>
		/// The offset that the effect's prefab was made with.
		/// </summary>
		public Vector3 GetLocalPos(string name)
		{
			Pool pool;
			return pools.TryGetValue(name, out pool) ? pool.localPos : Vector3.zero;
		}

		public void Stop(ParticleSystem ps)
		{
			Return(ps);
		}

		/// <summary>
		/// Stops every effect of the pool now, and any return of it still waiting.
		/// </summary>
		public void Stop(string name)
		{
			Pool pool;
			if (!pools.TryGetValue(name, out pool))
				return;
			if (pool.pendingReturn != null)
				StopCoroutine(pool.pendingReturn);
			pool.pendingReturn = null;
			ReturnAll(pool);
		}

		public void ReturnAllObjsToPool(string name, float delay = 0)
		{
			Pool pool;
			if (!pools.TryGetValue(name, out pool))
				return;
			if (delay <= 0f)
				ReturnAll(pool);
			else
				pool.pendingReturn = StartCoroutine(ReturnAllLater(pool, delay));
		}

		private IEnumerator ReturnAllLater(Pool pool, float delay)
		{
			yield return new WaitForSeconds(delay);
			pool.pendingReturn = null;
			ReturnAll(pool);
		}

		private void ReturnAll(Pool pool)
		{
			pool.objs.RemoveAll(o => o == null);
			foreach (ParticleSystem ps in pool.objs)
				Return(ps);
		}

		private void Return(ParticleSystem ps)
		{
			ps.Stop();
			ps.transform.SetParent(transform, false);
			ps.gameObject.SetActive(false);
		}
	}
}
