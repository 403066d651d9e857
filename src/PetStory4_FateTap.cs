/*
 * Plays a one-shot Tap sequence on this object's FateAnimator when the object is clicked or
 * pressed directly, then returns it to looping Idle. Handlers attach in OnEnable and detach in
 * OnDisable.
 */
using UnityEngine;

public class PetStory4_FateTap : StoryItem
{
	void OnEnable()
	{
    	GetComponent<FateAnimator>().AnimationCompleted += AnimComplete;
    	GetComponent<tk2dUIItem>().OnClickUIItem += HandleOnClickUIItem;
	}

	void OnDisable()
	{
    	GetComponent<FateAnimator>().AnimationCompleted -= AnimComplete;
    	GetComponent<tk2dUIItem>().OnClickUIItem -= HandleOnClickUIItem;
	}

	void AnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
    	if (fateData.name == "Tap")
    	{
        	fateAnim.Play("Idle", FateLoopType.Loop);
    	}
	}

	void HandleOnClickUIItem (tk2dUIItem obj)
	{
    	if (!isActive){return;}
    	
    	// Clicks are ignored while Tap plays, so repeated taps don't restart it. Only the object
    	// named "PetStory4_Pet" also plays a chew sound.
    	if (!GetComponent<FateAnimator>().IsPlayingSequence("Tap"))
    	{
			GetComponent<FateAnimator>().Play("Tap");
			
			if (name == "PetStory4_Pet")
			{
				SoundManager.instance.PlaySound("sfx_hangtoy_chewie_01", "SFX", "Pet");
			}			
    	}		
	}
	
	void CheckRaycast()
	{
		if (!isActive){return;}
		
		RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		
		foreach(RaycastHit2D hit in hits){
			// Only a hit on this object's own collider counts, so each instance tests the press on
			// its own.
			if(hit.collider.gameObject == gameObject){
				hit.collider.GetComponent<tk2dUIItem>().SimulateClick();
				break;
			}
		}
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			CheckRaycast();
		}
	}	
}
