/*
 * Draws myBounds as a cyan wire box among the scene gizmos.
 */
using UnityEngine;

public class BoundsExample : MonoBehaviour {
	public Bounds myBounds;

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube (myBounds.center, myBounds.size);
	}
}
