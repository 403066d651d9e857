/*
 * Keeps a private animator reference and two float timers, face and blink, each starting at zero.
 */
using UnityEngine;

public class GoobertStory6_Bottle : MonoBehaviour
{
	private FateAnimator animator;
	
	private float faceTimer = 0;
	private float blinkTimer = 0;
	
	private void ResetItem()
	{
	}
	
	private void ShowFace()
	{
	}
	
	private void ShowBlink()
	{
	}
	
	private void Update()
	{
	}
}
