/*
 * Drives the player's balloon and basket and reports obstacle distance to the playground. Each
 * Process call runs a fixed sequence: cast rays ahead and below to set obstacle and ground flags,
 * apply forward boost, pin and clamp position, ease rotation back toward level, then ramp
 * propeller animation speed and audio pitch. Steps later in that sequence read flags set by
 * earlier ones, such as isAnObsticalOnTheRight, isGrounded and isHasTouchedWater. FixedUpdate
 * separately applies upward force while isForcingUp is set. Init fetches the Rigidbody2D that the
 * physics methods use and Release sets it to null, so those methods need Init first.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class PlayerController : BaseController
{
	/// <summary>
	/// Serves three roles: the cap on forward tilt in ForceForward, the lowest rate used in
	/// stabiliseRotation, and the tilt at which easing resumes while forcing.
	/// </summary>
	private const float minAngleRotSpeed = 20f;

	public static PlayerController Instance;

	private float rotationSpeed = 1f;
	/// <summary>
	/// Captured in Init; stabilisePosition writes it back every frame so the player never drifts
	/// horizontally.
	/// </summary>
	private float constPosXPlayer;
	private float cellLength;
	public float Rrotation;
	/// <summary>
	/// Smallest horizontal gap seen between lineCastObstical1Start and a hit since the last
	/// releaseObstical; maxDistanceToAnObctical holds the first such gap, and zero in both means no
	/// tracking is active.
	/// </summary>
	public float distanceToAnObctical { get; set; }

	public float maxDistanceToAnObctical { get; set; }

	private PolygonCollider2D collider;

	public BoxCollider2D paddleCollider; // box colllider for paddle
	public Transform bucketEdge;

	public Transform lineCastObstical1Start, lineCastObstical2Start, lineCastObstical3Start,lineCastObstical1End, lineCastObstical2End, lineCastObstical3End, lineCastGroundStart, lineCastGroundEnd;

	public Transform LineCastingObject;

	public Transform balloonTransform;

	public Transform collector;

	public Transform sharkAttackPoint;

	public Transform magnetTransform;
	public Animator WaterRipples;

	public Rigidbody2D lifter;

	public Rigidbody2D thisRigidBody { get; private set; }

	public bool isOverRotated { get; set; }

	public bool isStabilised { get; private set; }

	public bool isCollided { get; set; }

	public RaycastHit2D ObsticalHit;

	public bool isAnObsticalOnTheRight { get; set; }

	public bool isGrounded { get; set; }

	public bool isForcing { get; set; }
	public bool isMovingUp { get; set; }

	public bool isBig { get; set; }
	public bool isInPortal { get; set; }

	public bool isForceButtonPressed { get; set; }
	public bool isHasTouchedWater { get; set; }

	public bool isEngineHasChoked { get; set; }

	public bool isForcingUp { get; set; }

	public bool isAttackable { get; set; }

	public GameObject magnet;

	public ParticleSystem fight;

	public List<LineRenderer> ropes;

	public List<Transform> ropesEdge;

	public SkeletonAnimation prop;
	public SkeletonAnimation balloon;

	public SkeletonAnimation flame;

	public SkeletonAnimation basket;

	public void SetAnimation(string anim1, string anim2 = "")
	{
		// The loop flag is true only when anim2 is empty, so SetAnimation("Attack", "Idle") plays
		// Attack once and then loops Idle.
		basket.state.SetAnimation(0, anim1, anim2.Equals(string.Empty));
		if (!anim2.Equals(string.Empty))
		{
			basket.state.AddAnimation(0, anim2, true, 0.0f);
		}

		// This reads the track's current entry right after setting it, so a queued anim2 does not
		// count yet; the paddle collider is on only while "Attack" plays.
		string animName = basket.state.GetCurrent(0).Animation.Name;
		if (animName == "Attack")
		{
			paddleCollider.enabled = true;
			// Once the swing ends, the paddle is put away and attacking is re-armed.
			basket.state.GetCurrent(0).Complete += entry => { paddleCollider.enabled = false; isAttackable = true; };
		}
		else
		{
			paddleCollider.enabled = false;
			// Any non-attack animation re-arms attacking.
			isAttackable = true;
		}
	}

	private static float MAX_BOOST_ROTATION_SPEED = 4f;

	private static float NORMAL_ROTATION_SPEED = 1f;

	static DG.Tweening.TweenCallback aw;

	/// <summary>
	/// Hits only the "ground" layer and overwrites ObsticalHit each call, so after Raycasting it
	/// holds the ground ray's result. With countDist, the first hit seeds the maximum and later
	/// hits keep the minimum; for example a first gap of 3 and a later gap of 1.5 give a
	/// deltaAcceleration of 0.5.
	/// </summary>
	public bool lineCast(Transform start, Transform end, bool countDist = false)
	{
		Debug.DrawLine(start.position, end.position, Color.red);
		ObsticalHit = Physics2D.Linecast(start.position, end.position, 1 << LayerMask.NameToLayer("ground"));
		if (countDist && ObsticalHit.collider != null)
		{
			if (maxDistanceToAnObctical == 0)
			{
				maxDistanceToAnObctical = Mathf.Abs(ObsticalHit.point.x - 
								  this.lineCastObstical1Start.position.x);
				distanceToAnObctical = maxDistanceToAnObctical;
			}
			float dist = Mathf.Abs(ObsticalHit.point.x - this.lineCastObstical1Start.position.x);
			distanceToAnObctical = dist < distanceToAnObctical ? dist : distanceToAnObctical;
			// A hit at the ray start (a max of zero) is as close as one gets: the world stops.
			PlaygroundController.Instance.deltaAcceleration = maxDistanceToAnObctical == 0 ? 0 : distanceToAnObctical / maxDistanceToAnObctical;

			// Inside this branch the hit is non-null, so this returns true either way.
			return isAnObsticalOnTheRight ? true : ObsticalHit.collider != null;
		}

		return ObsticalHit.collider != null;
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Restores full acceleration and zeroes both distances so that the next hit seeds a new
	/// maximum.
	/// </summary>
	public void releaseObstical()
	{
		PlaygroundController.Instance.deltaAcceleration = 1;
		maxDistanceToAnObctical = 0;
		distanceToAnObctical = 0;
	}

	public void Raycasting()
	{
		// A collision restarts distance tracking before the rays are cast again.
		if (isCollided)
		{
			releaseObstical();
		}

		isAnObsticalOnTheRight = false;
		// An obstacle on any of the three rays flags it; each ray also updates the distance
		// tracking inside lineCast.
		isAnObsticalOnTheRight = lineCast(lineCastObstical1Start, lineCastObstical1End, true) ? true : false;
		isAnObsticalOnTheRight = lineCast(lineCastObstical2Start, lineCastObstical2End, true) ? true : isAnObsticalOnTheRight;
		isAnObsticalOnTheRight = lineCast(lineCastObstical3Start, lineCastObstical3End, true) ? true : isAnObsticalOnTheRight;
		// The ground ray passes no countDist, so it leaves the distance tracking alone.
		isGrounded = lineCast(lineCastGroundStart, lineCastGroundEnd) ? true : false;
	}

	/// <summary>
	/// Only Init and Release set isStabilised back to true.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll != null)
		{
			isCollided = true;
			isStabilised = false;
		}
	}

	public void OnCollisionExit2D(Collision2D coll)
	{
		isCollided = false;
	}

	public bool isAllowedToFroceForward()
	{
		// Forward boost needs the player airborne, clear ahead, forcing, and out of the water.
		return !isGrounded && !isAnObsticalOnTheRight && isForcing && !isHasTouchedWater;
	}

	public bool isAllowedToFrceUp()
	{
		// eulerAngles.z lies in [0, 360), so this accepts tilts from about -60 to +45 degrees; for
		// example z = 350 (-10 degrees) passes and z = 90 fails.
		if ((transform.eulerAngles.z < 45f && transform.eulerAngles.z >= 0f) ||
		    (transform.eulerAngles.z > 300f && transform.eulerAngles.z < 361f))
		{
			if (ScoreController.Instance.gasAmount > 0f && !isInPortal)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Called from FixedUpdate, so the force of 6 is added once per physics step.
	/// </summary>
	public void FroceUp()
	{
		if (isAllowedToFrceUp())
		{
			isMovingUp = true;
			thisRigidBody.AddForce(Vector2.up * FORCE_UP_MULTIPLYER);
			// The balloon expands once per life; only Init clears isBig.
			if (!isBig)
			{
				balloon.Expand();
				isBig = true;
				isGrounded = false;
			}
		}

		// The flame plays whenever gas remains outside a portal, even when the tilt check blocked
		// the force.
		if (ScoreController.Instance.gasAmount > 0f && !isInPortal)
		{
			PlayFlame();
		}
	}

	private void PlayFlame()
	{
		if (!flame.gameObject.activeSelf)
		{
			flame.gameObject.SetActive(true);
		}

		if (!GameManager.Instance.fireAudioSource.isPlaying)
		{
			AudioController.PlayStream(GameManager.Instance.fireAudioSource,
				LanguageAudio.Instance.GetSoundByName("fireBoost", true), false);
		}
	}

	private static float FORCE_UP_MULTIPLYER =
		6f;

	public void ForceForward()
	{
		// Adds 0.1 per call up to 4; for example 3.95 gives 4.05, which clamps to 4.
		PlaygroundController.Instance.speed = PlaygroundController.Instance.speed < 4f
			? Mathf.Clamp(PlaygroundController.Instance.speed + 0.1f, 0, 4f)
			: 4f;

		// Tilts forward by 0.3 degrees per call up to minAngleRotSpeed, unless an obstacle is
		// ahead.
		if (thisRigidBody.rotation < minAngleRotSpeed && !isAnObsticalOnTheRight)
		{
			thisRigidBody.rotation = Mathf.Clamp(thisRigidBody.rotation + 0.3f, -100, minAngleRotSpeed);
		}
	}

	public void stabiliseRotation()
	{
		if (!isCollided)
		{
			// Easing applies when not forcing, when in water, or once a forcing player has reached
			// the tilt cap, so forcing below the cap keeps its tilt.
			if ((isForcing && thisRigidBody.rotation >= minAngleRotSpeed) || !isForcing || isHasTouchedWater)
			{
				if (Mathf.Abs(thisRigidBody.rotation) > 1f)
				{
					// The rate scales with the tilt but never drops below 20; at dt 0.02, a tilt
					// of 30 loses 0.6 degrees and a tilt of 5 loses 0.4.
					thisRigidBody.rotation -= Time.deltaTime * rotationSpeed *
										 Mathf.Clamp(Mathf.Abs(thisRigidBody.rotation), minAngleRotSpeed,
											 1000f) * Mathf.Sign(thisRigidBody.rotation);
				}
				else
				{
					thisRigidBody.rotation = 0;
				}

				balloon.transform.localEulerAngles = Vector3.zero;
			}
		}

		// Runs even during collisions so the rays stay horizontal and the body never spins freely.
		LineCastingObject.eulerAngles = Vector3.zero;
		thisRigidBody.angularVelocity = 0;
		imitateRotation();
		drawRopes();
	}

	public void Attack()
	{
		if (isAttackable)
		{
			// Repeat calls are ignored until SetAnimation re-arms isAttackable.
			isAttackable = false;
			paddleCollider.enabled = true;

			if (isInPortal)
			{
				return;
			}

			SetAnimation("Attack", "Idle");

			AudioController.PlayStream(GameManager.Instance.playerAttackAudioSource,
				LanguageAudio.Instance.GetSoundByName("PlayerAttack", true), false);
		}
	}

	public void stabilisePosition()
	{
		transform.position = new Vector2(constPosXPlayer, transform.position.y);
		// y is clamped between bottom + 0.7 and height - 5.9, and velocity is zeroed when it hits
		// either bound.
		if (transform.position.y > GetScreen.height - 5.9f)
		{
			transform.position = new Vector3(transform.position.x, GetScreen.height - 5.9f);
			thisRigidBody.velocity = Vector3.zero;
		}
		else if (transform.position.y < GetScreen.bottom + 0.7f)
		{
			transform.position = new Vector3(transform.position.x, GetScreen.bottom + 0.7f);
			thisRigidBody.velocity = Vector3.zero;
		}

		// The water band (below bottom + 0.8) contains the lower clamp, so resting on the bottom
		// always counts as being in water.
		if (transform.position.y < GetScreen.bottom + 0.8f)
		{
			WaterRipples.gameObject.SetActive(true);
			// isHasTouchedWater gates these, so entry effects fire once per dip and not every
			// frame.
			if (!isHasTouchedWater)
			{
				SetAnimation("PaddleOut", "Paddle");
				PlaygroundController.Instance.NormalizeSpeed();
			}

			if (!GameManager.Instance.waterSplashAudioSource.isPlaying && !isHasTouchedWater)
			{
				AudioController.PlayStream(GameManager.Instance.waterSplashAudioSource,
					LanguageAudio.Instance.GetSoundByName("waterSplash", false), false);
			}

			if (!isHasTouchedWater)
			{
				AudioController.PlayStream(GameManager.Instance.wavesAudioSource,
					LanguageAudio.Instance.GetSoundByName("Waves", false), true);
			}

			isHasTouchedWater = true;
		}
		else
		{
			if (isHasTouchedWater)
			{
				SetAnimation("PaddleIn", "Idle");
			}

			WaterRipples.gameObject.SetActive(false);
			isHasTouchedWater = false;
			GameManager.Instance.wavesAudioSource.Stop();
		}

		// Grounded removes gravity; otherwise a weak pull of 0.2 applies.
		thisRigidBody.gravityScale = isGrounded ? 0 : 0.2f;
	}

	public void imitateRotation()
	{
		// The basket shows 30% of the body tilt; for example 20 degrees becomes 6.
		basket.transform.eulerAngles = Vector3.forward * thisRigidBody.rotation * 0.3f;
		if (thisRigidBody.rotation < 0)
		{
			this.balloonTransform.eulerAngles = Vector3.zero;
		}
	}

	public void drawRopes()
	{
		// ropesEdge is read as two halves, with rope i joining ropesEdge[i] to ropesEdge[Count/2 +
		// i]; for example 4 edges and 2 ropes give 0→2 and 1→3.
		for (int i = 0; i < ropes.Count; i++)
		{
			ropes[i].SetPosition(0, ropesEdge[i].position);
			ropes[i].SetPosition(1, ropesEdge[ropesEdge.Count / 2 + i].position);
		}
	}

	public void Forcing()
	{
		if (isAllowedToFroceForward() && ScoreController.Instance.gasAmount > 0f)
		{
			ForceForward();
		}
	}

	private void UpdatePropRotation()
	{
		float pitchCount = GameManager.Instance.propellerAudioSource.pitch;
		if (isForcing)
		{
			// Boosting with gas in the air raises speed and pitch by 1.5 per second up to 4;
			// otherwise both decay toward 0.
			if (!isHasTouchedWater && ScoreController.Instance.gasAmount > 0f)
			{
				prop.timeScale = Mathf.Clamp(prop.timeScale + Time.deltaTime * 1.5f, prop.timeScale,
					MAX_BOOST_ROTATION_SPEED);
				GameManager.Instance.propellerAudioSource.pitch = Mathf.Clamp(pitchCount + Time.deltaTime * 1.5f,
					pitchCount,
					MAX_BOOST_ROTATION_SPEED);
			}
			else
			{
				prop.timeScale = Mathf.Clamp(prop.timeScale - Time.deltaTime * 1.5f, 0, prop.timeScale);
				GameManager.Instance.propellerAudioSource.pitch =
					Mathf.Clamp(pitchCount - Time.deltaTime * 1.5f, 0f, pitchCount);
			}
		}
		else //player is not forcing
		{
			if (!isHasTouchedWater && ScoreController.Instance.gasAmount > 0f)
			{
				// When idling with gas, pitch climbs at 1 per second up to 1 and falls at 1.5 per
				// second down to 1, with timeScale pulled toward 2.
				if (GameManager.Instance.propellerAudioSource.pitch < 1f)
				{
					prop.timeScale = Mathf.Clamp(prop.timeScale + Time.deltaTime, 0, 2f);
					GameManager.Instance.propellerAudioSource.pitch =
						Mathf.Clamp(pitchCount + Time.deltaTime, pitchCount, NORMAL_ROTATION_SPEED);
				}
				else if (GameManager.Instance.propellerAudioSource.pitch >= 1f)
				{
					prop.timeScale = Mathf.Clamp(prop.timeScale - Time.deltaTime * 1.5f, 2, prop.timeScale);
					GameManager.Instance.propellerAudioSource.pitch =
						Mathf.Clamp(pitchCount - Time.deltaTime * 1.5f, NORMAL_ROTATION_SPEED, pitchCount);
				}
			}
			else
			{
				if (pitchCount > 0f)
				{
					prop.timeScale = Mathf.Clamp(prop.timeScale - Time.deltaTime * 1.5f, 0, prop.timeScale);
					GameManager.Instance.propellerAudioSource.pitch =
						Mathf.Clamp(pitchCount - Time.deltaTime * 1.5f, 0, pitchCount);
				}
				else
				{
					// Once pitch reaches 0, both values are held at exactly zero.
					prop.timeScale = 0f;
					GameManager.Instance.propellerAudioSource.pitch = 0;
				}
			}
		}
	}

	public override void Init()
	{
		{
			transform.localScale = PlaygroundController.PlayerSourceScale;
			isForcing = false;
			isForcingUp = false;
			isAttackable = true;
			paddleCollider.enabled = false;
			isHasTouchedWater = false;
			isCollided = false;
			isStabilised = true;
			isBig = false;
			isInPortal = false;
			isForceButtonPressed = false;
			isAnObsticalOnTheRight = false;
			flame.gameObject.SetActive(false);
			magnet.SetActive(false);
			prop.timeScale = 2f;
			distanceToAnObctical = 0;

			balloon.SmallIdle();

			// Places the player 2 units below its parent's origin; the constPosXPlayer read below
			// therefore includes the parent offset.
			transform.localPosition = Vector2.up * -2;

			foreach (var rope in ropes)
			{
				rope.sortingOrder = 2;
			}

			// The final true runs the delay in unscaled time, so the propeller sound starts even
			// while the game is paused.
			DOVirtual.DelayedCall(0.1f, () =>
			{
				AudioController.PlayStream(GameManager.Instance.propellerAudioSource,
					LanguageAudio.Instance.GetSoundByName("propeller", true), true);
			}, true);

			maxDistanceToAnObctical = 0;

			constPosXPlayer = transform.position.x;
			collider = GetComponent<PolygonCollider2D>();
			thisRigidBody = GetComponent<Rigidbody2D>();

			basket.state.SetAnimation(0, "Idle", true);

			thisRigidBody.rotation = 0;
			balloon.transform.eulerAngles = Vector2.zero;
			basket.transform.eulerAngles = Vector2.zero;
			drawRopes();
		}
	}

	/// <summary>
	/// Returns flags to their defaults and drops the component references, so Init must run again
	/// before reuse.
	/// </summary>
	public override void Release()
	{
		balloon.transform.eulerAngles = Vector2.zero;
		basket.transform.eulerAngles = Vector2.zero;
		thisRigidBody.rotation = 0;
		drawRopes();

		isForcingUp = false;
		isForcing = false;
		isCollided = false;
		isHasTouchedWater = false;
		isStabilised = true;
		isAnObsticalOnTheRight = false;
		isForceButtonPressed = false;
		isInPortal = false;
		distanceToAnObctical = 0;
		maxDistanceToAnObctical = 0;
		constPosXPlayer = 0;
		collider = null;
		thisRigidBody = null;
	}

	public override void Process()
	{
		// Inside a portal all per-frame movement pauses. The order matters: Raycasting sets the
		// flags that Forcing reads, and stabilisePosition sets the water flag read by the two
		// steps after it.
		if (!isInPortal)
		{
			Raycasting();
			Forcing();
			stabilisePosition();
			stabiliseRotation();
			UpdatePropRotation();
		}
	}

	void FixedUpdate()
	{
		if (isForcingUp)
			FroceUp();
	}
}
