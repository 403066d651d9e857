/*
 * While the roller is held, each lint layer it touches is hidden on the parent animator and
 * Manager rechecks completion. One of four lint sounds then plays at half volume.
 */
using UnityEngine;
using System;
 
public class OopsGame_Event_Roller_Collider : MonoBehaviour
{
	public OopsGame_Event_Roller Manager;
	
	private void OnTriggerStay2D(Collider2D collide)
	{
		if(!Manager.itemIsDown)
			return;
		
		if(collide.name.IndexOf("LINT") != -1)
		{
			string targetLayer = collide.GetComponent<FateSprite>().layerData.name;
			collide.transform.parent.GetComponent<FateAnimator>().SetLayerVisibility(targetLayer,false);
			Manager.CheckEventComplete();
			AudioSource AS = SoundManager.instance.PlaySound("Oops_lint_"+UnityEngine.Random.Range(1,5),"SFX","Oops",true,true);
			AS.volume = .5f;
		}
	}
}
