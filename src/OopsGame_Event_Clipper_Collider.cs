/*
 * Trims a nail while the held clipper touches a fingernail collider. It advances that sprite to
 * its next numbered frame, or hides the layer after the last frame. Each layer advances once per
 * contact, until the clipper leaves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class OopsGame_Event_Clipper_Collider : MonoBehaviour 
{
	public OopsGame_Event_Clipper Manager;
	private List<string> StoredChanges = new List<string>();
	
	private void OnTriggerStay2D (Collider2D collide) 
	{
		if (!Manager.itemIsDown) 
		{
			return;
		}
		
		if (collide.name.IndexOf("Fingernail") != -1) 
		{
			FateAnimator mcAnim = collide.transform.parent.GetComponent<FateAnimator>();
			FateSprite sprite = collide.GetComponent<FateSprite>();
			string layerName = sprite.layerData.name;
			
			if (StoredChanges.Contains(layerName)) 
			{
				return;
			}
			
			// Sprite names need three dash-separated parts with a numeric last part; "a-b-0002"
			// becomes "a-b-0003".
			string[] names = sprite.GetCurrentSpriteDef().name.Split("-"[0]);
			int index = int.Parse(names[2]);
			string newName = names[0] + "-" + names[1] + "-" + (index + 1).ToString("0000");
			
			if (sprite.Collection.GetSpriteDefinition(newName) != null) 
			{
				sprite.overrideSpriteName = newName;
			}
			else 
			{				
				mcAnim.SetLayerVisibility(layerName, false);
			}
			
			Manager.TapItem();
			Manager.CheckEventComplete();
			
			// Recording the layer blocks repeat trims on later stay frames; OnTriggerExit2D clears
			// it, so touching the nail again trims it once more.
			StoredChanges.Add(layerName);
			
			SoundManager.instance.PlaySound("Oops_clipper_" + Random.Range(1, 8), "SFX", "Oops", true, true);
		}
	}
	
	private void OnTriggerExit2D (Collider2D collide) 
	{
		if (collide.name.IndexOf("Fingernail") != -1) 
		{
			FateSprite sprite = collide.GetComponent<FateSprite>();
			string layerName = sprite.layerData.name;
			
			if (StoredChanges.Contains(layerName)) 
			{
				StoredChanges.Remove(layerName);
			}
		}
	}
}
