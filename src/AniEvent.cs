using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The animations of a pawn's model, and the events they send to the pawn at set times (the
	/// attack's blow, the hit, the skill's end). They come from the model's event file, a JSON
	/// text such as {"clips":[{"ani":3,"length":1,"loop":false,"events":[{"time":0.5,"function":"EvtAttack"}]}]};
	/// a model without one has the default clips below.
	/// </summary>
	public class AniEvent : MonoBehaviour
	{
		[Serializable]
		public class Event
		{
			public float time;
			public string function;
		}

		[Serializable]
		public class Clip
		{
			public eAnimation ani;
			public float length = 1f;
			public bool loop;
			public Event[] events = new Event[0];
		}

		[Serializable]
		public class EventFile
		{
			public Clip[] clips;
		}

		private Dictionary<eAnimation, Clip> clips = new Dictionary<eAnimation, Clip>();
		private Clip current;
		private float startTime;
		private float firedUntil;
		private Vector3 initialPos;
		private Quaternion initialRot;

		private void Awake()
		{
			initialPos = transform.localPosition;
			initialRot = transform.localRotation;
			AddClip(eAnimation.Idle, true);
			AddClip(eAnimation.Attack, false, "EvtAttack", 0.5f);
			AddClip(eAnimation.Hit, false, "OnHit", 0.5f);
			AddClip(eAnimation.UseSkill, false, "OnUseSkill", 1f);
			AddClip(eAnimation.Win, false);
			AddClip(eAnimation.Lose, false);
		}

		private void AddClip(eAnimation ani, bool loop, string function = null, float time = 0f)
		{
			Clip clip = new Clip { ani = ani, loop = loop };
			if (function != null)
				clip.events = new Event[] { new Event { time = time, function = function } };
			clips[ani] = clip;
		}

		public void LoadEventFile(TextAsset textAsset)
		{
			clips.Clear();
			foreach (Clip clip in JsonUtility.FromJson<EventFile>(textAsset.text).clips)
				clips[clip.ani] = clip;
		}

		/// <param name="stopAni">Also ends the animation playing.</param>
		public void InitTransform(bool stopAni)
		{
			transform.localPosition = initialPos;
			transform.localRotation = initialRot;
			if (stopAni)
				current = null;
		}

		/// <summary>
		/// Starts the animation and returns its length in seconds; 0 when the model lacks it.
		/// </summary>
		public float PlayAni(eAnimation ani)
		{
			Clip clip;
			if (!clips.TryGetValue(ani, out clip))
				return 0f;
			current = clip;
			startTime = Time.time;
			firedUntil = -1f;
			return clip.length;
		}

		public bool HasAni(eAnimation ani)
		{
			return clips.ContainsKey(ani);
		}

		public bool IsCurrentAniPlaying(eAnimation ani)
		{
			return current != null && current.ani == ani && IsCurrentAniPlaying(true);
		}

		/// <param name="countLoop">Whether a looping animation (the idle) counts as playing.</param>
		public bool IsCurrentAniPlaying(bool countLoop)
		{
			if (current == null)
				return false;
			if (current.loop)
				return countLoop;
			return Time.time - startTime < current.length;
		}

		private void Update()
		{
			if (current == null)
				return;
			Clip clip = current;
			float elapsed = Time.time - startTime;
			foreach (Event e in clip.events)
			{
				if (e.time > firedUntil && e.time <= elapsed)
				{
					GetComponentInParent<Pawn>().SendMessage(e.function, null, SendMessageOptions.DontRequireReceiver);
					// An event that started another animation ends this one's events.
					if (current != clip)
						return;
				}
			}
			firedUntil = elapsed;
		}
	}
}
