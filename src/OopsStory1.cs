/*
 * A story page on which holding a button squirts a chain of physics paste links from a tube.
 * Pressing starts the tube's Tap sequence and sounds. When Tap completes, a new Paste holder is
 * made and SquirtLoop plays, repeating until the button has been released. While squirting,
 * FixedUpdate spawns a link each time the previous one has moved 80 units, hinges it to that link
 * and pushes it out with a random impulse and torque. Past 100 live links, the oldest ones are
 * queued and shrunk one at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OopsStory1 : StoryPage
{
	public tk2dUIItem squirtButton;
	public FateAnimator tube;
	
	public OopsStory1_PasteLink pastePrefab;
	
	private bool squirting;
	
	public Transform pasteHolder;
	
	private GameObject currentPaste;
	
	private OopsStory1_PasteLink lastLink;
	
	private int linkCounter;
	
	/// <summary>
	/// Live links, oldest first.
	/// </summary>
	private List<OopsStory1_PasteLink> links;
	/// <summary>
	/// Links past the cap, waiting to shrink in turn.
	/// </summary>
	private List<OopsStory1_PasteLink> oldLinks;
	
	private int maxTotalLinks = 100;
	
	protected override void Start()
	{
		base.Start();
		
		ScreenFader.PlayScreenMusic("OopsStory");
	}

	protected override void AddHandlers()
	{
		base.AddHandlers();
		squirtButton.OnDown += HandleOnDown;
		squirtButton.OnRelease += HandleOnRelease;
		
		tube.AnimationCompleted += HandleAnimation;
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		squirtButton.OnDown -= HandleOnDown;
		squirtButton.OnRelease -= HandleOnRelease;
		
		tube.AnimationCompleted -= HandleAnimation;
	}

	protected override void SetupPage()
	{
		base.SetupPage();
	}
	
	public override void ResetPage()
	{
		base.ResetPage();
		links = new List<OopsStory1_PasteLink>();
		oldLinks = new List<OopsStory1_PasteLink>();
		// Resets the tube to its Tap sequence and plays it at double speed.
		tube.SetSequence("Tap", 0f, true, FateLoopType.Once, -1);
		
		shouldStopSquirting = false;
		
		tube.timeScale = 2f;
	}

	public override void PlayIntro()
	{
		base.PlayIntro();
	}

	protected override void Update()
	{
		base.Update();
		
		if (!isActivePage)
		{
			return;
		}
		
		if(soundDelay > 0)
			soundDelay -= Time.deltaTime;
	}
	
	private AudioSource currAudio;
	public static float soundDelay = 0f;

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if (!isActivePage)
		{
			return;
		}
		
		// Spawning and impulses run on the physics step.
		UpdateSquirt();
	}
	
	private bool shouldStopSquirting;
	
	private void HandleOnDown()
	{
		// A press is ignored while the tube animates, so pressing during a loop does not restart
		// Tap or the sounds.
		if (!tube.IsPlaying())
		{
			shouldStopSquirting = false;
			tube.Play("Tap");
			
			currAudio = SoundManager.instance.PlaySound("squirt_loop", "SFX", "Oops", false, true, 0f, 1f, 1f,true);

			SoundManager.instance.PlaySound("sfx_oops_1_squirt", "SFX", "Oops", true, true, 0f, 1f, 1f, true);
		}
	}

	private void HandleOnRelease()
	{
		// Only raises a flag; squirting actually stops at the next SquirtLoop completion.
		shouldStopSquirting = true;
		
		SoundManager.instance.PlaySound("sfx_oops_1_empty", "SFX", "Oops", true, true, 0f, 1f, 1f,true);
	}
	
	private void StartSquirting()
	{
		if (!squirting)
		{
			// Each squirt gets its own holder, so chains from separate presses are never joined.
			currentPaste = new GameObject("Paste");
			currentPaste.transform.parent = pasteHolder;
			currentPaste.transform.localPosition = Vector3.zero;
			currentPaste.transform.localEulerAngles = Vector3.zero;
			currentPaste.transform.localScale = Vector3.one;
			
			linkCounter = 0;
			squirting = true;
			
			UpdateSquirt();
		}
	}
	
	private void StopSquirting()
	{
		if (squirting)
		{
			squirting = false;
			currentPaste = null;
			// Clearing lastLink keeps the next squirt's first link unhinged.
			lastLink = null;
			linkCounter = 0;
		}
		
		if(currAudio!=null && currAudio.isPlaying)
		{
			Utilities_ZB.FadeAudio(currAudio,.1f,0f,true);
		}
	}

	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
		// start squirting again
		if (sequence.name == "Tap")
		{
			StartSquirting();
			tube.Play ("SquirtLoop");
		}
		if (sequence.name == "SquirtLoop")
		{
			// Checked only at loop boundaries, so a release mid-loop lets the loop finish first.
			if (shouldStopSquirting)
			{
				StopSquirting();
			}
			if (squirting)
			{
				tube.Play ("SquirtLoop");
			}
			else
			{
				tube.Play ("Unsquish");
			}
		}
	}

	private void UpdateSquirt()
	{
		if (squirting)
		{
			// Spawns when there is no previous link or the last one has left the paste origin by
			// more than 80 local units.
			if (lastLink == null || lastLink.transform.localPosition.magnitude > 80f)
			{
				// Once more than 100 links are live, the oldest moves to oldLinks, keeping at most
				// 101.
				if (links.Count > maxTotalLinks)
				{
					OopsStory1_PasteLink oldLink = links[0];
					links.RemoveAt(0);
					if (oldLink != null)
					{
						oldLinks.Add(oldLink);
					}
				}
				OopsStory1_PasteLink spawnedLink = Instantiate(pastePrefab) as OopsStory1_PasteLink;
				
				Utilities_ZB.SetLayerRecursive(spawnedLink.gameObject, this.gameObject.layer);
				
				spawnedLink.ActivateItem();
				spawnedLink.name = "Link_"+linkCounter;
				spawnedLink.transform.parent = currentPaste.transform;
				spawnedLink.transform.localPosition = Vector3.zero;
				spawnedLink.transform.localEulerAngles = Vector3.zero;
				spawnedLink.transform.localScale = Vector3.one;
				
				if (lastLink != null)
				{
					HingeJoint2D spring = spawnedLink.gameObject.AddComponent<HingeJoint2D>();
					spring.connectedBody = lastLink.rigidbody2D;
					// Anchor in the new link's local space at (0, 120), connected to the previous
					// link's body.
					spring.anchor = new Vector2(0f, 120f);
				}
				
				spawnedLink.rigidbody2D.AddForce(spawnedLink.transform.up*UnityEngine.Random.Range(1500, 2500), ForceMode2D.Impulse);
				spawnedLink.rigidbody2D.AddTorque(UnityEngine.Random.Range(-1000, 1000), ForceMode2D.Impulse);

				spawnedLink.page = this;
				
				links.Add(spawnedLink);
				lastLink = spawnedLink;
				linkCounter++;
			}
		}
		// Destroyed links compare equal to null in Unity, so they are dropped from the head of the
		// queue.
		while (oldLinks.Count > 0 && oldLinks[0] == null)
		{
			oldLinks.RemoveAt(0);
		}
		if (oldLinks.Count > 0 && oldLinks[0] != null)
		{
			// Only the head of the queue shrinks each step.
			oldLinks[0].Shrink();
		}
	}
}
