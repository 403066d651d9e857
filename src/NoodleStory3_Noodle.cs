/*
 * Clears inAir when the object collides with one named Ground, which NoodleStory3 reads to end a
 * fall.
 */
using UnityEngine;

public class NoodleStory3_Noodle : MonoBehaviour {
	#region Variables

	[HideInInspector]
	public bool inAir = false;

	#endregion


	#region Functions

	private void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.name == "Ground") {
			inAir = false;
		}
	}

	#endregion
}
