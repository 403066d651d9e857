/*
 * Runs a page where dragging the trot sideways between the left and right markers scrubs the dough
 * animation to match its position, over a dough loop sound. A random spin voice also plays every
 * 1.5 to 5 seconds while the page is active.
 */
using UnityEngine;

public class NoodleStory4 : StoryPage {
	#region Variables

	public tk2dUIItem dragButton;
	public FateAnimator trot;
	public FateAnimator dough;
	public Transform left;
	public Transform right;

	private bool dragging;
	private Vector3 dragOffset;
	private float charTimer;

	#endregion


	#region Functions

	override protected void AddHandlers() {
		base.AddHandlers();

		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
	}

	override protected void RemoveHandlers() {
		base.RemoveHandlers();

		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
	}

	override protected void SetupPage() {
		base.SetupPage();

		randomizer.AddString("char_noodle_5_Spin_01");
		randomizer.AddString("char_noodle_5_Spin_02");
		randomizer.AddString("char_noodle_5_Spin_03");
		randomizer.AddString("char_noodle_5_Spin_04");
	}

	public override void ResetPage() {
		base.ResetPage();

		trot.Play("Trot", FateLoopType.Loop);
		// Scrub the dough at once so it matches wherever the trot stands after a reset.
		UpdateDough();
		SoundManager.instance.StopSound("sfx_noodle_4_dough_loop_01", "SFX", "Noodle");
	}

	public override void PlayIntro() {
		base.PlayIntro();

		SoundManager.instance.PlaySound("sfx_noodle_4_dough_loop_01", "SFX", "Noodle", false);
		ResetCharTimer();
	}

	override protected void Update() {
		base.Update();

		if(!isActivePage) return;

		if(dragging) {
			// Subtracting the grab offset keeps the trot from jumping to the touch point.
			Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position) - dragOffset;
			pos.z = trot.transform.position.z;
			pos.y = trot.transform.position.y;
			pos.x = Mathf.Clamp(pos.x, left.position.x, right.position.x);
			trot.transform.position = pos;
		}

		UpdateDough();
		UpdateChar();
	}

	private void ResetCharTimer() {
		charTimer = Random.Range(1.5f, 5);
	}

	private void UpdateChar() {
		charTimer -= Time.deltaTime;
		// Each firing re-arms the timer with a fresh random delay.
		if(charTimer <= 0) {
			SoundManager.instance.PlaySound(randomizer.RandomString(), "SFX", "Noodle");
			ResetCharTimer();
		}
	}

	private void UpdateDough() {
		// With left at 0, right at 200 and the trot at 50, the dough shows 25% through its
		// sequence.
		float f = (trot.transform.position.x - left.position.x) / (right.position.x - left.position.x);
		dough.SetSequencePercent(f);
	}

	private void HandleOnDown() {
		dragging = true;
		Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		pos.z = trot.transform.position.z;
		dragOffset = pos - trot.transform.position;
	}

	private void HandleOnRelease() {
		dragging = false;
	}

	#endregion
}
