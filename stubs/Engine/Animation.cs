// Stand-ins for the Unity engine's animations and particle systems: nothing moves; a clip or an
// effect reports itself playing for its length, measured with Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip) { length = clip.length; }

		public float length { get; }
	}

	/// <summary>A clip asked for by a name it does not have yet is made for it, one second long.</summary>
	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float startedAt;

		public bool isPlaying { get { return playing != null && Time.time < startedAt + playing.length; } }

		public bool IsPlaying(string name) { return isPlaying && playing.name == name; }

		public AnimationState this[string name] { get { return new AnimationState(GetClip(name)); } }

		public AnimationClip GetClip(string name)
		{
			if (clip != null && clip.name == name)
				return clip;
			if (!clips.TryGetValue(name, out AnimationClip found))
				clips[name] = found = new AnimationClip { name = name };
			return found;
		}

		public bool Play() { return Play(clip); }

		public bool Play(string animation) { return Play(GetClip(animation)); }

		bool Play(AnimationClip c)
		{
			playing = c;
			startedAt = Time.time;
			return c != null;
		}

		public void Stop() { playing = null; }
	}

	public sealed class ParticleSystem : Component
	{
		[SerializeField] float duration = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		float startedAt = float.NegativeInfinity;

		public struct MainModule
		{
			internal MainModule(float duration) { this.duration = duration; }

			public float duration { get; }
		}

		public MainModule main { get { return new MainModule(duration); } }

		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

		public bool isPlaying { get { return Time.time < startedAt + duration; } }

		public void Play() { startedAt = Time.time; }

		public void Stop() { startedAt = float.NegativeInfinity; }
	}
}
