/*
 * Makes a chip stick to a cookie: when the chip's trigger meets an "Outline" collider and every
 * polygon point lies over the Cookie layer, the chip reparents to that collider, joins the layer
 * and disables its collider.
 */
using UnityEngine;
using DG.Tweening;

public class Chip : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D collider) {
		if(collider.name.Contains("Outline") && IsWithinColliderLayer("Cookie")) {
			PolygonCollider2D chipCollider = gameObject.GetComponent<PolygonCollider2D>();
			transform.parent = collider.gameObject.transform;
			
			transform.gameObject.SetZLocal( 1);
			gameObject.layer = LayerMask.NameToLayer("Cookie");
			if(chipCollider) {
				chipCollider.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Casts a zero-length ray at each polygon point offset by world position, ignoring rotation
	/// and scale; one miss returns false.
	/// </summary>
	bool IsWithinColliderLayer(string layerName) {
		bool isIn = true;
		Vector2[] chipPoints = gameObject.GetComponent<PolygonCollider2D>().points;
		RaycastHit2D hit;
		Vector2 testPos;
		int layerMask = 1 << LayerMask.NameToLayer(layerName);
		for (int i=0; i < chipPoints.Length; i++) {
			testPos = chipPoints[i];
			testPos.x += transform.position.x;
			testPos.y += transform.position.y;
			hit = Physics2D.Raycast(testPos, Vector2.zero, 1, layerMask);
			if(hit.collider == null) {
				isIn = false;
				break;
			}
		}
		return isIn;
	}
}
