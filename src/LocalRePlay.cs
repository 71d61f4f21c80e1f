using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Keeps a log of the battle server's packets and the lock changes, writes it to a file in the
	/// working folder, and plays a written match back by handing its packets to the battle
	/// server's proxy in order, as they came, and releasing the lock where the user did.
	/// </summary>
	public class LocalRePlay : MonoSingleton<LocalRePlay>
	{
		public enum Type
		{
			Server,
			User,
			Relay,
		}

		/// <summary>
		/// One line a stamp: time, type, tag and the packet in base 64, tab-separated.
		/// </summary>
		public const string LOG_FILE = "ReplayLog.txt";

		private class Stamp
		{
			public float time;
			public Type type;
			public string tag;
			public byte[] packet;
		}

		/// <summary>
		/// The proxy's handler of relay packets, which its network reader calls.
		/// </summary>
		private static readonly MethodInfo onRelayRecieve = typeof(GameServerProxy).GetMethod("OnRelayRecieve", BindingFlags.NonPublic | BindingFlags.Instance);

		private readonly List<Stamp> log = new List<Stamp>();
		private bool playSceneLoaded;

		private void Awake()
		{
			DontDestroyOnLoad();
		}

		public void StampLog(LocalRePlay.Type type, string tag, byte[] packet)
		{
			if (MonoSingleton<AppMgr>.Instance.ReplayMode)
				return;
			log.Add(new Stamp { time = Time.time, type = type, tag = tag, packet = packet });
		}

		/// <summary>
		/// Writes the log, when it holds a match's packets, over the last one written.
		/// </summary>
		public void UploadLog(bool clear)
		{
			if (log.Exists(s => s.type == Type.Server))
			{
				List<string> lines = log.ConvertAll(s => string.Join("\t", s.time.ToString("F3", CultureInfo.InvariantCulture), s.type.ToString(), s.tag,
					s.packet == null ? "" : Convert.ToBase64String(s.packet)));
				File.WriteAllLines(LOG_FILE, lines);
			}
			if (clear)
				log.Clear();
		}

		/// <summary>
		/// Plays the written match back, from the lobby (which has left the battle server), out of
		/// the last match's lock; false when there is none.
		/// </summary>
		public bool Replay()
		{
			if (!File.Exists(LOG_FILE))
				return false;
			List<Stamp> stamps = new List<Stamp>();
			foreach (string line in File.ReadAllLines(LOG_FILE))
			{
				string[] f = line.Split('\t');
				if (f[3].Length > 0 || f[2] == "Unlock")
					stamps.Add(new Stamp { time = float.Parse(f[0], CultureInfo.InvariantCulture), type = Enum.Parse<Type>(f[1]), tag = f[2], packet = Convert.FromBase64String(f[3]) });
			}
			if (!stamps.Exists(s => s.type == Type.Server))
				return false;
			MonoSingleton<AppMgr>.Instance.ReplayMode = true;
			MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
			playSceneLoaded = false;
			StartCoroutine(Feed(stamps));
			return true;
		}

		public void PlaySceneLoadEnd()
		{
			playSceneLoaded = true;
		}

		/// <summary>
		/// Hands each packet on at its recorded time after the first. The clock runs on while a
		/// packet is held by the proxy's lock and while the Play scene loads after the match
		/// starts, so those waits take up the recorded gaps. The lock that a packet asking the
		/// user takes is released at the recorded time of the next unlock, where the user's answer
		/// released it; the scene releases the others itself. A turn-order pick waits until the
		/// intro has dealt the cards, whose pace the recorded times do not keep.
		/// </summary>
		private IEnumerator Feed(List<Stamp> stamps)
		{
			GameServerProxy proxy = MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy;
			bool asked = false;
			float clock = stamps[0].time;
			foreach (Stamp s in stamps)
			{
				while (clock < s.time)
				{
					yield return null;
					clock += Time.deltaTime;
				}
				if (s.type == Type.User && asked)
					proxy.Unlock();
				else if (s.type == Type.Relay)
					onRelayRecieve.Invoke(proxy, new object[] { s.packet });
				while (s.type == Type.Server && ((s.tag == eNetMessageID.MSG_BS_ON_SELECT_ORDERING_CARD.ToString() && !BasePlayScene.Instance.GetUIPlay().IsActiveOrderingCards()) || !proxy.OnRecieve(s.packet)))
				{
					yield return null;
					clock += Time.deltaTime;
				}
				if (s.type != Type.Relay)
					asked = s.tag.StartsWith("MSG_BS_ASK_");
				if (s.tag == eNetMessageID.MSG_BS_ON_START_GAME.ToString())
				{
					while (!playSceneLoaded)
					{
						yield return null;
						clock += Time.deltaTime;
					}
				}
			}
			MonoSingleton<AppMgr>.Instance.ReplayMode = false;
		}
	}
}
