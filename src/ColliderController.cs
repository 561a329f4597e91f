/*
 * Handles trigger contacts with objects tagged Shark, Bird or Bees. A Dog-type collider takes
 * damage (50 for a shark, 40 for the others), plays the fight effect and sound, and marks the
 * enemy as having bitten. A Paddle-type collider kills the enemy instead. The enemy acted on is
 * always the instance held by PlaygroundController, not the object that entered the trigger.
 */
using System;
using UnityEngine;

public class ColliderController : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Shark")
		{
			if (this.type == ColliderController.Type.Dog)
			{
				PlaygroundController.Instance.Shark.isHasBitten = true;
				ScoreController.Instance.GetDamage(50f);
				PlayerController.Instance.fight.Play();
				AudioController.PlayStream(GameManager.Instance.fightAudioSource, LanguageAudio.Instance.GetSoundByName("fight", true), false);
			}
			else
			{
				PlaygroundController.Instance.Shark.Die();
			}
		}
		if (col.tag == "Bird")
		{
			if (this.type == ColliderController.Type.Dog)
			{
				PlaygroundController.Instance.Bird.isHasBitten = true;
				ScoreController.Instance.GetDamage(40f);
				PlayerController.Instance.fight.Play();
				AudioController.PlayStream(GameManager.Instance.fightAudioSource, LanguageAudio.Instance.GetSoundByName("fight", true), false);
			}
			else
			{
				PlaygroundController.Instance.Bird.Die();
			}
		}
		if (col.tag == "Bees")
		{
			if (this.type == ColliderController.Type.Dog)
			{
				PlaygroundController.Instance.Bee.isHasBitten = true;
				ScoreController.Instance.GetDamage(40f);
				PlayerController.Instance.fight.Play();
				AudioController.PlayStream(GameManager.Instance.fightAudioSource, LanguageAudio.Instance.GetSoundByName("fight", true), false);
			}
			else
			{
				PlaygroundController.Instance.Bee.Die();
			}
		}
	}

	/// <summary>
	/// Set in the inspector; any value other than Dog takes the kill branch.
	/// </summary>
	public ColliderController.Type type;

	public enum Type
	{
		Dog,
		Paddle
	}
}
