/*
 * Page with a scrollable row of bottles, where the character walks to whichever bottle button lies
 * nearest the page's horizontal origin. Each frame Update sets every bottle's sequence percent
 * from its offset to the character, giving a turning effect, and then picks the closest button. A
 * change of button calls HandleBottle, which flips the character toward the target and either
 * plays TransitionToWalk from an idle or starts walking at once. Walking is a linear DOTween move
 * at constant speed with the walk loop faded in. On arrival the loop fades out and
 * TransitionToIdle, IdleBlink and Idle chain through HandleAnimation. Trigger events on the
 * character swap every bottle between face and blink layers.
 */
using UnityEngine;
using DG.Tweening;

public class GoobertStory6 : StoryPage
{
	public tk2dUIScrollableArea	scrollArea;
	public tk2dUIItem[]			bottleButtons;
	public FateAnimator[]		bottles;
	public FateAnimator			goobert;

	private Vector3	original_position;
	/// <summary>
	/// Local units per second, so duration is distance / speed: 200 units take 0.5 s.
	/// </summary>
	private float speed = 400f;
	private float target_x;
	private tk2dUIItem target_bottle;
	private FateAnimator active_bottle;
	private float scroll_percent;
	private AudioSource char_sound;
	private AudioSource slime_loop;

	protected override void AddHandlers()
	{
		base.AddHandlers();
		
		goobert.AnimationCompleted += HandleAnimation;
		goobert.AnimationEventTriggered += HandleTrigger;
		
		foreach (FateAnimator bottle in bottles)
		{
			bottle.AnimationCompleted += HandleAnimation;
		}
	}
	
	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		
		goobert.AnimationCompleted -= HandleAnimation;
		goobert.AnimationEventTriggered -= HandleTrigger;
		
