/*
 * Wraps a cookie horizontally: past local x ±1600, it moves 3200 units along world x toward the
 * other side.
 */
using UnityEngine;

public class NoodleStory7_Cookie : MonoBehaviour {
	
	private void FixedUpdate () {
		if (transform.localPosition.x > 1600) {
			transform.Translate(-Vector2.right * 3200, Space.World);
		} else if (transform.localPosition.x < -1600) {
			transform.Translate(Vector2.right * 3200, Space.World);
		}
	}
	
}
