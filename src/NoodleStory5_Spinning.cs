/*
 * A tap plays "Tap" once and turns the collider off, so further taps are ignored. When Tap
 * completes, the item resets, which loops "Wobble" and turns the collider back on. The empty
 * Update override skips the base per-frame logic.
 */
using UnityEngine;

public class NoodleStory5_Spinning : StoryFateTapToPlay {
	
	protected override void HandleClick () {
		if (!animator.IsPlayingSequence("Tap")) {
			animator.Play("Tap");
			collider2D.enabled = false;
		}
	}
	
	protected override void HandleAnimationComplete (FateAnimator animator, FateSequenceData sequence) {
		if (sequence.name == "Tap") {
			ResetItem(false);
			return;
		}
	}
	
	public override void ResetItem (bool deactivate) {
		base.ResetItem(deactivate);
		animator.Play("Wobble", FateLoopType.Loop);
		collider2D.enabled = true;
	}
	
	protected override void Update () {}
	
}
