/*
 * Collision reactions for the bouncing Spaz body: hitting a collider named with "Anchor" detaches
 * any held trail to the parent, every second collision plays a random hit sound, and each bounce's
 * exit velocity is turned by a random small angle.
 */
using UnityEngine;

public class OopsStory3_Spaz : MonoBehaviour {

	public GameObject TrailPrefab;
	private GameObject currTrail;
	private Randomizer randomizer;
	private int hits;
	private Rigidbody2D body;

	void Start ()
	{
		body = this.GetComponent<Rigidbody2D>();
		randomizer = new Randomizer();
		randomizer.AddInts(1,7);
	}

	void OnCollisionEnter2D(Collision2D collide)
	{
		if (collide.collider.name.IndexOf("Anchor") != -1 && currTrail != null)
		{
			currTrail.transform.parent = this.transform.parent;
			currTrail = null;
		}

		hits++;
		if (hits % 2 == 0)
		{
			// "00" pads the number to two digits, e.g. 3 becomes "03".
			SoundManager.instance.PlaySound("sfx_oops_3_hit_" + randomizer.RandomInt().ToString("00"), "SFX", "Oops", true, true, 0.0f, 1.0f, 1f, true);
		}
	}

	void OnCollisionExit2D(Collision2D collide)
	{
		Vector2 velocity = body.velocity;
		// Integer Random.Range excludes 20, so the velocity turns by -20° to 19° while keeping its
		// speed.
		velocity = (Vector2)(Quaternion.Euler(Vector3.forward * UnityEngine.Random.Range(-20, 20)) * (Vector3)velocity);
		body.velocity = velocity;
	}
}
