/*
 * Tracks whether the character touches the Ground or BottleBox objects through inAir, which
 * OopsStory5 sets when launching and reads to end a fall. Hitting the box plays a bounce sound
 * whose volume grows with impact speed. Leaving contact while moving up fast plays a voice line.
 */
using UnityEngine;

public class OopsStory5_Oops : StoryItem 
{
	[HideInInspector]
	public bool inAir;

	AudioSource bounceSound;

	Randomizer randomizer;
	
	Rigidbody2D body;

	void Start()
	{
		randomizer = new Randomizer();
		randomizer.AddInts(1,4);

		body = GetComponent<Rigidbody2D>();
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.name == "Ground") {
			inAir = false;
		}

		if (collision.gameObject.name == "BottleBox") {
			inAir = false;
			// Volume is the impact speed over 2000, clamped to 0..1. A speed of 1000 gives 0.5,
			// and anything up to 200 gives at most 0.1, which stays silent.
			float vol = Mathf.Clamp01(collision.relativeVelocity.magnitude / 2000);

			// Only free falls make this sound; contacts while dragging or resting are skipped.
			if (vol > 0.1f && !OopsStory5.dragging && OopsStory5.falling) {
				SoundManager.instance.PlaySound("sfx_oops_bottle bounce", "SFX", "Oops", true, true).volume = vol;
				print("VOL: " + vol);

			}
		}
	}

	void OnCollisionStay2D(Collision2D collision)
	{
		if (collision.gameObject.name == "Ground") {
			inAir = false;
		}
		if (collision.gameObject.name == "BottleBox") {
			inAir = false;
		}
	}

	public void PlayBounce()
	{
		// A new voice starts only once the last has finished, so quick repeated bounces don't
		// overlap.
		if (bounceSound == null || !bounceSound.isPlaying) {
			bounceSound = SoundManager.instance.PlaySound("char_oops_5_Bounce_" + randomizer.RandomInt().ToString("00"), "SFX", "Oops");
		}
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		// Only exits with an upward speed over 800 count as a bounce.
		if (body.velocity.y > 800) {

			PlayBounce();
		}
	}
}
