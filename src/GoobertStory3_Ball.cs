/*
 * Stores the number parsed from the name of any trigger whose parent is named Path, as the percent
 * the page steers toward.
 */
using UnityEngine;

public class GoobertStory3_Ball : MonoBehaviour {

	[HideInInspector]
	public float targetPercent;

	void OnTriggerEnter2D (Collider2D other) {
		if (other.transform.parent.name == "Path") {
			targetPercent = float.Parse(other.name);
		}
	}
}
