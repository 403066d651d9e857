/*
 * Page where the character is dragged sideways beneath a row of sprays to catch drips. A spray
 * timer starts a random spray, and then a water timer stops it and plays the matching water's
 * Drip. When that Drip completes, the page checks whether the character is within 130 units
 * horizontally and plays Catch, or else lets the water Fall. While dragging, the character moves
 * halfway toward the clamped touch point each frame, the Walk sequence is scrubbed from its
 * position, and the slime loop volume eases up or down with the drag distance. Between catches a
 * GoobertIdler handles breathing.
 */
using UnityEngine;

public class GoobertStory5 : StoryPage
{
	public tk2dUIItem dragButton;
	public FateAnimator goobert;
	public GoobertIdler goobertIdler;
	public FateAnimator[] waters;
	public ParticleSystem[] sprays;
	public Transform left;
	public Transform right;
	
	private bool	dragging;
	private Vector3	original_position;
	/// <summary>
	/// Update counts down only positive timers. ResetPage sets both to -1 to stop them, and
	/// PlayIntro starts the spray timer.
	/// </summary>
	private float	water_timer = 999;
	private float	spray_timer = 999;
	private int		last_water_index = 0;
	private int		curr_index = 0;
	private float	offset_x = 0;
	private AudioSource slime_loop;
	private Randomizer spray_randomizer;
	
	protected override void AddHandlers()
	{
		base.AddHandlers();
		
		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
		
		goobert.AnimationCompleted += HandleAnimation;
		
		foreach (FateAnimator water in waters)
		{
			water.AnimationCompleted += HandleAnimation;
			water.AnimationEventTriggered += HandleTrigger;
		}
	}
	
	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		
		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
		
		goobert.AnimationCompleted -= HandleAnimation;
		
