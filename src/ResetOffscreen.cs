/*
 * Returns an object that falls below y -1200 to its Awake position, stopping its physics and
 * resetting its animation.
 */
using UnityEngine;

public class ResetOffscreen : MonoBehaviour
{
	Vector3 origin;
	
	void ResetSelf()
	{
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if (body != null) {
			// Zero gravity keeps it from falling again after the reset.
			body.gravityScale = 0;
			body.velocity = Vector2.zero;
		}
		FateAnimator anim = GetComponent<FateAnimator>();
		if (anim != null) {
			anim.SetSequenceToDefault();
		}
		transform.position = origin;
	}
	
	void Awake ()
	{
		origin = transform.position;
	}
	
	void Update ()
	{
		if (transform.position.y < -1200f) {
			ResetSelf();
		}
	}
}
