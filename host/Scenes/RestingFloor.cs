using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Stands in for the contact response of Unity's 2D physics (the Physics2D stand-in reports contacts but pushes nothing apart): a body falling onto this collider rests on its top and is carried up with it; a floor that is a body itself is pushed down by a kinematic body on it.
// Contacts are resolved once the fixed step's collision messages are sent, so every script sees the collision as it came; as in Box2D, a resting body is left overlapping by a little slop, so it stays in contact while it lies there.
class RestingFloor : MonoBehaviour
{
	const float slop = 0.01f;
	readonly List<Collider2D> touching = new List<Collider2D>();
	Vector2 last, speed;

	void Awake() { last = transform.position; }

	void OnCollisionEnter2D(Collision2D c) { touching.Add(c.collider); }
	void OnCollisionStay2D(Collision2D c) { touching.Add(c.collider); }

	void FixedUpdate()
	{
		speed = ((Vector2)transform.position - last) / Time.fixedDeltaTime;
		last = transform.position;
	}

	IEnumerator Start()
	{
		while (true)
		{
			yield return new WaitForFixedUpdate();
			Resolve();
		}
	}

	void Resolve()
	{
		Rigidbody2D self = rigidbody2D;
		foreach (Collider2D c in touching)
		{
			Rigidbody2D b = c ? c.attachedRigidbody : null;
			float depth = b ? collider2D.bounds.max.y - c.bounds.min.y : 0f;
			if (depth <= 0f)
				continue;
			if (b.isKinematic && self && !self.isKinematic)
			{
				self.position -= new Vector2(0f, depth - slop);
				self.velocity = new Vector2(0f, Mathf.Min(self.velocity.y, b.velocity.y));
			}
			else if (!b.isKinematic && b.velocity.y <= speed.y)
			{
				b.position += new Vector2(0f, depth - slop);
				b.velocity = new Vector2(b.velocity.x, speed.y);
			}
		}
		touching.Clear();
	}
}