		foreach (FateAnimator bottle in bottles)
		{
			bottle.AnimationCompleted -= HandleAnimation;
		}
	}
	
	protected override void SetupPage()
	{
		base.SetupPage();
		
		original_position = goobert.transform.localPosition;
	}
	
	public override void ResetPage()
	{
		base.ResetPage();
		
		// Killing the tween by its target keeps a pending MoveComplete from firing after reset.
		DOTween.Kill(goobert.transform);
		
		active_bottle = null;
		// Clearing target_bottle makes the next active Update see a change and send the character
		// to the centred bottle.
		target_bottle = null;
		
		goobert.SetSequence("Idle");
		goobert.transform.localPosition = original_position;
		
		foreach (FateAnimator bottle in bottles)
		{
			bottle.SetSequence("Morph");
			bottle.SetLayerVisibility("face", true);
			bottle.SetLayerVisibility("blink", false);
		}
		
		scrollArea.SetScrollPercentWithoutEvent(0);
		
		StopSlimeLoop();
	}
	
	public override void PlayIntro()
	{
		base.PlayIntro();
		
		ShowFace();
		goobert.Play("Idle");
		
		StartSlimeLoop();
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (!isActivePage) return;
		
		// update scroll percents for goobert parallax
		foreach (FateAnimator bottle in bottles)
		{
			// An offset of 0 gives 0.5, +500 gives 0.25 and -500 gives 0.75. Offsets of ±1000 or
			// more clamp to 0 or 1.
			float x = bottle.transform.parent.position.x - goobert.transform.position.x;
			float percent = (x / 500.0f) * 0.5f;
			percent = 0.5f - percent;
			percent = Mathf.Clamp01(percent);
			bottle.SetSequencePercent(percent);
		}
		
		// find the bottle in focus (centered)
		tk2dUIItem target = null;
		float dst = 99999;
		foreach (tk2dUIItem item in bottleButtons)
		{
			// Measured in this page's local space, so the bottle closest to the page origin wins.
			Vector3 local_pos = transform.InverseTransformPoint(item.transform.position);
			
			// The null check selects the first button even if every distance is 99999 or more.
			if (Mathf.Abs(local_pos.x) < dst || target == null)
			{
				target = item;
				dst = Mathf.Abs(local_pos.x);
			}
		}
		
		// test bottle change
		if (target_bottle != target)
		{
			target_bottle = target;
			HandleBottle(target_bottle);
		}
	}
	
	private void StartSlimeLoop()
	{
		slime_loop = SoundManager.instance.PlaySound("sfx_goobert_6_walk_loop", "SFX", "Goobert", false, true);
		// Starts silent. WalkToTarget fades it in and MoveComplete fades it out.
		slime_loop.volume = 0;
	}
	
	private void StopSlimeLoop()
	{
		if (slime_loop) slime_loop.Stop();
	}
	
	private void PlayCharSound(string s)
	{
		if (char_sound != null) char_sound.Stop();
		char_sound = SoundManager.instance.PlaySound("char_goobert_6_" + s, "SFX", "Goobert", true, true);
	}
	
	private void HandleBottle(tk2dUIItem item)
	{
		tk2dUIItem bottle_button = item;
		
		// target position
		target_x = goobert.transform.parent.InverseTransformPoint(bottle_button.transform.position).x;
		
		// flip
		Vector3 target_scale = Vector3.one;
		if (target_x < goobert.transform.localPosition.x)
		{
			// Mirrors the character when the target lies to its left; otherwise the scale resets
			// to one.
			target_scale.x = -1;
		}
		goobert.transform.localScale = target_scale;
			
		// active bottle
		active_bottle = bottle_button.GetComponentInChildren<FateAnimator>();
		
		// show face
		ShowFace();
		
		// Matches Idle, IdleBlink and TransitionToIdle. Mid-walk, the character is retargeted at
		// once without a transition.
		if (goobert.currentSequence.name.Contains("Idle"))
		{
			// transition to walk
			goobert.Play("TransitionToWalk");
		}
		else
		{
			// walk to target
			WalkToTarget();
		}
	}
	
	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
		if (animator == goobert)
		{
			if (sequence.name == "TransitionToWalk")
			{
				WalkToTarget();
			}
			else if (sequence.name == "TransitionToIdle")
			{
				goobert.Play("IdleBlink");
			}
			else if (sequence.name == "IdleBlink")
			{
				goobert.Play("Idle");
			}
			else if (sequence.name == "Idle")
			{
				// Idle replays itself about 80% of the time and otherwise blinks.
				goobert.Play(Random.value > 0.2f ? "Idle" : "IdleBlink");
			}
		}
	}
	
	private void HandleTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
	{
		if (animator == goobert)
		{
			if (trigger.name.Contains("Face"))
			{
				ShowFace();
			}
			else if (trigger.name.Contains("Blink"))
			{
				// The blink sound plays only on Blink1 and only once a bottle has been chosen,
				// since reset clears active_bottle.
				if (trigger.name == "Blink1" && active_bottle)
				{
					SoundManager.instance.PlaySound("sfx_goobert_6_blink_01", "SFX", "Goobert", true, true);
				}
				ShowBlink();
			}
		}
	}
	
	private void ShowFace()
	{
		foreach (FateAnimator bottle in bottles)
		{
			bottle.SetLayerVisibility("face", true);
			bottle.SetLayerVisibility("blink", false);
		}
	}
	
	private void ShowBlink()
	{
		foreach (FateAnimator bottle in bottles)
		{
			bottle.SetLayerVisibility("face", false);
			bottle.SetLayerVisibility("blink", true);
		}
	}
	
	private void WalkToTarget()
	{
		ShowFace();
		
		if (slime_loop)
		{
			slime_loop.DOFade(1.0f, 0.5f).SetEase(Ease.InOutQuad);
		}
		
		goobert.Play("Walk", FateLoopType.Loop);
		
		// compute duration
		float dst = Mathf.Abs(goobert.transform.localPosition.x - target_x);
		
		// walk to target position
		DOTween.Kill(goobert.transform);
		// The tween runs on localPosition x at linear speed with snapping off, and its end calls
		// MoveComplete.
		goobert.transform.DOLocalMoveX(target_x, dst / speed, false).SetEase(Ease.Linear).OnComplete(MoveComplete);
	}
	
	private void MoveComplete()
	{
		if (slime_loop)
		{
			slime_loop.DOFade(0, 0.5f).SetEase(Ease.InOutQuad);
		}
		
		goobert.Play("TransitionToIdle");
	}
}
