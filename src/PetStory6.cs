using UnityEngine;

public class PetStory6 : StoryPage 
{
	public PetStory6_Pet petPhysics;
	public FateAnimator pet;
	public FateAnimator petWing;// flapping animator
	public FateAnimator tub;// tub animator
	public FateAnimator[] splashes;// little animator splashes created after fall
	public Transform bubbleHolder;// container of bubble particles
	public PetStory6_Bubble bubblePrefab;// prefab for bubble particles
	public tk2dUIItem dragButton;// pet drag target
	
	private bool dragging;// is user dragging?
	private float dragOffsetY;// how far above touch point is pet's position? * We prevent pet from snapping to finger in case of imprecision
	private bool falling;// is pet falling?
	private Vector3 originalPosition;// pets original position in tub
	private bool wasOutOfTub;// was out of tub in last frame update
	private int splashIndex;// currently playing splash animation index out of all available splashes
	private Vector2 previousPos;// previous position of pet
	
	private bool whistleUp;// has rising whistle been made during fall
	private bool whistleDown;// has falling whistle been made during fall
	
	private int bowlThreshold = 150;
	private int maxAltitude = 1000;
	
	protected override void AddHandlers()
	{		
		base.AddHandlers();
		
		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
		pet.AnimationCompleted += HandleAnimation;
		tub.AnimationCompleted += HandleAnimation;
		petWing.AnimationEventTriggered += AnimationTrigger;
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		
		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
		pet.AnimationCompleted -= HandleAnimation;
		tub.AnimationCompleted -= HandleAnimation;
		petWing.AnimationEventTriggered -= AnimationTrigger;
	}

	protected override void SetupPage()
	{
		base.SetupPage();

		// Captured once; reset, altitude clamp and tub threshold all measure from this rest
		// position.
		originalPosition = pet.transform.localPosition;
	}

	public override void ResetPage()
	{
		base.ResetPage();
		
		pet.SetSequence("Idle", 0, true, FateLoopType.Once, -1);
		petWing.SetSequence("Idle", 0, true, FateLoopType.Once, -1);
		tub.SetSequence("Idle", 0, true, FateLoopType.Once, -1);
		
		foreach (FateAnimator s in splashes)
		{
			s.SetSequence("Splash", 0, true, FateLoopType.Once, -1);	
		}
		
		// Kinematic so physics doesn't move the pet while it is placed; PlayIntro makes it dynamic
		// again.
		pet.rigidbody2D.isKinematic = true;
		pet.transform.localPosition = originalPosition;
		
		wasOutOfTub = false;
		falling = false;
		dragging = false;
	}

	public override void PlayIntro()
	{
		base.PlayIntro();
		
		pet.rigidbody2D.isKinematic = false;
		pet.Play("Idle", FateLoopType.Loop);
		petWing.Play("Idle", FateLoopType.Loop);
		tub.Play("Idle");
	}

