// Stand-in for DOTween: tweens move their value over their duration on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public enum Ease { Linear, InBack, OutBack, InOutBack, OutCirc }

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public delegate void TweenCallback();

	/// <summary>
	/// Takes its start value on its first step, then applies the eased time (0 to 1) each frame until
	/// its duration has passed, and calls its OnComplete. A killed tween, or one whose target is
	/// destroyed, stops where it is and never completes.
	/// </summary>
	public abstract class Tween
	{
		readonly Object target;
		readonly float duration;
		readonly Action start;
		readonly Action<float> apply;
		internal Ease ease;
		internal TweenCallback onComplete;
		float elapsed;
		bool started;

		internal Tween(Object target, float duration, Action start, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.start = start;
			this.apply = apply;
			DOTween.tweens.Add(this);
		}

		/// <summary>Returns whether the tween has ended.</summary>
		internal bool Step(float deltaTime)
		{
			if (!target)
				return true;
			if (!started)
			{
				started = true;
				start();
			}
			elapsed = Math.Min(elapsed + deltaTime, duration);
			apply(duration > 0f ? Evaluate(elapsed / duration) : 1f);
			if (elapsed < duration)
				return false;
			try
			{
				onComplete?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		float Evaluate(float t)
		{
			const float s = 1.70158f, s2 = s * 1.525f;
			switch (ease)
			{
			case Ease.InBack:
				return t * t * ((s + 1f) * t - s);
			case Ease.OutBack:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			case Ease.InOutBack:
				t *= 2f;
				if (t < 1f)
					return t * t * ((s2 + 1f) * t - s2) / 2f;
				t -= 2f;
				return (t * t * ((s2 + 1f) * t + s2) + 2f) / 2f;
			case Ease.OutCirc:
				return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			}
			return t;
		}
	}

	public sealed class Tweener : Tween
	{
		internal Tweener(Object target, float duration, Action start, Action<float> apply) : base(target, duration, start, apply) { }
	}

	public sealed class Sequence : Tween
	{
		internal Sequence(Object target, float duration, Action start, Action<float> apply) : base(target, duration, start, apply) { }
	}

	/// <summary>Steps every tween once a frame, after the components' Update.</summary>
	public static class DOTween
	{
		public static bool useSmoothDeltaTime;
		internal static readonly List<Tween> tweens = new List<Tween>();

		/// <summary>Kills every tween.</summary>
		public static void Clear(bool destroy = false) { tweens.Clear(); }

		internal static void Update()
		{
			foreach (Tween tween in tweens.ToArray())
				if (tweens.Contains(tween) && tween.Step(Time.deltaTime))
					tweens.Remove(tween);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>Moves straight to the end while hopping numJumps times, each jumpPower high.</summary>
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Vector3 from = Vector3.zero;
			return new Sequence(target, duration, () => from = target.localPosition, t =>
			{
				float hop = t * numJumps % 1f;
				target.localPosition = from + (endValue - from) * t + Vector3.up * (4f * jumpPower * hop * (1f - hop));
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.localPosition, t => target.localPosition = from + (endValue - from) * t);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float from = 0f;
			return new Tweener(target, duration, () => from = target.localPosition.y, t =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, from + (endValue - from) * t, p.z);
			});
		}

		/// <summary>With an add mode, endValue is the turn to add; otherwise the angles to end at.</summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = Vector3.zero, to = endValue;
			return new Tweener(target, duration, () =>
			{
				from = target.localEulerAngles;
				if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
					to = from + endValue;
			}, t => target.localEulerAngles = from + (to - from) * t);
		}

		/// <summary>Shakes the scale by punch, vibrato times, fading out, and ends at the start scale.</summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 from = Vector3.one;
			return new Tweener(target, duration, () => from = target.localScale,
				t => target.localScale = from + punch * (Mathf.Sin(t * vibrato * Mathf.PI) * (1f - t)));
		}
	}
}
