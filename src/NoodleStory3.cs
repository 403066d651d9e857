/*
 * Runs a page where the noodle is dragged straight up out of a salad bowl and let go; each drop
 * back below the bowl line splashes the salad and the next splash effect. Dragging makes the body
 * kinematic; release returns it to physics and sets noodler.inAir, which NoodleStory3_Noodle
 * clears on touching Ground, ending the fall. The Fall sequence is scrubbed by hand rather than
 * played.
 */
using UnityEngine;
using DG.Tweening;

public class NoodleStory3 : StoryPage {
	#region Variables

	public NoodleStory3_Noodle noodler;
	public FateAnimator noodle;
	public FateAnimator salad;
	public FateAnimator[] splashes;
	public tk2dUIItem dragButton;

	private bool dragging;
	private float dragOffsetY;
	private bool falling = false;
	private Vector3 originalPosition;
	private bool wasOutOfBowl = false;
	private int splashIndex;
	private Vector2 previousPos;

	/// <summary>
	/// Height in local units above the start point that counts as out of the bowl; maxAltitude caps
	/// how high a drag can lift.
	/// </summary>
	private int bowlThreshold = 300;
	private int maxAltitude = 1000;

	#endregion


	#region Functions

	override protected void AddHandlers() {
		base.AddHandlers();

		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
		noodle.AnimationCompleted += HandleAnimation;
		salad.AnimationCompleted += HandleAnimation;
	}

	override protected void RemoveHandlers() {
		base.RemoveHandlers();

		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
		noodle.AnimationCompleted -= HandleAnimation;
		salad.AnimationCompleted -= HandleAnimation;
	}

	override protected void SetupPage() {
		base.SetupPage();

		originalPosition = noodle.transform.localPosition;

		randomizer.AddString("char_noodle_3_Whee_01");
		randomizer.AddString("char_noodle_3_Whee_02");
		randomizer.AddString("char_noodle_3_Whee_03");
		randomizer.AddString("char_noodle_3_Whee_04");
	}

	public override void ResetPage() {
		base.ResetPage();

		noodle.SetSequence("Idle", 0, true, FateLoopType.Once);
		salad.SetSequence("Idle", 0, true, FateLoopType.Once);

		foreach(FateAnimator anim in splashes) {
			anim.SetSequence("Start", 0, true, FateLoopType.Once);
		}

		DG.Tweening.DOTween.Kill(noodle.transform); // Kill any animations left of the noodle
		noodle.rigidbody2D.isKinematic = true;
		noodle.transform.localPosition = originalPosition;
		wasOutOfBowl = false;
		falling = false;
		dragging = false;
	}

	public override void PlayIntro() {
		base.PlayIntro();

		noodle.rigidbody2D.isKinematic = false;
		noodle.Play("Idle", FateLoopType.Loop);
		salad.Play("Idle");
	}

	override protected void Update() {
		base.Update();

		if(!isActivePage) return;

		if(dragging || falling) {
			// Check whether we're out of the bowl or not
			float altitude = noodle.transform.localPosition.y - originalPosition.y;
			bool isOutOfBowl = altitude > bowlThreshold;
			// With bowlThreshold 300, going from 320 one frame to 290 the next triggers a single
			// splash.
			if(wasOutOfBowl && !isOutOfBowl) {
				Splash();
			}

			// Animate the noodle's fall
			float yVelocityPercent = noodle.rigidbody2D.velocity.y > 0 ? 0 : 1;
			// Starts from the Fall sequence's current progress, or mid-way when another sequence
			// is showing.
			float f = 0;
			if(noodle.currentSequence.name == "Fall") {
				f = noodle.currentSequenceTime / noodle.currentSequence.duration;
			}
			else {
				f = 0.5f;
			}

			// Eases toward 0 when rising and 1 when falling; from 0.5 toward 1 with a 0.016 s
			// frame, f becomes 0.516.
			f += (yVelocityPercent - f) * 2 * Time.deltaTime;
			
			noodle.SetSequencePercent("Fall", f);

			// Update isOutOfBowl
			wasOutOfBowl = isOutOfBowl;
		}

		if(falling && !noodler.inAir) {
			FallComplete();
		}
	}

	override protected void FixedUpdate() {
		base.FixedUpdate();

		if(!isActivePage) return;

		if(dragging) {
			Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			pos.x = noodle.transform.localPosition.x;	// Make sure we don't move horizontally
			pos.y -= dragOffsetY;
			pos.z = noodle.transform.localPosition.z;
			pos.y = Mathf.Clamp(pos.y, originalPosition.y, originalPosition.y + maxAltitude);
			noodle.rigidbody2D.MovePosition(
				Vector3.Lerp(noodle.rigidbody2D.position, pos, Time.deltaTime * 20)
			);
			// Averages the speed implied by this step with the current velocity, vertical only: 10
			// units in a 0.02 s step is 500, and with a current 300 the result is 400.
			Vector2 realVelocity = Vector2.Lerp(((Vector2)pos - previousPos) * (1 / (Time.deltaTime)), noodle.rigidbody2D.velocity, 0.5f);
			realVelocity.x = 0;
			noodle.rigidbody2D.velocity = realVelocity;

			previousPos = pos;
		}
	}

	private void HandleOnDown() {
		dragging = true;
		noodle.rigidbody2D.isKinematic = true;
		noodle.SetSequencePercent("Fall", 1);
		salad.Play("Start");
		Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		dragOffsetY = pos.y - noodle.rigidbody2D.position.y;
	}

	private void HandleOnRelease() {
		dragging = false;
		noodle.rigidbody2D.isKinematic = false;

		// Don't let noodle go if he's not out of the bowl.
		if(noodle.transform.localPosition.y > originalPosition.y) {
			// A release at or below the start height leaves falling false, so no fall or landing
			// follows.
			noodler.inAir = true;
			falling = true;
			SoundManager.instance.PlaySound(randomizer.RandomString(),"SFX","Noodle");
		}
	}

	private void FallComplete() {
		falling = false;
		noodle.Play("Land");
		wasOutOfBowl = false;
	}

	private void Splash() {
		// A running Splash restarts only once it is past 0.8 into its sequence time, so quick
		// repeats don't cut it short.
		if(!salad.IsPlayingSequence("Splash") || salad.currentSequenceTime > 0.8f) {
			salad.Play("Splash");
		}
		SoundManager.instance.PlaySound("sfx_noodle_3_splash_01","SFX","Noodle").volume = 0.5f;

		// Random.Range with ints excludes the top, so this picks salad_1 to salad_5.
		SoundManager.instance.PlaySound("salad_" + Random.Range(1, 6), "SFX", "Noodle");

		splashes[splashIndex].Play("Splash");

		splashIndex ++;
		if(splashIndex >= splashes.Length) {
			splashIndex = 0;
		}
	}

	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence) {
		// Only salad completions other than Start matter; after a Splash, or any other when the
		// noodle isn't held, both characters go back to idle.
		if(animator == salad && sequence.name != "Start") {
			if(sequence.name == "Splash" || !dragging) {
				noodle.Play("Idle", FateLoopType.Loop);
				salad.Play("Idle");
			}
		}
	}

	#endregion
}
