/*
 * Keeps global audio settings (on/off flags and volumes for sound effects and for music) in
 * PlayerPrefs and tracks the AudioSources it has started in two lists: streams for effects and
 * musics for music. Init must run first, because it loads the saved settings and creates both
 * lists that the other list methods use. The play methods set the effective volume, which is the
 * stored volume times 0 or 1 from the enabled flag, and register the source. Changing a setting
 * rewrites the volume of every registered source and saves the new value. PlaySound bypasses the
 * lists entirely.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	public static void Init()
	{
		// Each key is read only if it exists, so on a first run the field initializers stay in
		// effect: both categories enabled at volume 1.
		if (PlayerPrefs.HasKey("music_enabled"))
		{
			AudioController.music_enabled = (PlayerPrefs.GetInt("music_enabled") == 1);
		}
		if (PlayerPrefs.HasKey("sounds_enabled"))
		{
			AudioController.sounds_enabled = (PlayerPrefs.GetInt("sounds_enabled") == 1);
		}
		if (PlayerPrefs.HasKey("music_volume"))
		{
			AudioController.music_volume = PlayerPrefs.GetFloat("music_volume");
		}
		if (PlayerPrefs.HasKey("sounds_volume"))
		{
			AudioController.sounds_volume = PlayerPrefs.GetFloat("sounds_volume");
		}
		// Both lists are replaced on every call, so sources registered before a repeated Init are
		// no longer tracked.
		AudioController.streams = new List<AudioSource>();
		AudioController.musics = new List<AudioSource>();
	}

	public static void Release()
	{
		AudioController.ReleaseSources(AudioController.streams);
		AudioController.ReleaseSources(AudioController.musics);
	}

	/// <summary>
	/// Stops each source and empties the list; the AudioSource components themselves are left in
	/// place.
	/// </summary>
	private static void ReleaseSources(List<AudioSource> sources)
	{
		foreach (AudioSource audioSource in sources)
		{
			audioSource.Stop();
		}
		sources.Clear();
	}

	public static bool IsSoundsEnabled()
	{
		return AudioController.sounds_enabled;
	}

	public static bool IsMusicEnabled()
	{
		return AudioController.music_enabled;
	}

	public static void EnableSounds(bool enable)
	{
		AudioController.sounds_enabled = enable;
		// Reapplies the stored volume so the new flag reaches streams that are already playing:
		// disabling sets them to 0 without stopping them, and enabling restores the saved level,
		// e.g. 0.7.
		AudioController.SetSoundsVolume(AudioController.sounds_volume);
		PlayerPrefs.SetInt("sounds_enabled", (!enable) ? 0 : 1);
	}

	public static void EnableMusic(bool enable)
	{
		AudioController.music_enabled = enable;
		AudioController.SetMusicVolume(AudioController.music_volume);
		PlayerPrefs.SetInt("music_enabled", (!enable) ? 0 : 1);
	}

	public static void SetSoundsVolume(float volume = 1f)
	{
		AudioController.sounds_volume = volume;
		// Effective volume is the stored volume times 1 when enabled and 0 when disabled; e.g. 0.6
		// with sounds off gives 0, but 0.6 is still saved and returns when sounds are re-enabled.
		AudioController.SetVolume(AudioController.streams, AudioController.sounds_volume * (float)((!AudioController.sounds_enabled) ? 0 : 1));
		PlayerPrefs.SetFloat("sounds_volume", volume);
	}

	public static void SetMusicVolume(float volume = 1f)
	{
		AudioController.music_volume = volume;
		AudioController.SetVolume(AudioController.musics, AudioController.music_volume * (float)((!AudioController.music_enabled) ? 0 : 1));
		PlayerPrefs.SetFloat("music_volume", volume);
	}

	/// <summary>
	/// Pausing applies to every source, but unpausing happens only when the category is enabled, so
	/// sources of a disabled category stay paused.
	/// </summary>
	private static void PauseSources(List<AudioSource> sources, bool pause, bool enabled)
	{
		foreach (AudioSource audioSource in sources)
		{
			if (pause)
			{
				audioSource.Pause();
			}
			else if (enabled)
			{
				audioSource.UnPause();
			}
		}
	}

	public static void PauseStreams(bool pause)
	{
		AudioController.PauseSources(AudioController.streams, pause, AudioController.sounds_enabled);
	}

	public static void PauseMusics(bool pause)
	{
		AudioController.PauseSources(AudioController.musics, pause, AudioController.music_enabled);
	}

	public static void Pause(bool pause)
	{
		AudioController.PauseStreams(pause);
		AudioController.PauseMusics(pause);
	}

	private static void SetVolume(List<AudioSource> sources, float volume)
	{
		foreach (AudioSource audioSource in sources)
		{
			audioSource.volume = volume;
		}
	}

	/// <summary>
	/// Guards against duplicates, so replaying a tracked source does not add it twice.
	/// </summary>
	private static void AddStream(AudioSource stream)
	{
		if (!AudioController.ExistsStream(stream))
		{
			AudioController.streams.Add(stream);
		}
	}

	private static bool ExistsStream(AudioSource stream)
	{
		return AudioController.streams.Contains(stream);
	}

	private static void RemoveStream(AudioSource stream)
	{
		if (AudioController.ExistsStream(stream))
		{
			AudioController.streams.Remove(stream);
		}
	}

	/// <summary>
	/// Volume is set before Play so the source starts at the effective level; loop defaults to
	/// false here, unlike in PlayMusic.
	/// </summary>
	public static void PlayStream(AudioSource stream, AudioClip clip = null, bool loop = false)
	{
		if (clip != null)
		{
			stream.clip = clip;
		}
		stream.loop = loop;
		stream.volume = AudioController.sounds_volume * (float)((!AudioController.sounds_enabled) ? 0 : 1);
		stream.Play();
		AudioController.AddStream(stream);
	}

	/// <summary>
	/// Only pauses; the source stays registered and still receives volume changes.
	/// </summary>
	public static void PauseStream(AudioSource stream)
	{
		stream.Pause();
	}

	/// <summary>
	/// Stopping also unregisters the source, so later volume changes no longer touch it.
	/// </summary>
	public static void StopStream(AudioSource stream)
	{
		stream.Stop();
		AudioController.RemoveStream(stream);
	}

	private static void AddMusic(AudioSource music)
	{
		if (!AudioController.ExistsMusic(music))
		{
			AudioController.musics.Add(music);
		}
	}

	private static bool ExistsMusic(AudioSource music)
	{
		return AudioController.musics.Contains(music);
	}

	private static void RemoveMusic(AudioSource music)
	{
		if (AudioController.ExistsMusic(music))
		{
			AudioController.musics.Remove(music);
		}
	}

	public static void PlayMusic(AudioSource music, AudioClip clip = null, bool loop = true)
	{
		if (clip != null)
		{
			music.clip = clip;
		}
		music.volume = AudioController.music_volume * (float)((!AudioController.music_enabled) ? 0 : 1);
		music.loop = loop;
		music.Play();
		AudioController.AddMusic(music);
	}

	public static void PauseMusic(AudioSource music)
	{
		music.Pause();
	}

	public static void StopMusic(AudioSource music)
	{
		music.Stop();
		AudioController.RemoveMusic(music);
	}

	/// <summary>
	/// Unity's PlayClipAtPoint uses a temporary source that is not tracked, so later volume or
	/// pause calls do not affect it; nothing plays when sounds are disabled.
	/// </summary>
	public static void PlaySound(AudioClip clip, Vector3 point = default(Vector3))
	{
		if (AudioController.sounds_enabled)
		{
			AudioSource.PlayClipAtPoint(clip, point, AudioController.sounds_volume);
		}
	}

	/// <summary>
	/// Sources started through PlayStream; null until Init runs.
	/// </summary>
	private static List<AudioSource> streams;

	private static List<AudioSource> musics;

	private static bool sounds_enabled = true;

	private static bool music_enabled = true;

	private static float sounds_volume = 1f;

	private static float music_volume = 1f;
}
