/*
 * Plays this pan's own sound when something named Finger collides with it.
 */
using UnityEngine;

public class NoodleStory1_Pan : MonoBehaviour {
	#region Variables

	public int panNum = 0;
	[HideInInspector]
	public CircleCollider2D circle;

	#endregion


	#region Functions

	private void Awake() {
		circle = GetComponent<CircleCollider2D>();
	}

	private void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.name == "Finger") {
			// Pan 2, for example, plays sfx_noodle_1_pan_02.
			SoundManager.instance.PlaySound(
				"sfx_noodle_1_pan_0" + panNum,
				"SFX",
				"Noodle"
			);
		}
	}

	#endregion
}
