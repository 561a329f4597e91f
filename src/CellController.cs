/*
 * Manages one level segment. Init spawns its obstacles, stars, portals, gas and magnet at child
 * placeholder transforms, parents the segment under the playground's cell group and deactivates
 * it. Process measures distances from the player's collector to each item and collects stars, gas
 * and the magnet, or moves the player through portals. The parallel bool arrays starActivity,
 * IsPortalInActive and IsPortalOutActive share indices with their lists and mark items that can
 * still be used. The Refresh methods re-arm them, and Release destroys the spawned objects and
 * clears the lists. All of this relies on the PlaygroundController, PlayerController,
 * ScoreController, GameManager and LanguageAudio singletons.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class CellController : MonoBehaviour
{
	public bool isGasActive { get; set; }

	public bool isMagnetActive { get; set; }

	public List<GameObject> ObstaclePrefabs;

	public List<SkeletonAnimation> stars;

	public List<GameObject> portalsIn;

	public List<GameObject> portalsOut;

	public GameObject magnet;

	public Animator magnetAnimator;

	/// <summary>
	/// Shares indices with stars; true means the star can still be collected, and InitStars and
	/// RefreshStars set every entry true.
	/// </summary>
	public bool[] starActivity;

	public bool[] IsPortalInActive;

	public bool[] IsPortalOutActive;

	public Transform edge;

	public Transform placeholdersGroup;

	public Transform starsPlaceholdersGroup;

	public Transform elementsGroup;

	public Transform portalsInGroup;

	public Transform portalsOutGroup;

	public Transform gasTransform;

	public Transform magnetPlaceholder;

	public List<GameObject> elements = new List<GameObject>();

	public List<Transform> placeholders = new List<Transform>();

	public List<Transform> starsPlaceholders = new List<Transform>();

	public List<Transform> portalsInPlaceholders = new List<Transform>();

	public List<Transform> portalsOutPlaceholders = new List<Transform>();

	public GameObject gas;

	/// <summary>
	/// Placeholders are the direct children of starsPlaceholdersGroup in hierarchy order; each one
	/// gets a star parented to it and named by its index, e.g. star_0, star_1.
	/// </summary>
	public void InitStars()
	{
		foreach (Transform transform in this.starsPlaceholdersGroup.transform)
		{
			this.starsPlaceholders.Add(transform);
		}
		foreach (Transform transform2 in this.starsPlaceholders)
		{
			this.stars.Add((UnityEngine.Object.Instantiate(PlaygroundController.Instance.starPrefab, transform2.transform.position, transform2.transform.rotation) as GameObject).GetComponent<SkeletonAnimation>());
			this.stars[this.stars.Count - 1].transform.parent = transform2;
			this.stars[this.stars.Count - 1].name = "star_" + (this.stars.Count - 1).ToString();
			// Gives each star a random animation speed between 0.7 and 1.3 so the stars do not
			// animate in step.
			this.stars[this.stars.Count - 1].timeScale = 1f + UnityEngine.Random.Range(-0.3f, 0.3f);
		}
		// Allocated after the loop so its length matches the number of stars created.
		this.starActivity = new bool[this.stars.Count];
		for (int i = 0; i < this.starActivity.Length; i++)
		{
			this.starActivity[i] = true;
		}
	}

	public void InitPortals()
	{
		foreach (Transform inPlaceholder in this.portalsInGroup)
		{
			this.portalsInPlaceholders.Add(inPlaceholder);
		}
		foreach (Transform outPlaceholder in this.portalsOutGroup)
		{
			this.portalsOutPlaceholders.Add(outPlaceholder);
		}
		this.IsPortalInActive = new bool[this.portalsInPlaceholders.Count];
		this.IsPortalOutActive = new bool[this.portalsOutPlaceholders.Count];
		for (int i = 0; i < this.IsPortalOutActive.Length; i++)
		{
			this.IsPortalOutActive[i] = true;
		}
		for (int j = 0; j < this.IsPortalInActive.Length; j++)
		{
			this.IsPortalInActive[j] = true;
		}
		foreach (Transform transform in this.portalsInPlaceholders)
		{
			GameObject portalIn = UnityEngine.Object.Instantiate(PlaygroundController.Instance.PortalInPrefab, transform.transform.position, transform.transform.rotation) as GameObject;
			this.portalsIn.Add(portalIn);
			// Index Count - 1 pairs the newest portal with the placeholder at the same position in
			// the list.
			this.portalsIn[this.portalsIn.Count - 1].transform.parent = this.portalsInPlaceholders[this.portalsIn.Count - 1].transform;
			// Zeroing the local position snaps the portal onto its parent placeholder.
			this.portalsIn[this.portalsIn.Count - 1].transform.localPosition = Vector2.zero;
		}
		foreach (Transform transform2 in this.portalsInPlaceholders)
		{
			GameObject portalOut = UnityEngine.Object.Instantiate(PlaygroundController.Instance.PortalOutPrefab, transform2.transform.position, transform2.transform.rotation) as GameObject;
			this.portalsOut.Add(portalOut);
			this.portalsOut[this.portalsOut.Count - 1].transform.parent = this.portalsOutPlaceholders[this.portalsOut.Count - 1].transform;
			this.portalsOut[this.portalsOut.Count - 1].transform.localPosition = Vector2.zero;
		}
	}

	/// <summary>
	/// The placeholder lists are cleared along with the instances so that a later InitPortals does
	/// not append the same children a second time.
	/// </summary>
	public void ReleasePortals()
	{
		this.portalsInPlaceholders.Clear();
		this.portalsOutPlaceholders.Clear();
		foreach (GameObject obj in this.portalsIn)
		{
			UnityEngine.Object.Destroy(obj);
		}
		foreach (GameObject obj2 in this.portalsOut)
		{
			UnityEngine.Object.Destroy(obj2);
		}
		this.portalsIn.Clear();
		this.portalsOut.Clear();
	}

	public void InitObstacles()
	{
		foreach (Transform transform in this.placeholdersGroup.transform)
		{
			this.placeholders.Add(transform);
		}
		// Obstacle i is placed at placeholder i, so placeholdersGroup needs at least as many
		// children as ObstaclePrefabs has entries, or the index throws.
		for (int i = 0; i < this.ObstaclePrefabs.Count; i++)
		{
			this.elements.Add(UnityEngine.Object.Instantiate(this.ObstaclePrefabs[i], this.placeholders[i].transform.position, this.placeholders[i].transform.rotation) as GameObject);
			this.elements[i].transform.parent = this.elementsGroup;
		}
	}

	/// <summary>
	/// The gas is spawned hidden with isGasActive false; UpdateGas collects it only after the flag
	/// becomes true.
	/// </summary>
	private void InitGas()
	{
		this.gas = (UnityEngine.Object.Instantiate(PlaygroundController.Instance.gasPrefab, this.gasTransform.position, this.gasTransform.rotation) as GameObject);
		this.gas.transform.parent = this.gasTransform;
		this.isGasActive = false;
		this.gas.SetActive(false);
	}

	private void ReleaseGas()
	{
		UnityEngine.Object.Destroy(this.gas);
	}

	public void ReleaseStars()
	{
		foreach (SkeletonAnimation skeletonAnimation in this.stars)
		{
			if (skeletonAnimation != null)
			{
				UnityEngine.Object.Destroy(skeletonAnimation.gameObject);
			}
		}
		this.stars.Clear();
		this.starsPlaceholders.Clear();
	}

	public void ReleaseObstacle()
	{
		foreach (GameObject gameObject in this.elements)
		{
			if (gameObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		this.elements.Clear();
		this.placeholders.Clear();
	}

	public void UpdateStars()
	{
		// While the player is inside a portal, nothing is collected.
		if (PlayerController.Instance.isInPortal)
		{
			return;
		}
		for (int i = 0; i < this.stars.Count; i++)
		{
			if (this.starActivity[i] && Vector2.Distance(this.stars[i].transform.position, PlayerController.Instance.collector.transform.position) < PlaygroundController.Instance.minFeatDist)
			{
				// The loop variable is copied because the callback runs later, when i would hold a
				// different value.
				int index = i;
				AudioController.PlayStream(GameManager.Instance.pointAudoiSource, LanguageAudio.Instance.GetSoundByName("point", false), false);
				this.stars[i].transform.DOMove(PlayerController.Instance.transform.position, 0.2f, false).OnComplete(delegate
				{
					this.stars[index].gameObject.SetActive(false);
					ScoreController.Instance.AddScore(1);
				});
				// Cleared at once rather than in the callback, so the star is not collected again
				// during the 0.2 second tween.
				this.starActivity[i] = false;
			}
		}
	}

	private void CollectGas()
	{
		PlaygroundController.Instance.DisableGas();
		AudioController.PlayStream(GameManager.Instance.pointAudoiSource, LanguageAudio.Instance.GetSoundByName("GasCollect", false), false);
		// The gas is hidden and the gas score added only when the 0.2 second move tween completes.
		this.gas.transform.DOMove(PlayerController.Instance.transform.position, 0.2f, false).OnComplete(delegate
		{
			this.gas.gameObject.SetActive(false);
			ScoreController.Instance.AddGas();
		});
	}

	private bool IsGasInReach()
	{
		return Vector2.Distance(this.gasTransform.position, PlayerController.Instance.collector.transform.position) < PlaygroundController.Instance.minFeatDist;
	}

	private void UpdateGas()
	{
		if (PlayerController.Instance.isInPortal)
		{
			return;
		}
		if (this.isGasActive)
		{
			if (this.IsGasInReach())
			{
				this.CollectGas();
			}
		}
	}

	/// <summary>
	/// Disarms every exit portal so that later calls cannot trigger the exit again, then restores
	/// the player's scale (redrawing ropes on each tween update), attackability and collider state,
	/// and plays the exit sound.
	/// </summary>
	private void GetOutOfThePortal()
	{
		for (int i = 0; i < this.IsPortalOutActive.Length; i++)
		{
			this.IsPortalOutActive[i] = false;
		}
		PlayerController.Instance.isInPortal = false;
		PlayerController.Instance.transform.DOScale(PlaygroundController.PlayerSourceScale, 0.2f).OnUpdate(delegate
		{
			PlayerController.Instance.drawRopes();
		});
		PlayerController.Instance.thisRigidBody.gravityScale = 0f;
		PlayerController.Instance.isAttackable = true;
		PlayerController.Instance.paddleCollider.enabled = false;
		AudioController.PlayStream(GameManager.Instance.Portal, LanguageAudio.Instance.GetSoundByName("out", false), false);
	}

	/// <summary>
	/// Disarms every entry portal and stops the player's physics motion. The player then moves to
	/// the first entry portal's height and afterwards to the first exit portal's height, while
	/// shrinking to zero scale.
	/// </summary>
	private void GetInPortal()
	{
		for (int i = 0; i < this.IsPortalInActive.Length; i++)
		{
			this.IsPortalInActive[i] = false;
		}
		AudioController.PlayStream(GameManager.Instance.Portal, LanguageAudio.Instance.GetSoundByName("in", false), false);
		PlayerController.Instance.transform.DOMoveY(this.portalsIn[0].transform.position.y, 0.2f, false).OnComplete(delegate
		{
			PlayerController.Instance.transform.DOMoveY(this.portalsOut[0].transform.position.y, 0.5f, false);
		});
		PlayerController.Instance.thisRigidBody.gravityScale = 0f;
		PlayerController.Instance.thisRigidBody.velocity = Vector2.zero;
		PlayerController.Instance.isInPortal = true;
		PlayerController.Instance.transform.DOScale(Vector2.zero, 0.2f).OnUpdate(delegate
		{
			PlayerController.Instance.drawRopes();
		});
	}

	/// <summary>
	/// Entry portals trigger when the collector is closer than dist. Exit portals ignore dist and
	/// trigger once the collector's x reaches the portal's x; e.g. a portal at x 10 with the
	/// collector at 10.2 returns true.
	/// </summary>
	private bool IsPortalInReach(GameObject portal, float dist, bool isIn)
	{
		return (isIn && Vector2.Distance(portal.transform.position, PlayerController.Instance.collector.transform.position) < dist) || (!isIn && portal.transform.position.x <= PlayerController.Instance.collector.transform.position.x);
	}

	public void InitMagnets()
	{
		if (this.magnetPlaceholder != null)
		{
			this.magnet = (UnityEngine.Object.Instantiate(PlaygroundController.Instance.magnetPrefab, this.magnetPlaceholder.transform.position, this.magnetPlaceholder.transform.rotation) as GameObject);
			this.magnetAnimator = this.magnet.GetComponent<Animator>();
			this.magnetAnimator.enabled = true;
			this.isMagnetActive = true;
			this.magnet.transform.parent = this.magnetPlaceholder.transform;
			this.magnet.transform.localPosition = Vector2.zero;
		}
	}

	public void UpdateMagnets()
	{
		if (this.magnet != null && !PlayerController.Instance.isInPortal && this.isMagnetActive && Vector2.Distance(this.magnet.transform.position, PlayerController.Instance.collector.transform.position) < PlaygroundController.Instance.minFeatDist)
		{
			this.isMagnetActive = false;
			this.magnet.transform.DOMove(PlayerController.Instance.magnetTransform.position, 0.2f, false).OnComplete(delegate
			{
				this.isMagnetActive = false;
			});
			// Widens the shared pickup radius to 5. The delayed call resets it to 1.8 after 15
			// seconds, and its true argument makes that delay ignore Time.timeScale.
			PlaygroundController.Instance.minFeatDist = 5f;
			DOVirtual.DelayedCall(15f, delegate
			{
				PlaygroundController.Instance.minFeatDist = 1.8f;
				this.magnet.gameObject.SetActive(false);
				PlayerController.Instance.magnet.SetActive(false);
				PlaygroundController.Instance.EnableMagnets();
			}, true);
			this.magnetAnimator.SetTrigger("stop");
			// Reparented to the player's magnet transform so it moves with the player while the
			// effect lasts.
			this.magnet.transform.parent = PlayerController.Instance.magnetTransform;
			PlaygroundController.Instance.DisableMagnets();
			PlayerController.Instance.magnet.SetActive(true);
		}
	}

	public void UpdatePortals()
	{
		// Segments without entry portals skip both checks.
		if (this.portalsIn.Count > 0)
		{
			if (!PlayerController.Instance.isInPortal)
			{
				for (int i = 0; i < this.portalsIn.Count; i++)
				{
					// GetInPortal disarms every entry portal, so at most one entry happens per
					// call even if several portals are in reach.
					if (this.IsPortalInActive[i] && this.IsPortalInReach(this.portalsIn[i], PlaygroundController.Instance.minPortalInDist, true))
					{
						this.GetInPortal();
					}
				}
			}
			else
			{
				for (int j = 0; j < this.portalsOut.Count; j++)
				{
					if (this.IsPortalOutActive[j] && this.IsPortalInReach(this.portalsOut[j], PlaygroundController.Instance.minPortalOutDist, false))
					{
						this.GetOutOfThePortal();
					}
				}
			}
		}
	}

	/// <summary>
	/// Stars are moved back onto their placeholders because the collect tween moved them toward the
	/// player; they are then shown again and re-armed.
	/// </summary>
	public void RefreshStars()
	{
		foreach (SkeletonAnimation skeletonAnimation in this.stars)
		{
			skeletonAnimation.transform.localPosition = Vector2.zero;
			skeletonAnimation.gameObject.SetActive(true);
		}
		for (int i = 0; i < this.starActivity.Length; i++)
		{
			this.starActivity[i] = true;
		}
	}

	public void ReleaseMagnets()
	{
		UnityEngine.Object.Destroy(this.magnet);
		this.isMagnetActive = false;
	}

	public void RefreshPortals()
	{
		for (int i = 0; i < this.IsPortalInActive.Length; i++)
		{
			this.IsPortalInActive[i] = true;
		}
		for (int j = 0; j < this.IsPortalOutActive.Length; j++)
		{
			this.IsPortalOutActive[j] = true;
		}
	}

	/// <summary>
	/// Spawning happens before the segment is deactivated, so the spawned children start inactive
	/// along with it.
	/// </summary>
	public void Init()
	{
		this.InitObstacles();
		this.InitStars();
		this.InitPortals();
		this.InitGas();
		this.InitMagnets();
		base.transform.parent = PlaygroundController.Instance.cellsGroup.transform;
		// Keeps only the x coordinate; e.g. a position of (12, 3, 1) becomes (12, 0, 0).
		base.transform.position = Vector3.right * base.transform.position.x;
		base.gameObject.SetActive(false);
	}

	public void Release()
	{
		this.ReleaseStars();
		this.ReleaseObstacle();
		this.ReleasePortals();
		this.ReleaseGas();
		this.ReleaseMagnets();
	}

	/// <summary>
	/// When UpdatePortals enters a portal, isInPortal is already true by the time UpdateGas runs,
	/// so the gas check is skipped for that call.
	/// </summary>
	public void Process()
	{
		this.UpdateStars();
		this.UpdatePortals();
		this.UpdateGas();
		this.UpdateMagnets();
	}
}
