/*
 * Shows a trail that follows the pointer from BeginTracking until the left button is released,
 * then hides it; trackingOn tells other code a swipe is live. The last Awake claims the instance.
 */
using UnityEngine;

public class SwipeTrail : MonoBehaviour {
	public static bool trackingOn { get; private set; }
	static SwipeTrail instance;

	void Awake() {
		instance = this;
		trackingOn = false;
		renderer.enabled = false;
	}

	public static void BeginTracking() {
		if (instance == null) return;
		trackingOn = true;
		instance.FollowPointer();
		instance.renderer.enabled = true;
	}

	void FollowPointer() {
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	void Update() {
		if (!trackingOn) return;
		FollowPointer();
		if (!Input.GetMouseButton(0)) {
			trackingOn = false;
			renderer.enabled = false;
		}
	}
}
