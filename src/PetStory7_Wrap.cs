/*
 * Stops the rigidbody whenever its local position leaves a box: x between the two bounds, and y
 * between LeftBound's y minus 150 and the negation of that y minus 150.
 */
using UnityEngine;

public class PetStory7_Wrap : MonoBehaviour {

	public Transform RightBound;
	public Transform LeftBound;

	protected void FixedUpdate() {
		if (transform.localPosition.x > RightBound.localPosition.x) {
			rigidbody2D.velocity = Vector2.zero;
		} else if (transform.localPosition.x < LeftBound.localPosition.x) {
			rigidbody2D.velocity = Vector2.zero;
		} else if (transform.localPosition.y > -LeftBound.localPosition.y - 150) {
			rigidbody2D.velocity = Vector2.zero;
		}  else if (transform.localPosition.y < LeftBound.localPosition.y - 150) {
			rigidbody2D.velocity = Vector2.zero;
		}
	}
}
