/*
 * Clears inAir when the pet collides with an object named "Ground".
 */
using UnityEngine;

public class PetStory6_Pet : StoryItem {

	[HideInInspector]
	public bool inAir;

	protected void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.name == "Ground") {
			inAir = false;
		}
	}
}
