/*
 * Makes Goobert blink using a timer that restarts at a random 1 to 3 seconds whenever it runs out.
 * During the last 0.25 s of each countdown the open face is hidden and the blink face is shown.
 * For example, from 2.0 the eyes stay open for 1.75 s, then close for 0.25 s.
 */
using UnityEngine;

public class GoobertStory3_Goobert : MonoBehaviour {

	private FateAnimator goobert;
	
	private float blinkTimer = 999;
	
	public void Awake () {
		goobert = GetComponent<FateAnimator>();
		ResetBlink();
	}
	
	private void ResetBlink () {
		blinkTimer = Random.Range(1f, 3f);
	}
	
	void Update () {
		if (blinkTimer > 0) {
			blinkTimer -= Time.deltaTime;
			// The reset happens on the same frame the timer crosses zero, so the countdown never
			// stays at or below zero.
			if (blinkTimer < 0) {
				ResetBlink();
			}
		}
		
		if (blinkTimer > 0.25f) {
			goobert.SetLayerVisibility("FaceOpen", true);
			goobert.SetLayerVisibility("FaceOpen", true);
			goobert.SetLayerVisibility("FaceBlink", false);
			goobert.SetLayerVisibility("FaceBlink", false);
		} else {
			var renderer = GetComponentInChildren<Renderer>();
			if (renderer != null && renderer.isVisible) {
				// The blink sound plays only on the frame the face switches from open to blink,
				// and only while the renderer is visible.
				if (goobert.GetLayerVisibility("FaceOpen")) {
					SoundManager.instance.PlaySound("char_goobert_Blink", "SFX", "Goobert", true, true);
				}
			}
			goobert.SetLayerVisibility("FaceOpen", false);
			goobert.SetLayerVisibility("FaceOpen", false);
			goobert.SetLayerVisibility("FaceBlink", true);
			goobert.SetLayerVisibility("FaceBlink", true);
		}
	}
}
