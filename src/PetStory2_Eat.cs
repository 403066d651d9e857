/*
 * Watches the pet's mouth trigger. When a collider named Food enters or stays while MouthOpen or
 * OpenIdle plays, it is renamed FoodDead and Catch starts. The food is crunched, or destroyed if
 * it has no PetStory2_Food. Renaming stops the same food being caught again on later frames.
 */
using UnityEngine;

public class PetStory2_Eat : MonoBehaviour 
{
	public GameObject FoodParticlePrefab;
	public FateAnimator PetFate;

	void OnTriggerEnter2D(Collider2D collide)
	{
		if (collide.name != "Food") return;

		if (PetFate.IsPlayingSequence("MouthOpen") || PetFate.IsPlayingSequence("OpenIdle"))
		{
			collide.name = "FoodDead";
			PetFate.Play("Catch");

			SoundManager.instance.PlaySound("sfx_game_ chew_n_swallow", "SFX", "Pet", true, true, 0f, 1f, 1f, true);

			PetStory2_Food food = collide.GetComponent<PetStory2_Food>();
			if (food != null)
			{
				food.Crunch();
			}
			else
			{
				Destroy(collide.gameObject);
			}
		}
	}

	/// <summary>
	/// Catches food already inside the trigger when the mouth opens after it arrived; this path
	/// plays no chew sound.
	/// </summary>
	void OnTriggerStay2D(Collider2D collide)
	{
		if (collide.name != "Food") return;

		if (PetFate.IsPlayingSequence("MouthOpen") || PetFate.IsPlayingSequence("OpenIdle"))
		{
			collide.name = "FoodDead";
			PetFate.Play("Catch");
			PetStory2_Food food = collide.GetComponent<PetStory2_Food>();
			if (food != null)
			{
				food.Crunch();
			}
			else
			{
				Destroy(collide.gameObject);
			}
		}
	}

	void SpawnParticle(Vector3 pos)
	{
		GameObject particle = Instantiate(FoodParticlePrefab) as GameObject;
		particle.transform.position = pos;
		particle.GetComponent<ParticleSystem>().Play();
	}
}
