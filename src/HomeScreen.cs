/*
 * Disables itself on the first release of mouse button 0 and fades to SelectScreen.
 */
using UnityEngine;

public class HomeScreen : MonoBehaviour {
	public static bool cheatMode = false;

	void Update() {
		if (Input.GetMouseButtonUp(0)) {
			enabled = false;
			ScreenFader.FadeToScreen("SelectScreen");
		}
	}
}
