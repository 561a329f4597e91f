// Stand-in for the Spine runtime and its Unity renderer (Spine, Spine.Unity): it plays the animations
// it is told to play on their tracks; there is no skeleton data, so every animation is a blank one of
// one second, and nothing is drawn.
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public Animation(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }

		internal float time;
		internal TrackEntry next;

		/// <summary>Raised each time the animation reaches its end.</summary>
		public event AnimationState.TrackEntryDelegate Complete;

		internal void OnComplete()
		{
			if (Complete != null)
			{
				Complete(this);
			}
		}
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		/// <summary>With no skeleton data, every animation lasts this long, in seconds.</summary>
		private const float Duration = 1f;

		private readonly TrackEntry[] tracks = new TrackEntry[4];

		public float TimeScale = 1f;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			tracks[trackIndex] = new TrackEntry { Animation = new Animation(animationName) };
			return tracks[trackIndex];
		}

		/// <summary>Queued to start when the current entry reaches its end.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry { Animation = new Animation(animationName) };
			if (tracks[trackIndex] == null)
			{
				tracks[trackIndex] = entry;
			}
			else
			{
				tracks[trackIndex].next = entry;
			}
			return entry;
		}

		/// <summary>Moves each track on by delta seconds; an entry that reaches its end completes, and
		/// the one queued after it takes its place.</summary>
		internal void Update(float delta)
		{
			for (int i = 0; i < tracks.Length; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null)
				{
					continue;
				}
				int ends = (int)((entry.time + delta * TimeScale) / Duration) - (int)(entry.time / Duration);
				entry.time += delta * TimeScale;
				if (ends > 0 && entry.next != null)
				{
					tracks[i] = entry.next;
				}
				for (int end = 0; end < ends; end++)
				{
					entry.OnComplete();
				}
			}
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return tracks[trackIndex];
		}
	}

	public class Skeleton
	{
		/// <summary>No skeleton data: there is nothing to re-skin.</summary>
		public void SetSkin(string skinName)
		{
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		private AnimationState animationState;
		private Skeleton skeletonData;

		public float timeScale = 1f;

		public AnimationState state { get { return animationState = animationState ?? new AnimationState(); } }

		public Skeleton skeleton { get { return skeletonData = skeletonData ?? new Skeleton(); } }

		void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
