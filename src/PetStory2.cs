/*
 * Runs the pet-feeding story page. Pressing the bowl spawns a food at the cursor with its collider
 * off and its body kinematic, and Update drags it along while smoothing its velocity. On release,
 * the bowl flings toward the drag direction and the food is handed to physics. Update also drops
 * destroyed foods, opens the pet's mouth while any food remains, and closes it once none has been
 * left for closeDelay seconds. AnimComplete chains the eating sequences back to idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetStory2 : StoryPage  
{
	public tk2dUIItem Bowl;
	public FateAnimator FateBowl;
	public FateAnimator FatePet;
	/// <summary>
	/// Update uses index 1 while the mouth is open and index 0 otherwise, so at least two entries
	/// are needed.
	/// </summary>
	public GameObject[] PetHits;
	public GameObject FoodParticlePrefab;
	public GameObject FoodPrefab;
	public Transform RightBound;
	public Transform LeftBound;

	private List<GameObject> Foods;
	private bool isAnimating = false;

	private Vector2 StartPos;
	private GameObject CurrentFood;

	private Vector2 prevPos;
	private float closeTimer = 0f;
	/// <summary>
	/// Each spawn resets closeTimer to this value, and the timer only counts down while no food
	/// exists.
	/// </summary>
	private float closeDelay = 0.5f;

	protected override void AddHandlers()
	{
		Bowl.OnDownUIItem += HandleOnDownUIItem;
		Bowl.OnUpUIItem += HandleOnUpUIItem;
		FatePet.AnimationCompleted += AnimComplete;

		base.AddHandlers();		
	}

	protected override void RemoveHandlers()
	{
		Bowl.OnDownUIItem -= HandleOnDownUIItem;
		Bowl.OnUpUIItem -= HandleOnUpUIItem;
		FatePet.AnimationCompleted -= AnimComplete;

		base.RemoveHandlers();		
	}

	protected override void SetupPage()
	{
		base.SetupPage();
	}
	
	public override void ResetPage()
	{
		Foods = new List<GameObject>();
		FatePet.SetSequence("Default", 0f, true, FateLoopType.Once, -1);
		base.ResetPage();
	}

	public override void PlayIntro()
	{
		GoIdle();
		base.PlayIntro();
	}

	void GoIdle()
	{
		// Integer Random.Range excludes its maximum, so this picks Idle1 or Idle2.
		FatePet.Play("Idle" + Random.Range(1, 3), FateLoopType.Loop);
	}

	void AnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
		// Catch leads to Chew, then Swallow, then idle; MouthOpen settles into the OpenIdle loop,
		// and MouthClose returns to idle.
		switch(fateData.name)
		{
			case "MouthOpen":
				fateAnim.Play("OpenIdle", FateLoopType.Loop);
				break;		

			case "Catch":
				fateAnim.Play("Chew");
				break;

			case "Chew":
				fateAnim.Play("Swallow");
				break;
				
			case "Swallow":
				GoIdle();
				break;

			case "MouthClose":
				GoIdle();
				break;
		}
	}
	
	private void HandleOnDownUIItem(tk2dUIItem obj)
	{
		StartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		SpawnFood();
	}

	void SpawnFood()
	{
		closeTimer = closeDelay;

		Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		CurrentFood = Instantiate(FoodPrefab) as GameObject;
		CurrentFood.transform.parent = transform;
		CurrentFood.name = "Food";
		CurrentFood.transform.position = new Vector3(mousePos.x, mousePos.y, -10f);
		Utilities_ZB.SetLayerRecursive(CurrentFood, gameObject.layer);

		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		pos.z = CurrentFood.transform.position.z;
		prevPos = pos;

		CurrentFood.GetComponent<tk2dSprite>().SetSprite("Food" + Random.Range(1, 3));

		PetStory2_Food food = CurrentFood.GetComponent<PetStory2_Food>();
		food.LeftBound = LeftBound;
		food.RightBound = RightBound;
		food.FoodParticlePrefab = FoodParticlePrefab;

		// Held food cannot collide or fall until HandleOnUpUIItem releases it.
		CurrentFood.collider2D.enabled = false;
		CurrentFood.rigidbody2D.isKinematic = true;

		Foods.Add(CurrentFood);

		SoundManager.instance.PlaySound("sfx_game_food_pickup", "SFX", "Pet", true, true, 0f, 1f, 1f, true);
	}

	private void HandleOnUpUIItem(tk2dUIItem obj)
	{
		if (CurrentFood != null)
		{
			Vector2 endPos = Camera.main. ScreenToWorldPoint(Input.mousePosition);
			float diff = StartPos.x - endPos.x;
			// A positive difference means the release is left of the press, so the bowl flings
			// left.
			if (diff > 0f)
			{
				FateBowl.Play("FlingL");
			}
			else
			{
				FateBowl.Play("FlingR");
			}

			CurrentFood.collider2D.enabled = true;
			CurrentFood.rigidbody2D.isKinematic = false;

			if (Random.Range(0, 2) == 0)
			{
				SoundManager.instance.PlaySound("sfx_game_toy_menu_in", "SFX", "Pet", true, true, 0f, 1f, 1f, true);
			}
			else
			{
				SoundManager.instance.PlaySound("sfx_game_toy_menu_out", "SFX", "Pet", true, true, 0f, 1f, 1f, true);;
            }
		}

		CurrentFood = null;
	}

	protected override void Update()
	{
		base.Update();
		if (!isActivePage)
		{
			return;
		}

		for (int i = 0; i < Foods.Count; i++)
		{
			// Destroyed Unity objects compare equal to null, so eaten or crunched foods drop out
			// here.
			if (Foods[i] == null)
			{
				Foods.RemoveAt(i);
				i--;
			}
		}

		//Food gone
		if (Foods.Count <= 0)
		{
			closeTimer -= Time.deltaTime;

			if (closeTimer <= 0f)
			{
				if (!FatePet.IsPlayingSequence("Idle1") && 
				    !FatePet.IsPlayingSequence("Idle2") &&
				    !FatePet.IsPlayingSequence("MouthClose") &&
				    !FatePet.IsPlayingSequence("Catch") &&
				    !FatePet.IsPlayingSequence("Chew") &&
				    !FatePet.IsPlayingSequence("Swallow"))
				{
					// Only an open mouth is closed, and never while idle, catching, chewing or
					// swallowing.
					if (FatePet.IsPlayingSequence("MouthOpen") || 
					   FatePet.IsPlayingSequence("OpenIdle"))
					{
						FatePet.Play("MouthClose");
					}
				}
			}
		}
		else
		{
			//Food spawned
			if (!FatePet.IsPlayingSequence("MouthOpen") && 
			    !FatePet.IsPlayingSequence("OpenIdle") &&
			    !FatePet.IsPlayingSequence("Catch") &&
			    !FatePet.IsPlayingSequence("Chew") &&
			    !FatePet.IsPlayingSequence("Swallow"))
			{
				FatePet.Play("MouthOpen");
				// Range(1, 4) picks clip suffix 1, 2 or 3.
				SoundManager.instance.PlaySound("sfx_game_aah_0" + Random.Range(1, 4), "SFX", "Pet", true, true, 0f, 1f, 1f, true);
			}
		}

		foreach(GameObject hit in PetHits)
		{
			hit.SetActive(false);
		}
		
		switch(FatePet.currentSequence.name)
		{
			case "MouthOpen":
			case "OpenIdle":
				PetHits[1].SetActive(true);
				break;
			default:
				PetHits[0].SetActive(true);
					break;
		}

		if (CurrentFood != null)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pos.z = CurrentFood.transform.position.z;
			CurrentFood.transform.position = pos;
			// Velocity is this frame's displacement divided by deltaTime, averaged with the
			// previous velocity. Moving 10 units in 0.02 s gives 500, and with 300 before, the
			// result is 400.
			CurrentFood.rigidbody2D.velocity = Vector2.Lerp(((Vector2)pos - prevPos) * (1f / Time.deltaTime), CurrentFood.rigidbody2D.velocity, 0.5f);
			prevPos = pos;
		}
	}
}
