/*
 * Lets the player drag MouseBody around with the cursor, and on each press forwards a click to the
 * first listed toy under the cursor.
 */
using UnityEngine;

public class PetStory4 : StoryPage
{
	public Rigidbody2D MouseBody;
	public FateAnimator PetFate;

	protected override void AddHandlers()
	{
		base.AddHandlers();
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
	}

	protected override void SetupPage()
	{
		base.SetupPage();
	}

	public override void ResetPage()
	{
		PetFate.SetSequence("Idle", 0, true, FateLoopType.Once, -1);
		
		base.ResetPage();
	}

	public override void PlayIntro()
	{
    	PetFate.Play("Idle", FateLoopType.Loop);
    	
		base.PlayIntro();
	}

	protected override void Update()
	{
		base.Update();
		if (!isActivePage){return;}

		if(Input.GetMouseButtonDown(0))
		{
			CheckRaycast();
			MouseBody.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		if (Input.GetMouseButton(0))
		{
			MouseBody.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		if (Input.GetMouseButtonUp(0))
		{
		}
	}

	
	void CheckRaycast()
	{
		if (!isActivePage){return;}
		
		// A zero-direction RaycastAll acts as a point test, returning every 2D collider under the
		// cursor.
		RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		
		foreach(RaycastHit2D hit in hits){
	        if(hit.collider.name == "PetStory4_ToyPink" || hit.collider.name == "PetStory4_ToyOrange" || hit.collider.name == "PetStory4_ToyTeal"){
				hit.collider.GetComponent<tk2dUIItem>().SimulateClick();
				// Stopping at the first matching toy means one press clicks at most one toy, even
				// where toys overlap.
				break;
			}
		}
		
	}

}
