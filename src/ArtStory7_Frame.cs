/*
 * Lets the player spin a picture frame by dragging around it. On press it records the angle from
 * the frame's centre to the touch. While the touch is held, each Update rotates the frame by the
 * change in that angle, so the frame turns with the finger. ResetFrame gives the frame a random
 * tilt and one of two frame sprites.
 */
using UnityEngine;

public class ArtStory7_Frame : MonoBehaviour
{
	ArtStory7 page;
	tk2dUIItem item;
	
	bool dragging;
	float lastAngle;
	
	void OnEnable ()
	{
		page = FindObjectOfType(typeof(ArtStory7)) as ArtStory7;
		
		item = GetComponent<tk2dUIItem>();
		item.OnDown += HandleOnDown;
		item.OnRelease += HandleOnRelease;
	}
	
	void OnDisable ()
	{
		item.OnDown -= HandleOnDown;
		item.OnRelease -= HandleOnRelease;
	}
	
	public void ResetFrame ()
	{
		transform.localRotation = (Quaternion.Euler(Vector3.forward * Random.Range(-20, 20)));
		transform.GetComponent<tk2dSprite>().SetSprite("Frame"+Random.Range(1, 3));
	}
	
	void Update ()
	{
		if (dragging)
		{
			Vector3 diff = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
			diff -= transform.position;
			float newAngle = (Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
			// Crossing the ±180 seam gives a difference near 360, e.g. from 179 to -179 it is
			// -358, which looks the same as turning +2.
			float difference = newAngle - lastAngle;
			transform.Rotate(Vector3.forward * difference);
			lastAngle = newAngle;
		}
	}
	
	void HandleOnDown ()
	{
		dragging = true;
		
		Vector3 diff = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
		diff -= transform.position;
		lastAngle = (Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
	}
	
	void HandleOnRelease ()
	{
		dragging = false;
	}
}
