/*
 * Clamps x and y into bounds shifted by this object's world position; z passes through unchanged.
 */
using UnityEngine;

public class QuickBounds : MonoBehaviour {
	public Bounds bounds;

	public Vector3 Clamp(Vector3 pos) {
		Vector3 min = transform.position + bounds.min;
		Vector3 max = transform.position + bounds.max;
		return new Vector3(Mathf.Clamp(pos.x, min.x, max.x), Mathf.Clamp(pos.y, min.y, max.y), pos.z);
	}
}
