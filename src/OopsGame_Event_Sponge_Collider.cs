/*
 * Hides any liquid layer the held sponge touches and triggers the completion check. It keeps a
 * single wiping sound whose volume resets to full on each wipe and fades out over half a second in
 * Update. StopSound ends it.
 */
using UnityEngine;
using System;
 
public class OopsGame_Event_Sponge_Collider : MonoBehaviour
{
	public OopsGame_Event_Sponge Manager;
	private AudioSource currAudio;
	private float audioVol;
	
	private void OnTriggerStay2D(Collider2D collide)
	{
		if(!Manager.itemIsDown)
			return;
		
		if(collide.name.IndexOf("liquid") != -1)
		{
			string targetLayer = collide.GetComponent<FateSprite>().layerData.name;
			collide.transform.parent.GetComponent<FateAnimator>().SetLayerVisibility(targetLayer,false);
			Manager.CheckEventComplete();
			PlaySound();
		}
	}
	
	private void Update()
	{
		if(currAudio != null && audioVol > 0)
		{
			audioVol -= Time.deltaTime*2;
			currAudio.volume = audioVol;
		}
	}
	
	private void PlaySound()
	{
		audioVol = 1;
		if(currAudio == null)
		{
			currAudio = SoundManager.instance.PlaySound("sponge_loop","SFX","Oops", false, true);
		}
	}
	
	public void StopSound()
	{
		if(currAudio != null)
		{
			currAudio.Stop();
		}
	}
}
