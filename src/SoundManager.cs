using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Music and effect sounds, at the master volumes kept in the options.
	/// </summary>
	public class SoundManager : MonoSingleton<SoundManager>
	{
		private AudioSource music;

		private float musicMasterVolume = 1f;

		private float effectMasterVolume = 1f;

		public void Oninit()
		{
			if (music == null)
			{
				music = gameObject.AddComponent<AudioSource>();
				music.loop = true;
			}
			musicMasterVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
			effectMasterVolume = PlayerPrefs.GetFloat("EffectVolume", 1f);
		}
	}
}
