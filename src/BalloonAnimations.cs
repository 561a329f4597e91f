/*
 * Extension methods that set the balloon skeleton's track 0: Expand and Shrink play once and then
 * queue their looping idle, while SmallIdle loops at once.
 */
using Spine.Unity;

/// <summary>
/// The balloon's Spine animations.
/// </summary>
public static class BalloonAnimations
{
	public static void Expand(this SkeletonAnimation balloon)
	{
		balloon.state.SetAnimation(0, "Expand", false);
		balloon.state.AddAnimation(0, "BigIdle", true, 0f);
	}

	public static void Shrink(this SkeletonAnimation balloon)
	{
		balloon.state.SetAnimation(0, "Shrink", false);
		balloon.state.AddAnimation(0, "SmallIdle", true, 0f);
	}

	public static void SmallIdle(this SkeletonAnimation balloon)
	{
		balloon.state.SetAnimation(0, "SmallIdle", true);
	}
}
