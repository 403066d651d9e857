/*
 * Runs a scrolling gallery page where the character walks to keep up with the scroll. Each Update
 * derives a target x from the scroll content offset plus 1024. Already at that x, the character
 * stops and breathes. Otherwise, if it is idle or already walking, it walks toward the target,
 * turns to face it and fades the walk loop by distance. ResetPage scrolls back, reshuffles every
 * frame and monster, and returns the character to its starting spot.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory7 : StoryPage
{
	public FateAnimator art;
	public ArtStory_ArtIdler artIdler;
	
	public tk2dUIItem artButton;
	public tk2dUIScrollableArea scrollArea;
	
	Vector3 originalPosition;
	AudioSource artWalkLoop;
	
	float speed = 200f;
	
	protected override void AddHandlers ()
	{
		base.AddHandlers ();
		
		artButton.OnDown += HandleArt;
	}
	
	protected override void RemoveHandlers ()
	{
		base.RemoveHandlers ();
		
		artButton.OnDown -= HandleArt;
	}
	
	protected override void SetupPage ()
	{
		base.SetupPage ();
		
		originalPosition = art.transform.parent.localPosition;
		art.SetLayerVisibility("TailTip", false);
	}
	
	public override void ResetPage ()
	{
		base.ResetPage ();
		
		scrollArea.SetScrollPercentWithoutEvent(0f);
		
		ArtStory7_Frame[] frames = FindObjectsOfType(typeof(ArtStory7_Frame)) as ArtStory7_Frame[];
		foreach(ArtStory7_Frame frame in frames)
			frame.ResetFrame();
			
		ArtStory7_Monster[] monsters = FindObjectsOfType(typeof(ArtStory7_Monster)) as ArtStory7_Monster[];
		foreach(ArtStory7_Monster monster in monsters)
			monster.ResetMonster();
		
		art.transform.parent.localPosition = originalPosition;
		
		art.timeScale = 2f;
		art.SetSequence("JumpUpAndDown", 0f, true, FateLoopType.Once, -1);
		artIdler.enabled = false;
		artIdler.ResetBreathe();
	}
	
	public override void PlayIntro ()
	{
		base.PlayIntro ();
		
		artIdler.enabled = true;
		artIdler.Breathe();
	}
	
	protected override void Update ()
	{
		base.Update ();
		
		if (!isActivePage)
			return;
		
		// Stops any tween on the parent every frame so only the walking code below moves it.
		DOTween.Kill(art.transform.parent);
		
		float portraitX = -scrollArea.contentContainer.transform.localPosition.x + 1024f;
		
		// Exact float equality can hold because the final step is snapped to the remaining gap,
		// landing exactly on portraitX.
		bool isLookingAtPortrait = art.transform.parent.localPosition.x == portraitX;
		
		// Must run before artWalkLoop is used below, since the loop is created here on first use.
		SetupArtWalk();
		
		if (isLookingAtPortrait)
		{
			if (art.currentSequence.name == "Walk")
				art.SetSequence("JumpUpAndDown", 0f, true, FateLoopType.Once, -1);
				
			art.timeScale = 1f;
			
			if (artWalkLoop.isPlaying)
				artWalkLoop.Stop();
				
			artIdler.Breathe();
		}
		else if (!art.IsPlaying() || artIdler.IsPlayingIdle() || art.currentSequence.name == "Walk")
		{
			if (!artWalkLoop.isPlaying)
				artWalkLoop.Play();
			
			art.timeScale = 2f;
			art.Play("Walk", art.currentSequenceTime, FateLoopType.Loop);
			
			float difference = portraitX - art.transform.parent.localPosition.x;
			
			Vector3 temp = art.transform.parent.localScale;
			temp.x = (difference < 0)? -Mathf.Abs(temp.x) : Mathf.Abs(temp.x);
			art.transform.parent.localScale = temp;
			
			// The step is 200 × timeScale 2 × frame time: 400 units per second, or about 6.67 per
			// frame at 60 fps. When the gap is smaller than the step, the step becomes the gap, so
			// the character stops on target without overshooting.
			float move = speed*art.timeScale * Time.deltaTime;
			
			if (difference < 0)
				move *= -1f;
			
			if (Mathf.Abs(move) > Mathf.Abs(difference))
				move = difference;
			
			art.transform.parent.Translate(Vector3.right * move);
			
			// portraitX exceeds 1024 only when the content offset x is negative, so Interaction is
			// skipped at the unscrolled start.
			if (portraitX > 1024)
				Interaction();
			
			if (artWalkLoop != null)
			{
				// Volume falls linearly with distance: 1 at the target, 0.5 at 1000 units, and 0
				// from 2000 units on.
				artWalkLoop.volume = 1f - Mathf.Clamp01(Mathf.Abs(difference)/2000f);
			}
		}
	}
	
	void HandleArt ()
	{
		// A tap counts only while nothing is playing or the character is walking, so it doesn't
		// cut into other sequences.
		if (!art.IsPlaying() || art.currentSequence.name == "Walk")
		{
			art.timeScale = 1f;
			artIdler.React();
			
			Interaction();
		}
	}
	
	void SetupArtWalk ()
	{
		// Creates the looping walk sound once, silent at first; Update then sets its volume.
		if (artWalkLoop == null)
		{
			artWalkLoop = SoundManager.instance.PlaySound(
				"sfx_art_7_walk_loop_01",
				"SFX",
				"Art",
				true, true);
			artWalkLoop.volume = 0f;
		}
	}
}
