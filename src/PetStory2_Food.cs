/*
 * Crunches a thrown food once it falls below local y -450: it spawns a particle, plays a random
 * throw sound and destroys itself. It also wraps the food horizontally, so passing 100 units
 * beyond one bound puts it 100 units beyond the other at the same height.
 */
using UnityEngine;

public class PetStory2_Food : MonoBehaviour 
{
	public Transform RightBound;
	public Transform LeftBound;
	public GameObject FoodParticlePrefab;

	void FixedUpdate()
	{
		if (transform.localPosition.y < -450f)
		{
			Crunch();
		}

		if (transform.localPosition.x > RightBound.localPosition.x + 100f)
		{
			transform.localPosition = new Vector3(LeftBound.localPosition.x - 100f, transform.localPosition.y, transform.localPosition.z);
		}
		else if (transform.localPosition.x < LeftBound.localPosition.x - 100f)
		{
			transform.localPosition = new Vector3(RightBound.localPosition.x + 100f, transform.localPosition.y, transform.localPosition.z);
		}
	}

	public void Crunch()
	{
		SpawnParticle(transform.position);
		Destroy(gameObject);
	}

	void SpawnParticle(Vector3 pos)
	{
		GameObject particle = Instantiate(FoodParticlePrefab) as GameObject;
		particle.transform.position = pos;
		particle.GetComponent<ParticleSystem>().Play();

		// Range(1, 4) picks suffix 1, 2 or 3.
		SoundManager.instance.PlaySound("sfx_game_food_throw_0" + Random.Range(1, 4), "SFX", "Pet", true, true, 0f, 1f, 1f, true);
	}
}
