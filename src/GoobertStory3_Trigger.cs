/*
 * When a collider named Ball enters, activates every object in ons and then deactivates every
 * object in offs, so an object listed in both ends up inactive.
 */
using UnityEngine;

public class GoobertStory3_Trigger : MonoBehaviour {
	
	public GameObject[] ons;
	public GameObject[] offs;
	
	void OnTriggerEnter2D (Collider2D other) {
		if (other.name == "Ball") {
			for (var i = 0; i < ons.Length; i++) {
				ons[i].SetActive(true);
			}
			
			for (var i = 0; i < offs.Length; i++) {
				offs[i].SetActive(false);
			}
		}
	}
}
