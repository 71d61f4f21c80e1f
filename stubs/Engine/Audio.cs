// Stand-ins for the Unity engine's sound: an AudioSource keeps the state the code reads back.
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

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }

		string IScreenText.ScreenText { get { return "sound " + (clip?.name ?? "") + (isPlaying ? " (playing)" : ""); } }
	}
}
