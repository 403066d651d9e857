/*
 * Destroys each trigger collider named "Food" that touches this object, with a particle burst and
 * a random throw sound where it was.
 */
using UnityEngine;

public class PetStory2_Hit : MonoBehaviour
{
	public GameObject FoodParticlePrefab;

	void OnTriggerEnter2D(Collider2D collide)
	{
		if (collide.name != "Food") { return; }

		// Renaming first makes a second trigger callback, arriving before the deferred Destroy
		// takes effect, fail the name check.
		collide.name = "FoodDead";
		SpawnParticle(collide.transform.position);
		Destroy (collide.gameObject);
	}
	
	void OnTriggerStay2D(Collider2D collide)
	{
		if (collide.name != "Food") { return; }
		
		collide.name = "FoodDead";
		SpawnParticle(collide.transform.position);
		Destroy (collide.gameObject);		
	}

	void SpawnParticle(Vector3 pos)
	{
		GameObject obj = Instantiate(FoodParticlePrefab) as GameObject;
		obj.transform.position = pos;
		obj.GetComponent<ParticleSystem>().Play ();
		SoundManager.instance.PlaySound("sfx_game_food_throw_0" + Random.Range(1,4), "SFX", "Pet");
	}
}