		foreach (FateAnimator water in waters)
		{
			water.AnimationCompleted -= HandleAnimation;
			water.AnimationEventTriggered -= HandleTrigger;
		}
	}
	
	protected override void SetupPage()
	{
		base.SetupPage();
		
		original_position = goobert.transform.localPosition;
		
		// Shared page pool that numbers the catch voice variants.
		randomizer.AddInts(1, 4);
		
		spray_randomizer = new Randomizer();
		spray_randomizer.AddInts(1, 3);
	}
	
	public override void ResetPage()
	{
		base.ResetPage();
		
		goobert.transform.localPosition = original_position;
		
		// Disabled until the intro so completion events during reset don't start breathing.
		goobertIdler.enabled = false;
		goobertIdler.ResetBreathe();
		
		water_timer = -1;
		spray_timer = -1;
		
		foreach (FateAnimator water in waters)
		{
			water.SetSequence("Default", 0, true, FateLoopType.Once);
		}
		
		foreach (ParticleSystem spray in sprays)
		{
			spray.Stop();
		}
		
		StopSlimeLoop();
	}
	
	public override void PlayIntro()
	{
		base.PlayIntro();
		
		spray_timer = Random.Range(1.0f, 2.0f);
		
		goobertIdler.enabled = true;
		goobertIdler.Breathe();
		
		StartSlimeLoop();
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (!isActivePage) return;
		
		// update spray timer
		if (spray_timer > 0)
		{
			spray_timer -= Time.deltaTime;
			if (spray_timer < 0)
			{
				// The same index also selects from waters, so sprays and waters must be parallel
				// arrays of equal length.
				curr_index = randomizer.RandomIntInRange(0, sprays.Length, false);
				sprays[curr_index].Play();
				// How long the spray runs before it turns into a drip.
				water_timer = Random.Range(1.0f, 3.0f);
				
				SoundManager.instance.PlaySound("sfx_goobert_5_nozzle_" + spray_randomizer.RandomInt().ToString("00"), "SFX", "Goobert", true, true);
			}
		}
		
		if (water_timer > 0)
		{
			water_timer -= Time.deltaTime;
			
			if (water_timer < 0)
			{
				sprays[curr_index].Stop();
				waters[curr_index].Play("Drip");
				// The next spray starts 0–1 s later, so only one spray is active at a time.
				spray_timer = Random.Range(0, 1.0f);
			}
		}
		
		// compute new position of goobert
		if (dragging)
		{
			// The target keeps the character's own y and z and adds the grab offset from
			// HandleOnDown, so the character doesn't jump to the finger. It is then clamped
			// between the left and right markers.
			Vector3 p = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			p.z = goobert.transform.position.z;
			p.y = goobert.transform.position.y;
			p.x += offset_x;
			p.x = Mathf.Clamp(p.x, left.position.x, right.position.x);
			
			// check slime distance
			if (slime_loop)
			{
				// Volume moves halfway toward 1 while the gap exceeds 1 unit (0 → 0.5 → 0.75), and
				// otherwise halfway toward 0.
				if (Mathf.Abs(goobert.transform.position.x - p.x) > 1.0f)
				{
					// add some volume
					slime_loop.volume += (1.0f - slime_loop.volume) * 0.5f;
				}
				else
				{
					// reduce volume
					slime_loop.volume += (0.0f - slime_loop.volume) * 0.5f;
				}
			}
			
			// Each frame closes half of the remaining gap to the target.
			goobert.transform.position = Vector3.Lerp(goobert.transform.position, p, 0.5f);
		}
		else if (slime_loop)
		{
			// reduce volume
			slime_loop.volume += (0.0f - slime_loop.volume) * 0.5f;
		}
		
		// update sequence percent
		if (goobert.currentSequence.name == "Walk")
		{
			// Distance from left divided by a quarter of the span. With a span of 1000, a point
			// 250 from left gives 1.0 and the far right gives 4.0.
			float percent = (goobert.transform.position.x - left.position.x) / ((right.position.x - left.position.x) * 0.25f);
			goobert.SetSequencePercent(percent);
		}
	}
	
	private void StartSlimeLoop()
	{
		// Passes false where one-shot sounds pass true. Its volume is then driven from Update.
		slime_loop = SoundManager.instance.PlaySound("sfx_goobert_3_slime_loop_01", "SFX", "Goobert", false, true);
	}
	
	private void StopSlimeLoop()
	{
		if (slime_loop)
		{
			slime_loop.Stop();
		}
	}
	
	private void HandleOnDown()
	{
		dragging = true;
		
		// compute offset
		Vector3 p = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		// Offset from touch to character, kept for the whole drag.
		offset_x = goobert.transform.position.x - p.x;
		
		goobert.SetSequence("Walk", 0, true, FateLoopType.Loop);
	}
	
	private void HandleOnRelease()
	{
		dragging = false;
		
		// A release during Catch lets Catch finish, and its completion then calls Breathe.
		if (!goobert.IsPlayingSequence("Catch"))
		{
			goobertIdler.Breathe();
		}
	}
	
	private void HandleTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
	{
		if (trigger.name == "Drip")
		{
			// play drip sound
			SoundManager.instance.PlaySound("sfx_goobert_5_drip_01", "SFX", "Goobert", true, true);
		}
	}
	
	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
		if (animator == goobert)
		{
			// catch complete, go back to idle
			if (sequence.name == "Catch")
			{
				goobertIdler.Breathe();
			}
		}
		else
		{
			// play splash animation on goobert
			if (sequence.name == "Drip")
			{
				// Compares world x positions of the water and the character; a gap of 130 units or
				// more misses.
				if (Mathf.Abs((animator.transform.position - goobert.transform.position).x) < 130.0f)
				{
					// splash sound
					SoundManager.instance.PlaySound("sfx_goobert_5_splash_02", "SFX", "Goobert", true, true);
					
					// goobert anim
					goobert.Play("Catch");
					// A caught drip resets the water straight to Default instead of playing Fall.
					animator.Play("Default");
					
					// play voice
					SoundManager.instance.PlaySound("char_goobert_5_Catch_" + randomizer.RandomInt().ToString("00"), "SFX", "Goobert", true, true);
				}
				else
				{
					animator.Play("Fall");
				}
			}
			else if (sequence.name == "Fall")
			{
				// After Fall, the water rests on Default until the next drip.
				animator.SetSequence("Default", 0, true, FateLoopType.Once);
			}
		}
	}
}
