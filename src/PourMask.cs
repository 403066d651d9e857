/*
 * Keeps this object midway between two reference objects' local positions, at its own depth, and
 * rotated to the angle between them, updating only while both are active.
 */
using UnityEngine;

public class PourMask : MonoBehaviour {
	public GameObject angleRef1;
	public GameObject angleRef2;

	private float angle;

	// Use this for initialization
	void Awake() {
		// Starts disabled, so Update runs only once other code enables it.
		this.enabled = false;
	}

	void OnGUI() {
	}

	// Update is called once per frame
	void Update() {
		if(angleRef1.activeSelf && angleRef2.activeSelf){
			angle = Utilities_ZB.AngleFromPoints(angleRef1.transform.localPosition, angleRef2.transform.localPosition, 180);
			transform.localPosition =	Vector3.Lerp(
				new Vector3(angleRef1.transform.localPosition.x, angleRef1.transform.localPosition.y, transform.localPosition.z),
				new Vector3(angleRef2.transform.localPosition.x, angleRef2.transform.localPosition.y, transform.localPosition.z),
				0.5F
				);
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
	}
}
