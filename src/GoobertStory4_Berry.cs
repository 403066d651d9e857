/*
 * A draggable physics berry. Pressing makes it kinematic, and FixedUpdate then moves it to the
 * touch point minus the grab offset while recording up to five recent touch velocities. Releasing
 * restores physics and throws the berry with the average of those samples. It wraps horizontally
 * at ±1600 local x. Hitting a part of Goobert asks the page to play a hit sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoobertStory4_Berry : MonoBehaviour {

	public GoobertStory4 page;
	public tk2dUIItem item;

	private Vector3 originalPosition;
	
	private Vector3 dragOffset;
	private bool dragging = false;
	private List<Vector2> velocities;
	private Vector3 lastPos;
	
	private void Awake () {
		originalPosition = transform.localPosition;
	}
	
	public void ResetItem () {
		transform.localPosition = originalPosition;
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.angularVelocity = 0;
	}
	
	private void OnEnable () {
		item.OnDown += HandleOnDown;
		item.OnRelease += HandleOnRelease;
	}
	
	private void OnDisable () {
		item.OnDown -= HandleOnDown;
		item.OnRelease -= HandleOnRelease;
	}
	
	private void HandleOnDown () {
		dragging = true;
		Vector3 screenPoint = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
		screenPoint.z = transform.position.z;
		// Keeps the point the finger grabbed under the finger instead of snapping the centre to
		// it.
		dragOffset = screenPoint - transform.position;
		lastPos = screenPoint;
		
		rigidbody2D.isKinematic = true;
		rigidbody2D.velocity = Vector2.zero;
		
		velocities = new List<Vector2>();
		// Seeding with one zero sample keeps the list non-empty, so the average on release never
		// divides by zero.
		velocities.Add(rigidbody2D.velocity);
	}
	
	private void HandleOnRelease () {
		dragging = false;
		rigidbody2D.isKinematic = false;
		
		Vector2 tot = Vector2.zero;
		foreach (Vector2 v in velocities) {
			tot += v;
		}
		// Averages the samples: (0,0), (100,0) and (200,0) give (100,0).
		tot *= 1f / velocities.Count;
		rigidbody2D.velocity = tot;
	}
	
	private void FixedUpdate () {
		if (dragging) {
			Vector3 screenPoint = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
			screenPoint.z = transform.position.z;
			
			rigidbody2D.MovePosition(screenPoint - dragOffset);
			
			// Touch speed is the displacement divided by the fixed step: 10 units at 0.02 s gives
			// 500.
			velocities.Add((screenPoint - lastPos) * (1f / Time.fixedDeltaTime));
			lastPos = screenPoint;
			// Only the last five samples are kept, so the zero seed drops out once a sixth is
			// added.
			if (velocities.Count > 5) {
				velocities.RemoveAt(0);
			}
		}
		
		// The check uses local x but the shift is in world space, and 3200 is exactly the span
		// between the two bounds.
		if (transform.localPosition.x > 1600) {
			transform.Translate(-Vector2.right * 3200, Space.World);
		} else if (transform.localPosition.x < -1600) {
			transform.Translate(Vector2.right * 3200, Space.World);
		}
	}
	
	private void OnCollisionEnter2D (Collision2D collision) {
		if (collision.transform.parent.name == "Goobert") {
			page.PlayHit();
		}
	}
}
