/*
 * Pushes the non-trigger rigidbodies it overlaps along the cursor's movement while the mouse
 * button is held.
 */
using UnityEngine;

public class PetStory4_Mouse : MonoBehaviour
{
	private Vector2 prevPos;
	private bool isDown;

	void OnTriggerStay2D(Collider2D collider)
	{
		if (!isDown){return;}
		
		if (collider.rigidbody2D && !collider.isTrigger)
		{
			Vector2 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Update refreshes prevPos every frame, so the distance is cursor travel since the
			// last frame. For example, 10 units at a 0.02 fixed step gives an impulse of 30.
			float velocity = Vector2.Distance(prevPos, currentPos) * 150 * Time.fixedDeltaTime;
			
			Vector2 dir = prevPos - currentPos;
			dir.Normalize();
			
			collider.rigidbody2D.AddForce(dir * -velocity, ForceMode2D.Impulse);
			
		}
	}
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			isDown = true;
		}
		
		if (isDown)
		{
			prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			isDown = false;
		}		
	}
}
