// Stand-in for the Spine runtime and its Unity renderer (Spine, Spine.Unity): it records the
// animations it is told to play; there is no skeleton data and nothing is drawn.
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
	}

	public class AnimationState
	{
		private readonly TrackEntry[] tracks = new TrackEntry[4];

		public float TimeScale = 1f;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			tracks[trackIndex] = new TrackEntry { Animation = new Animation(animationName) };
			return tracks[trackIndex];
		}

		/// <summary>Queued after the current entry; with no animation data it never becomes current
		/// unless the track is empty.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry { Animation = new Animation(animationName) };
			tracks[trackIndex] = tracks[trackIndex] ?? entry;
			return entry;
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
	}
}
