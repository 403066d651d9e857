/*
 * Samples a path by stepping the goobert animation through numFrames evenly spaced percents, one
 * per frame. At each step it leaves a trigger circle of the given radius at the reference's world
 * position. Each trigger is named with its percent to four decimals; with 100 frames, step 25 is
 * named "0.2500". These are names a float parse can read back.
 */
using System.Collections;
using UnityEngine;

public class GoobertStory3_PathCreator : MonoBehaviour {
	
	public FateAnimator goobert;
	public Transform reference;
	public int numFrames = 100;
	public int radius = 100;
	
	void Start () {
		StartCoroutine(CreatePath());
	}
	
	private IEnumerator CreatePath () {
		for (var i = 0; i < numFrames; i++) {
			var percent = (float)i / numFrames;
			goobert.SetSequencePercent(percent);
			var pathPoint = new GameObject();
			pathPoint.name = percent.ToString("0.0000");
			pathPoint.transform.parent = transform;
			pathPoint.transform.localScale = Vector3.one;
			pathPoint.transform.localPosition = Vector3.zero;
			pathPoint.transform.localRotation = Quaternion.identity;
			var pos = reference.position;
			pos.z = transform.position.z;
			// The world position is set after parenting, so the point lands on the reference
			// regardless of this object's transform, with only z taken from this object.
			pathPoint.transform.position = pos;
			var circle = pathPoint.AddComponent<CircleCollider2D>();
			circle.radius = radius;
			circle.isTrigger = true;
			yield return null;
		}
	}
}
