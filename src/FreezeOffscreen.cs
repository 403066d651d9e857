/*
 * Once the object's world y drops below -1200, stops and zeroes its 2D rigidbody, disables its
 * polygon collider, then disables this component so the check never runs again.
 */
using UnityEngine;

public class FreezeOffscreen : MonoBehaviour {
	private void FreezeSelf() {
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		if(rb != null) {
			rb.gravityScale = 0f;
			rb.velocity = Vector2.zero;
			rb.isKinematic = true;
		}

		PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
		if(poly != null) {
			poly.enabled = false;
		}
		
		GetComponent<FreezeOffscreen>().enabled = false;
	}
	
	// Use this for initialization
	void Awake () {
	}

	// Update is called once per frame
	void Update () {
		if(transform.position.y < -1200f) {
			FreezeSelf();
		}
	}
}
