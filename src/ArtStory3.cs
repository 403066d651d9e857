/*
 * Runs a hidden-object page: each reset shows one randomly chosen hidden art and resets every
 * brush. After the intro, that art's collider is enabled and a 2–5 s timer replays the art with a
 * random wave sound whenever it sits idle. Clicking the art plays a burst at its burst point,
 * plays sounds and topples the other brushes. The burst then loops twice while shrinking and hides
 * itself. A brush sound loop starts muted, and its volume changes only through FadeBrushLoop.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class ArtStory3 : StoryPage {
	public FateAnimator burst;
	public ArtStory3_HiddenArt[] hiddenArts;
	public ArtStory3_Brush[] brushes;
	
	private ArtStory3_HiddenArt currentArt;
	private AudioSource brushLoop;
	/// <summary>
	/// The large start value keeps the hint from firing before PlayIntro sets a real 2–5 s delay.
	/// </summary>
	private float artTimer = 999f;
	
	private string[] waveSounds = new string[] {
		"EmergeWave_01",
		"EmergeWave_02",
		"EmergeWave_03",
		"WaveMix"
	};
	
	#region setup
	protected override void AddHandlers ()
	{
		base.AddHandlers ();
		
		foreach( ArtStory3_HiddenArt art in this.hiddenArts ) {
			art.item.OnClickUIItem += HandleOnClickUIItem;
		}
		this.burst.AnimationCompleted += HandleBurst;
	}
	
	protected override void RemoveHandlers ()
	{
		base.RemoveHandlers ();
		foreach( ArtStory3_HiddenArt art in this.hiddenArts ) {
			art.item.OnClickUIItem -= HandleOnClickUIItem;
		}
		this.burst.AnimationCompleted -= HandleBurst;
	}

	protected override void SetupPage() {
		base.SetupPage ();
		// The ints serve as indices into hiddenArts, picked on each reset.
		this.randomizer.AddInts(0, this.hiddenArts.Length);
		this.randomizer.AddStrings(waveSounds);
	}

	public override void ResetPage ()
	{
		base.ResetPage ();
		this.burst.gameObject.SetActive(false);
		int count = this.hiddenArts.Length;
		int correctIndex = this.randomizer.RandomInt();
		for( int i = 0; i < count; ++i ) {
			ArtStory3_HiddenArt art = this.hiddenArts[i];
			art.ResetArt();
			// Only the art at correctIndex stays active, and it becomes currentArt.
			art.gameObject.SetActive(i == correctIndex);
			if( i == correctIndex ) {
				this.currentArt = art;
			}
		}
		foreach( ArtStory3_Brush brush in this.brushes ) {
			brush.ResetBrush();
		}
		this.artTimer = 999f;
		this.StopBrushLoop();
	}
	
	public override void PlayIntro ()
	{
		base.PlayIntro ();
		// The collider is enabled only here; the click handler disables it again after the art is
		// found.
		this.currentArt.collider2D.enabled = true;
		this.ResetTimer();
		this.StartBrushLoop();
	}
	#endregion
	
	protected override void Update ()
	{
		base.Update ();
		if (!this.isActivePage)
			return;

		// The countdown runs only while the art is idle and the timer is positive; each expiry
		// plays a hint and rearms the timer.
		if (this.currentArt != null && this.currentArt.art.IsPlaying() == false && this.artTimer > 0) {
			this.artTimer -= Time.deltaTime;
			if (this.artTimer < 0) {
				this.currentArt.art.Play ();
				string sound = this.randomizer.RandomString();
				SoundManager.instance.PlaySound("char_art_" + sound, "SFX", "Art", true, true, 0f, 1f, 1f, true);
				this.ResetTimer();
			}
		}
	}
	
	void StartBrushLoop() {
		brushLoop = SoundManager.instance.PlaySound("sfx_art_3_brushes_loop", "SFX", "Art", false, true, 0f, 1f, 1f, true);
		brushLoop.volume = 0;
	}
	
	void StopBrushLoop() {
		// Unity's object check skips the call when no loop has started or the source has been
		// destroyed.
		if (brushLoop) {
			brushLoop.Stop();
		}
	}

	public void FadeBrushLoop(float volume) {
		if (brushLoop) {
			brushLoop.DOFade (volume, 0.25f).SetEase (Ease.InOutQuad);
		}
	}
	
	#region events
	
	void HandleOnClickUIItem (tk2dUIItem obj)
	{
		// Clicks from items that lack a hidden-art component are ignored.
		ArtStory3_HiddenArt hiddenArt = obj.GetComponent<ArtStory3_HiddenArt>();
		if (hiddenArt != null) {
			hiddenArt.collider2D.enabled = false;
			this.burst.gameObject.SetActive(true);
			this.burst.transform.parent = hiddenArt.burstPos;
			this.burst.transform.localScale = Vector3.one;
			this.burst.transform.localPosition = Vector3.forward * 10f;
			this.burst.Play ("Burst");
			this.currentArt.art.Play ();
			SoundManager.instance.PlaySound("char_art_BrushPose", "SFX", "Art", true, true, 0f, 1f, 1f, true);
			SoundManager.instance.PlaySound("sfx_art_3_found", "SFX", "Art", true, true, 0f, 1f, 1f, true);
			// The brush holding the found art is the art's parent; every other brush topples with
			// it as the reference.
			ArtStory3_Brush parentBrush = hiddenArt.transform.parent.GetComponent<ArtStory3_Brush>();
			foreach( ArtStory3_Brush brush in this.brushes ) {
				if( brush != parentBrush ) {
					brush.Topple(parentBrush);
				}
			}
		}
	}

	private void HandleBurst (FateAnimator animator, FateSequenceData sequence)
	{
		if (sequence.name == "Burst") {
			// After "Burst", "Loop" plays twice while the burst scales to zero over 2 s. Any other
			// completed sequence hides the burst, and the next click resets its scale to one.
			this.burst.Play ("Loop", FateLoopType.Loop, 2);
			this.burst.transform.DOScale (Vector3.zero, 2f).SetEase (Ease.InQuad);
		} else {
			this.burst.gameObject.SetActive(false);
		}
	}
	#endregion
	private void ResetTimer() {
		this.artTimer = UnityEngine.Random.Range (2f, 5f);
	}
}
