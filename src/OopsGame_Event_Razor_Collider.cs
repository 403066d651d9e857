/*
 * Shaves hair layers as the razor is dragged over them. First contact with a layer only starts a
 * 0.1-second countdown. Update drains that countdown through CheckRaycast, but only on frames
 * where the mouse moved. The next trigger contact after it runs out advances that layer one sprite
 * frame or hides it, then asks Manager to check completion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OopsGame_Event_Razor_Collider : MonoBehaviour
{
	public OopsGame_Event_Razor Manager;
	private Vector3 prevPos;
	private bool isMoving;
	private bool isShaving;
	/// <summary>
	/// Maps a layer name to the seconds of movement left before its next shave step. The entry is
	/// removed once the step is applied, so each step needs a fresh countdown.
	/// </summary>
	private Dictionary<string, float> StoredChanges = new Dictionary<string, float>();
	private float shaveTime = 0.1f;
	
	private void OnTriggerStay2D(Collider2D collide)
	{
		if(!Manager.itemIsDown)
			return;
		
		if(collide.name.IndexOf("Beard") != -1 || collide.name.IndexOf("Stache") != -1 || collide.name.IndexOf("Brow") != -1)
		{
			FateAnimator FateAnim = collide.transform.parent.GetComponent<FateAnimator>();
			FateSprite FS = collide.GetComponent<FateSprite>();
			string targetLayer = FS.layerData.name;
			if(StoredChanges.ContainsKey(targetLayer))
			{
				if(StoredChanges[targetLayer] > 0)
					return;
			}
			else
			{
				StoredChanges.Add(targetLayer,shaveTime);
				return;
			}
			StoredChanges.Remove(targetLayer);
			
			// Splitting the listed name on '-' gives five parts with the frame number last, so
			// 0001 becomes 0002. Any other name is read as six parts with the frame number sixth.
			string[] spriteSplit = FS.GetCurrentSpriteDef().name.Split("-"[0]);
			int spriteSplitDigit = 0;
			string newSprite = string.Empty;
			if(FS.GetCurrentSpriteDef().name == "oopsgame_oops_razor-c-beard-1-0001")
			{
				spriteSplitDigit = int.Parse(spriteSplit[4]);
				newSprite = spriteSplit[0]+"-"+spriteSplit[1]+"-"+spriteSplit[2]+"-"+spriteSplit[3]+"-"+(spriteSplitDigit+1).ToString("0000");
			}
			else
			{
				spriteSplitDigit = int.Parse(spriteSplit[5]);
				newSprite = spriteSplit[0]+"-"+spriteSplit[1]+"-"+spriteSplit[2]+"-"+spriteSplit[3]+"-"+spriteSplit[4]+"-"+(spriteSplitDigit+1).ToString("0000");
			}
			
			if(FS.Collection.GetSpriteDefinition(newSprite) != null)
			{
				FS.overrideSpriteName = newSprite;
			}
			else
			{
				FateAnim.SetLayerVisibility(targetLayer,false);
			}
			Manager.CheckEventComplete();
			SoundManager.instance.PlaySound("sfx_Squeaker_shave0"+UnityEngine.Random.Range(1,4),"SFX","Oops",true,true);
		}
	}
	
	private void Start()
	{
		prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	
	private void CheckRaycast()
	{
		Bounds MyBounds = this.collider2D.bounds;
		// A zero-direction cast returns the colliders lying at the razor's centre point.
		RaycastHit2D[] hits = Physics2D.RaycastAll(MyBounds.center,Vector2.zero);
		foreach(RaycastHit2D Hit in hits)
		{
			if(Hit.collider.name.IndexOf("Beard") != -1 || Hit.collider.name.IndexOf("Stache") != -1 || Hit.collider.name.IndexOf("Brow") != -1)
			{
				FateSprite FS = Hit.collider.GetComponent<FateSprite>();
				string targetLayer = FS.layerData.name;
				if(StoredChanges.ContainsKey(targetLayer))
				{
					StoredChanges[targetLayer] -= Time.deltaTime;
					isShaving = true;
				}
			}
		}
	}
	
	private void Update()
	{
		Vector3 newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if(prevPos != newPos)
		{
			isMoving = true;
			prevPos = newPos;
			// isShaving is cleared every frame, so the particles play only on frames where
			// CheckRaycast found a layer that is counting down.
			isShaving = false;
			CheckRaycast();
		}
		else
		{
			isMoving = false;
			isShaving = false;
		}
		
		if(this.transform.parent.Find("HairParticle"))
		{
			if((isMoving && Manager.itemIsDown &&  isShaving))
			{
				this.transform.parent.Find("HairParticle").GetComponent<ParticleSystem>().Play();
			}
			else
			{
				this.transform.parent.Find("HairParticle").GetComponent<ParticleSystem>().Stop();
			}
		}
	}
}
