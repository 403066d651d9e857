/*
 * Runs a page where the player drags a flying pet that bobs in place when idle. Several pet poses
 * live under PetFates, and one is shown at a time. Horizontal drag motion switches between poses 0
 * and 1, with PetMiddle shown briefly in between. Update counts the switch timer down and calls
 * SwitchPet every frame, so the transition finishes without another event. The DOTween bob is
 * killed whenever the pet is grabbed or reset, and GoIdle restarts it on release.
 */
using UnityEngine;
using DG.Tweening;

public class PetStory5 : StoryPage 
{
	public tk2dUIItem PetItem;
	public FateAnimator[] PetFates;
	public GameObject PetMiddle;
	
	public FateAnimator[] DangleLegs;
	public FateAnimator[] DangleArms;
	
	public Collider2D[] FrontItems;
	public Collider2D[] BackItems;
	
	
	private FateAnimator PetFate;
	private bool isDown;
	private Vector2 prevPos;
	private float middleTimer;
	private int currentSwitchNum;
	
	protected override void AddHandlers()
	{
		PetItem.OnDownUIItem += HandleOnDownUIItem;
		PetItem.OnReleaseUIItem += HandleOnUpUIItem;
		
		foreach(FateAnimator tempAnim in PetFates)
		{
			tempAnim.AnimationEventTriggered += HandleAnimationTrigger;
		}

		base.AddHandlers();
	}

	protected override void RemoveHandlers()
	{
		PetItem.OnDownUIItem -= HandleOnDownUIItem;
		PetItem.OnReleaseUIItem -= HandleOnUpUIItem;
		
		foreach(FateAnimator tempAnim in PetFates)
		{
			tempAnim.AnimationEventTriggered -= HandleAnimationTrigger;
		}		
		
		base.RemoveHandlers();
	}

	protected override void SetupPage()
	{
		base.SetupPage();
	}

	public override void ResetPage()
	{
		PetItem.transform.DOKill();
		PetItem.transform.localPosition = new Vector3(100, 0, 0);
		
		SwitchPet(0);
		
		PetMiddle.SetActive(false);
		
		foreach(FateAnimator tempAnim in PetFates)
		{
			if(tempAnim.isActiveAndEnabled)
			{
				tempAnim.SetSequence("Hover", 0, true, FateLoopType.Once, -1);
			}
		}
		
		foreach(FateAnimator tempAnim in DangleLegs)
		{
			if(tempAnim.isActiveAndEnabled)
			{
				tempAnim.SetSequence("DangleLeg", 0, true, FateLoopType.Once, -1);
			}
		}
		
		foreach(FateAnimator tempAnim in DangleArms)
		{
			if(tempAnim.isActiveAndEnabled)
			{
				tempAnim.SetSequence("DangleArm", 0, true, FateLoopType.Once, -1);
			}
		}		
		
		base.ResetPage();
	}

	public override void PlayIntro()
	{
		foreach(FateAnimator tempAnim in DangleLegs)
		{
			if(tempAnim.isActiveAndEnabled)
			{
				tempAnim.Play("DangleLeg", FateLoopType.Loop);
			}
		}
		
		foreach(FateAnimator tempAnim in DangleArms)
		{
			if(tempAnim.isActiveAndEnabled)
			{
				tempAnim.Play("DangleArm", FateLoopType.Loop);
			}
		}		
		GoIdle();
		
		base.PlayIntro();
	}
	
	void SwitchPet(int num)
	{
		if (PetFate != null)
		{
			if (PetFate != PetFates[num])
			{
				// A change of pose starts a 0.08-second window in which PetMiddle shows and every
				// pose is hidden. Update keeps calling this method until the timer runs out.
				middleTimer = 0.08f;
			}
		}
		
		PetMiddle.SetActive(middleTimer > 0);
		
		PetFate = PetFates[num];
		
		foreach(FateAnimator tempFate in PetFates)
		{
			if (tempFate == PetFate && middleTimer <= 0)
			{
				tempFate.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				tempFate.transform.parent.gameObject.SetActive(false);
			}
		}
		
		// Pairs with an inactive collider are skipped, so rerunning this on each switch catches
		// front and back colliders that have just become active.
		AdjustCollision();
		
		currentSwitchNum = num;
	}
	
	void AdjustCollision()
	{
		for(int i = 0; i < FrontItems.Length; i++)
		{
			for (int j = 0; j < BackItems.Length; j++)
			{
				if (FrontItems[i].isActiveAndEnabled && BackItems[j].isActiveAndEnabled)
				{
					Physics2D.IgnoreCollision(FrontItems[i], BackItems[j], true);	
				}	
			}
		}
	}
	
	void HandleOnDownUIItem (tk2dUIItem obj)
	{
		PetItem.transform.DOKill();	
		prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		isDown = true;
	}
	
	void HandleOnUpUIItem (tk2dUIItem obj)
	{
		isDown = false;
		
		GoIdle();
	}
	
	protected virtual void HandleAnimationTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
	{
		if (trigger.name == "Flap")
		{
			SoundManager.instance.PlaySound("flap_" + Random.Range(1, 5), "SFX", "Pet");
		}
	}
	
	void GoIdle()
	{
		middleTimer = 0.0f;
		// Zeroing the timer first makes the current pose show at once. PetFate must already have
		// been set by an earlier SwitchPet call, as ResetPage does.
		SwitchPet(System.Array.IndexOf(PetFates, PetFate));
		
		PetItem.transform.DOKill();
		
		PetFate.Play("FlyLoop", FateLoopType.Loop);
		// Relative yoyo loop: the pet drifts 200 units down over 2 seconds and back, repeating
		// until DOKill.
		PetItem.transform.DOLocalMoveY(-200, 2).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}
	
	protected override void Update()
	{
		base.Update();
		if (!isActivePage){return;}
		
		if(middleTimer > 0)
		{
			middleTimer -= Time.deltaTime;
		}
		
		SwitchPet(currentSwitchNum);
		
		if (isDown)
		{
			if (PetFate.transform.parent.gameObject.activeSelf && !PetFate.IsPlayingSequence("Hover"))
			{
				PetFate.Play("Hover", FateLoopType.Loop);
			}
			
			Vector2 newMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			// Covers Time.deltaTime * 2 of the gap each frame, about 3% at 60 frames per second,
			// so the pet trails the cursor.
			PetItem.rigidbody2D.MovePosition(Vector3.Lerp(PetItem.rigidbody2D.position, newMousePos, Time.deltaTime * 2));
			
			// Needs more than 5 units of horizontal travel in one frame. Given that, the first
			// test holds only for rightward moves: for example, 10 to 20 gives -10 and chooses
			// pose 1, while leftward moves choose pose 0.
			if (Mathf.Abs(prevPos.x - newMousePos.x) > 5)
			{
				if (prevPos.x - newMousePos.x < 5)
				{
					SwitchPet(1);
				}
				else if (prevPos.x - newMousePos.x > 5)
				{
					SwitchPet(0);
				}
				
			}
			
			prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}
}
