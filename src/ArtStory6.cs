/*
 * Runs a story page where the character hops between puddles the player taps. A tap only records
 * the target puddle. Update starts the jump once JumpUpAndDown is no longer playing or its time
 * has passed 0.8, so a tap during a jump waits instead of interrupting it. JumpToPuddle tweens
 * position along an arc and scale to the puddle's size, timed against the animation. JumpDone
 * splashes the puddle and lets the idler react if no further jump is waiting.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory6 : StoryPage
{
	public Transform art;
	public FateAnimator artAnim;
	
	public ArtStory_ArtIdler artIdler;
	public ArtStory6_Puddle[] puddles;
	
	/// <summary>
	/// Puddle waiting to be jumped to, or null when no jump is pending; a later tap before the jump
	/// starts replaces it.
	/// </summary>
	ArtStory6_Puddle shouldJumpToPuddle;
	
	Randomizer jumpRandomizer;
	
	protected override void AddHandlers ()
	{
		base.AddHandlers ();
		
		foreach (ArtStory6_Puddle puddle in puddles)
			puddle.item.OnClickUIItem += HandleOnClickUIItem;
	}
	
	protected override void RemoveHandlers ()
	{
		base.RemoveHandlers ();
		
		foreach (ArtStory6_Puddle puddle in puddles)
			puddle.item.OnClickUIItem -= HandleOnClickUIItem;
	}
	
	void PlayCharSound (string s)
	{
		SoundManager.instance.PlaySound(
			"char_art_"+s,
			"SFX",
			"Art",
			true,
			true);
	}
	
	protected override void SetupPage ()
	{
		base.SetupPage ();
		
		randomizer = new Randomizer();
		randomizer.AddString("sfx_art_6_jump_02");
		
		jumpRandomizer = new Randomizer();
		jumpRandomizer.AddInts(1, 6);
		
		artAnim.SetLayerVisibility("TailTip", false);
	}
	
	public override void ResetPage ()
	{
		base.ResetPage ();
		
		ArtStory6_Puddle puddle = puddles[0];
		// The character starts on the first puddle, offset one unit along -z from it.
		art.localPosition = puddle.transform.localPosition - Vector3.forward;
		art.localScale = Vector3.one * puddle.transform.localScale.x;
		
		foreach (ArtStory6_Puddle p in puddles)
			p.ResetState();
		
		artAnim.SetSequence("JumpUpAndDown", 0f, true, FateLoopType.Once, -1);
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
			
		if (shouldJumpToPuddle != null)
		{
			if (!artAnim.IsPlayingSequence("JumpUpAndDown"))
				JumpToPuddle(shouldJumpToPuddle);
			else if (artAnim.currentSequenceTime > 0.8f)
				JumpToPuddle(shouldJumpToPuddle);
		}
	}
	
	void HandleOnClickUIItem (tk2dUIItem obj)
	{
		ArtStory6_Puddle puddle = obj.GetComponent<ArtStory6_Puddle>();
		shouldJumpToPuddle = puddle;
	}
	
	void JumpToPuddle (ArtStory6_Puddle puddle)
	{
		if (puddle == null)
			return;
		
		Vector3[] path = new Vector3[2];
		
		path[1] = puddle.transform.localPosition - Vector3.forward;
		// The control point sits halfway between start and target and is raised 500 units, which
		// bends the Catmull-Rom path into an arc; e.g. from x 0 to x 400 it passes x 200, 500
		// above the midpoint height.
		path[0] = art.transform.localPosition + (path[1] - art.transform.localPosition)*0.5f + Vector3.up*500;
		
		artAnim.timeScale = 1.5f;
		
		float delayTime = 0.2f;
		
		// With a 2 s sequence, jumpTime is 0.4 - 0.2 = 0.2 and scaleTime is (2 - 0.2 - 0.2) × 0.7
		// = 1.12. Dividing both by timeScale 1.5 gives about 0.133 and 0.747, matching the faster
		// playback.
		float jumpTime = (artAnim.currentSequence.duration*0.2f - delayTime);
		float scaleTime = (artAnim.currentSequence.duration - delayTime - jumpTime)*0.7f;
		
		jumpTime *= 1f/artAnim.timeScale;
		scaleTime *= 1f/artAnim.timeScale;
		
		// Completing earlier tweens makes a new jump start from the previous jump's end position
		// and scale.
		DOTween.Kill(art, true);
		
		art.DOScale(Vector3.one*puddle.transform.localScale.x, scaleTime)
			.SetDelay(jumpTime)
			.SetEase(Ease.InOutQuad);
		
		art.DOLocalPath(path, scaleTime, PathType.CatmullRom, PathMode.Full3D, 10)
			.SetDelay(jumpTime)
			.SetEase(Ease.Linear)
			.OnComplete(delegate { JumpDone(puddle); });
			
		artAnim.Play("JumpUpAndDown", delayTime);
		PlayCharSound("JumpUp_"+jumpRandomizer.RandomInt().ToString("00"));
		SoundManager.instance.PlaySound(
			randomizer.RandomString(),
			"SFX",
			"Art",
			true,
			true);
		
		// Clearing the request keeps Update from launching the same jump again on the next frame.
		shouldJumpToPuddle = null;
	}
	
	void JumpDone (ArtStory6_Puddle puddle)
	{
		puddle.PlaySplash();
		// Reacts only when no other jump was queued during this one.
		if (shouldJumpToPuddle == null)
			artIdler.React();
	}
}
