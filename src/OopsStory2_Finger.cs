/*
 * While it overlaps the rocker's body, pushes the rocker at the finger's position with fifty times
 * the finger's velocity.
 */
using UnityEngine;

public class OopsStory2_Finger : MonoBehaviour
{

	public Rigidbody2D rockerBody;

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.rigidbody2D == rockerBody)
		{
			Rock();
		}
	}

	void OnTriggerStay2D(Collider2D collider)
	{
		if (collider.rigidbody2D == rockerBody)
		{
			Rock();
		}
	}

	void Rock()
	{
		rockerBody.AddForceAtPosition(rigidbody2D.velocity * 50.0f, rigidbody2D.position);
	}
}
