/*
 * Lets the player turn a brush around its z axis by dragging around its pivot, clamped between
 * minAngle and maxAngle. While the angle keeps changing, the page fades its brush loop sound in;
 * it fades the sound out once the brush settles or the drag ends. Topple later tweens the brush to
 * one of its limits with a bounce.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ArtStory3_Brush : MonoBehaviour {
	public ArtStory3 page;

	public int minAngle;
	public int maxAngle;

	tk2dUIItem item;
	bool dragging;
	float startAngle;
	float startDragAngle;
	bool initialized;
	Quaternion originalRotation;
	float moveTimer;

	/// <summary>
	/// The 360 shift runs only once, when item is first fetched, so the limits sit in the same
	/// range that StartDrag maps eulerAngles into.
	/// </summary>
	void OnEnable () {
		if (item == null) {
			item = GetComponent<tk2dUIItem>();
			minAngle += 360;
			maxAngle += 360;
		}
		item.OnDown += StartDrag;
		item.OnRelease += StopDrag;
	}

	void OnDisable () {
		if (item == null) {
			item = GetComponent<tk2dUIItem>();
		}
		item.OnDown -= StartDrag;
		item.OnRelease -= StopDrag;
	}

	/// <summary>
	/// The first call records the starting rotation, and later calls restore it.
	/// </summary>
	public void ResetBrush () {
		if (!initialized) {
			originalRotation = transform.localRotation;
			initialized = true;
		}
		transform.localRotation = originalRotation;
	}

	void StartDrag () {
		dragging = true;
		startAngle = transform.localRotation.eulerAngles.z;
		// eulerAngles.z lies in 0 to 360. With limits of -30 and 30, shifted to 330 and 390, a z
		// of 10 becomes 370 and a z of 340 stays as it is.
		if (startAngle > maxAngle) {
			startAngle -= 360;
		}
		if (startAngle < minAngle) {
			startAngle += 360;
		}
		Vector3 dir = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
		dir -= transform.position;
		startDragAngle = (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
	}

	void StopDrag () {
		dragging = false;
		page.FadeBrushLoop(0f);
	}

	// Update is called once per frame
	void Update () {
		if (dragging) {
			Vector3 dir = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
			dir -= transform.position;
			float currentDragAngle = (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
			// The brush turns by the same angle the finger has swept around the pivot since the
			// press.
			float diff = currentDragAngle - startDragAngle;
			float newAngle = startAngle + diff;
			newAngle = Mathf.Clamp(newAngle, minAngle, maxAngle);

			// If the angle has not changed, moveTimer counts down from 0.75 seconds and then fades
			// the sound out. Any change fades the sound in and restarts the count.
			if (transform.localRotation.eulerAngles.z == Quaternion.Euler(Vector3.forward * newAngle).eulerAngles.z) {
				if (moveTimer > 0f) {
					moveTimer -= Time.deltaTime;
					if (moveTimer <= 0f) {
						page.FadeBrushLoop(0f);
					}
				}
			}
			else {
				page.FadeBrushLoop(1f);
				moveTimer = 0.75f;
			}

			transform.localRotation = Quaternion.Euler(Vector3.forward * newAngle);
		}
	}

	public void Topple (ArtStory3_Brush middleBrush) {
		float middleZ = middleBrush.transform.localRotation.eulerAngles.z;
		while (middleZ > 180f) {
			middleZ -= 360f;
		}
		while (middleZ < -180f) {
			middleZ += 360f;
		}
		
		float currentZ = transform.localRotation.eulerAngles.z;
		while (currentZ > 180f) {
			currentZ -= 360f;
		}
		while (currentZ < -180f) {
			currentZ += 360f;
		}
		
		// Both angles are wrapped to -180..180 first. A brush whose angle is below the middle
		// brush's falls to minAngle, otherwise to maxAngle, over 0.25 to 1 seconds.
		float newZ = middleZ > currentZ ? minAngle : maxAngle;
		float topRand = UnityEngine.Random.Range(0.25f, 1f);
		transform.DOLocalRotate(Vector3.forward * newZ, topRand, RotateMode.Fast).SetEase(Ease.OutBounce);
	}
}
