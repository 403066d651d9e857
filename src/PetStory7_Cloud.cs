/*
 * A cloud plays its hit animation and a pop sound once when the pet comes within 300 units times
 * the cloud's x scale. It destroys itself when that animation completes.
 */
using System;
using UnityEngine;

public class PetStory7_Cloud : MonoBehaviour {

	public Transform Pet;

	private float hitDistance = 300;
	private float hitDistanceCurr;

	FateAnimator fate;

	bool hit;

	protected void Start() {
		fate = GetComponent<FateAnimator>();
	}

	protected void Update () {
		hitDistanceCurr = transform.localScale.x * hitDistance;

		float dist = Vector2.Distance(Pet.position, transform.position);

		if (dist < hitDistanceCurr && !hit) {
			hit = true;
			fate.Play("Hit");
			fate.AnimationCompleted += AnimComplete;

			SoundManager.instance.PlaySound("cloud_pop_" + UnityEngine.Random.Range(1, 5), "SFX", "Pet", true, true);
		}
	}

 	void AnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
		fate.AnimationCompleted -= AnimComplete;
		Destroy(gameObject);
	}
}
