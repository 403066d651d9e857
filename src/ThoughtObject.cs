/*
 * Placement and scale Goobert applies when showing this object in its thought cloud.
 */
using UnityEngine;

public class ThoughtObject : MonoBehaviour
{
	public Vector3 cloudPosition = new Vector3(0f, -20f, -1f);
	public float cloudScale = 0.6f;
}
