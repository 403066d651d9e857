/*
 * Fades to TrophyScreen when the tk2dUIItem on the same object is clicked.
 */
using UnityEngine;

public class Button_Trophy : MonoBehaviour {

	private tk2dUIItem button;
	
	// Use this for initialization
	void Start () 
	{
		button = GetComponent<tk2dUIItem>();
		button.OnClick += ButonClick;
	}
	
	private void ButonClick()
	{
		ScreenFader.FadeToScreen("TrophyScreen", false);
	}
}
