/*
 * Plays the home-button sound when the tk2dUIItem on the same object is clicked, then fades to
 * HomeScreen from the select screen and to SelectScreen from anywhere else.
 */
using UnityEngine;

public class Button_Home : MonoBehaviour {

	private tk2dUIItem button;
	
	// Use this for initialization
	void Start () 
	{
		button = GetComponent<tk2dUIItem>();
		button.OnClick += ButonClick;
	}
	
	private void ButonClick()
	{
		//Play sound
		SoundManager.instance.PlaySound("sfx_UI_home_button_01", "SFX", "All", true, true, 0f, 1f, 1f, true);
		
		if (Application.loadedLevelName == "SelectScreen" || ScreenFader.loadedScreen == "SelectScreen") {
			ScreenFader.FadeToScreen("HomeScreen", false);
		}
		else {
			ScreenFader.FadeToScreen("SelectScreen", false);
		}
	}
}
