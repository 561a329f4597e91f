/*
 * Runs one spawned enemy (shark, bird or bees, told apart by the GameObject's name and tag)
 * through spawn, attack, death and pooling. Init or Refresh clears the four flags and resets the
 * Spine visuals. Each call to Process checks the player's distance and may start one Attack tween,
 * then scales the Animator speed. Die sets every flag so no further attack can start, kills
 * running tweens and starts a falling tween whose update shows the water splash once. Release
 * freezes the Spine state and deactivates the object until Init runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class BeastController : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public GameObject wateSplash;
    public BoxCollider2D collider2D;
    public Transform teeth; //beasts mouth
    /// <summary>
    /// Init and Refresh pick a Bird skin with Random.Range(0, Count), whose upper bound is
    /// exclusive, so every entry can be chosen; an empty list makes skins[0] throw.
    /// </summary>
    public List<string> skins; //list che ha tutti gli skins per gli uccelli

    public Animator animator { get; private set; }
    public bool isHasAttacked { get; set; }
    public bool isHasBitten { get; set; }
    public bool isHasBeenHit { get; set; }
    /// <summary>
    /// Guards the falling tween's OnUpdate so the splash sound and object fire only once per fall,
    /// even though the check runs every frame.
    /// </summary>
    public bool ishasTouchedWater { get; set; }

    /// <summary>
    /// animazione anim2 viene svoto in loop dopo anim1, se anim2 non viene assegnata allora animazione
    /// anim1 viene svolta una volta sola
    /// </summary>
    /// <param name="anim1"></param>
    /// <param name="anim2"></param>
    private void SetAnimation(string anim1, string anim2 = "")
    {
        // With no anim2, loop is true, so anim1 repeats on track 0. Otherwise anim1 plays once and
        // anim2 is queued after it, looping.
        skeletonAnimation.state.SetAnimation(0, anim1, anim2.Equals(string.Empty));
        if (!anim2.Equals(string.Empty))
        {
            skeletonAnimation.state.AddAnimation(0, anim2, true, 0);
        }
    }

    /// <summary>
    /// the beast can attack the player if his need attack function is true.
    /// </summary>
    /// <returns></returns>
    private bool IsAllowedToApproach()
    {
        // Example: with minSharktDist 5, the player must be within 4.5 units horizontally. Setting
        // isHasAttacked blocks any second approach in the same spawn, and a player in a portal is
        // never approached.
        return Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) <
               PlaygroundController.Instance.minSharktDist - 0.5f && !isHasAttacked &&
               !PlayerController.Instance.isInPortal;
    }

    private bool IsAllowedToAttack()
    {
        // Adds a vertical check: the teeth must be within 2 units of the player's height. A beast
        // already hit cannot attack.
        return IsAllowedToApproach() &&
               Mathf.Abs(teeth.position.y - PlayerController.Instance.transform.position.y) < 2 && !isHasBeenHit;
    }

    public void BeeSound()
    {
        AudioController.PlayStream(GameManager.Instance.BeesAudioSource,
            LanguageAudio.Instance.GetSoundByName("bees"));
    }

    public void SharkRoar()
    {
        AudioController.PlayStream(GameManager.Instance.SharkAudioSource,
            LanguageAudio.Instance.GetSoundByName("SharkRoar"));
    }

    public void BirdRoar()
    {
        AudioController.PlayStream(GameManager.Instance.BirdAudioSource,
            LanguageAudio.Instance.GetSoundByName("BirdRoar"));
    }

    /// <summary>
    /// initialize all variables one more time before spawning the beast again.
    /// </summary>
    public void Refresh()
    {
        // Both Refresh and Init clear these flags. Otherwise a recycled beast would keep
        // isHasAttacked true from its last life and never attack again.
        isHasAttacked = false;
        isHasBitten = false;
        isHasBeenHit = false;
        ishasTouchedWater = false;
        skeletonAnimation.gameObject.SetActive(true);
        collider2D.enabled = true;
        // A shark shows its splash while alive; other beasts keep it hidden until Die shows it on
        // hitting the bottom.
        if (tag == "Shark")
            wateSplash.SetActive(true);
        else
            wateSplash.SetActive(false);

        if (name == "Bird")
        {
            // Die moves and Attack tilts the Bird's skeleton child, so its offset, rotation and
            // Idle loop are restored here, and it gets a fresh random skin.
            skeletonAnimation.transform.localPosition = Vector2.down * 0.30f;
            skeletonAnimation.transform.eulerAngles = Vector3.zero;
            skeletonAnimation.state.SetAnimation(0, "Idle", true);

            skeletonAnimation.skeleton.SetSkin(skins[Random.Range(0, skins.Count)]);
        }
        else
        {
            // Bees get no Idle call on either path here. Bees and sharks share the fixed local
            // offset (0.75, -1.41).
            if (name != "Bees")
            {
                skeletonAnimation.state.SetAnimation(0, "Idle", true);
            }

            skeletonAnimation.transform.localPosition = new Vector2(.75f, -1.41f);
        }
    }

    /// <summary>
    /// called after beast spawn. beast checks if he attacks or should just idle.
    /// </summary>
    public void UpdateBeast()
    {
        // Attack sets isHasAttacked first, so repeated UpdateBeast calls trigger it at most once
        // per spawn.
        if (IsAllowedToAttack())
        {
            Attack();
        }
    }

    /// <summary>
    /// called when the beast dies
    /// </summary>
    public void Die()
    {
        //play punch sound then turn off collider
        AudioController.PlayStream(GameManager.Instance.punchAudioSource,
            LanguageAudio.Instance.GetSoundByName("punch"));
        // Bees have no death animation; they only fall a long way (local Y -35 in 0.5s), and their
        // buzzing stream is stopped before the death sound plays.
        if (name == "Bees")
        {
            AudioController.StopStream(GameManager.Instance.BeesAudioSource);
            AudioController.PlayStream(GameManager.Instance.BeesAudioSource,
                LanguageAudio.Instance.GetSoundByName("beeDeath"));
            // All three flags go true so IsAllowedToAttack stays false for the rest of this life.
            isHasBeenHit = true;
            isHasAttacked = true;
            isHasBitten = true;
            collider2D.enabled = false;
            // Kills any attack move or rotate tween still running, so it cannot fight the fall
            // tween over the same transform.
            skeletonAnimation.transform.DOKill();
            skeletonAnimation.transform.DOLocalMoveY(-35, 0.5f).SetEase(Ease.InQuad).OnUpdate(() =>
            {
                if (!ishasTouchedWater)
                {
                    // The world Y is compared against one unit above the screen bottom, so the
                    // splash appears just as the beast reaches the edge.
                    if (skeletonAnimation.transform.position.y < GetScreen.bottom + 1)
                    {
                        Debug.Log("hit water");

                        Debug.Log("audio buzy" + GameManager.Instance.BeesAudioSource.isPlaying);
                        AudioController.PlayStream(GameManager.Instance.waterSplashAudioSource,
                            LanguageAudio.Instance.GetSoundByName("waterSplash"));
                        wateSplash.SetActive(true);
                        ishasTouchedWater = true;
                    }
                }
            });
        }
        else
        {
            isHasBeenHit = true;
            isHasAttacked = true;
            isHasBitten = true;
            // Die plays once and Dead then loops, so the corpse stays in its dead pose while it
            // falls.
            SetAnimation("Die", "Dead");
            if (wateSplash != null)
            {
                wateSplash.SetActive(false);
            }

            collider2D.enabled = false;

            skeletonAnimation.transform.DOKill();
            // The shark drops to local Y -8 with no splash trigger, since its splash was hidden
            // just above.
            if (tag == "Shark")
            {
                skeletonAnimation.transform.DOLocalMoveY(-8, 0.7f).SetEase(Ease.InQuad);
                //falling animation
                AudioController.PlayStream(GameManager.Instance.SharkAudioSource,
                    LanguageAudio.Instance.GetSoundByName("SharkDeath"));
            }
            else
            {
                AudioController.PlayStream(GameManager.Instance.BirdAudioSource,
                    LanguageAudio.Instance.GetSoundByName("BirdDeath"));
                // The bird falls further and slower than the shark, and splashes on reaching the
                // screen bottom like the bees.
                skeletonAnimation.transform.DOLocalMoveY(-10f, 0.9f).SetEase(Ease.InQuad).OnUpdate(() =>
                {
                    if (!ishasTouchedWater)
                    {
                        if (skeletonAnimation.transform.position.y < GetScreen.bottom + 1)
                        {
                            print("watersplash");
                            // The splash has its own source, so the bird's death sound plays on.
                            AudioController.PlayStream(GameManager.Instance.waterSplashAudioSource,
                                LanguageAudio.Instance.GetSoundByName("waterSplash"));
                            wateSplash.SetActive(true);
                            ishasTouchedWater = true;
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// bees have no attacking animation
    /// </summary>
    private void AttackAnimation()
    {
        // Bird is not Bees, so it gets the Attack animation and also a tilt of -45 degrees over 1s
        // before rotating back.
        if (name != "Bees")
        {
            SetAnimation("Attack", "Idle");
        }

        if (name == "Bird")
        {
            skeletonAnimation.transform.DORotate(Vector3.forward * -45, 1f).SetEase(Ease.OutQuart).OnComplete(() =>
            {
                skeletonAnimation.transform.DORotate(Vector3.forward, 1f).SetEase(Ease.OutQuart);
            });
        }
    }

    /// <summary>
    /// shark and bird move to the player's height and then back
    /// </summary>
    public void Attack()
    {
        isHasAttacked = true;
        // The local position is captured before any tween starts, so the return move goes back to
        // the pre-attack height.
        Vector2 pos = skeletonAnimation.transform.localPosition;
        switch (name)
        {
            case "Shark":
                {
                    // sound.
                    SharkRoar();
                    //Animation.
                    SetAnimation("Jump", "Idle");

                    // The shark moves in world space to the player's Y in 0.6s, then back in local
                    // space to the saved Y in 0.6s.
                    skeletonAnimation.transform.DOMoveY(PlayerController.Instance.transform.position.y, .6f)
                        .OnComplete(() => { skeletonAnimation.transform.DOLocalMoveY(pos.y, .6f); });
                }

                break;
            case "Bird":
                {
                    // sound.
                    BirdRoar();

                    //Animation.
                    SetAnimation("Attack", "Idle");

                    skeletonAnimation.transform.DORotate(Vector3.forward * -45, 1f).SetEase(Ease.OutQuart);
                    // The bird's dive and return take 1s each. It tilts on the way down and
                    // rotates back while returning.
                    skeletonAnimation.transform.DOMoveY(PlayerController.Instance.transform.position.y, 1f)
                        .OnComplete(() =>
                        {
                            skeletonAnimation.transform.DOLocalMoveY(pos.y, 1f);
                            skeletonAnimation.transform.DORotate(Vector3.forward, 1f).SetEase(Ease.OutQuart);
                        });
                }
                break;
        }
    }

    /// <summary>
    /// called after the beast spawn to initialize all variables of attack and beast itself
    /// </summary>
    public void Init()
    {
        isHasAttacked = false;
        isHasBeenHit = false;
        isHasBitten = false;
        ishasTouchedWater = false;
        // The Animator is fetched here, so Init must run before Release or Process, both of which
        // use it.
        animator = GetComponent<Animator>();

        if (name == "Bird")
            skeletonAnimation.skeleton.SetSkin(skins[Random.Range(0, skins.Count)]);
        if (name != "Bees")
            skeletonAnimation.state.SetAnimation(0, "Idle", true);
        if (name != "Shark") 
            wateSplash.SetActive(false);
        // Undoes Release, which sets TimeScale to 0 and freezes the skeleton while the object is
        // pooled.
        skeletonAnimation.state.TimeScale = 1;
        gameObject.SetActive(true);
        animator.enabled = true;
    }

    /// <summary>
    /// called when beast dies to turn off all variables and be ready for spawning
    /// </summary>
    public void Release()
    {
        isHasBeenHit = false;
        isHasAttacked = false;
        isHasBitten = false;
        animator.enabled = false;
        // A TimeScale of 0 stops Spine animation advancing, and deactivating the object hides it
        // until Init runs.
        skeletonAnimation.state.TimeScale = 0;
        gameObject.SetActive(false);
    }

    public void Process()
    {
        UpdateBeast();
        // Example: an acceleration of 2 gives an Animator speed of 1 + 2 × 0.5 = 2; an
        // acceleration of 0 keeps normal speed.
        animator.speed = 1 + PlaygroundController.Instance.acceleration * 0.5f;
    }
}
