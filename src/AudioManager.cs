/*
 * Keeps sound volume, music volume and mute in PlayerPrefs and applies them to a music source and
 * a sound-effects source. The music volume and mute setters push the new value to the sources at
 * once, and Start pushes the saved values when the object starts.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	public AudioSource musicAudioSource;
	public AudioSource soundAudioSource;

	public float SoundVolume
	{
		get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
		set { PlayerPrefs.SetFloat("SoundVolume", value); }
	}

	public float MusicVolume
	{
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set
		{
			PlayerPrefs.SetFloat("MusicVolume", value);
			musicAudioSource.volume = value;
		}
	}

	public bool Mute
	{
		get { return PlayerPrefs.GetInt("Mute", 0) > 0; }
		set
		{
			PlayerPrefs.SetInt("Mute", value ? 1 : 0);
			musicAudioSource.mute = value;
			soundAudioSource.mute = value;
		}
	}

	void Start()
	{
		musicAudioSource.volume = MusicVolume;
		musicAudioSource.mute = Mute;
		soundAudioSource.mute = Mute;
	}

	public void PlaySound(AudioClip clip)
	{
		// Sound volume is read from PlayerPrefs on each call and passed as the one-shot's volume
		// scale, so a change applies from the next sound on.
		soundAudioSource.PlayOneShot(clip, SoundVolume);
	}

	public void PlayMusic(AudioClip clip)
	{
		// Asking for the clip that is already playing keeps it going instead of restarting it. A
		// stopped source with the same clip is restarted.
		if (musicAudioSource.clip == clip && musicAudioSource.isPlaying)
		{
			return;
		}

		musicAudioSource.clip = clip;
		musicAudioSource.Play();
	}

	public void StopMusic()
	{
		musicAudioSource.Stop();
	}
}
