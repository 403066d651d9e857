/*
 * Passes any cookie that enters or stays in this trigger to the page. The stay callback lets a
 * cookie that arrived while the character was busy be eaten once the character is ready.
 */
using UnityEngine;

public class NoodleStory7_BiteArea : MonoBehaviour {
	
	public NoodleStory7 page;
	
	private void OnTriggerEnter2D (Collider2D other) {
		NoodleStory7_Cookie c = other.transform.GetComponent<NoodleStory7_Cookie>();
		
		if (c != null) {
			page.EatCookie(c);
		}
	}
	
	private void OnTriggerStay2D (Collider2D other) {
		NoodleStory7_Cookie c = other.transform.GetComponent<NoodleStory7_Cookie>();
		
		if (c != null) {
			page.EatCookie(c);
		}
	}
	
}
