/*
 * Drives a bubble through a repeating cycle: Default waits a random rise time, Rise then idles in
 * IdleLoop, and a tap or a random timeout plays Tap, whose completion calls ResetItem to start
 * again. Both timers count down only in their own sequence.
 */
using UnityEngine;

public class NoodleStory2_Bubble : StoryFateTapToPlay {
	#region Variables

	public Vector2 riseTimerRange = new Vector2(1, 5);
	public Vector2 tapTimerRange = new Vector2(1, 5);

	/// <summary>
	/// The large start values hold the cycle until ResetItem draws real ones.
	/// </summary>
	private float riseTimer = 999;
	private float tapTimer = 999;
	[HideInInspector]
	public float targetPercent = 0.5f;

	#endregion


	#region Functions

	override protected void Awake() {
		base.Awake();

	}

	override protected void HandleClick() {
		SoundManager.instance.PlaySound("sfx_noodle_2_bubble_pop_01", "SFX", "Noodle");
		animator.Play("Tap", 0.2f);
	}

	override protected void HandleAnimationComplete(FateAnimator animator, FateSequenceData sequence) {
		if(sequence.name == "Rise") {
			tapTimer = Random.Range(tapTimerRange.x, tapTimerRange.y);
			animator.Play("IdleLoop", FateLoopType.Loop);
		}
		else if(sequence.name == "Tap") {
			ResetItem(false);
		}
	}

	public override void ResetItem(bool deactivate) {
		base.ResetItem(deactivate);

		riseTimer = Random.Range(riseTimerRange.x, riseTimerRange.y);
		animator.SetSequence("Default", 0, true, FateLoopType.Once);

		targetPercent = 0.5f;
	}

	override protected void Update() {
		if(!isActive) return;

		if(riseTimer > 0 && animator.currentSequence.name == "Default") {
			riseTimer -= Time.deltaTime;
			// The timer stays negative afterwards, so Rise starts once per cycle.
			if(riseTimer < 0) {
				animator.Play("Rise");
			}
		}

		if(tapTimer > 0 && animator.currentSequence.name == "IdleLoop") {
			tapTimer -= Time.deltaTime;
			if(tapTimer < 0) {
				SoundManager.instance.PlaySound("sfx_noodle_2_bubble_pop_01", "SFX", "Noodle");
				animator.Play("Tap");
			}
		}

		// Taps can only land while the bubble is idling in the air.
		collider2D.enabled = animator.IsPlayingSequence("IdleLoop");
	}

	#endregion
}