	protected override void Update()
	{
		base.Update();
		
		if (!isActivePage) return;
		
		if(dragging || falling)
		{
			float localOffset = pet.transform.localPosition.y - originalPosition.y;
			
			// More than 150 local units above rest counts as out of the tub.
			bool outOfTub = localOffset > bowlThreshold;
			// Splashes only on the frame the pet drops back under the threshold.
			if (wasOutOfTub && !outOfTub)
			{
				Splash ();
			}
			
			// Fall is used as a pose blend: target 0 while rising, 1 otherwise.
			float w = pet.rigidbody2D.velocity.y > 0 ? 0 : 1;
			float p = 0;
	
			if (pet.currentSequence.name == "Fall")
				p = pet.currentSequenceTime / pet.currentSequence.duration;
			else
				p = 0.5f;
			
			float targetSpeed = 2;
			// Eases toward the target: from 0.5 to 1 at 0.016 s, p becomes 0.5 + 0.5 × 2 × 0.016 =
			// 0.516.
			p = p + (w - p) * targetSpeed * Time.deltaTime;
			
			pet.SetSequencePercent("Fall", p);
				
			wasOutOfTub = outOfTub;
		}
		
		// Landing is detected when petPhysics reports it is no longer in the air.
		if (falling && !petPhysics.inAir)
		{
			FallComplete ();
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if (!isActivePage) return;
		
		if(dragging)
		{
			Vector3 dragPosition = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			dragPosition.x = pet.transform.localPosition.x;
			// Only height follows the touch, minus the grab offset; x and z stay put.
			dragPosition.y -= dragOffsetY;
			dragPosition.z = pet.transform.localPosition.z;
			
			// Between rest and 1000 units above it.
			dragPosition.y = Mathf.Clamp(dragPosition.y, originalPosition.y, originalPosition.y + maxAltitude);
			
			// Closes 20 × deltaTime of the gap per step.
			pet.rigidbody2D.MovePosition(Vector3.Lerp(pet.rigidbody2D.position, dragPosition, Time.deltaTime * 20));
			// Half drag speed, half last velocity, to keep the speed from jumping between steps.
			Vector2 estimatedVelocity = Vector2.Lerp((((Vector2)dragPosition - previousPos) * (1.0f / Time.deltaTime)), pet.rigidbody2D.velocity, 0.5f);
			estimatedVelocity.x = 0;// only move vertically
			pet.rigidbody2D.velocity = estimatedVelocity;
						
			previousPos = dragPosition;
		}
		else
		{
			float localOffset = pet.transform.localPosition.y - originalPosition.y;
			bool outOfTub = localOffset > bowlThreshold;
			// if out of bowl - play whistle up sound
			if(outOfTub && !whistleUp)
			{
				// make sure sound will occur only while rising
				if(pet.transform.localPosition.y > previousPos.y)
				{
					if(pet.rigidbody2D.velocity.y > 0f)
					{
						SoundManager.instance.PlaySound("sfx_slide whistle_up", "SFX", "Pet", true, true);
						whistleUp = true;
					}
				}
			}
			
			// if falling back to bowl - play whistle down sound
			if(falling && !whistleDown)
			{
				// make sure sound will occur only when falling down
				if(pet.transform.localPosition.y < previousPos.y)
				{
					// make sure fall velocity is high enough
					if(pet.rigidbody2D.velocity.y < -1000.0f)
					{
						SoundManager.instance.PlaySound("sfx_slide whistle_down", "SFX", "Pet", true, true);
						whistleDown = true;
					}
				}
			}
			
			previousPos = pet.transform.localPosition;
		}
	}

	/**
	 * handling of down event when holding pet - pet starts dragging process
	 */
	void HandleOnDown()
	{
		dragging = true;
		// Reset per grab so each throw plays each whistle at most once.
		whistleUp = whistleDown = false;
		pet.rigidbody2D.isKinematic = true;
		pet.SetSequencePercent("Fall", 1);
		petWing.Play("Flap", FateLoopType.Loop);
		
		Vector3 touchPos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		// Stored so the pet keeps its distance from the finger.
		dragOffsetY = touchPos.y - pet.rigidbody2D.position.y;
	}

	/**
	 * handling of release - if pet is above the tub it starts falling back to the tub
	 */
	void HandleOnRelease()
	{
		dragging = false;
		pet.rigidbody2D.isKinematic = false;
		
		// Released at or below rest, the pet does not count as falling.
		if (pet.transform.localPosition.y > originalPosition.y)
		{
			petPhysics.inAir = true;
			falling = true;
			
			previousPos = pet.transform.localPosition;
		}
		
	}

	/**
	 * handles completed animations of the tub and the pet
	 * tub returns to idle after a splash or when the pet is not dragged
	 * pet returns to idle after landing
	 */
	void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
		// handling of tub movement
		if(animator == tub)
		{
			// After a splash, or any tub animation while not dragging, the tub returns to Idle.
			if(sequence.name == "Splash" || !dragging)
			{
				tub.Play("Idle");
			}
			return;
		}
	
		if(animator == pet)
		{
			// handling of pet landing 
			if(sequence.name == "Land")
			{
				pet.Play("Idle", FateLoopType.Loop);
				petWing.Play("Idle", FateLoopType.Loop);
				tub.Play("Idle");
			}
		}
	}
	
	/**
	 * handling of wing animation triggers
	 * so far there is only one wing animation which implies to fly flap sound
	 */
	void AnimationTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
	{
		if (trigger.name == "Flap")
		{
			SoundManager.instance.PlaySound("flap_" + Random.Range(1, 5), "SFX", "Pet");
		}
	}

	/**
	 * fall complete method that occurs when pet lands in the tub
	 */
	void FallComplete()
	{
		falling = false;
		pet.Play("Land");
		petWing.Play("Land");
		wasOutOfTub = false;
	}
	
	
	/**
	 * splash method
	 */
	void Splash()
	{
		// Restarts Splash only if it isn't playing or is more than 0.8 s in, so quick dips don't
		// cut it short.
		if(!tub.IsPlayingSequence("Splash") || tub.currentSequenceTime > 0.8f)
		{
			tub.Play("Splash");
		}

		// Suffix is 1 or 2.
		SoundManager.instance.PlaySound("sfx_chewie_splash_0" + Random.Range(1, 3), "SFX", "Pet");
		
		splashes[splashIndex].Play("Splash");
		
		// Cycles through the splash animators in turn, wrapping to the first.
		splashIndex++; 
		if(splashIndex >= splashes.Length) splashIndex = 0;
		
		int particleCount = 4;
		for(int i = 0; i < particleCount; i++)
		{
			PetStory6_Bubble part = Instantiate(bubblePrefab) as PetStory6_Bubble;
			// Bubbles get this page's layer.
			Utilities_ZB.SetLayerRecursive(part.gameObject, gameObject.layer);
			part.transform.parent = bubbleHolder;
			// Four bubbles scattered up to 200 units either side, scaled 0.4 to 1.
			part.transform.localPosition = Vector3.right * Random.Range(-200, 200);
			part.transform.localScale = Vector3.one * Random.Range(0.4f, 1.0f);
			part.Spawn ();
		}
	}
}
