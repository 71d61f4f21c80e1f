using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Music and effect sounds, at the master volumes kept in the options. Clips are loaded by key
	/// from Resources/Sound.
	/// </summary>
	public class SoundManager : MonoSingleton<SoundManager>
	{
		/// <summary>
		/// The keys of the lobby's interface sounds.
		/// </summary>
		public static class UiTableKey
		{
			public const string ui_get_dia = "ui_get_dia";
			public const string ui_get_gold = "ui_get_gold";
		}

		private AudioSource music;

		private readonly List<AudioSource> effects = new List<AudioSource>();

		private float musicVolume = 1f;

		private float musicMasterVolume = 1f;

		private float effectMasterVolume = 1f;

		private void Awake()
		{
			DontDestroyOnLoad();
			UpdateOption();
		}

		public void Oninit()
		{
			if (music == null)
			{
				music = gameObject.AddComponent<AudioSource>();
				music.loop = true;
			}
			UpdateOption();
		}

		/// <summary>
		/// Rereads the master volumes that the options keep.
		/// </summary>
		public void UpdateOption()
		{
			musicMasterVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
			effectMasterVolume = PlayerPrefs.GetFloat("EffectVolume", 1f);
			if (music != null)
				music.volume = musicVolume * musicMasterVolume;
		}

		public float GetEffectMasterVolume()
		{
			return effectMasterVolume;
		}

		public float GetMusicMasterVolume()
		{
			return musicMasterVolume;
		}

		public void PlayLoop(string key, float volume)
		{
			if (music == null)
				Oninit();
			musicVolume = volume;
			music.clip = Resources.Load<AudioClip>("Sound/" + key);
			music.volume = volume * musicMasterVolume;
			music.Play();
		}

		public AudioSource PlayOnce(string key, float volume = 1f)
		{
			AudioSource source = effects.Find(s => !s.isPlaying);
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
				effects.Add(source);
			}
			source.clip = Resources.Load<AudioClip>("Sound/" + key);
			source.volume = volume * effectMasterVolume;
			source.Play();
			return source;
		}
	}
}
