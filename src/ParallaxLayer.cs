/*
 * Scrolls x by amount times speed, wrapping it into [-width/2, width/2) so the layer loops.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour {
	public float speed = 1;
	public float width = 2048;

	public void Scroll(float amount) {
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Repeat(pos.x + amount * speed + width / 2, width) - width / 2;
		transform.localPosition = pos;
	}
}
