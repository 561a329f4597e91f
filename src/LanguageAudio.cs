using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound clips, found by name.
/// </summary>
public class LanguageAudio : MonoBehaviour
{
	public static LanguageAudio Instance;

	public List<AudioClip> clips;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Returns the clip of that name, or null. warnIfMissing prints a warning when there is none.
	/// </summary>
	public AudioClip GetSoundByName(string name, bool warnIfMissing = false)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip.name == name)
			{
				return clip;
			}
		}
		if (warnIfMissing)
		{
			print("WARNING: no sound named '" + name + "'");
		}
		return null;
	}
}
