/*
 * Moves its object each frame to the world point under the mouse, keeping its own z.
 */
using UnityEngine;

public class GoobertStory3_Dragger : MonoBehaviour {
	
	public GoobertStory3 page;
	
	void Update () {
		Vector3 screenPoint = page.cam.camera.ScreenToWorldPoint(Input.mousePosition);
		screenPoint.z = transform.position.z;
		transform.position = screenPoint;
	}
}
