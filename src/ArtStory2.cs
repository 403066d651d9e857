/*
 * Runs a story page where dragging a tail scrubs the art's "Aim" sequence and releasing fires a
 * paint splat. Update maps the drag's horizontal distance to a percentage of "Aim". On release,
 * "Aim" plays forward at double speed from the scrubbed point, and its completion starts "Fire"
 * with random voice and splat sounds. Each animation event on the art spawns a splat that flies
 * from the tail to a random spot in the current colour, after which a new colour is drawn. Splats
 * pile up until ResetPage destroys them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using DG.Tweening;

public class ArtStory2 : StoryPage {

	public FateAnimator art;
	public ArtStory_ArtIdler artIdler;
	public FateSprite tailTip;
	public tk2dUIItem tailButton;
	public Transform splatHolder;
	public FateAnimator splatPrefab;
	public Color[] splatColors;

	private Color currentColor = Color.white;
	private List<FateAnimator> splats;
	/// <summary>
	/// True only between an accepted press and its release; Update scrubs the art only while it is
	/// set.
	/// </summary>
	private bool dragging;

	#region setup

	protected override void AddHandlers () {
		base.AddHandlers ();
		tailButton.OnDown += HandleOnDown;
		tailButton.OnRelease += HandleOnRelease;
		art.AnimationCompleted += HandleAnimation;
		art.AnimationEventTriggered += HandleTrigger;
	}

	protected override void RemoveHandlers () {
		base.RemoveHandlers ();
		tailButton.OnDown -= HandleOnDown;
		tailButton.OnRelease -= HandleOnRelease;
		art.AnimationCompleted -= HandleAnimation;
		art.AnimationEventTriggered -= HandleTrigger;
	}


	protected override void SetupPage() {
		base.SetupPage ();
		splats = new List<FateAnimator>();
		// Replaces the page's randomizer, so sounds, colours and voice numbers are drawn only from
		// the values added here.
		this.randomizer = new Randomizer();
		this.randomizer.AddString("sfx_art_2_splat_01");
		this.randomizer.AddString("sfx_art_2_splat_02");
		this.randomizer.AddColors(this.splatColors);
		this.randomizer.AddInts(1, 4);
	}

	public override void ResetPage() {
		base.ResetPage ();
		art.timeScale = 1;
		art.SetSequence ("Aim", 0f, true, FateLoopType.Once, -1);
		foreach (FateAnimator splat in splats) {
			GameObject.Destroy(splat.gameObject);
		}
		splats = new List<FateAnimator>();
		this.NextColor();
		this.artIdler.enabled = false;
		this.artIdler.ResetBreathe();
	}

	public override void PlayIntro() {
		base.PlayIntro ();
		this.artIdler.enabled = true;
		this.artIdler.Breathe();
	}
	#endregion

	protected override void Update () {
		base.Update ();
		if (!this.isActivePage)
			return;
		if (this.dragging) {
			// The value is positive when the touch is left of the button in world space. Dividing
			// by 500 and clamping means 250 units left gives 0.5, and any touch to the right gives
			// 0.
			float xDifference = this.tailButton.transform.position.x - this.cam.camera.ScreenToWorldPoint(this.tailButton.Touch.position).x;
			float progress = Mathf.Clamp01(xDifference/500f);
			this.art.SetSequencePercent(progress);
		}
	}

	void NextColor () {
		this.currentColor = this.randomizer.RandomColor();
		this.tailTip.colorMode = FateSpriteColorMode.OverrideColor;
		this.tailTip.color = this.currentColor;
	}
	
	#region events

	void HandleOnDown ()
	{
		// A press is accepted only when "Aim" and "TailWag" aren't playing and "Fire" isn't the
		// current sequence, so a drag can't interrupt a shot.
		if (!this.art.IsPlayingSequence("Aim") && art.currentSequence.name != "Fire" && !art.IsPlayingSequence("TailWag")) {
			art.SetSequence("Aim", 0f, true, FateLoopType.Once, -1);
			dragging = true;
		}
	}
	
	void HandleOnRelease ()
	{
		if (dragging) {
			dragging = false;
			art.timeScale = 2f;
			// Resumes "Aim" from the scrubbed time at double speed; its completion in
			// HandleAnimation leads into "Fire".
			art.SetSequence("Aim", art.currentSequenceTime, false, FateLoopType.Once, -1);
		}
	}

	void HandleAnimation (FateAnimator animator, FateSequenceData sequence)
	{
		if (sequence.name == "Aim") {
			art.timeScale = 1;
			this.art.Play ("Fire");
			// The random int is formatted with two digits, so 3 selects "char_art_Fire_03".
			SoundManager.instance.PlaySound("char_art_Fire_" + this.randomizer.RandomInt().ToString("00"), "SFX", "Art", true, true, 0f, 1f, 1f, true);
			SoundManager.instance.PlaySound(this.randomizer.RandomString(), "SFX", "Art", true, true, 0f, 1f, 1f, true);
		}

		if (sequence.name == "Fire") {
			art.timeScale = 1;
			this.artIdler.React();
		}
	}
	
	/// <summary>
	/// Every event from the art spawns a splat, whatever the sequence or trigger.
	/// </summary>
	void HandleTrigger (FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
	{
		Fire();
	}
	
	void Fire () {
		FateAnimator splat = Instantiate (this.splatPrefab) as FateAnimator;
		splat.transform.parent = this.splatHolder;
		splat.gameObject.SetLayerRecursive(this.splatHolder.gameObject.layer);
		splat.transform.rotation = Quaternion.identity;
		splat.tint = true;
		splat.tintColor = this.currentColor;

		// The size is uniform between 0.2 and 0.9, and half the time it is mirrored by negating x.
		Vector3 scale = Vector3.one * UnityEngine.Random.Range (0.2f, 0.9f);
		if (UnityEngine.Random.value > 0.5f)
			scale.x = (scale.x * -1);
		splat.transform.localScale = scale;


		Vector3 deposit = new Vector3 ();
		deposit.x = UnityEngine.Random.Range (-225, 225);
		deposit.y = UnityEngine.Random.Range (-350, 350);
		// Each new splat gets a z one lower than the one before (the fourth gets -3), giving the
		// pile a stacking order.
		deposit.z = -splats.Count;

		Vector3 spin = Vector3.forward * UnityEngine.Random.value * 360;
		// The splat starts at the tail button, in the holder's local space, and tweens to the
		// deposit. The duration shrinks with the splat's timeScale: 1.5 gives 0.22 s.
		Vector3 localTargetPoint = this.splatHolder.InverseTransformPoint(this.tailButton.transform.position);
		localTargetPoint.z = deposit.z;
		splat.transform.localPosition = localTargetPoint;
		float duration = 0.33f/splat.timeScale;
		splat.transform.DOLocalMove (deposit, duration);
		splat.transform.DORotate (spin, duration);
		splat.Play ();
		splat.gameObject.SetLayerRecursive(this.gameObject.layer);
		splats.Add (splat);
		// The colour is drawn after each shot, so the tail tip always shows the colour of the next
		// splat.
		this.NextColor();
	}
	#endregion
}
