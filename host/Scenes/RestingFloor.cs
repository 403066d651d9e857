using UnityEngine;

// Stands in for the contact response of Unity's 2D physics (the Physics2D stand-in reports contacts but pushes nothing apart): a body falling onto this collider rests on its top and is carried up with it.
class RestingFloor : MonoBehaviour
{
	Vector2 last, speed;

	void Awake() { last = transform.position; }

	void FixedUpdate()
	{
		speed = ((Vector2)transform.position - last) / Time.fixedDeltaTime;
		last = transform.position;
	}

	void OnCollisionStay2D(Collision2D c)
	{
		Rigidbody2D b = c.rigidbody;
		if (b == null || b.isKinematic || b.velocity.y > speed.y)
			return;
		b.velocity = new Vector2(b.velocity.x, speed.y);
		b.position += new Vector2(0f, Mathf.Max(0f, collider2D.bounds.max.y - c.collider.bounds.min.y));
	}

	void OnCollisionEnter2D(Collision2D c) { OnCollisionStay2D(c); }
}
