/*
 * Runs a dig page. Pressing the pet plays DigStart at double speed and throws a toy. DigStart's
 * completion chains into DigLoop, and while DigLoop plays, Update throws more toys at random
 * intervals. Releasing plays DigStop, whose completion returns the pet to looping Idle. Each toy
 * is a copy of the Toy prefab, launched from StartPoint with a random impulse and spin, and its
 * sprite is picked through the inherited randomizer.
 */
using UnityEngine;

public class PetStory3 : StoryPage
{
	public tk2dUIItem PetItem;
	public FateAnimator PetFate;
	public Transform StartPoint;
	public GameObject Toy;
	
	float DigTimer;
	
	protected override void AddHandlers()
	{
		PetItem.OnDownUIItem += HandleOnDownUIItem;
		PetItem.OnUpUIItem += HandleOnUpUIItem;
		PetFate.AnimationCompleted += HandleAnimComplete;
		
		base.AddHandlers();
	}

	protected override void RemoveHandlers()
	{
		PetItem.OnDownUIItem -= HandleOnDownUIItem;
		PetItem.OnUpUIItem -= HandleOnUpUIItem;
		PetFate.AnimationCompleted -= HandleAnimComplete;
		
		base.RemoveHandlers();
	}

	protected override void SetupPage()
	{
		base.SetupPage();
		// Loads the randomizer with the integer range whose values become the "Toy" sprite-name
		// suffix in SpawnToy.
		randomizer.AddInts(1, 16);
	}

	public override void ResetPage()
	{
		PetFate.SetSequence("Idle", 0, true, FateLoopType.Once, -1);
		
		base.ResetPage();
	}

	public override void PlayIntro()
	{
    	PetFate.timeScale = 1.0f;
    	PetFate.Play("Idle", FateLoopType.Loop);
    	
		base.PlayIntro();
	}
	
	void HandleAnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
		if (fateAnim.currentSequence.name == "DigStart")
		{
			PetFate.timeScale = 1.0f;
			fateAnim.Play ("DigLoop", FateLoopType.Loop);
		}
		
		if (fateAnim.currentSequence.name == "DigStop")
		{
			PetFate.timeScale = 1.0f;
			fateAnim.Play ("Idle", FateLoopType.Loop);
		}		
	}
	
	void HandleOnDownUIItem (tk2dUIItem obj)
	{
    	PetFate.timeScale = 2.0f;
    	PetFate.Play("DigStart");
    	SpawnToy();
	}
	
	void HandleOnUpUIItem (tk2dUIItem obj)
	{
    	PetFate.timeScale = 1.0f;
    	PetFate.Play("DigStop");		
	}
	
	protected void SpawnToy()
	{
		GameObject tempToy;
		tempToy = Instantiate(Toy) as GameObject;
		tempToy.name = "Toy";
		tempToy.transform.position = StartPoint.position;
		int randSprite = randomizer.RandomInt();
		tempToy.GetComponent<tk2dSprite>().SetSprite("Toy"+randSprite);
		
		// Integer Random.Range excludes its upper bound, giving 2000 to 2999 upward and -1000 to
		// 999 sideways.
		tempToy.rigidbody2D.AddForce(Vector2.up * Random.Range(2000, 3000), ForceMode2D.Impulse);
		tempToy.rigidbody2D.AddForce(Vector2.right * Random.Range(-1000, 1000), ForceMode2D.Impulse);
		tempToy.rigidbody2D.angularVelocity = Random.Range(-360, 360);
		
		SoundManager.instance.PlaySound("sfx_game_dig_swipe_0" + Random.Range(1, 5), "SFX", "Pet");
		
		// Range(0, 4) yields 0 to 3, so a squeak plays on about one toy in four.
		if(Random.Range(0, 4) == 0)
		{
			SoundManager.instance.PlaySound("sfx_Dig_toysqueak_0" + Random.Range(1, 5), "SFX", "Pet");
		}
	}
	
	protected override void Update()
	{
		base.Update();
		if (!isActivePage){return;}

		if (PetFate.currentSequence.name == "DigLoop")
		{
			DigTimer -= Time.deltaTime;
			
			// DigTimer keeps its value between digs. The first toy of each press comes from the
			// down handler, and after that one comes every 0.1 to 0.3 seconds.
			if (DigTimer < 0)
			{
				SpawnToy();
				
				DigTimer = Random.Range(0.1f, 0.3f);
			}
		}
	}
}
