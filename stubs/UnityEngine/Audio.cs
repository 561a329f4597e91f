// Stand-in for the Unity engine's audio (AudioClip, AudioSource), a device: nothing is heard. A source
// keeps its settings and knows whether it is playing or paused; a non-looping one stops once its clip
// has played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		private bool playing;
		private bool paused;
		private float startTime;
		private float pauseTime;

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.unscaledTime - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startTime = Time.unscaledTime;
		}

		/// <summary>Only a source that is playing is paused; UnPause goes on from where it was.</summary>
		public void Pause()
		{
			if (isPlaying)
			{
				paused = true;
				pauseTime = Time.unscaledTime;
			}
			playing = false;
		}

		public void UnPause()
		{
			if (paused)
			{
				playing = true;
				paused = false;
				startTime += Time.unscaledTime - pauseTime;
			}
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}
}
