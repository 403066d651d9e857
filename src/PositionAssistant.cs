/*
 * Records world and local position and rotation at Awake, or whenever SetStart is called;
 * ReturnToStart restores the local position and the world rotation.
 */
using UnityEngine;

public class PositionAssistant : MonoBehaviour {
	public Vector3 onscreenPos;
	public Vector3 offscreenPos;
	[HideInInspector] public Vector3 startPosition;
	[HideInInspector] public Vector3 startLocalPosition;
	[HideInInspector] public Quaternion startRotation;

	void Awake() {
		SetStart();
	}

	public void SetStart() {
		startPosition = transform.position;
		startLocalPosition = transform.localPosition;
		startRotation = transform.rotation;
	}

	public void ReturnToStart() {
		// Local, so the restore follows the parent if it moved.
		transform.localPosition = startLocalPosition;
		transform.rotation = startRotation;
	}
}
