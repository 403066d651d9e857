/*
 * Runs a page where the noodle is dragged up and released to toss a dough, with the noodle
 * wobbling while the dough touches it and holding still otherwise. Each finished noodle sequence
 * picks the next: Wobble at triple speed if dough.touching, else Still at normal speed.
 * FixedUpdate also restarts the wobble with a hit sound when the dough reaches a still noodle, and
 * spin voices play every 3 to 6 seconds while it touches.
 */
using UnityEngine;

public class NoodleStory5 : StoryPage {
	#region Variables

	public NoodleStory5_Dough dough;
	public FateAnimator noodle;
	public tk2dUIItem dragButton;

	private bool dragging;
	private float dragOffsetY;
	private Vector3 originalPosition;
	private float charTimer;

	private int maxAltitude = 1000;
	/// <summary>
	/// timeScale values for the noodle: wobbles play three times faster than the still pose.
	/// </summary>
	private float wobbleTime = 3;
	private float stillTime = 1;

	#endregion


	#region Functions

	override protected void AddHandlers() {
		base.AddHandlers();

		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
		noodle.AnimationCompleted += HandleAnimation;
	}

	override protected void RemoveHandlers() {
		base.RemoveHandlers();

		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
		noodle.AnimationCompleted -= HandleAnimation;
	}

	override protected void SetupPage() {
		base.SetupPage();

		originalPosition = noodle.transform.localPosition;

		randomizer.AddString("char_noodle_5_Spin_01");
		randomizer.AddString("char_noodle_5_Spin_02");
		randomizer.AddString("char_noodle_5_Spin_03");
		randomizer.AddString("char_noodle_5_Spin_04");
	}

	public override void ResetPage() {
		base.ResetPage();

		noodle.SetSequence("Wobble", 0, true, FateLoopType.Once);
		noodle.rigidbody2D.isKinematic = true;
		noodle.transform.localPosition = originalPosition;
		dragging = false;
		SoundManager.instance.StopSound("sfx_noodle_5_pizza_twirl_loop_01", "SFX", "Noodle");
	}

	public override void PlayIntro() {
		base.PlayIntro();
		dragging = false;

		noodle.rigidbody2D.isKinematic = false;

		dough.ResetItem(false);

		noodle.timeScale = wobbleTime;
		noodle.Play("Wobble");

		SoundManager.instance.PlaySound("sfx_noodle_5_pizza_twirl_loop_01", "SFX", "Noodle", false);
	}

	override protected void Update() {
		base.Update();

		if(!isActivePage) return;
		UpdateChar();
	}

	override protected void FixedUpdate() {
		base.FixedUpdate();

		if(!isActivePage) return;

		// Caps the noodle 600 local units above its start and logs the capped height in red.
		if(noodle.transform.localPosition.y > originalPosition.y+600) {
			noodle.transform.localPosition = new Vector3(noodle.transform.localPosition.x, originalPosition.y+600, noodle.transform.localPosition.z);
		Vector3 f = noodle.transform.localPosition;
		Utilities_ZB.PrintColor(f.y.ToString(), Color.red);
		}
		if(dragging) {
			Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			pos.x = noodle.transform.localPosition.x;	// Make sure we don't move horizontally
			pos.z = noodle.transform.localPosition.z;
			// The clamp runs before the grab offset is subtracted, so the lift tops out at 1000
			// minus the offset; an offset of 50 and a touch at 1030 above the start give 950.
			pos.y = Mathf.Clamp(pos.y, originalPosition.y, originalPosition.y + maxAltitude);
			pos.y -= dragOffsetY;
			// A second floor keeps the subtracted offset from pushing the target below the start.
			if(pos.y < originalPosition.y) pos.y = originalPosition.y;
			noodle.rigidbody2D.MovePosition(
				Vector3.Lerp(noodle.rigidbody2D.position, pos, Time.deltaTime * 20)
			);
		}

		if(dough.touching && noodle.currentSequence.name == "Still") {
			SoundManager.instance.PlaySound("dough_hit_face_" + Random.Range(1, 4), "SFX", "Noodle");
			noodle.timeScale = wobbleTime;
			noodle.Play("Wobble");
		}
	}

	private void ResetCharTimer() {
		charTimer = Random.Range(3f, 6f);
	}

	private void UpdateChar() {
		if(dough.touching) {
			charTimer -= Time.deltaTime;
			if(charTimer <= 0) {
				SoundManager.instance.PlaySound(randomizer.RandomString(), "SFX", "Noodle");
				ResetCharTimer();
			}
		}
	}

	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence) {
		if(dough.touching) {
			noodle.timeScale = wobbleTime;
			noodle.Play("Wobble");
		}
		else {
			// The toss voice plays on leaving a wobble, and not again while it is still sounding.
			if(noodle.currentSequence.name != "Still" && !SoundManager.instance.isPlayingSound("char_noodle_5_Toss", "SFX", "Noodle")) {
				SoundManager.instance.PlaySound("char_noodle_5_Toss", "SFX", "Noodle");
			}
			noodle.timeScale = stillTime;
			noodle.Play("Still");
		}
	}

	private void HandleOnDown() {
		dragging = true;
		noodle.rigidbody2D.isKinematic = true;
		Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		dragOffsetY = pos.y - noodle.rigidbody2D.position.y;
	}

	private void HandleOnRelease() {
		dragging = false;
		// Release flags the dough as tossed and no longer falling, and gives the noodle back to
		// physics.
		dough.tossing = true;
		dough.falling = false;
		noodle.rigidbody2D.isKinematic = false;
	}

	#endregion
}
