// Stand-ins for the Unity engine's sound: an AudioSource keeps the state the code reads back, and
// reports its clip playing for the clip's length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour, IScreenText
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		bool playing;
		float started;

		/// <summary>A clip plays for its length, a looping one until it is stopped.</summary>
		public bool isPlaying { get { return playing && (loop || Time.time - started < clip.length); } }

		public void Play()
		{
			playing = clip != null;
			started = Time.time;
		}

		public void Stop() { playing = false; }

		string IScreenText.ScreenText { get { return "sound " + (clip?.name ?? "") + (isPlaying ? " (playing)" : ""); } }
	}
}
