// Stand-in for the Unity engine's audio (AudioClip, AudioSource), a device: nothing is heard. A source
// keeps its settings and knows whether it is playing; a non-looping one stops once its clip has played.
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
		private float startTime;

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.unscaledTime - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}
}
