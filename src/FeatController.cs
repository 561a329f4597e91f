using DG.Tweening;
using UnityEngine;

public class FeatController : MonoBehaviour
{
	public bool isActive { get; set; }

	/// <summary>
	/// Tweens over 0.3 seconds with an ease-in curve toward the player's position at the moment of
	/// the call.
	/// </summary>
	public void moveToPlayer()
	{
		base.transform.DOMove(PlaygroundController.Instance.player.transform.position, 0.3f, false).SetEase(Ease.InQuad).OnComplete(delegate
		{
		});
	}

	public void process()
	{
		if (this.isActive && Vector3.Distance(base.transform.position, PlaygroundController.Instance.player.transform.position) < PlaygroundController.Instance.minFeatDist)
		{
			// Cleared before the tween starts, so the object moves only once.
			this.isActive = false;
			this.moveToPlayer();
		}
	}
}
